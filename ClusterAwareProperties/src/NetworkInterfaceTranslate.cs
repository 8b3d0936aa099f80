/*
 * Moves network interface data between a NetworkInterfaceProperty and its WMI object. Convert
 * copies a long list of values, mapping codes and text to enums with fallbacks and wrapping the
 * embedded PrivateProperties object. SaveManagementObject writes only Characteristics, Description
 * and Flags, plus PrivateProperties on Windows2008 or Windows2008R2, into the Instance. It then
 * commits them with Put, so every other value is read-only from this side.
 */
using System.Management;

namespace ClusterAwareProperties
{
    /// <summary>
    /// Copies values between MSCluster_NetworkInterface WMI objects and NetworkInterfaceProperty.
    /// </summary>
    public static class NetworkInterfaceTranslate
    {
        public static NetworkInterfaceProperty Convert(this NetworkInterfaceProperty clsiface, ManagementObject queryObj)
        {
            clsiface.Adapter = queryObj.PropertyValue<string>("Adapter");
            clsiface.AdapterId = queryObj.PropertyValue<string>("AdapterId");
            clsiface.Address = queryObj.PropertyValue<string>("Address");
            // The first type argument names the WMI value's type: ushort here and for StatusInfo,
            // uint for Characteristics and State, string for Status.
            clsiface.Availability = queryObj.PropertyEnum<ushort, AvailabilityNetwork>("Availability", AvailabilityNetwork.Unknown);
            clsiface.Caption = queryObj.PropertyValue<string>("Caption");
            clsiface.Characteristics = queryObj.PropertyEnum<uint, CharacteristisNetwork>("Characteristics", CharacteristisNetwork.Unknown);
            clsiface.ConfigManagerErrorCode = queryObj.PropertyEnum<uint, ConfigManagerErrorCode>("ConfigManagerErrorCode", ConfigManagerErrorCode.Unknown);
            clsiface.ConfigManagerUserConfig = queryObj.PropertyValue<bool>("ConfigManagerUserConfig");
            clsiface.CreationClassName = queryObj.PropertyValue<string>("CreationClassName");
            clsiface.Description = queryObj.PropertyValue<string>("Description");
            // The keys are WMI property names, whose spelling differs from the C# names, as in
            // DeviceID, PNPDeviceID and IPv4Addresses.
            clsiface.DeviceId = queryObj.PropertyValue<string>("DeviceID");
            // DhcpEnabled is read as bool? while ErrorCleared and the other flags are plain bool,
            // so only this one has room for a null.
            clsiface.DhcpEnabled = queryObj.PropertyValue<bool?>("DhcpEnabled");
            clsiface.ErrorCleared = queryObj.PropertyValue<bool>("ErrorCleared");
            clsiface.ErrorDescription = queryObj.PropertyValue<string>("ErrorDescription");
            clsiface.Flags = queryObj.PropertyValue<uint>("Flags");
            clsiface.IdentifyingDescriptions = queryObj.PropertyValue<string[]>("IdentifyingDescriptions");
            clsiface.InstallDate = queryObj.PropertyValue<System.DateTime?>("InstallDate");
            clsiface.Ipv4Addresses = queryObj.PropertyValue<string[]>("IPv4Addresses");
            clsiface.Ipv6Addresses = queryObj.PropertyValue<string[]>("IPv6Addresses");
            clsiface.LastErrorCode = queryObj.PropertyValue<uint>("LastErrorCode");
            clsiface.Name = queryObj.PropertyValue<string>("Name");
            clsiface.Network = queryObj.PropertyValue<string>("Network");
            clsiface.Node = queryObj.PropertyValue<string>("Node");
            clsiface.OtherIdentifyingInfo = queryObj.PropertyValue<string[]>("OtherIdentifyingInfo");
            clsiface.PnpDeviceId = queryObj.PropertyValue<string>("PNPDeviceID");
            // Each ushort in the array maps to PowerCapacity by its number, so {3, 5} gives
            // Enabled and PowerStateSettable. Unlike the single-value reads, no fallback is
            // passed.
            clsiface.PowerManagementCapabilities = queryObj.PropertyArrayEnum<ushort, PowerCapacity>("PowerManagementCapabilities");
            clsiface.PowerManagementSupported = queryObj.PropertyValue<bool>("PowerManagementSupported");
            clsiface.PowerOnHours = queryObj.PropertyValue<ulong>("PowerOnHours");
            clsiface.PrivateProperties = new PrivatePropertiesData(queryObj);
            // StateNetworkInterface.Unknown is -1, a value no uint State can hold, so it never
            // collides with a real state such as Up (3).
            clsiface.State = queryObj.PropertyEnum<uint, StateNetworkInterface>("State", StateNetworkInterface.Unknown);
            clsiface.Status = queryObj.PropertyEnum<string, StatusResource>("Status", StatusResource.Unknown);
            // StatusInfoNetwork starts at 1 and its Unknown is 2, so the fallback here is 2, not
            // 0.
            clsiface.StatusInfo = queryObj.PropertyEnum<ushort, StatusInfoNetwork>("StatusInfo", StatusInfoNetwork.Unknown);
            clsiface.SystemCreationClassName = queryObj.PropertyValue<string>("SystemCreationClassName");
            clsiface.SystemName = queryObj.PropertyValue<string>("SystemName");
            clsiface.TotalPowerOnHours = queryObj.PropertyValue<ulong>("TotalPowerOnHours");

            return clsiface;
        }

        public static void SaveManagementObject(this NetworkInterfaceProperty clsiface, WindowsOperationSystem opSystem)
        {
            // Characteristics is written back as its uint number, the reverse of the PropertyEnum
            // read.
            clsiface.Instance["Characteristics"] = (uint)clsiface.Characteristics;
            clsiface.Instance["Description"] = clsiface.Description;
            clsiface.Instance["Flags"] = clsiface.Flags;

            // Windows 2008, 2008R2
            if (opSystem == WindowsOperationSystem.Windows2008 || opSystem == WindowsOperationSystem.Windows2008R2)
                clsiface.Instance["PrivateProperties"] = clsiface.PrivateProperties.ConvertToManagemenBasetObject();

            // Put commits the assignments above; until then they exist only on the local Instance.
            clsiface.Instance.Put();
        }
    }
}
