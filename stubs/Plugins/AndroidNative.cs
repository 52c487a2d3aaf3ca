// Stand-in for the Android native plug-in's toast and dialog: both print; the host answers the dialog.
using System;

public class AndroidToastUnity
{
    public static AndroidToastUnity Instance = new AndroidToastUnity();

    public void ShowToastNotification(string message)
    {
        Console.WriteLine("[toast] " + message);
    }
}

public class AndroidDialog
{
    public static AndroidDialog Instance = new AndroidDialog();
    public event Action<AndroidDialogResult> ActionComplete;

    public void Create(string title, string message)
    {
        Console.WriteLine("[dialog] " + title + ": " + message);
    }

    // The user's answer, given by the host.
    public void Answer(AndroidDialogResult result)
    {
        if (ActionComplete != null)
            ActionComplete(result);
    }
}
