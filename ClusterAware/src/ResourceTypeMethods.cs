using System;
using System.Linq;
using ClusterAware.Properties;
using ClusterAwareProperties;
using ClusterAwareWMI;

namespace ClusterAware
{
    /// <summary>
    /// ResourceType class manage all methods with a resource type.
    /// </summary>
    public class ResourceTypeMethods
    {
        private readonly ClusterManager _managerclass;

        /// <summary>
        /// Parameterless constructor is private so an instance always gets a manager through the
        /// public constructor, which chains to it.
        /// </summary>
        private ResourceTypeMethods()
        {
        }

        /// <summary>
        /// constructor of the class.
        /// </summary>
        /// <param name="managerclass">is a instance of the manager class</param>
        public ResourceTypeMethods(ClusterManager managerclass)
            : this()
        {
            // The manager is not checked for null here; a null manager fails at the first
            // IsConnected access in any method.
            _managerclass = managerclass;
        }

        /// <summary>
        /// property of the manager class.
        /// </summary>
        public ClusterManager ManagerInstance
        {
            get { return _managerclass; }
        }

        /// <summary>
        /// this method return true if exist the resourcetype into cluster.
        /// </summary>
        /// <param name="resourceTypeName">specify the name of the resourcetype else throw a exception if not exist</param>
        /// <returns></returns>
        public bool ExistResourceType(string resourceTypeName)
        {
            // Every public method checks the connection first, so a disconnected manager fails
            // with the not-connected error before any argument is validated.
            if (!_managerclass.IsConnected)
            {
                throw new ClusterManagerException(Resources.Error_NotConnected);
            }

            // A null or empty name is rejected before the cache or WMI is touched, because a
            // dictionary lookup with a null key would throw.
            if (string.IsNullOrEmpty(resourceTypeName))
            {
                throw new ClusterManagerException(string.Format(Resources.Error_ParamEmpty, "resourceTypeName"));
            }

            // With caching on, the answer comes only from the cached dictionary, so a type added
            // to the cluster after the cache was filled reports false here.
            if (_managerclass.CacheInstances)
            {
                return _managerclass.ResourceTypeInstances.ContainsKey(resourceTypeName);
            }

            try
            {
                ResourceTypeProperty resourceType = new ClusterWmiHelpper().GetResourceType(resourceTypeName, _managerclass.ScopeManager);
                return resourceType != null;
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(string.Format(Resources.Error_MethodExecute, "ResourceTypes.ExistResourceType", ex.Message), ex);
            }
        }

        /// <summary>
        /// this method get all resourcetypes into cluster.
        /// </summary>
        /// <returns></returns>
        public ResourceTypeProperty[] GetResourceTypes()
        {
            if (!_managerclass.IsConnected)
            {
                throw new ClusterManagerException(Resources.Error_NotConnected);
            }

            try
            {
                // With caching on, the result is a new array copied from the cached dictionary's
                // values; adding or removing items in it does not change the cache.
                return _managerclass.CacheInstances ? _managerclass.ResourceTypeInstances.Values.ToArray() : new ClusterWmiHelpper().GetResourceTypes(_managerclass.ScopeManager);
            }
            catch (System.Management.ManagementException ex)
            {
                throw new ClusterManagerException(string.Format(Resources.Error_MethodExecute, "ResourceTypes.GetResourceTypes", ex.Message), ex);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(string.Format(Resources.Error_MethodExecute, "ResourceTypes.GetResourceTypes", ex.Message), ex);
            }
        }

        /// <summary>
        /// this method get a specific resourcetype
        /// </summary>
        /// <param name="resourcetypeName">specify the name of the resourcetype else throw a exception</param>
        /// <returns></returns>
        public ResourceTypeProperty GetResourceType(string resourcetypeName)
        {
            if (!_managerclass.IsConnected)
            {
                throw new ClusterManagerException(Resources.Error_NotConnected);
            }

            if (string.IsNullOrEmpty(resourcetypeName))
            {
                throw new ClusterManagerException(string.Format(Resources.Error_ParamEmpty, "resourceTypeName"));
            }

            // With caching on, a missing name is rejected here so the dictionary indexer below
            // never raises a bare KeyNotFoundException.
            if (_managerclass.CacheInstances)
            {
                if (!_managerclass.ResourceTypeInstances.ContainsKey(resourcetypeName))
                {
                    throw new ClusterManagerException(string.Format(Resources.Error_ParamNotExist, "Resourcetype", resourcetypeName));
                }
            }

            ResourceTypeProperty resourcetype;
            try
            {
                // Without caching, a null result of the WMI helper gets the same not-exist error
                // as a cache miss, below.
                resourcetype = _managerclass.CacheInstances ? _managerclass.ResourceTypeInstances[resourcetypeName] : new ClusterWmiHelpper().GetResourceType(resourcetypeName, _managerclass.ScopeManager);
            }
            catch (System.Management.ManagementException ex)
            {
                throw new ClusterManagerException(string.Format(Resources.Error_MethodExecute, "ResourceTypes.GetResourceType", ex.Message), ex);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(string.Format(Resources.Error_MethodExecute, "ResourceTypes.GetResourceType", ex.Message), ex);
            }
            if (resourcetype == null)
            {
                throw new ClusterManagerException(string.Format(Resources.Error_ParamNotExist, "Resourcetype", resourcetypeName));
            }
            return resourcetype;
        }

