// Stand-in for the native share plug-in (SPShareUtility): reports the text shared.
public static class SPShareUtility
{
    public static void TwitterShare(string text) => Host.Report("[share] twitter " + text);
    public static void FacebookShare(string text) => Host.Report("[share] facebook " + text);
}
