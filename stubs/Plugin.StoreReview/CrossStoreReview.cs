// Stand-in for Plugin.StoreReview (not served): a store that sells nothing and answers nothing;
// it records and prints the listing asked for.
using System;
using System.Collections.Generic;

namespace Plugin.StoreReview
{
    public class StoreReview
    {
        public List<string> OpenedListings { get; } = new List<string>();

        public void OpenStoreListing(string appId)
        {
            OpenedListings.Add(appId);
            Console.WriteLine("[store] listing " + appId);
        }
    }

    public static class CrossStoreReview
    {
        public static StoreReview Current { get; } = new StoreReview();
    }
}
