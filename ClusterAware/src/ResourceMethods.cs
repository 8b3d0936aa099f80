/*
 * Runs resource operations for a cluster manager. It checks for a connected manager and a
 * non-empty name, then reads a resource either from the manager's cached dictionary or by a fresh
 * WMI lookup through ClusterWmiHelpper, and invokes WMI methods on the resource's management
 * instance. All state lives in the ClusterManager given to the constructor: its connection flag,
 * cache switch, resource dictionary, query scope, operating system and groups. Commands that
 * change a resource refresh that one cached entry afterwards when caching is on, so later cached
 * reads see the new state. Errors raised inside the work are rethrown as ClusterManagerException,
 * with the operation's label and the original as inner exception.
 */
using System;
using System.Linq;
using ClusterAwareProperties;
using ClusterAwareWMI;
using System.Management;
using ClusterAware.Properties;

namespace ClusterAware
{
    /// <summary>
    /// Each public method runs its guard checks before its try block, so guard errors reach the
    /// caller as they are. Anything thrown inside the try is wrapped with the Error_MethodExecute
    /// message.
    /// </summary>
    public class ResourceMethods
    {
        /// <summary>
        /// Read on every call and never replaced. A null manager passed to the constructor gives a
        /// NullReferenceException on the first IsConnected check, which sits outside any wrapping
        /// try.
        /// </summary>
        private readonly ClusterManager _managerclass;

        /// <summary>
        /// Private, so an instance can only be made with a manager, through the public constructor
        /// that chains here.
        /// </summary>
        private ResourceMethods()
        {
        }

        public ResourceMethods(ClusterManager managerclass)
            : this()
        {
            _managerclass = managerclass;
        }

        /// <summary>
        /// Returns the manager given at construction; the readonly field means it cannot change
        /// afterwards.
        /// </summary>
        public ClusterManager ManagerInstance
        {
            get { return _managerclass; }
        }

        #region Methods

        /// <summary>
        /// Tells whether a resource of that name exists. With caching on, the answer comes only
        /// from the manager's dictionary, so a resource added on the cluster after the last refresh
        /// reads as absent; without caching it asks WMI on each call. Most commands below use it as
        /// their existence guard before fetching the resource again.
        /// </summary>
        public bool ExistResource(string resourceName)
        {
            if (!_managerclass.IsConnected)
                throw new ClusterManagerException(Resources.Error_NotConnected);

            if (String.IsNullOrEmpty(resourceName))
                throw new ClusterManagerException(string.Format(Resources.Error_ParamEmpty, "resourceName"));

            // This branch makes no WMI call, so it needs no exception handling.
            if (_managerclass.CacheInstances)
            {
                return _managerclass.ResourceInstances.ContainsKey(resourceName);
            }


            //get from wmi server
            try
            {
                // Only "not found" is reported as false; a connection or permission error of the
                // WMI lookup is thrown with its cause.
                var res = new ClusterWmiHelpper().GetResource(resourceName, _managerclass.ScopeManager);
                return (res != null);
            }
            catch (Exception ex)
            {
                // Every failure, ManagementException included, is wrapped with the label
                // Resources.ExistResource. Callers that use this method as a guard get that
                // wrapped error rather than false.
                throw new ClusterManagerException(string.Format(Resources.Error_MethodExecute, "Resources.ExistResource", ex.Message), ex);
            }
        }

        /// <summary>
        /// Returns every resource. With caching on, it is a new array built from the dictionary
        /// values, so later cache changes do not alter it; otherwise it is the result of a fresh
        /// WMI query.
        /// </summary>
        public ResourceProperty[] GetResources()
        {
            // Only the connection is checked, since there is no argument to validate.
            if (!_managerclass.IsConnected)
                throw new ClusterManagerException(Resources.Error_NotConnected);

            try
            {
                return (_managerclass.CacheInstances)
                           ? _managerclass.ResourceInstances.Values.ToArray()
                           : new ClusterWmiHelpper().GetResources(_managerclass.ScopeManager);
            }
            catch (ManagementException mex)
            {
                // Both catches build the same message; the ManagementException catch only
                // separates WMI errors from the rest by type.
                throw new ClusterManagerException(string.Format(Resources.Error_MethodExecute, "Resources.GetResources", mex.Message), mex);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(string.Format(Resources.Error_MethodExecute, "Resources.GetResources", ex.Message), ex);
            }
        }

