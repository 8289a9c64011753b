/*
 * Central lookup of serialized sprites and effect prefabs that blocks and editor tools query to
 * turn tile data into visuals. Floor, item and inventory lookups are switch statements over tile
 * enums that return a sprite field or an array entry, and null for any unmatched value. Access
 * sprites are copied from an Inspector array into a dictionary during Awake, so GetAccess only
 * finds entries after that has run. Callers reach the shared object through Instance.
 */
using RibotFramework;
using System.Collections.Generic;
using UnityEngine;

public class AssetsContainer : Singleton<AssetsContainer>
{
    [Header("Floors")]
    [SerializeField] private Sprite empty = null;
    [SerializeField] private Sprite grass = null;
    [SerializeField] private Sprite rock = null;
    [SerializeField] private Sprite wood = null;
    [SerializeField] private Sprite woodImmobile = null;
    /// <summary>
    /// Read in pairs by GetFloor: even index for a movable tile, odd for an immobile one, five
    /// stone floor types in all, so at least ten entries are expected.
    /// </summary>
    [SerializeField] private Sprite[] stones = null;
    /// <summary>
    /// Indexed 0 to 3 by the four water floor types, with no movable variant.
    /// </summary>
    [SerializeField] private Sprite[] waters = null;
    [SerializeField] private Sprite stairsLeft = null;
    [SerializeField] private Sprite stairsRight = null;

    [Header("Items")]
    [SerializeField] private Sprite key = null;
    [SerializeField] private Sprite doorHorizontal = null;
    [SerializeField] private Sprite doorVertical = null;
    [SerializeField] private Sprite sword = null;
    [SerializeField] private Sprite lantern = null;
    [SerializeField] private Sprite spider = null;
    [SerializeField] private Sprite ghost = null;
    [SerializeField] private Sprite teleportHorizontal = null;
    [SerializeField] private Sprite teleportVertical = null;
    [SerializeField] private Sprite end = null;

    [Header("UI")]
    [SerializeField] private Sprite uiKey = null;
    [SerializeField] private Sprite uiSword = null;

    [Header("Accesses")]
    [SerializeField] private SpriteAccess[] accessSpritesReference = null;
    public Dictionary<CardinalPoints, Sprite> AccessSprites { get; private set; } = new Dictionary<CardinalPoints, Sprite>();

    [Header("Effects")]
    [SerializeField] private GameObject candleLightPrefab = null;
    [SerializeField] private GameObject endOfLevelLightPrefab = null;
    [SerializeField] private GameObject teleportLightPrefab = null;
    [SerializeField] private GameObject teleportBullet = null;

    protected AssetsContainer()
    {
    }

    public override void Awake()
    {
        base.Awake();
        // Fills AccessSprites, which GetAccess reads, so access lookups made before this Awake
        // find nothing.
        InitializeAccessSpriteCache();
    }

    private void InitializeAccessSpriteCache()
    {
        foreach (var s in accessSpritesReference)
            AccessSprites[s.AccessType & CardinalPoints.All] = s.Sprite;
    }

    /// <summary>
    /// canMove only matters for stone and wood floors; every other type has one sprite.
    /// </summary>
    public Sprite GetFloor(Tile.FloorType floor, bool canMove)
    {
        // Offset into a stone pair: 0 for movable, 1 for immobile. For StoneSpikes with canMove
        // false this gives stones[4 + 1] = stones[5].
        int i = canMove ? 0 : 1;
        switch (floor)
        {
            case Tile.FloorType.None:
                return empty;
            case Tile.FloorType.Stone1:
                return stones[0 + i];
            case Tile.FloorType.Stone2:
                return stones[2 + i];
            case Tile.FloorType.StoneSpikes:
                return stones[4 + i];
            case Tile.FloorType.StoneHole:
                return stones[6 + i];
            case Tile.FloorType.StoneCage:
                return stones[8 + i];
            case Tile.FloorType.Wood:
                return (canMove) ? wood : woodImmobile;
            case Tile.FloorType.Grass:
                return grass;
            case Tile.FloorType.Rock:
                return rock;
            case Tile.FloorType.Water1:
                return waters[0];
            case Tile.FloorType.Water2:
                return waters[1];
            case Tile.FloorType.Water3:
                return waters[2];
            case Tile.FloorType.Water4:
                return waters[3];
            case Tile.FloorType.EndLeft:
                return stairsLeft;
            case Tile.FloorType.EndRight:
                return stairsRight;
        }
        return null;
    }

    public Sprite GetAccess(CardinalPoints access)
    {
        Sprite sprite;
        // On a miss TryGetValue leaves sprite null, so the error is logged and null is returned
        // rather than an exception being thrown.
        if (!Instance.AccessSprites.TryGetValue(access, out sprite)) Debug.LogError($"Couldn't find a sprite for {access}");
        return sprite;
    }

    public Sprite GetItem(Tile.ItemType item)
    {
        switch (item)
        {
            case Tile.ItemType.Key:
                return key;
            case Tile.ItemType.DoorHorizontal:
                return doorHorizontal;
            case Tile.ItemType.DoorVertical:
                return doorVertical;
            case Tile.ItemType.Sword:
                return sword;
            case Tile.ItemType.Lantern:
                return lantern;
            case Tile.ItemType.Spider:
                return spider;
            case Tile.ItemType.Ghost:
                return ghost;
            case Tile.ItemType.TeleportHorizontal:
                return teleportHorizontal;
            case Tile.ItemType.TeleportVertical:
                return teleportVertical;
            case Tile.ItemType.End:
                return end;
        }
        return null;
    }

    /// <summary>
    /// Only Key and Sword have inventory icons; any other item type yields null.
    /// </summary>
    public Sprite GetInventoryItem(Tile.ItemType item)
    {
        switch (item)
        {
            case Tile.ItemType.Key:
                return uiKey;
            case Tile.ItemType.Sword:
                return uiSword;
        }
        return null;
    }

    public GameObject GetCandleLight()
    {
        return candleLightPrefab;
    }

    public GameObject GetEndOfLevelLight()
    {
        return endOfLevelLightPrefab;
    }

    public GameObject GetTeleportLight()
    {
        return teleportLightPrefab;
    }

    public GameObject GetTeleportBullet()
    {
        return teleportBullet;
    }
}
