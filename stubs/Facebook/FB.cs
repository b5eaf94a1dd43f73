// Stands in for the Facebook SDK's feed share: no network; the share is recorded and logged, never reported done.
using System;
using UnityEngine;

namespace Facebook
{
    public static class FB
    {
        // The link of the last share.
        public static string LastShare;

        public static void Feed(string link, string linkName, string linkDescription, Action<bool> callback)
        {
            LastShare = link;
            Debug.Log("FB: feed " + link + ": " + linkDescription);
        }
    }
}