        /// <summary>
        /// Unlike ExistResource, a missing name is an error here: both the cached path and the WMI
        /// path throw Error_ParamNotExist instead of returning null.
        /// </summary>
        public ResourceProperty GetResource(String resourceName)
        {
            if (!_managerclass.IsConnected)
                throw new ClusterManagerException(Resources.Error_NotConnected);

            if (String.IsNullOrEmpty(resourceName))
                throw new ClusterManagerException(string.Format(Resources.Error_ParamEmpty, "resourceName"));

            if (_managerclass.CacheInstances)
            {
                // Checked first so a missing key gives the library's own not-exist error instead
                // of the dictionary's KeyNotFoundException.
                if (!_managerclass.ResourceInstances.ContainsKey(resourceName))
                    throw new ClusterManagerException(string.Format(Resources.Error_ParamNotExist, "Resource", resourceName));

                return _managerclass.ResourceInstances[resourceName];
            }
            
           
            //call server
            ResourceProperty resource;
            try
            {
                // Without caching, a null result from the helper gets the same "not exist" error
                // as the cached path, below.
                resource = new ClusterWmiHelpper().GetResource(resourceName, _managerclass.ScopeManager);
            }
            catch (ManagementException mex)
            {
                throw new ClusterManagerException(string.Format(Resources.Error_MethodExecute, "Resources.GetResource", mex.Message), mex);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(string.Format(Resources.Error_MethodExecute, "Resources.GetResource", ex.Message), ex);
            }
            // Kept outside the try so this not-exist error reaches the caller without the
            // Error_MethodExecute wrapping.
            if (resource == null)
                throw new ClusterManagerException(string.Format(Resources.Error_ParamNotExist, "Resource", resourceName));
            return resource;
        }

        /// <summary>
        /// Takes the resource offline through the WMI TakeOffline method, passing segtimeout as its
        /// TimeOut argument. In non-cached mode the resource is looked up twice: once by
        /// ExistResource and once to get the instance to invoke on.
        /// </summary>
        public void TakeOffline(String resourceName, uint segtimeout)
        {
            if (!_managerclass.IsConnected)
                throw new ClusterManagerException(Resources.Error_NotConnected);

            if (String.IsNullOrEmpty(resourceName))
                throw new ClusterManagerException(string.Format(Resources.Error_ParamEmpty, "resourceName"));

            // The guards run in order: connection, empty name, existence. Each failure throws
            // before any WMI method runs.
            if (!ExistResource(resourceName))
                throw new ClusterManagerException(string.Format(Resources.Error_ParamNotExist, "Resource", resourceName));

            try
            {
                //pega o resource
                ResourceProperty res = (_managerclass.CacheInstances)
                                           ? _managerclass.ResourceInstances[resourceName]
                                           : new ClusterWmiHelpper().GetResource(resourceName, _managerclass.ScopeManager);

                // GetMethodParameters supplies the input parameter object of the named WMI method;
                // the using block disposes it after the call and the refresh.
                using (ManagementBaseObject inParams = res.Instance.GetMethodParameters("TakeOffline"))
                {
                    // The uint is stored without conversion, so a value of 0 is passed on as 0 and
                    // its meaning is left to the WMI method.
                    inParams["TimeOut"] = segtimeout;

                    // Execute the method.
                    res.Instance.InvokeMethod("TakeOffline", inParams, null);
                    
                    //refresh resources on Manager
                    if (_managerclass.CacheInstances)
                    {
                        // Runs only when InvokeMethod returned without throwing, so a failed
                        // command leaves the cached entry as it was.
                        _managerclass.Refresh(RefreshOption.Resources, resourceName);
                    }
                }
            }
            catch (ManagementException mex)
            {
                throw new ClusterManagerException(string.Format(Resources.Error_MethodExecute, "Resources.TakeOffline", mex.Message), mex);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(string.Format(Resources.Error_MethodExecute, "Resources.TakeOffline", ex.Message), ex);
            }
        }

