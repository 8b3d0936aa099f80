/*
 * Maps a cluster resource's WMI object onto a ResourceProperty and writes its editable fields
 * back. Convert reads every property by name through typed helpers, decodes Characteristics,
 * RestartAction, State and Status into enums, and returns the same object for chaining.
 * SaveManagementObject copies the writable fields into the held Instance, gates a few of them by
 * Windows release, and rebuilds the Type name from both Type and WindowsType. It commits
 * everything with a single Put at the end. Type's setter derives WindowsType, so the two stay in
 * step only while Type is set through that setter.
 */
using System.Management;

namespace ClusterAwareProperties
{
    public static class ResourceTranslate
    {
        /// <summary>
        /// Apart from Type, each assignment is independent of the others. Type's setter also
        /// derives WindowsType, so skipping the Type read would leave WindowsType unset.
        /// </summary>
        public static ResourceProperty Convert(this ResourceProperty clsres, ManagementObject queryObj)
        {
            clsres.Caption = queryObj.PropertyValue<string>("Caption");
            // Characteristics is read as a uint and mapped to CharacteristicsResource, with
            // Unknown as the fallback. SaveManagementObject casts it back to uint.
            clsres.Characteristics = queryObj.PropertyEnum<uint, CharacteristicsResource>(
                "Characteristics", CharacteristicsResource.Unknown);

            clsres.CoreResource = queryObj.PropertyValue<bool>("CoreResource");
            clsres.CryptoCheckpoints = queryObj.PropertyValue<string[]>("CryptoCheckpoints");
            clsres.DeadlockTimeout = queryObj.PropertyValue<uint?>("DeadlockTimeout");
            clsres.DebugPrefix = queryObj.PropertyValue<string>("DebugPrefix");
            clsres.DeleteRequiresAllNodes = queryObj.PropertyValue<bool>("DeleteRequiresAllNodes");
            clsres.Description = queryObj.PropertyValue<string>("Description");
            clsres.Flags = queryObj.PropertyValue<uint>("Flags");
            clsres.InstallDate = queryObj.PropertyValue<System.DateTime?>("InstallDate");
            clsres.InternalState = queryObj.PropertyValue<string>("InternalState");
            clsres.IsAlivePollInterval = queryObj.PropertyValue<uint>("IsAlivePollInterval");
            clsres.IsClusterSharedVolume = queryObj.PropertyValue<bool?>("IsClusterSharedVolume");
            clsres.LocalQuorumCapable = queryObj.PropertyValue<bool>("LocalQuorumCapable");
            clsres.LooksAlivePollInterval = queryObj.PropertyValue<uint>("LooksAlivePollInterval");
            clsres.MonitorProcessId = queryObj.PropertyValue<uint?>("MonitorProcessId");
            clsres.Name = queryObj.PropertyValue<string>("Name");
            clsres.PendingTimeout = queryObj.PropertyValue<uint?>("PendingTimeout");
            clsres.PersistentState = queryObj.PropertyValue<bool>("PersistentState");
            // Private properties come from the whole WMI object, not from one named value, and are
            // converted back when the resource is saved.
            clsres.PrivateProperties = new PrivatePropertiesData(queryObj);
            clsres.QuorumCapable = queryObj.PropertyValue<bool>("QuorumCapable");
            clsres.RegistryCheckpoints = queryObj.PropertyValue<string[]>("RegistryCheckpoints");
            clsres.ResourceClass = queryObj.PropertyValue<uint>("ResourceClass");
            clsres.ResourceSpecificStatus = queryObj.PropertyValue<string>("ResourceSpecificStatus");
            clsres.RestartAction = queryObj.PropertyEnum<uint, RestartAct>("RestartAction", RestartAct.StateUnknown);
            clsres.RestartDelay = queryObj.PropertyValue<uint?>("RestartDelay");
            clsres.RestartPeriod = queryObj.PropertyValue<uint>("RestartPeriod");
            clsres.RestartThreshold = queryObj.PropertyValue<uint>("RestartThreshold");
            clsres.RetryPeriodOnFailure = queryObj.PropertyValue<uint>("RetryPeriodOnFailure");
            clsres.SeparateMonitor = queryObj.PropertyValue<bool>("SeparateMonitor");
            clsres.State = queryObj.PropertyEnum<uint, StateResources>("State", StateResources.Unknown);
            // Status is the one enum here decoded from a string rather than a uint.
            clsres.Status = queryObj.PropertyEnum<string, StatusResource>("Status", StatusResource.Unknown);
            clsres.Subclass = queryObj.PropertyValue<uint>("Subclass");
            // Assigning Type runs ResourceTypeNamesConstants.ConvertToWindowsResourceType, which
            // sets WindowsType as a side effect.
            clsres.Type = queryObj.PropertyValue<string>("Type");

            return clsres;
        }

