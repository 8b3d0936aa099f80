/*
 * Moves group settings between a GroupProperty and its MSCluster_ResourceGroup WMI object in both
 * directions. The GroupProperty constructor calls Convert, which reads every property once.
 * SaveManagementObject writes back only the settable ones to the Instance kept at construction,
 * then commits them with Put. Both directions share that Instance and the PrivatePropertiesData
 * built from it, so a save sends back the same embedded object that was read.
 */
using System.Management;

namespace ClusterAwareProperties
{
    /// <summary>
    /// Copies values between MSCluster_ResourceGroup WMI objects and GroupProperty.
    /// </summary>
    public static class GroupTranslate
    {
        public static GroupProperty Convert(this GroupProperty clsgroup, ManagementObject queryObj)
        {
            clsgroup.AutoFailbackType = queryObj.PropertyValue<uint>("AutoFailbackType");
            clsgroup.Caption = queryObj.PropertyValue<string>("Caption");
            clsgroup.Characteristics = queryObj.PropertyEnum<uint, CharacteristicsGroup>("Characteristics", CharacteristicsGroup.Unknown);
            clsgroup.Description = queryObj.PropertyValue<string>("Description");
            clsgroup.FailbackWindowEnd = queryObj.PropertyValue<uint>("FailbackWindowEnd");
            clsgroup.FailbackWindowStart = queryObj.PropertyValue<uint>("FailbackWindowStart");
            clsgroup.FailoverPeriod = queryObj.PropertyValue<uint>("FailoverPeriod");
            clsgroup.FailoverThreshold = queryObj.PropertyValue<uint>("FailoverThreshold");
            clsgroup.Flags = queryObj.PropertyValue<uint>("Flags");
            clsgroup.InstallDate = queryObj.PropertyValue<System.DateTime?>("InstallDate");
            clsgroup.Name = queryObj.PropertyValue<string>("Name");
            clsgroup.PersistentState = queryObj.PropertyValue<bool>("PersistentState");
            // Wraps the PrivateProperties embedded object so SaveManagementObject can hand it
            // back, with any edits made to it.
            clsgroup.PrivateProperties = new PrivatePropertiesData(queryObj);
            clsgroup.State = queryObj.PropertyEnum<uint, StateGroupResources>("State", StateGroupResources.Unknown);
            clsgroup.Status = queryObj.PropertyEnum<string, StatusResource>("Status", StatusResource.Unknown);

            return clsgroup;
        }

        public static void SaveManagementObject(this GroupProperty clsgroup, WindowsOperationSystem opSystem)
        {
            // Only these settable fields are copied; Name, Caption, State, Status and the other
            // read-only values are not written.
            clsgroup.Instance["AutoFailbackType"] = clsgroup.AutoFailbackType;
            clsgroup.Instance["Description"] = clsgroup.Description;
            clsgroup.Instance["FailbackWindowEnd"] = clsgroup.FailbackWindowEnd;
            clsgroup.Instance["FailbackWindowStart"] = clsgroup.FailbackWindowStart;
            clsgroup.Instance["FailoverPeriod"] = clsgroup.FailoverPeriod;
            clsgroup.Instance["FailoverThreshold"] = clsgroup.FailoverThreshold;
            clsgroup.Instance["Flags"] = clsgroup.Flags;
            clsgroup.Instance["PersistentState"] = clsgroup.PersistentState;

            // Windows 2008, 2008R2
            if (opSystem == WindowsOperationSystem.Windows2008 || opSystem == WindowsOperationSystem.Windows2008R2)
                clsgroup.Instance["PrivateProperties"] = clsgroup.PrivateProperties.ConvertToManagemenBasetObject();

            // The assignments above change only the local Instance, and Put sends them to WMI, so
            // it must come after every assignment. That includes PrivateProperties, which is
            // written only for Windows2008 or Windows2008R2 (values 1 and 0, which also cover
            // aliases such as Longhorn and ServerAndClient).
            clsgroup.Instance.Put();
        }
    }
}