        /// <summary>
        /// Mirrors TakeOffline with the WMI BringOnline method: the same guards, the same TimeOut
        /// argument taken from segtimeout, and the same refresh of the one cached entry on success.
        /// </summary>
        public void BringOnline(String resourceName, uint segtimeout)
        {
            if (!_managerclass.IsConnected)
                throw new ClusterManagerException(Resources.Error_NotConnected);

            if (String.IsNullOrEmpty(resourceName))
                throw new ClusterManagerException(string.Format(Resources.Error_ParamEmpty, "resourceName"));

            if (!ExistResource(resourceName))
                throw new ClusterManagerException(string.Format(Resources.Error_ParamNotExist, "Resource", resourceName));

            try
            {
                //pega o resource
                ResourceProperty res = (_managerclass.CacheInstances)
                                           ? _managerclass.ResourceInstances[resourceName]
                                           : new ClusterWmiHelpper().GetResource(resourceName, _managerclass.ScopeManager);

                using (ManagementBaseObject inParams = res.Instance.GetMethodParameters("BringOnline"))
                {
                    inParams["TimeOut"] = segtimeout;

                    // Execute the method.
                    res.Instance.InvokeMethod("BringOnline", inParams, null);

                    //refresh resources on Manager
                    if (_managerclass.CacheInstances)
                    {
                        _managerclass.Refresh(RefreshOption.Resources, resourceName);
                    }
                }

            }
            catch (ManagementException mex)
            {
                throw new ClusterManagerException(string.Format(Resources.Error_MethodExecute, "Resources.BringOnline", mex.Message), mex);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(string.Format(Resources.Error_MethodExecute, "Resources.BringOnline", ex.Message), ex);
            }
        }


        /// <summary>
        /// Saves without a restart. With forceRestart false the resource state is never examined,
        /// and the timeout of 0 is never used.
        /// </summary>
        public ResourceProperty Save(ResourceProperty resClass)
        {
            return Save(resClass, false, 0);
        }

        /// <exception cref="ClusterManagerException">.</exception>  
        public ResourceProperty Save(ResourceProperty resClass, bool forceRestart, uint timeoutRestart)
        {

            // Writes resClass back through ResourceTranslate.SaveManagementObject for the
            // manager's operating system. It then reads the resource again from WMI and returns
            // that fresh copy, not the object passed in.
            if (!_managerclass.IsConnected)
                throw new ClusterManagerException(Resources.Error_NotConnected);

            // Checked before ExistResource so resClass.Name is never read from null. An empty name
            // then fails inside ExistResource with its own empty-parameter error.
            if (resClass == null)
                throw new ClusterManagerException(string.Format(Resources.Error_ParamEmpty, "Resclass"));

            if (!ExistResource(resClass.Name))
                throw new ClusterManagerException(string.Format(Resources.Error_ParamNotExist, "Resource", resClass.Name));
            
            try
            {
                // Example: forceRestart true, State Online and timeoutRestart 30 give
                // TakeOffline(name, 30), the save, then BringOnline(name, 30). With State Offline,
                // or with forceRestart false, only the save runs and the resource keeps its
                // current state.
                var needRestart = false;

                // What resource has been open, you need restart for update
                if (forceRestart && resClass.State == StateResources.Online)
                {
                    needRestart = true;
                    // State is read from resClass as the caller holds it, not queried from the
                    // cluster at this point. If the save below throws, control jumps to the
                    // catches before BringOnline, so a resource taken offline here stays offline.
                    TakeOffline(resClass.Name, timeoutRestart);
                }
                    
                // update
                ResourceTranslate.SaveManagementObject(resClass, _managerclass.OperationSystem);

                // restart
                if (needRestart)
                    BringOnline(resClass.Name, timeoutRestart);
                
                
                //get updated property on wmiServer
                ResourceProperty res = new ClusterWmiHelpper().GetResource(resClass.Name, _managerclass.ScopeManager);
                // The fresh copy replaces the dictionary entry by name; indexer assignment adds
                // the key when it is absent. This runs after the Refresh calls inside TakeOffline
                // and BringOnline, so this copy is the one left in the cache.
                if (_managerclass.CacheInstances)
                {
                    _managerclass.ResourceInstances[resClass.Name] = res;
                }
                // Without caching, the fresh copy is returned but not stored anywhere.
                return res;
            }
            catch (ManagementException mex)
            {
                throw new ClusterManagerException(string.Format(Resources.Error_MethodExecute, "Resources.Save", mex.Message), mex);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(string.Format(Resources.Error_MethodExecute, "Resources.Save", ex.Message), ex);
            }
        }