        /// <summary>
        /// this method save a resourcetype. Can create a resourcetype but is not recomended
        /// </summary>
        /// <param name="resClass">specify a instance with the resourcetype</param>
        /// <returns></returns>
        public ResourceTypeProperty Save(ResourceTypeProperty resClass)
        {
            if (!_managerclass.IsConnected)
            {
                throw new ClusterManagerException(Resources.Error_NotConnected);
            }

            if (resClass == null)
            {
                throw new ClusterManagerException(string.Format(Resources.Error_ParamEmpty, "Resclass"));
            }

            // With caching on, a name missing from the cache is rejected even if the type exists
            // on the cluster, so Save never creates a new cache entry here.
            if (_managerclass.CacheInstances)
            {
                if (!_managerclass.ResourceTypeInstances.ContainsKey(resClass.Name))
                {
                    throw new ClusterManagerException(string.Format(Resources.Error_ParamNotExist, "ResourceType", resClass.Name));
                }
            }
            else
            {
                // ExistResourceType throws lookup failures, so a WMI error at this point surfaces
                // as itself and not as a not-exist error.
                if (!this.ExistResourceType(resClass.Name))
                {
                    throw new ClusterManagerException(string.Format(Resources.Error_ParamNotExist, "ResourceType", resClass.Name));
                }
            }

            try
            {
                // The order matters: the change is written first, then the type is read back from
                // WMI so the caller and the cache get the values the cluster actually stored, not
                // the values that were passed in.
                ResourceTypeTranslate.SaveManagementObject(resClass, _managerclass.OperationSystem);
                ResourceTypeProperty resourcetypeObj = new ClusterWmiHelpper().GetResourceType(resClass.Name, _managerclass.ScopeManager);
                // The cache entry is replaced only after both the write and the read-back succeed;
                // if either throws, the cache keeps the old object.
                if (_managerclass.CacheInstances)
                {
                    _managerclass.ResourceTypeInstances[resClass.Name] = resourcetypeObj;
                }

                return resourcetypeObj;
            }
            catch (System.Management.ManagementException ex)
            {
                throw new ClusterManagerException(string.Format(Resources.Error_MethodExecute, "ResourceTypes.Save", ex.Message), ex);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(string.Format(Resources.Error_MethodExecute, "ResourceTypes.Save", ex.Message), ex);
            }
        }

        /// <summary>
        /// this method return all resource of the specified resourcetype.
        /// </summary>
        /// <param name="resourcetypeName">specify the name of the resourcetype</param>
        /// <returns></returns>
        public ResourceProperty[] GetResources(string resourcetypeName)
        {
            if (!_managerclass.IsConnected)
            {
                throw new ClusterManagerException(Resources.Error_NotConnected);
            }

            if (string.IsNullOrEmpty(resourcetypeName))
            {
                throw new ClusterManagerException(string.Format(Resources.Error_ParamEmpty, "resourcetypeName"));
            }

            // This check goes through the cache when caching is on, but the resources themselves
            // are always read live from WMI below.
            if (!this.ExistResourceType(resourcetypeName))
            {
                throw new ClusterManagerException(string.Format(Resources.Error_ParamNotExist, "Resourcetype", resourcetypeName));
            }

            try
            {
                return new ClusterWmiHelpper().FindResourcesByResourceType(resourcetypeName, _managerclass.ScopeManager);
            }
            catch (System.Management.ManagementException ex)
            {
                throw new ClusterManagerException(string.Format(Resources.Error_MethodExecute, "ResourceTypes.GetResources", ex.Message), ex);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(string.Format(Resources.Error_MethodExecute, "ResourceTypes.GetResources", ex.Message), ex);
            }
        }
    }
}
