/*
 * Declares shared enums for axes, game states, modes and joystick kinds, plus the command
 * interfaces.
 */
using System;
public enum AxisOptions
{
    Both,
    Horizontal,
    Vertical
}
[Flags]
public enum CardinalPoints
{
    None = 0,
    N = 1,
    S = 2,
    E = 4,
    W = 8,
    /// <summary>
    /// All is N, S, E and W combined, since 1+2+4+8 is 15.
    /// </summary>
    All = 15,
}
public enum GameStates
{
    Loading,
    Play,
    Paused,
    Stopped
}
public interface ICommand
{
    void Execute();
}
public interface IUndoableCommand
{
    void Undo();
}
public enum JoystickType
{
    Fixed,
    Floating,
    Dynamic
}
public enum Modes
{
    Game,
    Editor
}
