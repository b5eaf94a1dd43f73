// Stands in for the Android Native plug-in's AndroidRateUsPopUp: a rate/remind/decline dialog that opens the store page when rated.
using UnityEngine;

public class AndroidRateUsPopUp : AndroidDialog
{
    public string Url { get; private set; }

    AndroidRateUsPopUp(string title, string message, string url) : base(title, message) { Url = url; }

    public static AndroidRateUsPopUp Create(string title, string message, string url) { return new AndroidRateUsPopUp(title, message, url); }

    protected override void Close(AndroidDialogResult result)
    {
        if (result == AndroidDialogResult.RATED) Application.OpenURL(Url);
    }
}