        /// <exception cref="ClusterManagerException">.</exception> 
        public void MoveToNewGroup(String resourceName, String newGroup)
        {
            // Moves the resource into another group through the WMI MoveToNewGroup method, with
            // newGroup as its Group argument. Both names must be non-empty and both must exist
            // before any WMI call; the group is checked through the manager's Groups object.
            if (!_managerclass.IsConnected)
                throw new ClusterManagerException(Resources.Error_NotConnected);

            if (String.IsNullOrEmpty(resourceName))
                throw new ClusterManagerException(string.Format(Resources.Error_ParamEmpty, "resourceName"));

            if (String.IsNullOrEmpty(newGroup))
                throw new ClusterManagerException(string.Format(Resources.Error_ParamEmpty, "newgroup"));

            if (!ExistResource(resourceName))
                throw new ClusterManagerException(string.Format(Resources.Error_ParamNotExist, "Resource", resourceName));

            if (!_managerclass.Groups.ExistGroup(newGroup))
                throw new ClusterManagerException(string.Format(Resources.Error_ParamNotExist, "Group", newGroup));

            try
            {
                //pega o resource
                ResourceProperty res = (_managerclass.CacheInstances)
                                           ? _managerclass.ResourceInstances[resourceName]
                                           : new ClusterWmiHelpper().GetResource(resourceName, _managerclass.ScopeManager);

                // The input parameter object gets one value, the target group name.
                using (ManagementBaseObject inParams = res.Instance.GetMethodParameters("MoveToNewGroup"))
                {
                    inParams["Group"] = newGroup;

                    // Execute the method.
                    res.Instance.InvokeMethod("MoveToNewGroup", inParams, null);

                    //refresh resources on Manager
                    if (_managerclass.CacheInstances)
                    {
                        _managerclass.Refresh(RefreshOption.Resources, resourceName);
                    }
                }

            }
            catch (ManagementException mex)
            {
                throw new ClusterManagerException(string.Format(Resources.Error_MethodExecute, "Resources.MoveToNewGroup", mex.Message), mex);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(string.Format(Resources.Error_MethodExecute, "Resources.MoveToNewGroup", ex.Message), ex);
            }
        }
       
