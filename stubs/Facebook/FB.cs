// Stands in for the Facebook SDK's feed share: no network; the share is recorded and reported done.
using System;

namespace Facebook
{
    public static class FB
    {
        // The link of the last share.
        public static string LastShare;

        public static void Feed(string link, string linkName, string linkDescription, Action<bool> callback)
        {
            LastShare = link;
            if (callback != null) callback(true);
        }
    }
}
