// Stands in for the Android Native plug-in's AndroidDialogResult: the button a native dialog closed with.
public enum AndroidDialogResult { YES, NO, RATED, REMIND, DECLINED }
