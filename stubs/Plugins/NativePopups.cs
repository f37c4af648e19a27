// Device stand-in for the native pop-ups plug-in: init() shows the dialog (prints it); the
// player's typed answer (AndroidDialog.Answer, from the host) runs that button's callbacks and
// raises AndroidDialog.onDialogPopupComplete with YES or NO.
using System;
using System.Collections.Generic;

public enum MessageState { YES, NO, RATED, REMIND, DECLINED }

public class NativeDialog
{
    readonly string title, message, yes, no;
    public List<Action> yesButtonCallbacks = new List<Action>();
    public List<Action> noButtonCallbacks = new List<Action>();

    public NativeDialog(string title, string message, string yes, string no)
    {
        this.title = title; this.message = message; this.yes = yes; this.no = no;
    }

    public void init()
    {
        AndroidDialog.shown = this;
        Console.WriteLine("dialog: " + this);
    }

    public override string ToString() => title + " | " + message + " | [" + yes + "] [" + no + "]";

    internal void Answer(bool yesPressed)
    {
        foreach (Action callback in (yesPressed ? yesButtonCallbacks : noButtonCallbacks).ToArray()) callback();
    }
}

public static class AndroidDialog
{
    public static event Action<MessageState> onDialogPopupComplete;
    /// <summary>The dialog on screen, if any.</summary>
    public static NativeDialog shown { get; internal set; }

    /// <summary>The player presses a button of the dialog on screen; false when there is none.</summary>
    public static bool Answer(bool yes)
    {
        NativeDialog dialog = shown;
        if (dialog == null) return false;
        shown = null;
        dialog.Answer(yes);
        onDialogPopupComplete?.Invoke(yes ? MessageState.YES : MessageState.NO);
        return true;
    }
}

public static class AndroidRateUsPopUp
{
    public static event Action<MessageState> onRateUSPopupComplete;
}

public static class AndroidMessage
{
    public static event Action<MessageState> onMessagePopupComplete;
}
