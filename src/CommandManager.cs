/*
 * Keeps a history of slide commands so that moves can be undone in reverse order. A command is
 * either run and recorded by ExecuteCommand, or recorded as already run by EnterCommand. TryUndo
 * pops the latest command and calls its Undo. Restarting a level or reaching the end replaces the
 * stack, so the history never carries over into the next attempt.
 */
using RibotFramework;
using System.Collections;

public class CommandManager : Singleton<CommandManager>, IEventHandler<OnRestartLevel>,
    IEventHandler<OnEndReached>
{
    /// <summary>
    /// Non-generic stack; TryUndo casts each popped entry to IUndoableCommand.
    /// </summary>
    private Stack commandStack = new Stack();

    protected CommandManager() { }

    void Start()
    {
        this.Subscribe<OnRestartLevel>();
        this.Subscribe<OnEndReached>();
    }

    private void OnDestroy()
    {
        this.Unsubscribe<OnRestartLevel>();
        this.Unsubscribe<OnEndReached>();
    }

    public bool CancelAvailable()
    {
        return commandStack.Count > 0;
    }

    public void ExecuteCommand(SlideCommand cmd)
    {
        cmd.Execute();
        commandStack.Push(cmd);
    }

    /// <summary>
    /// Records a command that has already run; null is ignored.
    /// </summary>
    public void EnterCommand(SlideCommand cmd)
    {
        if (cmd != null)
            commandStack.Push(cmd);
    }

    /// <summary>
    /// Does nothing on an empty history, so callers may call it freely; CancelAvailable reports the
    /// same condition.
    /// </summary>
    public void TryUndo()
    {
        if (commandStack.Count > 0)
        {
            IUndoableCommand tmpCmd = (IUndoableCommand)commandStack.Pop();
            tmpCmd.Undo();
        }
    }

    #region Events Management
    void IEventHandler<OnRestartLevel>.Handle(OnRestartLevel @event)
    {
        commandStack = new Stack();
    }

    void IEventHandler<OnEndReached>.Handle( OnEndReached @event)
    {
        commandStack = new Stack();
    }
    #endregion
}
