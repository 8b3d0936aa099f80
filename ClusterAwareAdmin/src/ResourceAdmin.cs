/*
 * Runs cluster resource administration through WMI. Each public method first checks that the
 * shared ClusterManagerAdmin is connected. It then validates its string arguments and checks that
 * the named resources, types, groups or nodes exist. Next it fills a WMI parameter object and
 * invokes the matching method, either on the MSCluster_Resource class (for creation) or on the
 * resource's own management instance fetched from the manager. When the manager caches instances,
 * a successful call updates that cache by reloading the affected resource or dropping its entry.
 * Argument and state failures throw ClusterManagerException directly. Anything thrown during the
 * WMI call or the cache update is rewrapped with an operation label, and the original is kept as
 * the inner exception.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Management;

#endregion

namespace ClusterAwareAdmin
{
    /// <summary>
    /// Hands the manager's ManagerInstance to the base resource methods and keeps the manager
    /// itself. Every method here reads its connection flag, WMI scope, existence lookups, operating
    /// system value and instance cache.
    /// </summary>
    public class ResourceAdmin : ClusterAware.ResourceMethods
    {
        #region Constructor

        /// <summary>
        /// Set once in the constructor and never reassigned, so every operation on this object acts
        /// on the connection and cache of that one manager.
        /// </summary>
        private readonly ClusterManagerAdmin _managerclass;

        /// <summary>
        /// The base call reads managerclass.ManagerInstance before the field is assigned, so a null
        /// manager fails there with a NullReferenceException rather than later in a method.
        /// </summary>
        public ResourceAdmin(ClusterManagerAdmin managerclass)
            : base(managerclass.ManagerInstance)
        {
            _managerclass = managerclass;
        }

        #endregion

        #region Public Method Region

       /// <summary>Creates a new resource based on a given resource type.</summary>
       /// <param name="groupName">Cluster group name where the resource will be created.</param>
       /// <param name="resourceName">Name of the resource to create.</param>
       /// <param name="resourceType">Type of the resource used to create a resource instance. For a list of valid types, see GetResourceTypeNames.</param>
       /// <param name="separateMonitor">true to cause the monitor to be run in a separate process; otherwise, false.</param>
        public void Create(string groupName, string resourceName, string resourceType, bool separateMonitor)
        {
            // The connection test comes before any argument check, so a disconnected manager is
            // reported as such even when the arguments are also empty or unknown.
            if (!_managerclass.IsConnected)
            {
                throw new ClusterAwareProperties.ClusterManagerException(ClusterAwareAdmin.Properties.Resources.Error_NotConnected);
            }

            // IsNullOrEmpty rejects only null and "", so a name made only of spaces passes this
            // check and reaches WMI unchanged. The string "groupName" is the argument name placed
            // into the error message.
            if (string.IsNullOrEmpty(groupName)) throw new ClusterAwareProperties.ClusterManagerException(string.Format(ClusterAwareAdmin.Properties.Resources.Error_ParamEmpty, "groupName"));
            if (string.IsNullOrEmpty(resourceName)) throw new ClusterAwareProperties.ClusterManagerException(string.Format(ClusterAwareAdmin.Properties.Resources.Error_ParamEmpty, "resourceName"));
            if (string.IsNullOrEmpty(resourceType)) throw new ClusterAwareProperties.ClusterManagerException(string.Format(ClusterAwareAdmin.Properties.Resources.Error_ParamEmpty, "resourceType"));
            // The resource type is checked before the group step below. An unknown type therefore
            // throws before any group is created, and the cluster is left as it was.
            if (!_managerclass.ResourceTypes.ExistResourceType(resourceType)) throw new ClusterAwareProperties.ClusterManagerException(string.Format(ClusterAwareAdmin.Properties.Resources.Error_ParamNotExist, "ResourceType", resourceType));
            // A missing group is not an error here. The group is created on the spot, before the
            // WMI call, so it exists by the time CreateResource runs. This call sits outside the
            // try block, so its exceptions reach the caller unwrapped.
            if (!_managerclass.Groups.ExistGroup(groupName))
            {
                _managerclass.Groups.Create(groupName);
            }

            try
            {
                // Creation is a static method of the MSCluster_Resource WMI class, so unlike the
                // other operations it binds to the class in the manager's scope and not to an
                // existing resource instance.
                const string resourcePath = "MSCluster_Resource";
                var managementPath = new ManagementPath(resourcePath);

                // The using statements dispose both the class object and its parameter object when
                // the block ends, whether the invocation succeeds or throws.
                using (var resourceClass =
                    new ManagementClass(_managerclass.ScopeManager, managementPath, new ObjectGetOptions()))
                using (ManagementBaseObject inParams = resourceClass.GetMethodParameters("CreateResource"))
                {
                    // The property names Group, ResourceName, ResourceType and SeparateMonitor
                    // have to match the CreateResource parameters of the WMI class. Each is filled
                    // straight from the validated arguments.
                    inParams["Group"] = groupName;
                    inParams["ResourceName"] = resourceName;
                    inParams["ResourceType"] = resourceType;
                    inParams["SeparateMonitor"] = separateMonitor;

                    // The output parameters returned by InvokeMethod are not read, so the caller
                    // learns of a failure only through an exception. Passing null as the options
                    // argument means default invocation options.
                    resourceClass.InvokeMethod("CreateResource", inParams, null);
                    // With caching on, the new resource is loaded into the cache under the name
                    // the caller gave. For example, Create("G1", "Disk X", type, false) refreshes
                    // the Resources cache for "Disk X".
                    if (_managerclass.CacheInstances)
                    {
                        _managerclass.Refresh(ClusterAware.RefreshOption.Resources, resourceName);
                    }
                }
            }
            catch (ManagementException me)
            {
                throw new ClusterAwareProperties.ClusterManagerException(
                    string.Format(ClusterAwareAdmin.Properties.Resources.Error_MethodExecute, "Resource.Create", me.Message), me);
            }
            catch (Exception e)
            {
                // The general catch repeats the management catch's message shape, so callers see
                // one exception type for every failure that happens after validation.
                throw new ClusterAwareProperties.ClusterManagerException(
                   string.Format(ClusterAwareAdmin.Properties.Resources.Error_MethodExecute, "Resource.Create", e.Message), e);
            }
        }

        /// <summary>Deletes a resource.</summary>
        /// <param name="resourceName">Name of the resource.</param>
        public void Delete(string resourceName)
        {
            // Connection is tested before the name, so a disconnected manager wins over an empty
            // argument.
            if (!_managerclass.IsConnected)
            {
                throw new ClusterAwareProperties.ClusterManagerException(ClusterAwareAdmin.Properties.Resources.Error_NotConnected);
            }

            if (string.IsNullOrEmpty(resourceName)) throw new ClusterAwareProperties.ClusterManagerException(string.Format(ClusterAwareAdmin.Properties.Resources.Error_ParamEmpty, "resourceName"));
            // Deleting a name the manager does not know throws here, before any WMI call, rather
            // than leaving WMI to report it.
            if (!_managerclass.Resources.ExistResource(resourceName)) throw new ClusterAwareProperties.ClusterManagerException(string.Format(ClusterAwareAdmin.Properties.Resources.Error_ParamNotExist, "Resource", resourceName));

            try
            {
                // GetResource supplies a ResourceProperty whose Instance is the resource's
                // management object. DeleteResource is invoked on that object, so no parameters
                // need to identify the resource.
                ClusterAwareProperties.ResourceProperty resource = _managerclass.Resources.GetResource(resourceName);
                // DeleteResource takes no input values. The parameter object is still fetched and
                // passed through unchanged, and the using statement disposes it afterwards.
                using (ManagementBaseObject inParams = resource.Instance.GetMethodParameters("DeleteResource"))
                {
                    resource.Instance.InvokeMethod("DeleteResource", inParams, null);
                    if (_managerclass.CacheInstances)
                    {
                        // After deletion the cache entry is removed instead of refreshed, because
                        // the name no longer refers to a resource that could be reloaded. Removal
                        // happens only after InvokeMethod returns, so a failed delete leaves the
                        // cache untouched.
                        _managerclass.ResourceInstances.Remove(resourceName);
                    }
                }
            }
            catch (ManagementException me)
            {
                // Failures here carry the label "Resources.Delete" in the formatted message, with
                // the caught exception kept as inner exception.
                throw new ClusterAwareProperties.ClusterManagerException(
                    string.Format(ClusterAwareAdmin.Properties.Resources.Error_MethodExecute, "Resources.Delete", me.Message), me);
            }
            catch (Exception e)
            {
                throw new ClusterAwareProperties.ClusterManagerException(
                    string.Format(ClusterAwareAdmin.Properties.Resources.Error_MethodExecute, "Resources.Delete", e.Message), e);
            }
        }

        /// <summary>Adds an existing resource to this resource's dependency list.</summary>
        public void AddDependency(string resourceName, string resourceDependency)
        {
            // Same guard order as the other methods: connection, then empty names, then existence
            // of both names.
            if (!_managerclass.IsConnected)
            {
                throw new ClusterAwareProperties.ClusterManagerException(ClusterAwareAdmin.Properties.Resources.Error_NotConnected);
            }
            if (string.IsNullOrEmpty(resourceName)) throw new ClusterAwareProperties.ClusterManagerException(string.Format(ClusterAwareAdmin.Properties.Resources.Error_ParamEmpty, "resourceName"));
            if (string.IsNullOrEmpty(resourceDependency)) throw new ClusterAwareProperties.ClusterManagerException(string.Format(ClusterAwareAdmin.Properties.Resources.Error_ParamEmpty, "resourceDependency"));
            // Both resources must already exist. The one that gains the dependency is checked
            // first, so when both are missing the error names resourceName.
            if (!_managerclass.Resources.ExistResource(resourceName)) throw new ClusterAwareProperties.ClusterManagerException(string.Format(ClusterAwareAdmin.Properties.Resources.Error_ParamNotExist, "Resource", resourceName));
            if (!_managerclass.Resources.ExistResource(resourceDependency)) throw new ClusterAwareProperties.ClusterManagerException(string.Format(ClusterAwareAdmin.Properties.Resources.Error_ParamNotExist, "Resource", resourceDependency));

            try
            {
                // The method runs on resourceName's own instance, and the other resource is passed
                // by name in the "Resource" parameter. After the call, resourceName depends on
                // resourceDependency, not the reverse.
                ClusterAwareProperties.ResourceProperty resource = _managerclass.Resources.GetResource(resourceName);
                using (ManagementBaseObject inParams = resource.Instance.GetMethodParameters("AddDependency"))
                {
                    inParams["Resource"] = resourceDependency;
                    resource.Instance.InvokeMethod("AddDependency", inParams, null);
                    if (_managerclass.CacheInstances)
                    {
                        // Only the dependent resource is reloaded into the cache. The cached entry
                        // for resourceDependency is left as it was.
                        _managerclass.Refresh(ClusterAware.RefreshOption.Resources, resourceName);
                    }
                }
            }
            catch (ManagementException me)
            {
                // The label "Resources.AddDependency" in the wrapped message identifies this
                // operation. The original exception stays available as inner exception.
                throw new ClusterAwareProperties.ClusterManagerException(
                    string.Format(ClusterAwareAdmin.Properties.Resources.Error_MethodExecute, "Resources.AddDependency", me.Message), me);
            }
            catch (Exception e)
            {
                throw new ClusterAwareProperties.ClusterManagerException(
                    string.Format(ClusterAwareAdmin.Properties.Resources.Error_MethodExecute, "Resources.AddDependency", e.Message), e);
            }
        }

        /// <summary>Removes a resource from this resource's dependency list.</summary>
        public void RemoveDependency(string resourceName, string resourceRemove)
        {
            // Checked before anything else, matching every other method in this class.
            if (!_managerclass.IsConnected)
            {
                throw new ClusterAwareProperties.ClusterManagerException(ClusterAwareAdmin.Properties.Resources.Error_NotConnected);
            }

            if (string.IsNullOrEmpty(resourceName)) throw new ClusterAwareProperties.ClusterManagerException(string.Format(ClusterAwareAdmin.Properties.Resources.Error_ParamEmpty, "resourceName"));
            if (string.IsNullOrEmpty(resourceRemove)) throw new ClusterAwareProperties.ClusterManagerException(string.Format(ClusterAwareAdmin.Properties.Resources.Error_ParamEmpty, "resourceRemove"));
            if (!_managerclass.Resources.ExistResource(resourceName)) throw new ClusterAwareProperties.ClusterManagerException(string.Format(ClusterAwareAdmin.Properties.Resources.Error_ParamNotExist, "Resource", resourceName));
            // The resource being removed from the list must still exist as a cluster resource. A
            // name that was already deleted is rejected here, before WMI is asked.
            if (!_managerclass.Resources.ExistResource(resourceRemove)) throw new ClusterAwareProperties.ClusterManagerException(string.Format(ClusterAwareAdmin.Properties.Resources.Error_ParamNotExist, "Resource", resourceRemove));

            try
            {
                // As with AddDependency, the call goes to resourceName's instance and the resource
                // to drop is named in the "Resource" parameter.
                ClusterAwareProperties.ResourceProperty resource = _managerclass.Resources.GetResource(resourceName);
                using (ManagementBaseObject inParams = resource.Instance.GetMethodParameters("RemoveDependency"))
                {
                    inParams["Resource"] = resourceRemove;
                    resource.Instance.InvokeMethod("RemoveDependency", inParams, null);
                    if (_managerclass.CacheInstances)
                    {
                        // Only resourceName's cache entry is reloaded, since that is the resource
                        // whose dependency list changed.
                        _managerclass.Refresh(ClusterAware.RefreshOption.Resources, resourceName);
                    }
                }
            }
            catch (ManagementException me)
            {
                throw new ClusterAwareProperties.ClusterManagerException(
                    string.Format(ClusterAwareAdmin.Properties.Resources.Error_MethodExecute, "Resources.RemoveDependency", me.Message), me);
            }
            catch (Exception e)
            {
                throw new ClusterAwareProperties.ClusterManagerException(
                    string.Format(ClusterAwareAdmin.Properties.Resources.Error_MethodExecute, "Resources.RemoveDependency", e.Message), e);
            }
        }

        /// <summary>Sets a dependency expression for a resource.</summary>
        public void SetDependencies(string resourceName, string expression)
        {
            // The connection check precedes the operating system check, so a disconnected manager
            // is reported first.
            if (!_managerclass.IsConnected)
            {
                throw new ClusterAwareProperties.ClusterManagerException(ClusterAwareAdmin.Properties.Resources.Error_NotConnected);
            }

            // The platform check comes before argument validation. On a manager whose
            // OperationSystem is Windows2003 or Windows2000 the call is refused even with bad
            // arguments, and the message names both the system and "SetDependencies".
            if (_managerclass.OperationSystem == ClusterAwareProperties.WindowsOperationSystem.Windows2003 || _managerclass.OperationSystem == ClusterAwareProperties.WindowsOperationSystem.Windows2000)
            {
                throw new ClusterAwareProperties.ClusterManagerException(
                    string.Format(ClusterAwareAdmin.Properties.Resources.Error_SystemNotSuportMethod, _managerclass.OperationSystem, "SetDependencies"));
            }

            // Only resourceName is validated. The expression argument is not checked at all, so a
            // null or empty expression is passed to WMI as given.
            if (string.IsNullOrEmpty(resourceName)) throw new ClusterAwareProperties.ClusterManagerException(string.Format(ClusterAwareAdmin.Properties.Resources.Error_ParamEmpty, "resourceName"));
            if (!_managerclass.Resources.ExistResource(resourceName)) throw new ClusterAwareProperties.ClusterManagerException(string.Format(ClusterAwareAdmin.Properties.Resources.Error_ParamNotExist, "Resource", resourceName));

            try
            {
                ClusterAwareProperties.ResourceProperty resource = _managerclass.Resources.GetResource(resourceName);
                // The parameter object is built from the resource instance's own SetDependencies
                // signature, and its single "Expression" value is filled below.
                using (ManagementBaseObject inParams = resource.Instance.GetMethodParameters("SetDependencies"))
                {
                    // The whole expression string is handed over as one value. Its syntax is not
                    // parsed or checked on this side, so WMI alone decides whether it is valid.
                    inParams["Expression"] = expression;
                    resource.Instance.InvokeMethod("SetDependencies", inParams, null);
                    if (_managerclass.CacheInstances)
                    {
                        // The resource is reloaded so that the cached entry reflects the replaced
                        // dependency set.
                        _managerclass.Refresh(ClusterAware.RefreshOption.Resources, resourceName);
                    }
                }
            }
            catch (ManagementException me)
            {
                throw new ClusterAwareProperties.ClusterManagerException(
                    string.Format(ClusterAwareAdmin.Properties.Resources.Error_MethodExecute, "Resources.SetDependencies", me.Message), me);
            }
            catch (Exception e)
            {
                throw new ClusterAwareProperties.ClusterManagerException(
                    string.Format(ClusterAwareAdmin.Properties.Resources.Error_MethodExecute, "Resources.SetDependencies", e.Message), e);
            }
        }

        /// <summary>Renames a resource.</summary>
        public void Rename(string resourceName, string newresourceName)
        {
            // Connection is tested before both names.
            if (!_managerclass.IsConnected)
            {
                throw new ClusterAwareProperties.ClusterManagerException(ClusterAwareAdmin.Properties.Resources.Error_NotConnected);
            }

            if (string.IsNullOrEmpty(resourceName)) throw new ClusterAwareProperties.ClusterManagerException(string.Format(ClusterAwareAdmin.Properties.Resources.Error_ParamEmpty, "resourceName"));
            if (string.IsNullOrEmpty(newresourceName)) throw new ClusterAwareProperties.ClusterManagerException(string.Format(ClusterAwareAdmin.Properties.Resources.Error_ParamEmpty, "newresourceName"));
            if (!_managerclass.Resources.ExistResource(resourceName)) throw new ClusterAwareProperties.ClusterManagerException(string.Format(ClusterAwareAdmin.Properties.Resources.Error_ParamNotExist, "Resource", resourceName));
            // Renaming onto a name that already belongs to a resource is refused with the
            // already-exists message. Renaming a resource to its own current name also fails here,
            // because that name exists.
            if (_managerclass.Resources.ExistResource(newresourceName)) throw new ClusterAwareProperties.ClusterManagerException(string.Format(ClusterAwareAdmin.Properties.Resources.Error_AlreadyExist, "Resource", newresourceName));

            try
            {
                ClusterAwareProperties.ResourceProperty resource = _managerclass.Resources.GetResource(resourceName);
                using (ManagementBaseObject inParams = resource.Instance.GetMethodParameters("Rename"))
                {
                    // The WMI Rename method takes the target name in its "newName" parameter. The
                    // old name is implied by the instance the method is invoked on.
                    inParams["newName"] = newresourceName;
                    resource.Instance.InvokeMethod("Rename", inParams, null);
                    if (_managerclass.CacheInstances)
                    {
                        // The cache is keyed by name, so the old key is dropped and the entry is
                        // reloaded under the new one. For example, renaming "Disk X" to "Disk Y"
                        // removes "Disk X" from ResourceInstances and then refreshes "Disk Y".
                        _managerclass.ResourceInstances.Remove(resourceName);
                        _managerclass.Refresh(ClusterAware.RefreshOption.Resources, newresourceName);
                    }
                }
            }
            catch (ManagementException me)
            {
                // The label "Resources.Rename" marks failures here, including a failure of the
                // cache update after a rename that already succeeded.
                throw new ClusterAwareProperties.ClusterManagerException(
                    string.Format(ClusterAwareAdmin.Properties.Resources.Error_MethodExecute, "Resources.Rename", me.Message), me);
            }
            catch (Exception e)
            {
                throw new ClusterAwareProperties.ClusterManagerException(
                    string.Format(ClusterAwareAdmin.Properties.Resources.Error_MethodExecute, "Resources.Rename", e.Message), e);
            }
        }

        /// <summary>Adds a registry key to the list of resource checkpoints.</summary>
        /// <param name="checkpointName">name of the registry key. For example, "Software\\MyCompany\\MyProduct".</param>
        public void AddRegistryCheckpoint(string resourceName, string checkpointName)
        {
            // Guard order: connection, then empty arguments, then existence of the resource.
            if (!_managerclass.IsConnected)
            {
                throw new ClusterAwareProperties.ClusterManagerException(ClusterAwareAdmin.Properties.Resources.Error_NotConnected);
            }

            if (string.IsNullOrEmpty(resourceName)) throw new ClusterAwareProperties.ClusterManagerException(string.Format(ClusterAwareAdmin.Properties.Resources.Error_ParamEmpty, "resourceName"));
            // The checkpoint name is only checked for being non-empty. This method does not test
            // whether the registry key exists or is already listed, so WMI decides those cases.
            if (string.IsNullOrEmpty(checkpointName)) throw new ClusterAwareProperties.ClusterManagerException(string.Format(ClusterAwareAdmin.Properties.Resources.Error_ParamEmpty, "checkpointName"));
            if (!_managerclass.Resources.ExistResource(resourceName)) throw new ClusterAwareProperties.ClusterManagerException(string.Format(ClusterAwareAdmin.Properties.Resources.Error_ParamNotExist, "Resource", resourceName));

            try
            {
                // The checkpoint is attached to the resource whose instance runs the method, so
                // resourceName selects the target.
                ClusterAwareProperties.ResourceProperty resource = _managerclass.Resources.GetResource(resourceName);
                using (ManagementBaseObject inParams = resource.Instance.GetMethodParameters("AddRegistryCheckpoint"))
                {
                    // The key path is passed exactly as given in "CheckpointName", with no
                    // normalisation of separators or case.
                    inParams["CheckpointName"] = checkpointName;
                    resource.Instance.InvokeMethod("AddRegistryCheckpoint", inParams, null);
                    if (_managerclass.CacheInstances)
                    {
                        // The resource is reloaded so that its cached properties reflect the
                        // longer checkpoint list.
                        _managerclass.Refresh(ClusterAware.RefreshOption.Resources, resourceName);
                    }
                }
            }
            catch (ManagementException me)
            {
                // Failures are reported under "Resources.AddRegistryCheckpoint".
                throw new ClusterAwareProperties.ClusterManagerException(
                    string.Format(ClusterAwareAdmin.Properties.Resources.Error_MethodExecute, "Resources.AddRegistryCheckpoint", me.Message), me);
            }
            catch (Exception e)
            {
                throw new ClusterAwareProperties.ClusterManagerException(
                    string.Format(ClusterAwareAdmin.Properties.Resources.Error_MethodExecute, "Resources.AddRegistryCheckpoint", e.Message), e);
            }
        }

        /// <summary>Removes a registry key from the list of resource checkpoints.</summary>
        /// <param name="checkpointName">name of the registry key. For example, "Software\\MyCompany\\MyProduct".</param>
        public void RemoveRegistryCheckpoint(string resourceName, string checkpointName)
        {
            // Same connection-first guard as the add counterpart.
            if (!_managerclass.IsConnected)
            {
                throw new ClusterAwareProperties.ClusterManagerException(ClusterAwareAdmin.Properties.Resources.Error_NotConnected);
            }

            if (string.IsNullOrEmpty(resourceName)) throw new ClusterAwareProperties.ClusterManagerException(string.Format(ClusterAwareAdmin.Properties.Resources.Error_ParamEmpty, "resourceName"));
            // As when adding, only emptiness is checked. Whether the key is actually in the
            // checkpoint list is left to WMI.
            if (string.IsNullOrEmpty(checkpointName)) throw new ClusterAwareProperties.ClusterManagerException(string.Format(ClusterAwareAdmin.Properties.Resources.Error_ParamEmpty, "checkpointName"));
            if (!_managerclass.Resources.ExistResource(resourceName)) throw new ClusterAwareProperties.ClusterManagerException(string.Format(ClusterAwareAdmin.Properties.Resources.Error_ParamNotExist, "Resource", resourceName));

            try
            {
                ClusterAwareProperties.ResourceProperty resource = _managerclass.Resources.GetResource(resourceName);
                // Built from the resource instance's RemoveRegistryCheckpoint signature, which
                // takes the same single "CheckpointName" value as the add method.
                using (ManagementBaseObject inParams = resource.Instance.GetMethodParameters("RemoveRegistryCheckpoint"))
                {
                    inParams["CheckpointName"] = checkpointName;
                    resource.Instance.InvokeMethod("RemoveRegistryCheckpoint", inParams, null);
                    if (_managerclass.CacheInstances)
                    {
                        // The resource is reloaded so that its cache entry no longer shows the
                        // removed key.
                        _managerclass.Refresh(ClusterAware.RefreshOption.Resources, resourceName);
                    }
                }
            }
            catch (ManagementException me)
            {
                // Wrapped under "Resources.RemoveRegistryCheckpoint", with the cause kept as inner
                // exception.
                throw new ClusterAwareProperties.ClusterManagerException(
                    string.Format(ClusterAwareAdmin.Properties.Resources.Error_MethodExecute, "Resources.RemoveRegistryCheckpoint", me.Message), me);
            }
            catch (Exception e)
            {
                throw new ClusterAwareProperties.ClusterManagerException(
                    string.Format(ClusterAwareAdmin.Properties.Resources.Error_MethodExecute, "Resources.RemoveRegistryCheckpoint", e.Message), e);
            }
        }

        /// <summary>Adds a cryptographic key to the list of resource checkpoints.</summary>
        /// <param name="checkpointName">Name of the cryptographic key.</param>
        public void AddCryptoCheckpoint(string resourceName, string checkpointName)
        {
            // Connection comes first here as well.
            if (!_managerclass.IsConnected)
            {
                throw new ClusterAwareProperties.ClusterManagerException(ClusterAwareAdmin.Properties.Resources.Error_NotConnected);
            }

            if (string.IsNullOrEmpty(resourceName)) throw new ClusterAwareProperties.ClusterManagerException(string.Format(ClusterAwareAdmin.Properties.Resources.Error_ParamEmpty, "resourceName"));
            // The key name must be non-empty. Its format is not checked here, and any such check
            // is left to WMI.
            if (string.IsNullOrEmpty(checkpointName)) throw new ClusterAwareProperties.ClusterManagerException(string.Format(ClusterAwareAdmin.Properties.Resources.Error_ParamEmpty, "checkpointName"));
            if (!_managerclass.Resources.ExistResource(resourceName)) throw new ClusterAwareProperties.ClusterManagerException(string.Format(ClusterAwareAdmin.Properties.Resources.Error_ParamNotExist, "Resource", resourceName));

            try
            {
                ClusterAwareProperties.ResourceProperty resource = _managerclass.Resources.GetResource(resourceName);
                // Mirrors the registry checkpoint flow but calls AddCryptoCheckpoint on the
                // resource's instance.
                using (ManagementBaseObject inParams = resource.Instance.GetMethodParameters("AddCryptoCheckpoint"))
                {
                    // The crypto key name goes into the same "CheckpointName" parameter that the
                    // registry methods use.
                    inParams["CheckpointName"] = checkpointName;
                    resource.Instance.InvokeMethod("AddCryptoCheckpoint", inParams, null);
                    if (_managerclass.CacheInstances)
                    {
                        // The resource is reloaded so that the cached entry includes the new
                        // crypto checkpoint.
                        _managerclass.Refresh(ClusterAware.RefreshOption.Resources, resourceName);
                    }
                }
            }
            catch (ManagementException me)
            {
                // Errors carry the "Resources.AddCryptoCheckpoint" label.
                throw new ClusterAwareProperties.ClusterManagerException(
                    string.Format(ClusterAwareAdmin.Properties.Resources.Error_MethodExecute, "Resources.AddCryptoCheckpoint", me.Message), me);
            }
            catch (Exception e)
            {
                throw new ClusterAwareProperties.ClusterManagerException(
                    string.Format(ClusterAwareAdmin.Properties.Resources.Error_MethodExecute, "Resources.AddCryptoCheckpoint", e.Message), e);
            }
        }

        /// <summary>Removes a cryptographic key from the list of resource checkpoints.</summary>
        /// <param name="checkpointName">Name of the cryptographic key.</param>
        public void RemoveCryptoCheckpoint(string resourceName, string checkpointName)
        {
            // Same connection-first guard as the add counterpart.
            if (!_managerclass.IsConnected)
            {
                throw new ClusterAwareProperties.ClusterManagerException(ClusterAwareAdmin.Properties.Resources.Error_NotConnected);
            }

            if (string.IsNullOrEmpty(resourceName)) throw new ClusterAwareProperties.ClusterManagerException(string.Format(ClusterAwareAdmin.Properties.Resources.Error_ParamEmpty, "resourceName"));
            // Only emptiness is checked, and WMI decides whether the key is present in the list.
            if (string.IsNullOrEmpty(checkpointName)) throw new ClusterAwareProperties.ClusterManagerException(string.Format(ClusterAwareAdmin.Properties.Resources.Error_ParamEmpty, "checkpointName"));
            if (!_managerclass.Resources.ExistResource(resourceName)) throw new ClusterAwareProperties.ClusterManagerException(string.Format(ClusterAwareAdmin.Properties.Resources.Error_ParamNotExist, "Resource", resourceName));

            try
            {
                ClusterAwareProperties.ResourceProperty resource = _managerclass.Resources.GetResource(resourceName);
                // Uses the RemoveCryptoCheckpoint signature of the resource's own instance.
                using (ManagementBaseObject inParams = resource.Instance.GetMethodParameters("RemoveCryptoCheckpoint"))
                {
                    inParams["CheckpointName"] = checkpointName;
                    resource.Instance.InvokeMethod("RemoveCryptoCheckpoint", inParams, null);
                    if (_managerclass.CacheInstances)
                    {
                        // The resource is reloaded so that the removed key no longer appears in
                        // its cached properties.
                        _managerclass.Refresh(ClusterAware.RefreshOption.Resources, resourceName);
                    }
                }
            }
            catch (ManagementException me)
            {
                // Errors carry the "Resources.RemoveCryptoCheckpoint" label.
                throw new ClusterAwareProperties.ClusterManagerException(
                    string.Format(ClusterAwareAdmin.Properties.Resources.Error_MethodExecute, "Resources.RemoveCryptoCheckpoint", me.Message), me);
            }
            catch (Exception e)
            {
                throw new ClusterAwareProperties.ClusterManagerException(
                    string.Format(ClusterAwareAdmin.Properties.Resources.Error_MethodExecute, "Resources.RemoveCryptoCheckpoint", e.Message), e);
            }
        }

        /// <summary>Adds an existing cluster node to the list of nodes on which this resource can be active.</summary>
        public void AddPossibleOwner(string resourceName, string nodeName)
        {
            // Connection first, then platform, then arguments.
            if (!_managerclass.IsConnected)
            {
                throw new ClusterAwareProperties.ClusterManagerException(ClusterAwareAdmin.Properties.Resources.Error_NotConnected);
            }

            // Managers reporting Windows2003 or Windows2000 are refused before the arguments are
            // looked at, with a message naming the system and "AddPossibleOwner".
            if (_managerclass.OperationSystem == ClusterAwareProperties.WindowsOperationSystem.Windows2003 || _managerclass.OperationSystem == ClusterAwareProperties.WindowsOperationSystem.Windows2000)
            {
                throw new ClusterAwareProperties.ClusterManagerException(
                    string.Format(ClusterAwareAdmin.Properties.Resources.Error_SystemNotSuportMethod, _managerclass.OperationSystem, "AddPossibleOwner"));
            }

            if (string.IsNullOrEmpty(resourceName)) throw new ClusterAwareProperties.ClusterManagerException(string.Format(ClusterAwareAdmin.Properties.Resources.Error_ParamEmpty, "resourceName"));
            if (string.IsNullOrEmpty(nodeName)) throw new ClusterAwareProperties.ClusterManagerException(string.Format(ClusterAwareAdmin.Properties.Resources.Error_ParamEmpty, "nodeName"));
            if (!_managerclass.Resources.ExistResource(resourceName)) throw new ClusterAwareProperties.ClusterManagerException(string.Format(ClusterAwareAdmin.Properties.Resources.Error_ParamNotExist, "Resource", resourceName));
            // The node must be known to the manager's Nodes collection. An unknown node name
            // throws here and never reaches WMI.
            if (!_managerclass.Nodes.ExistNode(nodeName)) throw new ClusterAwareProperties.ClusterManagerException(string.Format(ClusterAwareAdmin.Properties.Resources.Error_ParamNotExist, "Node", nodeName));

            try
            {
                // The owner list belongs to the resource, so the call goes to the resource's
                // instance and the node is named in a parameter.
                ClusterAwareProperties.ResourceProperty resource = _managerclass.Resources.GetResource(resourceName);
                using (ManagementBaseObject inParams = resource.Instance.GetMethodParameters("AddPossibleOwner"))
                {
                    // The node is passed only by name in "NodeName". No node object is fetched or
                    // changed.
                    inParams["NodeName"] = nodeName;
                    resource.Instance.InvokeMethod("AddPossibleOwner", inParams, null);
                    if (_managerclass.CacheInstances)
                    {
                        // Only the resource's cache entry is reloaded. Cached node data is not
                        // refreshed by this call.
                        _managerclass.Refresh(ClusterAware.RefreshOption.Resources, resourceName);
                    }
                }
            }
            catch (ManagementException me)
            {
                // Errors carry the "Resources.AddPossibleOwner" label.
                throw new ClusterAwareProperties.ClusterManagerException(
                    string.Format(ClusterAwareAdmin.Properties.Resources.Error_MethodExecute, "Resources.AddPossibleOwner", me.Message), me);
            }
            catch (Exception e)
            {
                throw new ClusterAwareProperties.ClusterManagerException(
                    string.Format(ClusterAwareAdmin.Properties.Resources.Error_MethodExecute, "Resources.AddPossibleOwner", e.Message), e);
            }
        }

        /// <summary>Removes a cluster node from the list of nodes on which this resource can be active.</summary>
        public void RemovePossibleOwner(string resourceName, string nodeName)
        {
            // Connection first, then the platform check, then the arguments, as in
            // AddPossibleOwner.
            if (!_managerclass.IsConnected)
            {
                throw new ClusterAwareProperties.ClusterManagerException(ClusterAwareAdmin.Properties.Resources.Error_NotConnected);
            }

            // The same two operating system values are refused here as in AddPossibleOwner, so the
            // add and remove calls are accepted on the same set of platforms.
            if (_managerclass.OperationSystem == ClusterAwareProperties.WindowsOperationSystem.Windows2003 || _managerclass.OperationSystem == ClusterAwareProperties.WindowsOperationSystem.Windows2000)
            {
                throw new ClusterAwareProperties.ClusterManagerException(
                    string.Format(ClusterAwareAdmin.Properties.Resources.Error_SystemNotSuportMethod, _managerclass.OperationSystem, "RemovePossibleOwner"));
            }

            if (string.IsNullOrEmpty(resourceName)) throw new ClusterAwareProperties.ClusterManagerException(string.Format(ClusterAwareAdmin.Properties.Resources.Error_ParamEmpty, "resourceName"));
            if (string.IsNullOrEmpty(nodeName)) throw new ClusterAwareProperties.ClusterManagerException(string.Format(ClusterAwareAdmin.Properties.Resources.Error_ParamEmpty, "nodeName"));
            if (!_managerclass.Resources.ExistResource(resourceName)) throw new ClusterAwareProperties.ClusterManagerException(string.Format(ClusterAwareAdmin.Properties.Resources.Error_ParamNotExist, "Resource", resourceName));
            // The node must still be known to the manager. A node that has left the cluster cannot
            // be removed from the owner list through this method.
            if (!_managerclass.Nodes.ExistNode(nodeName)) throw new ClusterAwareProperties.ClusterManagerException(string.Format(ClusterAwareAdmin.Properties.Resources.Error_ParamNotExist, "Node", nodeName));

            try
            {
                // The resource's management instance carries the RemovePossibleOwner method, and
                // the node is identified only by name.
                ClusterAwareProperties.ResourceProperty resource = _managerclass.Resources.GetResource(resourceName);
                using (
                    ManagementBaseObject inParams = resource.Instance.GetMethodParameters("RemovePossibleOwner"))
                {
                    inParams["NodeName"] = nodeName;
                    resource.Instance.InvokeMethod("RemovePossibleOwner", inParams, null);
                    if (_managerclass.CacheInstances)
                    {
                        // The resource is reloaded so that its cached owner list drops the node.
                        _managerclass.Refresh(ClusterAware.RefreshOption.Resources, resourceName);
                    }
                }
            }
            catch (ManagementException me)
            {
                // Errors carry the "Resources.RemovePossibleOwner" label, with the original
                // exception kept as inner exception.
                throw new ClusterAwareProperties.ClusterManagerException(
                    string.Format(ClusterAwareAdmin.Properties.Resources.Error_MethodExecute, "Resources.RemovePossibleOwner", me.Message), me);
            }
            catch (Exception e)
            {
                throw new ClusterAwareProperties.ClusterManagerException(
                    string.Format(ClusterAwareAdmin.Properties.Resources.Error_MethodExecute, "Resources.RemovePossibleOwner", e.Message), e);
            }
        }

        #endregion
    }
}
