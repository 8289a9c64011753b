/*
 * Serializable pairing of a sprite with a CardinalPoints access value, read-only in code.
 */
using UnityEngine;

[System.Serializable]
public class SpriteAccess
{
    [SerializeField] Sprite sprite;
    [SerializeField] CardinalPoints accessType;

    public Sprite Sprite => sprite;
    public CardinalPoints AccessType => accessType;
}
