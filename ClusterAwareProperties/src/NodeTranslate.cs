/*
 * Maps a cluster node's WMI object onto a NodeProperty and writes its editable fields back.
 * Convert reads each WMI property by name through typed helpers, turns numeric and string codes
 * into the library's enums, and returns the same NodeProperty so the call can be chained.
 * SaveManagementObject goes the other way. It sets only the writable properties on the held
 * Instance, picks some of them by Windows release, and ends with Put, so nothing reaches WMI until
 * that call. Run Convert first, because saving reads PrivateProperties and the other fields that
 * Convert fills.
 */
using System.Management;

namespace ClusterAwareProperties
{
    public static class NodeTranslate
    {
        /// <summary>
        /// Each enum field names two things: the raw WMI type (uint, ushort or string) and an
        /// Unknown-style value passed as the fallback. Renaming a property or changing its raw type
        /// means editing both the string and the type argument.
        /// </summary>
        public static NodeProperty Convert(this NodeProperty clsnode, ManagementObject queryObj)
        {
            clsnode.BuildNumber = queryObj.PropertyValue<uint>("BuildNumber");
            clsnode.Caption = queryObj.PropertyValue<string>("Caption");
            clsnode.Characteristics = queryObj.PropertyEnum<uint, CharacteristicsNode>("Characteristics", CharacteristicsNode.Unknown);
            clsnode.CreationClassName = queryObj.PropertyValue<string>("CreationClassName");
            clsnode.CsdVersion = queryObj.PropertyValue<uint>("CsdVersion");
            // Dedicated and PowerManagementCapabilities are arrays of ushort codes, so they use
            // the array form of the enum helper.
            clsnode.Dedicated = queryObj.PropertyArrayEnum<ushort, NodeDedicated>("Dedicated");
            clsnode.Description = queryObj.PropertyValue<string>("Description");
            clsnode.EnableEventLogReplication = queryObj.PropertyValue<uint?>("EnableEventLogReplication");
            clsnode.Flags = queryObj.PropertyValue<uint>("Flags");
            clsnode.IdentifyingDescriptions = queryObj.PropertyValue<string[]>("IdentifyingDescriptions");
            clsnode.InitialLoadInfo = queryObj.PropertyValue<string[]>("InitialLoadInfo");
            clsnode.InstallDate = queryObj.PropertyValue<System.DateTime?>("InstallDate");
            clsnode.LastLoadInfo = queryObj.PropertyValue<string>("LastLoadInfo");
            clsnode.MajorVersion = queryObj.PropertyValue<uint>("MajorVersion");
            clsnode.MinorVersion = queryObj.PropertyValue<uint>("MinorVersion");
            clsnode.Name = queryObj.PropertyValue<string>("Name");
            clsnode.NameFormat = queryObj.PropertyEnum<uint, NameFormat>("NameFormat", NameFormat.NotRulesmapped);
            clsnode.NodeHighestVersion = queryObj.PropertyValue<uint>("NodeHighestVersion");
            clsnode.NodeInstanceId = queryObj.PropertyValue<string>("NodeInstanceId");
            clsnode.NodeLowestVersion = queryObj.PropertyValue<uint>("NodeLowestVersion");
            clsnode.OtherIdentifyingInfo = queryObj.PropertyValue<string[]>("OtherIdentifyingInfo");
            clsnode.PowerManagementCapabilities = queryObj.PropertyArrayEnum<ushort, PowerCapacity>("PowerManagementCapabilities");
            clsnode.PowerManagementSupported = queryObj.PropertyValue<bool?>("PowerManagementSupported");
            clsnode.PowerState = queryObj.PropertyEnum<ushort, PowerState>("PowerState", ClusterAwareProperties.PowerState.Unknown);
            clsnode.PrimaryOwnerContact = queryObj.PropertyValue<string>("PrimaryOwnerContact");
            clsnode.PrimaryOwnerName = queryObj.PropertyValue<string>("PrimaryOwnerName");
            // Private properties are built from the whole WMI object rather than one named value,
            // and SaveManagementObject later converts this object back.
            clsnode.PrivateProperties = new PrivatePropertiesData(queryObj);
            clsnode.ResetCapability = queryObj.PropertyEnum<ushort, NodeResetCapability>("ResetCapability", NodeResetCapability.Unknown);
            clsnode.Roles = queryObj.PropertyValue<string[]>("Roles");
            clsnode.State = queryObj.PropertyEnum<uint, NodeState>("State", NodeState.Unknown);
            // Status arrives as a string, not a number, so string is the raw type here.
            clsnode.Status = queryObj.PropertyEnum<string, StatusResource>("Status", StatusResource.Unknown);

            return clsnode;
        }

        // Convert

        public static void SaveManagementObject(this NodeProperty clsnode, WindowsOperationSystem opSystem)
        {
            // Redefine management object attribute
            clsnode.Instance["Characteristics"] = (uint)clsnode.Characteristics;
            clsnode.Instance["Description"] = clsnode.Description;
            clsnode.Instance["Flags"] = clsnode.Flags;

            // Windows 2008, 2008R2
            if (opSystem.Equals(WindowsOperationSystem.Windows2008) ||
                opSystem.Equals(WindowsOperationSystem.Windows2008R2))
            {
                // Private properties are written back only on Windows 2008 and 2008R2; on any
                // other release the instance keeps what it already held.
                clsnode.Instance["PrivateProperties"] = clsnode.PrivateProperties.ConvertToManagemenBasetObject();
            }

            clsnode.Instance["Roles"] = clsnode.Roles;

            if (opSystem.Equals(WindowsOperationSystem.Windows2003) ||
                opSystem.Equals(WindowsOperationSystem.Windows2003R2))
            {
                // This property is written only on Windows 2003 and 2003R2, and a null value is
                // skipped, which leaves the instance's current value in place.
                if (clsnode.EnableEventLogReplication.HasValue)
                {
                    clsnode.Instance["EnableEventLogReplication"] = clsnode.EnableEventLogReplication;
                }
            }

            // Save Management Object
            clsnode.Instance.Put();
        }

        // SaveManagementObject
    }

    // NodeTranslate
}
