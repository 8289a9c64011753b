using UnityEngine;

public enum Modes
{
    Normal,
    Edition
}

/// <summary>
/// Process-wide mode flag read when a level is selected.
/// </summary>
public static class InfoCenter
{
    public static Modes gameMode = Modes.Normal;
}
