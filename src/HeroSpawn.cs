/*
 * Holds the hero's starting grid cell and the facing it spawns with.
 */
using UnityEngine;

public class HeroSpawn
{
    public int x;
    public int y;
    public CardinalPoints facingDirection;

    public HeroSpawn(int x, int y, CardinalPoints facingDirection)
    {
        this.x = x;
        this.y = y;
        this.facingDirection = facingDirection;
    }
}
