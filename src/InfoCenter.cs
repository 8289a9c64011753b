/*
 * Holds the global mode LevelManager uses to choose game or editor.
 */
using UnityEngine;

public static class InfoCenter
{
    public static Modes gameMode = Modes.Game;
}
