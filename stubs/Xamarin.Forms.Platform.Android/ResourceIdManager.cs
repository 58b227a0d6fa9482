// Stand-in for Android.Runtime.ResourceIdManager: with no Android resources there are no ids to
// update.
namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}
