using System;
using System.Management;

namespace ClusterAwareProperties
{
  /// <summary>
  /// Clase que gestiona los datos de un tipo de recurso.
  /// </summary>
  public class ResourceTypeProperty : IDisposable
  {
    /// <summary>
    /// Kept so SaveManagementObject can write back into the same instance and call Put on it.
    /// </summary>
    private readonly ManagementObject _classInstance = null;

    /// <summary>
    /// Private so instances only come from a validated management object; these defaults remain
    /// when a read fails.
    /// </summary>
    private ResourceTypeProperty()
    {
      Status = StatusResource.Unknown;
      Characteristics = CharacteristisResourceType.Unknown;
    }

    /// <summary>
    /// Constructor de la clase.
    /// </summary>
    /// <param name="queryobj">Objeto que administra la información del tipo de recurso.</param>
    public ResourceTypeProperty(ManagementObject queryobj)
      : this()
    {
      // The path text of the object is used to check its class, so a disk or cluster object passed
      // here is rejected before any property is read.
      string strval = queryobj.ToString();

      //Valida parámetro de entrada.
      if (strval.IndexOf("\\root\\MSCluster:MSCluster_ResourceType") == -1)
        throw new ClusterManagerException(string.Format(Properties.Resources.Error_TypeClassInvalid, strval, "\\root\\MSCluster:MSCluster_ResourceType"));

      // Assigned before the conversion runs, so Instance is already set while Convert fills the
      // properties.
      _classInstance = queryobj;
      // Every read goes through helpers that swallow errors, so a missing or mistyped property
      // leaves the default value instead of throwing.
      ResourceTypeTranslate.Convert(this, queryobj);
    }

    #region Properties

    /// <summary>
    /// Obtiene la instancia del objeto ManagementObject del tipo de recurso.
    /// </summary>
    public ManagementObject Instance { get { return _classInstance; } }

    /// <summary>
    /// Obtiene el valor de la variable de windows [MSCluster_ResourceType].[Caption].
    /// Textual master: Represents a user-readable character string.
    /// </summary>
    public string Caption { get; internal set; }
    /// <summary>
    /// Obtiene el valor de la variable de windows [MSCluster_ResourceType].[InstallDate].
    /// Textual master: Indicates when or if the resource type was installed.
    /// </summary>
    public DateTime? InstallDate { get; internal set; }
    /// <summary>
    /// Obtiene el valor de la variable de windows [MSCluster_ResourceType].[Status].
    /// Textual master: Indicates the operational status of the cluster.
    /// </summary>
    public StatusResource Status { get; internal set; }
    /// <summary>
    /// Obtiene o ajusta el valor de la variable de windows [MSCluster_ResourceType].[Flags].
    /// Textual master: Provides additional information about a cluster resource.
    /// </summary>
    public UInt32 Flags { get; set; }
    /// <summary>
    /// Obtiene o ajusta el valor de la variable de windows [MSCluster_ResourceType].[Characteristics].
    /// Textual master: Represents the configuration characteristics of a resource type.
    /// </summary>
    public CharacteristisResourceType Characteristics { get; set; }

    /// <summary>
    /// Obtiene el valor de la variable de windows [MSCluster_ResourceType].[Name].
    /// Textual master: Represents the name of the type of resource for this Cluster service.
    /// </summary>
    public string Name { get; internal set; }
    /// <summary>
    /// Obtiene o ajusta el valor de la variable de windows [MSCluster_ResourceType].[DisplayName].
    /// Textual master: Indicates the name of the resource that is shown to the users.
    /// </summary>
    public string DisplayName { get; set; }
    /// <summary>
    /// Obtiene o ajusta el valor de la variable de windows [MSCluster_ResourceType].[Description].
    /// Textual master: Represents the description of the cluster resource.
    /// </summary>
    public string Description { get; set; }
    /// <summary>
    /// Obtiene o ajusta el valor de la variable de windows [MSCluster_ResourceType].[AdminExtensions].
    /// Textual master: Represents the administrative extension DLLs needed to manage resources of this type.
    /// </summary>
    public string[] AdminExtensions { get; set; }
    /// <summary>
    /// Obtiene el valor de la variable de windows [MSCluster_ResourceType].[DllName].
    /// Textual master: Indicates the name of the resource DLL corresponding to this resource type.
    /// </summary>
    public string DllName { get; internal set; }
    /// <summary>
    /// Obtiene o ajusta el valor de la variable de windows [MSCluster_ResourceType].[IsAlivePollInterval].
    /// Textual master: Defines the interval in milliseconds that the cluster resource monitor calls the resource DLL.
    /// </summary>
    public uint IsAlivePollInterval { get; set; }
    /// <summary>
    /// Obtiene o ajusta el valor de la variable de windows [MSCluster_ResourceType].[LooksAlivePollInterval].
    /// Textual master: Indicates the interval, in milliseconds, for the cluster resource monitor to call the resource DLL.
    /// </summary>
    public uint LooksAlivePollInterval { get; set; }
    /// <summary>
    /// Obtiene o ajusta el valor de la variable de windows [MSCluster_ResourceType].[QuorumCapable].
    /// Textual master: Indicates whether a resource is capable of serving as a cluster quorum resource.
    /// </summary>
    public bool QuorumCapable { get; set; }
    /// <summary>
    /// Obtiene o ajusta el valor de la variable de windows [MSCluster_ResourceType].[LocalQuorumCapable].
    /// Textual master: Indicates whether a resource is capable of serving as a local quorum resource.
    /// </summary>
    public bool? LocalQuorumCapable { get; set; }
    /// <summary>
    /// Obtiene el valor de la variable de windows [MSCluster_ResourceType].[DeleteRequiresAllNodes].
    /// Textual master: The resource can be deleted only when the node is in active mode.
    /// </summary>
    public bool DeleteRequiresAllNodes { get; internal set; }
    /// <summary>
    /// Obtiene o ajusta el valor de la variable de windows [MSCluster_ResourceType].[DeadlockTimeout].
    /// Textual master: Indicates the deadlock timeout for this resource type.
    /// </summary>
    public uint? DeadlockTimeout { get; set; }
    /// <summary>
    /// Obtiene o ajusta el valor de la variable de windows [MSCluster_ResourceType].[PendingTimeout].
    /// Textual master: Indicates the time delay allowed for the resource to transition to the offline or online state from the offline or online pending state.
    /// </summary>
    public uint? PendingTimeout { get; set; }
    /// <summary>
    /// Obtiene o ajusta el valor de la variable de windows [MSCluster_ResourceType].[PrivateProperties].
    /// Textual master: Represents the private properties that the control application has for the resource.
    /// </summary>
    public PrivatePropertiesData PrivateProperties { get; set; }

    #endregion Properties

    #region Methods

    /// <summary>
    /// Libera de memoria los recursos nativos de mangement object.
    /// </summary>
    public void Dispose()
    {
      // Instance is only null when construction did not finish; the check keeps Dispose from
      // throwing in that case.
      if (Instance != null)
      {
        // Disposes the shared management object, so after this the object should not be saved
        // again.
        Instance.Dispose();
      }
    }

    #endregion Methods
  }
}