        /// <exception cref="ClusterManagerException">.</exception> 
        public string GetDependencieseExpression(String resourceName)
        {
            // Returns the dependency expression string that the WMI GetDependencies method puts in
            // its Expression output. The operating system check comes before the name checks, so
            // on Win2003 or Win2008R1 even an empty name gets the not-supported error.
            if (!_managerclass.IsConnected)
                throw new ClusterManagerException(Resources.Error_NotConnected);

            if (_managerclass.OperationSystem == WindowsOperationSystem.Win2003 ||
                _managerclass.OperationSystem == WindowsOperationSystem.Win2008R1)
                throw new ClusterManagerException(string.Format(Resources.Error_SystemNotSuportMethod,
                                                               _managerclass.OperationSystem, "GetDependencies"));

            if (String.IsNullOrEmpty(resourceName))
                throw new ClusterManagerException(string.Format(Resources.Error_ParamEmpty, "resourceName"));

            if (!ExistResource(resourceName))
                throw new ClusterManagerException(string.Format(Resources.Error_ParamNotExist, "Resource", resourceName));

            string expression;
            try
            {
                //pega o resource
                ResourceProperty res = (_managerclass.CacheInstances)
                                           ? _managerclass.ResourceInstances[resourceName]
                                           : new ClusterWmiHelpper().GetResource(resourceName, _managerclass.ScopeManager);

                // The method takes no input parameters, hence null. The result is read from the
                // returned output object, not from the resource instance.
                ManagementBaseObject output = res.Instance.InvokeMethod("GetDependencies", null, null);
                // A cast rather than ToString: a null Expression comes back as null, while an
                // output of another type fails the cast and is wrapped by the catches below.
                expression = (string)output["Expression"];
            }
            catch (ManagementException mex)
            {
                throw new ClusterManagerException(string.Format(Resources.Error_MethodExecute, "Resources.GetDependencies", mex.Message), mex);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(string.Format(Resources.Error_MethodExecute, "Resources.GetDependencies", ex.Message), ex);
            }
            return expression;
        }



        /// <exception cref="ClusterManagerException">.</exception> 
        public ResourceProperty[] GetDependenciesResource(String resourceName)
        {
            // Asks the WMI helper for the resources this one depends on. There is no existence
            // check and no cache use, so the helper is queried even when caching is on, and the
            // helper decides what an unknown name yields.
            if (!_managerclass.IsConnected)
                throw new ClusterManagerException(Resources.Error_NotConnected);

            if (String.IsNullOrEmpty(resourceName))
                throw new ClusterManagerException(string.Format(Resources.Error_ParamEmpty, "resourceName"));

            try
            {
                return new ClusterWmiHelpper().FindDependenciesResourceByResource(resourceName, _managerclass.ScopeManager);
            }
            catch (ManagementException mex)
            {
                throw new ClusterManagerException(string.Format(Resources.Error_MethodExecute, "Resources.GetDependenciesResource", mex.Message), mex);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(string.Format(Resources.Error_MethodExecute, "Resources.GetDependenciesResource", ex.Message), ex);
            }
        }


        /// <exception cref="ClusterManagerException">.</exception> 
        public DiskProperty[] GetDisks(String resourceName)
        {
            // Queries the helper for the disks tied to the resource, always over WMI. It is
            // refused on Win2003 and Win2008R1 before the name is checked, and like the other
            // queries it has no existence guard.
            if (!_managerclass.IsConnected)
                throw new ClusterManagerException(Resources.Error_NotConnected);

            if (_managerclass.OperationSystem == WindowsOperationSystem.Win2003 || 
                _managerclass.OperationSystem == WindowsOperationSystem.Win2008R1)
                throw new ClusterManagerException(string.Format(Resources.Error_SystemNotSuportMethod,
                                                               _managerclass.OperationSystem, "GetDisks"));

            if (String.IsNullOrEmpty(resourceName))
                throw new ClusterManagerException(string.Format(Resources.Error_ParamEmpty, "resourceName"));

            try
            {
                return new ClusterWmiHelpper().FindDisksByResource(resourceName, _managerclass.ScopeManager);
            }
            catch (ManagementException mex)
            {
                throw new ClusterManagerException(string.Format(Resources.Error_MethodExecute, "Resources.GetDisks", mex.Message), mex);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(string.Format(Resources.Error_MethodExecute, "Resources.GetDisks", ex.Message), ex);
            }
        }