        // Convert()

        public static void SaveManagementObject(this ResourceProperty clsres, WindowsOperationSystem opSystem)
        {
            // Redefine management object attribute
            clsres.Instance["Characteristics"] = (uint)clsres.Characteristics;
            // Only the settable fields are written; read-only values such as Name, State and
            // Status are never copied back.
            clsres.Instance["CoreResource"] = clsres.CoreResource;

            // Windows 2008, 2008R2
            if (opSystem.Equals(WindowsOperationSystem.Windows2008) ||
                opSystem.Equals(WindowsOperationSystem.Windows2008R2))
            {
                // DeadlockTimeout is written only on Windows 2008 and 2008R2, and DebugPrefix
                // below only on 2003 and 2003R2. On any other release, each keeps whatever the
                // instance already held.
                clsres.Instance["DeadlockTimeout"] = clsres.DeadlockTimeout;
            }

            // Windows 2003
            if (opSystem.Equals(WindowsOperationSystem.Windows2003) ||
                opSystem.Equals(WindowsOperationSystem.Windows2003R2))
            {
                clsres.Instance["DebugPrefix"] = clsres.DebugPrefix;
            }

            clsres.Instance["DeleteRequiresAllNodes"] = clsres.DeleteRequiresAllNodes;
            clsres.Instance["Description"] = clsres.Description;
            clsres.Instance["Flags"] = clsres.Flags;
            clsres.Instance["IsAlivePollInterval"] = clsres.IsAlivePollInterval;
            clsres.Instance["LocalQuorumCapable"] = clsres.LocalQuorumCapable;
            clsres.Instance["LooksAlivePollInterval"] = clsres.LooksAlivePollInterval;

            // Windows 2008, 2008R2
            if (opSystem.Equals(WindowsOperationSystem.Windows2008) ||
                opSystem.Equals(WindowsOperationSystem.Windows2008R2))
            {
                // MonitorProcessId and PendingTimeout share the same 2008 and 2008R2 gate as
                // DeadlockTimeout.
                clsres.Instance["MonitorProcessId"] = clsres.MonitorProcessId;
                clsres.Instance["PendingTimeout"] = clsres.PendingTimeout;
            }

            clsres.Instance["PersistentState"] = clsres.PersistentState;
            // Unlike the node save, private properties are written here on every release.
            clsres.Instance["PrivateProperties"] = clsres.PrivateProperties.ConvertToManagemenBasetObject();
            clsres.Instance["QuorumCapable"] = clsres.QuorumCapable;
            clsres.Instance["ResourceClass"] = clsres.ResourceClass;
            // RestartAction goes back as uint, the same raw type Convert decodes it from.
            clsres.Instance["RestartAction"] = (uint)clsres.RestartAction;
            clsres.Instance["RestartPeriod"] = clsres.RestartPeriod;
            clsres.Instance["RestartThreshold"] = clsres.RestartThreshold;
            clsres.Instance["RetryPeriodOnFailure"] = clsres.RetryPeriodOnFailure;
            clsres.Instance["SeparateMonitor"] = clsres.SeparateMonitor;
            clsres.Instance["Subclass"] = clsres.Subclass;
            // Both WindowsType and the Type string feed the name written here. Because Type's
            // setter recomputes WindowsType, change a resource's type through Type so the two
            // agree.
            clsres.Instance["Type"] = clsres.WindowsType.ConvertToResourcetypeName(clsres.Type);

            // Save Management Object
            clsres.Instance.Put();
        }

        // SaveManagementObject()
    }

    // ResourceTranslate
}
