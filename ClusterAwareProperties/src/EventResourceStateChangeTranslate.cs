/*
 * Fills an EventResourceStateChangePropety from a cluster event, which is taken as a
 * ManagementBaseObject rather than a ManagementObject. The event is only read here; nothing is
 * written back to WMI. The filled object is returned for chaining.
 */
using System.Management;

namespace ClusterAwareProperties
{
    /// <summary>
    /// Copies the properties of a cluster event object to EventResourceStateChangePropety.
    /// </summary>
    public static class EventResourceStateChangeTranslate
    {
        public static EventResourceStateChangePropety Convert(this EventResourceStateChangePropety clsevent, ManagementBaseObject queryObj)
        {
            // TIME_CREATED is a FILETIME count (uint64); an absent value leaves TimeCreated null.
            ulong? created = queryObj.PropertyValue<ulong?>("TIME_CREATED");
            // FromFileTimeUtc reads the count as 100-nanosecond intervals and yields a UTC
            // DateTime, so TimeCreated carries DateTimeKind.Utc.
            clsevent.TimeCreated = created.HasValue ? System.DateTime.FromFileTimeUtc((long)created.Value) : (System.DateTime?)null;
            clsevent.SecurityDescriptor = queryObj.PropertyValue<ushort[]>("SECURITY_DESCRIPTOR");
            clsevent.EventTypeMajor = queryObj.PropertyValue<uint>("EventTypeMajor");
            clsevent.EventTypeMinor = queryObj.PropertyValue<uint>("EventTypeMinor");
            clsevent.EventObjectName = queryObj.PropertyValue<string>("EventObjectName");
            // The uint code becomes an ObjectTypeEvent. For example, 3 gives Group, and the
            // fallback is Unknown (0).
            clsevent.EventObjectType = queryObj.PropertyEnum<uint, ObjectTypeEvent>("EventObjectType", ObjectTypeEvent.Unknown);
            clsevent.EventObjectPath = queryObj.PropertyValue<string>("EventObjectPath");
            // The new state is kept as a raw number because each state enum here belongs to one
            // kind of object (NodeState, StateGroupResources, StateNetwork), so reading it needs
            // EventObjectType.
            clsevent.EventNewState = queryObj.PropertyValue<uint>("EventNewState");
            clsevent.EventNode = queryObj.PropertyValue<string>("EventNode");
            clsevent.EventGroup = queryObj.PropertyValue<string>("EventGroup");

            return clsevent;
        }
    }
}