        /// <exception cref="ClusterManagerException">.</exception> 
        public NodeProperty[] GetPossibleOwnerNode(String resourceName)
        {
            // Returns the nodes the helper reports as possible owners of the resource, always by a
            // WMI query. Unlike GetDisks it has no operating system check, and it does not check
            // that the name exists.
            if (!_managerclass.IsConnected)
                throw new ClusterManagerException(Resources.Error_NotConnected);

            if (String.IsNullOrEmpty(resourceName))
                throw new ClusterManagerException(string.Format(Resources.Error_ParamEmpty, "resourceName"));

            try
            {
                return new ClusterWmiHelpper().FindPossibleOwnerNodesByResource(resourceName, _managerclass.ScopeManager);
            }
            catch (ManagementException mex)
            {
                throw new ClusterManagerException(string.Format(Resources.Error_MethodExecute, "Resources.GetPossibleOwnerNode", mex.Message), mex);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(string.Format(Resources.Error_MethodExecute, "Resources.GetPossibleOwnerNode", ex.Message), ex);
            }
        }

        /// <exception cref="ClusterManagerException">.</exception>  
        public void FailResource(string resourceName)
        {
            // Invokes the WMI FailResource method on the resource, then refreshes its cached entry
            // when caching is on.
            if (!_managerclass.IsConnected)
                throw new ClusterManagerException(Resources.Error_NotConnected);
            
            if (String.IsNullOrEmpty(resourceName))
                throw new ClusterManagerException(string.Format(Resources.Error_ParamEmpty, "resourceName"));

            if (!ExistResource(resourceName))
                throw new ClusterManagerException(string.Format(Resources.Error_ParamNotExist, "Resource", resourceName));

            try
            {
                //pega o resource
                ResourceProperty res = (_managerclass.CacheInstances)
                                           ? _managerclass.ResourceInstances[resourceName]
                                           : new ClusterWmiHelpper().GetResource(resourceName, _managerclass.ScopeManager);

                using (ManagementBaseObject inParams = res.Instance.GetMethodParameters("FailResource"))
                {
                    // Execute the method.
                    try
                    {
                        // A ManagementException whose ErrorCode is ManagementStatus.Failed is
                        // swallowed here, and execution goes on to the refresh. Any other code is
                        // rethrown as ClusterManagerException, and exceptions of other types fall
                        // to the outer catches.
                        res.Instance.InvokeMethod("FailResource", inParams, null);
                    }
                    catch (ManagementException mex1)
                    {
                        //bug. quando é executado o metodo, elemente retorna uma exception do tipo failed. - entao
                        //faz o tratamento para ignorar este erro.
                        if (mex1.ErrorCode != ManagementStatus.Failed)
                            throw new ClusterManagerException(string.Format(Resources.Error_MethodExecute,
                                "Resources.FailResource", mex1.Message), mex1);
                    }

                    //refresh resources on Manager
                    if (_managerclass.CacheInstances)
                    {
                        // Reached both after success and after the swallowed Failed status, so the
                        // cache is refreshed in both cases.
                        _managerclass.Refresh(RefreshOption.Resources, resourceName);
                    }
                }
            }
                
            catch (ManagementException mex)
            {
                throw new ClusterManagerException(string.Format(Resources.Error_MethodExecute, "Resources.FailResource", mex.Message), mex);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(string.Format(Resources.Error_MethodExecute, "Resources.FailResource", ex.Message), ex);
            }
        }

