/*
 * Adds creation and deletion of cluster resource types to the read methods inherited from
 * ResourceTypeMethods. Create calls CreateResourceType on the MSCluster_ResourceType WMI class
 * with a name, display name, DLL name and two poll intervals. Delete calls DeleteResourceType on
 * the instance of an existing type. Both require a connected manager and non-empty names, and both
 * wrap failures in the WMI step in ClusterManagerException. When instances are cached, they
 * refresh the created type or remove the deleted one from the cache.
 */
using System;
using System.Collections.Generic;
using System.Management;

using ClusterAware;
using ClusterAwareProperties;
using ClusterAwareWMI;

namespace ClusterAwareAdmin
{
    public class ResourceTypeAdmin : ResourceTypeMethods
    {
        /// <summary>
        /// The admin manager; its ManagerInstance feeds the base class, and this reference gives
        /// the scope, the connection state and the resource-type cache.
        /// </summary>
        private readonly ClusterManagerAdmin _managerclass;

        public ResourceTypeAdmin(ClusterManagerAdmin managerclass)
            : base(managerclass.ManagerInstance)
        { 
            _managerclass = managerclass;
        }

        /// <summary>
        /// Create a Resource type
        /// </summary>
        /// <param name="resourcetypeName">The resource type name</param>
        /// <param name="displayname">The display name</param>
        /// <param name="dllname">The dll name</param>
        /// <param name="looksAlivePollInterval">The LooksAlive poll interval</param>
        /// <param name="isAlivePollInterval">The IsAlive poll interval</param>
        public void Create(string resourcetypeName, string displayname, string dllname, uint looksAlivePollInterval, uint isAlivePollInterval)
        {
            if (!_managerclass.IsConnected)
                throw new ClusterManagerException(Properties.Resources.Error_NotConnected);

            if (String.IsNullOrEmpty(resourcetypeName))
                throw new ClusterManagerException(String.Format(Properties.Resources.Error_ParamEmpty,"resourceTypeName"));

            if (String.IsNullOrEmpty(displayname))
                throw new ClusterManagerException(String.Format(Properties.Resources.Error_ParamEmpty, "displayname"));

            // The two poll intervals are not checked, so any uint including zero is passed to WMI
            // as given, and Create does not test whether the name is already taken.
            if (String.IsNullOrEmpty(dllname))
                throw new ClusterManagerException(String.Format(Properties.Resources.Error_ParamEmpty, "dllname"));

            try
            {
                ManagementPath systemClusterResourceTypePath = new ManagementPath("MSCluster_ResourceType");
                // Invoked on the class through ScopeManager because no instance of the new type
                // exists yet; the parameter names set below must match the CreateResourceType
                // definition.
                using (ManagementClass ResourceType = new ManagementClass(_managerclass.ScopeManager, systemClusterResourceTypePath, new ObjectGetOptions()))
                {
                    // The cache refresh after the call also runs inside this try, so a refresh
                    // error is reported as a Create failure even though the type has already been
                    // created.
                    using (ManagementBaseObject inParams = ResourceType.GetMethodParameters("CreateResourceType"))
                    {
                        inParams["Name"] = resourcetypeName;
                        inParams["DisplayName"] = displayname;
                        inParams["DLLName"] = dllname;
                        inParams["LooksAlivePollInterval"] = looksAlivePollInterval;
                        inParams["IsAlivePollInterval"] = isAlivePollInterval;

                        // Make the WMI method call
                        ResourceType.InvokeMethod("CreateResourceType", inParams, null);

                        // If the caller has requested notification, refresh the instance
                        if (_managerclass.CacheInstances)
                            _managerclass.Refresh(RefreshOption.ResourceTypes, resourcetypeName);
                    }
                }
            }
            catch (ManagementException mex)
            {
                throw new ClusterManagerException(String.Format(Properties.Resources.Error_MethodExecute, "ResourceTypes.Create", mex.Message), mex);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(String.Format(Properties.Resources.Error_MethodExecute, "ResourceTypes.Create", ex.Message), ex);
            }
        }

        /// <summary>
        /// Delete a resource type
        /// </summary>
        /// <param name="resourcetypeName">The resource type name</param>
        public void Delete(string resourcetypeName)
        {
            if (!_managerclass.IsConnected)
                throw new ClusterManagerException(Properties.Resources.Error_NotConnected);

            if (String.IsNullOrEmpty(resourcetypeName))
                throw new ClusterManagerException(String.Format(Properties.Resources.Error_ParamEmpty, "resourcetypeName"));

            // Existence is checked through the manager's ResourceTypes before the try, so an
            // unknown name gives the not-exist error rather than a wrapped WMI error.
            if (!_managerclass.ResourceTypes.ExistResourceType(resourcetypeName))
                throw new ClusterManagerException(String.Format(Properties.Resources.Error_ParamNotExist, "Resourcetype", resourcetypeName));

            try
            {
                // The WMI object for the type is fetched through the helper's GetResourceType, and
                // DeleteResourceType is invoked on the instance it returns.
                ResourceTypeProperty resourcetype = new ClusterWmiHelpper().GetResourceType(resourcetypeName, _managerclass.ScopeManager);

                // If the helper returned null, the Instance access would throw, and the general
                // catch would report it as a Delete failure.
                using (ManagementBaseObject inParams = resourcetype.Instance.GetMethodParameters("DeleteResourceType"))
                {
                    // After the delete, the cached entry is only removed by name when caching is
                    // on; nothing is refreshed because the type no longer exists.
                    resourcetype.Instance.InvokeMethod("DeleteResourceType", inParams, null);
    
                    // If the caller has requested notification, refresh the instance
                    if (_managerclass.CacheInstances)
                        _managerclass.ResourceTypeInstances.Remove(resourcetypeName);
                }
            }
            catch (ManagementException mex)
            {
                throw new ClusterManagerException(String.Format(Properties.Resources.Error_MethodExecute, "ResourceTypes.Delete", mex.Message), mex);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(String.Format(Properties.Resources.Error_MethodExecute, "ResourceTypes.Delete", ex.Message), ex);
            }
        }


    }
}
