/*
 * Copies resource type settings between a WMI ManagementObject and a ResourceTypeProperty in both
 * directions. Convert reads every property through the PropertyValue and PropertyEnum helpers,
 * which fall back to defaults instead of throwing. SaveManagementObject writes the editable ones
 * back onto Instance, choosing some by Windows version, then commits them with one Put.
 */
using System;
using System.Management;

namespace ClusterAwareProperties
{
  /// <summary>
  /// Clase que administra los cambios de administración al recurso del cluster.
  /// </summary>
  public static class ResourceTypeTranslate
  {
    /// <summary>
    /// Traduce los datos de ResourceType para versión 6.x
    /// </summary>
    /// <param name="clsres">Clase que almacena los datos.</param>
    /// <param name="queryObj">ManagementObject que contiene los datos del tipo de recurso.</param>
    /// <returns></returns>
    public static ResourceTypeProperty Convert(this ResourceTypeProperty clsres, ManagementObject queryObj)
    {
      // A missing or null value gives null for reference and nullable types, and zero or false for
      // the plain uint, UInt32 and bool properties.
      clsres.AdminExtensions = queryObj.PropertyValue<string[]>("AdminExtensions");
      clsres.Caption = queryObj.PropertyValue<string>("Caption");
      // Characteristics is matched by number against the enum members and falls back to Unknown
      // when nothing matches.
      clsres.Characteristics = queryObj.PropertyEnum<UInt32, CharacteristisResourceType>("Characteristics", CharacteristisResourceType.Unknown);
      clsres.DeadlockTimeout = queryObj.PropertyValue<uint?>("DeadlockTimeout");
      clsres.DeleteRequiresAllNodes = queryObj.PropertyValue<bool>("DeleteRequiresAllNodes");
      clsres.Description = queryObj.PropertyValue<string>("Description");
      clsres.DisplayName = queryObj.PropertyValue<string>("DisplayName");
      clsres.DllName = queryObj.PropertyValue<string>("DllName");
      clsres.Flags = queryObj.PropertyValue<UInt32>("Flags");
      clsres.InstallDate = queryObj.PropertyValue<DateTime?>("InstallDate");
      clsres.IsAlivePollInterval = queryObj.PropertyValue<uint>("IsAlivePollInterval");
      clsres.LocalQuorumCapable = queryObj.PropertyValue<bool?>("LocalQuorumCapable");
      clsres.LooksAlivePollInterval = queryObj.PropertyValue<uint>("LooksAlivePollInterval");
      clsres.Name = queryObj.PropertyValue<string>("Name");
      clsres.PendingTimeout = queryObj.PropertyValue<uint?>("PendingTimeout");
      clsres.PrivateProperties = new PrivatePropertiesData(queryObj);
      clsres.QuorumCapable = queryObj.PropertyValue<bool>("QuorumCapable");
      // Status is matched by member name against the string WMI returns; without an exact match it
      // stays Unknown.
      clsres.Status = queryObj.PropertyEnum<string, StatusResource>("Status", StatusResource.Unknown);
      
      return clsres;
    }

    /// <summary>
    /// Salva los datos de ResourceType clase a ManagementObject para la versión 6.x
    /// </summary>
    /// <param name="clsres">Clase con los datos.</param>
    /// <param name="opSystem">Sistema operativo.</param>
    public static void SaveManagementObject(this ResourceTypeProperty clsres, WindowsOperationSystem opSystem)
    {
      // AdminExtensions, Characteristics, Description, DisplayName, Flags, both poll intervals and
      // QuorumCapable are written for every system. Characteristics goes back as its UInt32
      // number.
      clsres.Instance["AdminExtensions"] = clsres.AdminExtensions;
      clsres.Instance["Characteristics"] = (UInt32)clsres.Characteristics;

      if (opSystem == WindowsOperationSystem.Windows2008 || opSystem == WindowsOperationSystem.Windows2008R2)
        clsres.Instance["DeadlockTimeout"] = clsres.DeadlockTimeout;

      clsres.Instance["Description"] = clsres.Description;
      clsres.Instance["DisplayName"] = clsres.DisplayName;
      clsres.Instance["Flags"] = clsres.Flags;
      clsres.Instance["IsAlivePollInterval"] = clsres.IsAlivePollInterval;

      // LocalQuorumCapable is sent only on the 2003 family, while DeadlockTimeout, PendingTimeout
      // and PrivateProperties go only to the 2008 family.
      if (opSystem == WindowsOperationSystem.Windows2003 || opSystem == WindowsOperationSystem.Windows2003R2)
        clsres.Instance["LocalQuorumCapable"] = clsres.LocalQuorumCapable;

      clsres.Instance["LooksAlivePollInterval"] = clsres.LooksAlivePollInterval;

      if (opSystem == WindowsOperationSystem.Windows2008 || opSystem == WindowsOperationSystem.Windows2008R2)
        clsres.Instance["PendingTimeout"] = clsres.PendingTimeout;
      if (opSystem == WindowsOperationSystem.Windows2008 || opSystem == WindowsOperationSystem.Windows2008R2)
        clsres.Instance["PrivateProperties"] = clsres.PrivateProperties.ConvertToManagemenBasetObject();

      clsres.Instance["QuorumCapable"] = clsres.QuorumCapable;

      // Put commits all the assignments at once. Name, Caption, DllName, InstallDate, Status and
      // DeleteRequiresAllNodes are read by Convert but never written back.
      clsres.Instance.Put();
    }
  }
}