        /// <exception cref="ClusterManagerException">.</exception> 
        public void RenewAddress(String resourceName)
        {
            // Calls the WMI RenewAddress method, then refreshes the cached entry. It is refused on
            // Win2003 and Win2008R1 before the name and existence checks run.
            if (!_managerclass.IsConnected)
                throw new ClusterManagerException(Resources.Error_NotConnected);

            if (_managerclass.OperationSystem == WindowsOperationSystem.Win2003 ||
                _managerclass.OperationSystem == WindowsOperationSystem.Win2008R1)
                throw new ClusterManagerException(string.Format(Resources.Error_SystemNotSuportMethod,
                                                               _managerclass.OperationSystem, "RenewAddress"));

            if (String.IsNullOrEmpty(resourceName))
                throw new ClusterManagerException(string.Format(Resources.Error_ParamEmpty, "resourceName"));

            if (!ExistResource(resourceName))
                throw new ClusterManagerException(string.Format(Resources.Error_ParamNotExist, "Resource", resourceName));

            try
            {
                //pega o resource
                ResourceProperty res = (_managerclass.CacheInstances)
                                           ? _managerclass.ResourceInstances[resourceName]
                                           : new ClusterWmiHelpper().GetResource(resourceName, _managerclass.ScopeManager);

                // The parameter object is fetched but no value is assigned, so the call uses
                // whatever values it already holds.
                using (ManagementBaseObject inParams = res.Instance.GetMethodParameters("RenewAddress"))
                {
                    // Execute the method.
                    res.Instance.InvokeMethod("RenewAddress", inParams, null);

                    //refresh resources on Manager
                    if (_managerclass.CacheInstances)
                    {
                        _managerclass.Refresh(RefreshOption.Resources, resourceName);
                    }
                }

            }
            catch (ManagementException mex)
            {
                throw new ClusterManagerException(string.Format(Resources.Error_MethodExecute, "Resources.RenewAddress", mex.Message), mex);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(string.Format(Resources.Error_MethodExecute, "Resources.RenewAddress", ex.Message), ex);
            }
        }

        /// <summary>
        /// Has the same shape as RenewAddress, using the WMI ReleaseAddress method: operating
        /// system guard, name and existence guards, an invoke with unmodified parameters, then a
        /// refresh on success.
        /// </summary>
        public void ReleaseAddress(String resourceName)
        {
            if (!_managerclass.IsConnected)
                throw new ClusterManagerException(Resources.Error_NotConnected);

            if (_managerclass.OperationSystem == WindowsOperationSystem.Win2003 ||
                _managerclass.OperationSystem == WindowsOperationSystem.Win2008R1)
                throw new ClusterManagerException(string.Format(Resources.Error_SystemNotSuportMethod,
                                                               _managerclass.OperationSystem, "ReleaseAddress"));

            if (String.IsNullOrEmpty(resourceName))
                throw new ClusterManagerException(string.Format(Resources.Error_ParamEmpty, "resourceName"));

            if (!ExistResource(resourceName))
                throw new ClusterManagerException(string.Format(Resources.Error_ParamNotExist, "Resource", resourceName));

            try
            {
                //pega o resource
                ResourceProperty res = (_managerclass.CacheInstances)
                                           ? _managerclass.ResourceInstances[resourceName]
                                           : new ClusterWmiHelpper().GetResource(resourceName, _managerclass.ScopeManager);

                using (ManagementBaseObject inParams = res.Instance.GetMethodParameters("ReleaseAddress"))
                {

                    // Execute the method.
                    res.Instance.InvokeMethod("ReleaseAddress", inParams, null);

                    //refresh resources on Manager
                    if (_managerclass.CacheInstances)
                    {
                        // Skipped if ReleaseAddress throws, leaving the cached entry unchanged.
                        _managerclass.Refresh(RefreshOption.Resources, resourceName);
                    }


                }

            }
            catch (ManagementException mex)
            {
                throw new ClusterManagerException(string.Format(Resources.Error_MethodExecute, "Resources.ReleaseAddress", mex.Message), mex);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(string.Format(Resources.Error_MethodExecute, "Resources.ReleaseAddress", ex.Message), ex);
            }
        }
        #endregion
    }
}
