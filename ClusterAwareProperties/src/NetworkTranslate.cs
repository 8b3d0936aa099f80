/*
 * Moves network data between a NetworkProperty and its MSCluster_Network WMI object. Convert reads
 * addresses, prefix lengths and enum-mapped codes. SaveManagementObject writes back only
 * Characteristics, Description, Flags and Role, plus PrivateProperties on Windows2008 or
 * Windows2008R2, then commits with Put. Both methods work on the same Instance.
 */
using System.Management;

namespace ClusterAwareProperties
{
    /// <summary>
    /// Copies values between MSCluster_Network WMI objects and NetworkProperty.
    /// </summary>
    public static class NetworkTranslate
    {
        public static NetworkProperty Convert(this NetworkProperty clsnet, ManagementObject queryObj)
        {
            clsnet.Address = queryObj.PropertyValue<string>("Address");
            clsnet.AddressMask = queryObj.PropertyValue<string>("AddressMask");
            clsnet.Caption = queryObj.PropertyValue<string>("Caption");
            clsnet.Characteristics = queryObj.PropertyEnum<uint, CharacteristisNetwork>("Characteristics", CharacteristisNetwork.Unknown);
            clsnet.Description = queryObj.PropertyValue<string>("Description");
            clsnet.Flags = queryObj.PropertyValue<uint>("Flags");
            clsnet.InstallDate = queryObj.PropertyValue<System.DateTime?>("InstallDate");
            clsnet.Ipv4Addresses = queryObj.PropertyValue<string[]>("IPv4Addresses");
            clsnet.Ipv4PrefixLengths = queryObj.PropertyValue<string[]>("IPv4PrefixLengths");
            clsnet.Ipv6Addresses = queryObj.PropertyValue<string[]>("IPv6Addresses");
            clsnet.Ipv6PrefixLengths = queryObj.PropertyValue<string[]>("IPv6PrefixLengths");
            clsnet.Name = queryObj.PropertyValue<string>("Name");
            clsnet.PrivateProperties = new PrivatePropertiesData(queryObj);
            // Role falls back to None (0) because RolesNetwork has no Unknown member.
            clsnet.Role = queryObj.PropertyEnum<uint, RolesNetwork>("Role", RolesNetwork.None);
            clsnet.State = queryObj.PropertyEnum<uint, StateNetwork>("State", StateNetwork.Unknown);
            clsnet.Status = queryObj.PropertyEnum<string, StatusResource>("Status", StatusResource.Unknown);

            return clsnet;
        }

        public static void SaveManagementObject(this NetworkProperty clsnet, WindowsOperationSystem opSystem)
        {
            clsnet.Instance["Characteristics"] = (uint)clsnet.Characteristics;
            clsnet.Instance["Description"] = clsnet.Description;
            clsnet.Instance["Flags"] = clsnet.Flags;
            // Role is written as its number, so InternalAndClient is sent as 3.
            clsnet.Instance["Role"] = (uint)clsnet.Role;

            // Windows 2008, 2008R2
            if (opSystem == WindowsOperationSystem.Windows2008 || opSystem == WindowsOperationSystem.Windows2008R2)
                clsnet.Instance["PrivateProperties"] = clsnet.PrivateProperties.ConvertToManagemenBasetObject();

            // Put must follow every assignment, since values set on Instance reach WMI only when
            // it runs.
            clsnet.Instance.Put();
        }
    }
}
