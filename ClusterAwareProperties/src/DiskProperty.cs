using System;
using System.Management;

namespace ClusterAwareProperties
{
  /// <summary>
  /// Clase que administra los datos de un disco del cluster.
  /// </summary>
  public class DiskProperty : IDisposable
  {
    /// <summary>
    /// Kept so Dispose can release the same management object that was read.
    /// </summary>
    private readonly ManagementObject _classInstance = null;

    /// <summary>
    /// Private so a disk is only built from a checked management object; these defaults remain when
    /// a read fails.
    /// </summary>
    private DiskProperty()
    {
      Status = StatusResource.Unknown;
      Characteristics = CharacteristicsResource.Unknown;
    }

    /// <summary>
    /// Constructor de la clase.
    /// </summary>
    /// <param name="queryobj"></param>
    public DiskProperty(ManagementObject queryobj)
      : this()
    {
      // The object path text decides the class; both the assigned and the available disk classes
      // are accepted.
      string strval = queryobj.ToString();

      //Valida parámetro de entrada.
      if (strval.IndexOf("\\root\\MSCluster:MSCluster_Disk") == -1 && strval.IndexOf("\\root\\MSCluster:MSCluster_AvailableDisk") == -1)
        throw new ClusterManagerException(string.Format(Properties.Resources.Error_TypeClassInvalid, strval, @"\root\MSCluster:MSCluster_Disk or \root\MSCluster_AvailableDisk"));

      // Assigned before the conversion so Instance is already usable while it runs.
      _classInstance = queryobj;
      // Reads go through helpers that return defaults on error, so missing properties do not throw
      // here.
      DiskTranslate.Convert(this, queryobj);
    }

    /// <summary>
    /// Obtiene la instancia del objeto ManagementObject del disco.
    /// </summary>
    public ManagementObject Instance { get { return _classInstance; } }

    #region Properties

    /// <summary>
    /// Obtiene la propiedad del disco [MSCluster_Disk].[Caption].
    /// textual master: Represents a user-readable character string.
    /// </summary>
    public string Caption { get; internal set; }
    /// <summary>
    /// Obtiene la propiedad del disco [MSCluster_Disk].[Characteristics].
    /// textual master: Represents the characteristics of the physical disk device.
    /// </summary>
    public CharacteristicsResource Characteristics { get; set; }
    /// <summary>
    /// Obtiene la propiedad del disco [MSCluster_Disk].[Description].
    /// textual master: Represents a descriptive string for this disk. 
    /// </summary>
    public string Description { get; internal set; }
    /// <summary>
    /// Obtiene la propiedad del disco [MSCluster_Disk].[Flags].
    /// textual master: Represents the flags that are used for storage management.
    /// </summary>
    public UInt32 Flags { get; set; }
    /// <summary>
    /// Obtiene la propiedad del disco [MSCluster_Disk].[Id].
    /// textual master: Represents a 16-byte hexadecimal value that uniquely identifies the disk.
    /// </summary>
    public string Id { get; internal set; }
    /// <summary>
    /// Obtiene la propiedad del disco [MSCluster_Disk].[InstallDate].
    /// textual master: Indicates when this logical disk device is installed.
    /// </summary>
    public DateTime? InstallDate { get; internal set; }
    /// <summary>
    /// Obtiene la propiedad del disco [MSCluster_Disk].[Name].
    /// textual master: Represents the disk "storage name".
    /// </summary>
    public string Name { get; internal set; }
    /// <summary>
    /// Obtiene la propiedad del disco [MSCluster_Disk].[ScsiBus].
    /// textual master: Represents the Small Computer Systems Interface (SCSI) bus that was provided for the disk.
    /// </summary>
    public UInt32 ScsiBus { get; internal set; }
    /// <summary>
    /// Obtiene la propiedad del disco [MSCluster_Disk].[ScsiLun].
    /// textual master: Represents the Small Computer Systems Interface logical unit number (LUN) that was provided for this resource.
    /// </summary>
    public UInt32 ScsiLun { get; internal set; }
    /// <summary>
    /// Obtiene la propiedad del disco [MSCluster_Disk].[ScsiPort].
    /// textual master: Represents the Small Computer Systems Interface (SCSI) port that was provided for the disk.
    /// </summary>
    public UInt32 ScsiPort { get; internal set; }
    /// <summary>
    /// Obtiene la propiedad del disco [MSCluster_Disk].[ScsiTargetId].
    /// textual master: Represents the Small Computer Systems Interface bus identifier of the disk device.
    /// </summary>
    public UInt32 ScsiTargetId { get; internal set; }
    /// <summary>
    /// Obtiene la propiedad del disco [MSCluster_Disk].[Signature].
    /// textual master: Represents the signature that was provided for the disk.
    /// </summary>
    public UInt32 Signature { get; internal set; }
    /// <summary>
    /// Obtiene la propiedad del disco [MSCluster_Disk].[Status].
    /// textual master: Indicates the operational status of the cluster.
    /// </summary>
    public StatusResource Status { get; internal set; }

    #endregion Properties

    #region Methods

    /// <summary>
    /// Libera de memoria los recursos nativos de mangement object.
    /// </summary>
    public void Dispose()
    {
      // Instance is only null when construction did not finish; the check keeps Dispose from
      // throwing then.
      if (Instance != null)
      {
        // Frees the native resources of the wrapped object; the disk must not be used after this.
        Instance.Dispose();
      }
    }

    #endregion Methods
  }
}
