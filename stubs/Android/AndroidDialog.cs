// Stands in for the Android Native plug-in's AndroidDialog: a native yes/no dialog, answered by the host.
using System;

public class AndroidDialog
{
    // The open dialog, shown by the host until Answer closes it.
    public static AndroidDialog Pending { get; private set; }

    public string Title { get; private set; }
    public string Message { get; private set; }

    public event Action<AndroidDialogResult> OnComplete;

    protected AndroidDialog(string title, string message)
    {
        Title = title;
        Message = message;
        Pending = this;
    }

    public static AndroidDialog Create(string title, string message) { return new AndroidDialog(title, message); }

    // The player's choice: closes the open dialog and raises its OnComplete; false when none is open.
    public static bool Answer(AndroidDialogResult result)
    {
        AndroidDialog dialog = Pending;
        if (dialog == null) return false;
        Pending = null;
        dialog.Close(result);
        if (dialog.OnComplete != null) dialog.OnComplete(result);
        return true;
    }

    protected virtual void Close(AndroidDialogResult result) { }
}
