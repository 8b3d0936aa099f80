/*
 * Fills a DiskProperty from a WMI disk object by copying each property by its WMI name. Enum-typed
 * values go through PropertyEnum with Unknown as the fallback. The same DiskProperty is returned,
 * so the call can be chained.
 */
using System.Management;

namespace ClusterAwareProperties
{
    /// <summary>
    /// Copies values from MSCluster_Disk and MSCluster_AvailableDisk WMI objects to DiskProperty.
    /// </summary>
    public static class DiskTranslate
    {
        public static DiskProperty Convert(this DiskProperty clsdisk, ManagementObject queryObj)
        {
            clsdisk.Caption = queryObj.PropertyValue<string>("Caption");
            // Characteristics arrives as a uint code and is turned into a CharacteristicsResource.
            clsdisk.Characteristics = queryObj.PropertyEnum<uint, CharacteristicsResource>("Characteristics", CharacteristicsResource.Unknown);
            clsdisk.Description = queryObj.PropertyValue<string>("Description");
            clsdisk.Flags = queryObj.PropertyValue<uint>("Flags");
            clsdisk.Id = queryObj.PropertyValue<string>("Id");
            clsdisk.InstallDate = queryObj.PropertyValue<System.DateTime?>("InstallDate");
            clsdisk.Name = queryObj.PropertyValue<string>("Name");
            clsdisk.ScsiBus = queryObj.PropertyValue<uint>("ScsiBus");
            clsdisk.ScsiLun = queryObj.PropertyValue<uint>("ScsiLun");
            clsdisk.ScsiPort = queryObj.PropertyValue<uint>("ScsiPort");
            clsdisk.ScsiTargetId = queryObj.PropertyValue<uint>("ScsiTargetId");
            clsdisk.Signature = queryObj.PropertyValue<uint>("Signature");
            // Status arrives as text and is matched to a StatusResource member name. For example,
            // "Degraded" gives StatusResource.Degraded (3).
            clsdisk.Status = queryObj.PropertyEnum<string, StatusResource>("Status", StatusResource.Unknown);

            return clsdisk;
        }
    }
}
