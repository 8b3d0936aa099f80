/*
 * Maps resource state numbers to names. StateUnknown is an alias of Unknown (-1), so ToString on
 * that value may give either name.
 */
namespace ClusterAwareProperties
{
    /// <summary>
    /// State of a resource (MSCluster_Resource.State)
    /// </summary>
    public enum StateResources
    {
        Unknown = -1,
        StateUnknown = Unknown,
        Inherited = 0,
        Initializing = 1,
        Online = 2,
        Offline = 3,
        Failed = 4,
        Pending = 128,
        OnlinePending = 129,
        OfflinePending = 130
    }
}
