/*
 * Wraps queries and control actions for cluster groups around a shared ClusterManager. The manager
 * supplies the connection state, the WMI scope, an optional in-memory cache of groups and the
 * Refresh call that reloads that cache. Public methods first require a live connection, then read
 * either from the cache dictionary when CacheInstances is set or from a new ClusterWmiHelpper
 * query against ScopeManager. State-changing methods confirm the group exists, fetch its WMI
 * object and invoke the matching WMI method; with caching on, they then refresh the cached group
 * and resources so later reads see the new state. Failures inside the work are rethrown as
 * ClusterManagerException with a method label and the inner message.
 */
using System;
using System.Linq;
using System.Management;
using ClusterAware.Properties;
using ClusterAwareProperties;
using ClusterAwareWMI;

namespace ClusterAware
{
    /// <summary>
    /// Class for manage the Groups of the Cluster
    /// </summary>
    public class GroupMethods
    {
        #region Constructors

        /// <summary>
        /// The manager that every call here goes through for its connection, scope, cache and
        /// sibling members (Groups, Nodes); readonly, so it stays the same for the life of the
        /// instance.
        /// </summary>
        private readonly ClusterManager _managerclass;
        /// <summary>
        /// Private, so the only way to build an instance is the public constructor, which takes a
        /// manager.
        /// </summary>
        private GroupMethods() { }
        public GroupMethods(ClusterManager managerclass)
            : this()
        {
            _managerclass = managerclass;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The owner Instance
        /// </summary>
        public ClusterManager ManagerInstance
        {
            // Exposes the same manager as the field; GetResources and the node lookups below read
            // the scope through it.
            get { return _managerclass; }
        }

        #endregion

        #region Class methods

        /// <summary>
        /// Check if exists the group in the cluster
        /// </summary>
        /// <param name="groupName">The name of group</param>
        /// <returns>true or false</returns>
        public bool ExistGroup(string groupName)
        {
            // Validation runs before the try block, so these exceptions reach the caller directly
            // instead of being wrapped under the Groups.ExistGroup label.
            if (!_managerclass.IsConnected)
                throw new ClusterManagerException(Resources.Error_NotConnected);
            if (string.IsNullOrEmpty(groupName))
                throw new ClusterManagerException(
                    string.Format(Resources.Error_ParamEmpty, "groupName"));
            #region Cache Data

            if (_managerclass.CacheInstances)
            {
                // With caching on, the answer comes only from the dictionary, so a group added on
                // the cluster after the cache was last filled reads as missing until the cache is
                // reloaded.
                return _managerclass.GroupInstances.ContainsKey(groupName);
            }

            #endregion

            #region Remote Data

            // An exception from the remote lookup is thrown with its cause, so a failed lookup is
            // not read as "not found".
            try
            {
                var wmihelpper = new ClusterWmiHelpper();
                var group = wmihelpper.GetGroup(groupName, _managerclass.ScopeManager);
                // A null result is reported as false and any other result as true.
                return group != null;
            }
            catch (Exception ex)
            {
                string errorMsg = string.Format(Resources.Error_MethodExecute, "Groups.ExistGroup", ex.Message);
                throw new ClusterManagerException(errorMsg, ex);
            }

            #endregion
        }

        /// <summary>
        /// Retrieve array of the groups in the cluster
        /// </summary>
        /// <returns>The array of groups finded</returns>
        public GroupProperty[] GetGroups()
        {
            // This method takes no name, so the connection check is its only precondition.
            if (!_managerclass.IsConnected)
                throw new ClusterManagerException(Resources.Error_NotConnected);
            try
            {
                #region Cache Data

                if(_managerclass.CacheInstances)
                {
                    // ToArray copies the dictionary's values into a new array, so later additions
                    // or removals in the cache do not change the array the caller holds.
                    return _managerclass.GroupInstances.Values.ToArray();
                }

                #endregion

                #region Remote Data

                ClusterWmiHelpper wmihelpper = new ClusterWmiHelpper();
                // Without caching, every call goes to the cluster through a new helper and the
                // scope held by the manager.
                return wmihelpper.GetGroups(_managerclass.ScopeManager);

                #endregion
            }
            catch (ManagementException ex)
            {
                // Both handlers build the same message, with "Groups.GetGroups" as the label and
                // the original error kept as InnerException.
                string errorMsg = string.Format(Resources.Error_MethodExecute, "Groups.GetGroups", ex.Message);
                throw new ClusterManagerException(errorMsg, ex);
            }
            catch (Exception ex)
            {
                string errorMsg = string.Format(Resources.Error_MethodExecute, "Groups.GetGroups", ex.Message);
                throw new ClusterManagerException(errorMsg, ex);
            }
        }

        /// <summary>
        /// Retrieve an group by name
        /// </summary>
        /// <param name="groupName">Group name to find</param>
        /// <returns>The object class with cluster information</returns>
        public GroupProperty GetGroup(string groupName)
        {
            #region Validate

            if (!_managerclass.IsConnected)
                throw new ClusterManagerException(Resources.Error_NotConnected);
            if (string.IsNullOrEmpty(groupName))
                throw new ClusterManagerException(
                    string.Format(Resources.Error_ParamEmpty, "groupName"));

            #endregion

            #region Cache Data

            // Example: with caching on and no entry "G1" in GroupInstances, GetGroup("G1") throws
            // Error_ParamNotExist for "Group", "G1" without any remote query.
            if (_managerclass.CacheInstances)
            {
                // A miss in the cache throws here instead of returning null, as a miss of the
                // remote path does below.
                if(!_managerclass.GroupInstances.ContainsKey(groupName))
                    throw new ClusterManagerException(
                        string.Format(Resources.Error_ParamNotExist, "Group", groupName));
                return _managerclass.GroupInstances[groupName];
            }

            #endregion

            #region Remote Data

            GroupProperty group;
            try
            {
                var wmiHelpper = new ClusterWmiHelpper();
                // Only the remote query sits in the try block; the not-found check after it is
                // outside, so that exception reaches the caller unwrapped.
                group = wmiHelpper.GetGroup(groupName, _managerclass.ScopeManager);
            }
            catch (ManagementException ex)
            {
                string errorMsg = string.Format(Resources.Error_MethodExecute, "Groups.GetGroup", ex.Message);
                throw new ClusterManagerException(errorMsg, ex);
            }
            catch (Exception ex)
            {
                string errorMsg = string.Format(Resources.Error_MethodExecute, "Groups.GetGroup", ex.Message);
                throw new ClusterManagerException(errorMsg, ex);
            }
            // A null from the helper becomes an error, so the remote path never returns null to
            // the caller.
            if (group == null)
                throw new ClusterManagerException(
                    string.Format(Resources.Error_ParamNotExist, "Group", groupName));
            return group;

            #endregion
        }
        
        /// <summary>
        /// Make on line a group
        /// </summary>
        /// <param name="groupName">Name of the group</param>
        /// <param name="segtimeout">Timeout in Seconds</param>
        public void BringOnline(string groupName, uint segtimeout)
        {
            #region Validate

            // Connection, then name, then existence: an empty name is reported before any lookup
            // is attempted.
            if (!_managerclass.IsConnected)
                throw new ClusterManagerException(Resources.Error_NotConnected);
            if (string.IsNullOrEmpty(groupName))
                throw new ClusterManagerException(
                    string.Format(Resources.Error_ParamEmpty, "groupName"));
            // A failure in the remote lookup makes ExistGroup throw, so a connection or query
            // error surfaces here as the underlying error rather than as "group does not exist".
            if (!ExistGroup(groupName))
                throw new ClusterManagerException(
                    string.Format(Resources.Error_ParamNotExist, "Group", groupName));

            #endregion

            try
            {
                // Any exception from this lookup, including a ClusterManagerException, is caught
                // below and wrapped again under the Groups.BringOnline label, so its message
                // appears nested inside the outer one.
                GroupProperty gClass = _managerclass.Groups.GetGroup(groupName);

                // GetMethodParameters returns the input parameter object of the group instance's
                // BringOnline WMI method; the using block disposes it after the call and the
                // refresh.
                using (ManagementBaseObject inparam = gClass.Instance.GetMethodParameters("BringOnline"))
                {

                    // The WMI parameter is named TimeOut and receives the seconds value unchanged.
                    inparam["TimeOut"] = segtimeout;
                    gClass.Instance.InvokeMethod("BringOnline", inparam, null);

                    // The refresh runs only when InvokeMethod returns without throwing and caching
                    // is on, because the remote path reads fresh data anyway. The cached resources
                    // are reloaded too, since the group action can change their state.
                    if (_managerclass.CacheInstances)
                    {
                        _managerclass.Refresh(RefreshOption.Groups, groupName);
                        _managerclass.Refresh(RefreshOption.Resources);
                    }
                }
            }
            catch (ManagementException ex)
            {
                string errorMsg = string.Format(Resources.Error_MethodExecute, "Groups.BringOnline", ex.Message);
                throw new ClusterManagerException(errorMsg, ex);
            }
            catch (Exception ex)
            {
                string errorMsg = string.Format(Resources.Error_MethodExecute, "Groups.BringOnline", ex.Message);
                throw new ClusterManagerException(errorMsg, ex);
            }
        }

        /// <summary>
        /// Make off line a group
        /// </summary>
        /// <param name="groupName">Name of the group</param>
        /// <param name="segtimeout">Timeout in Seconds</param>
        public void TakeOffline(string groupName, uint segtimeout)
        {
            #region Validate

            // Follows the same steps as BringOnline; only the WMI method name and the error label
            // differ.
            if (!_managerclass.IsConnected)
                throw new ClusterManagerException(Resources.Error_NotConnected);
            if (string.IsNullOrEmpty(groupName))
                throw new ClusterManagerException(
                    string.Format(Resources.Error_ParamEmpty, "groupName"));
            if (!ExistGroup(groupName))
                throw new ClusterManagerException(
                    string.Format(Resources.Error_ParamNotExist, "Group", groupName));

            #endregion

            try
            {
                // As in BringOnline, a failure here is wrapped again under this method's label.
                GroupProperty gClass = _managerclass.Groups.GetGroup(groupName);

                using (ManagementBaseObject inparam = gClass.Instance.GetMethodParameters("TakeOffline"))
                {
                    inparam["TimeOut"] = segtimeout;
                    gClass.Instance.InvokeMethod("TakeOffline", inparam, null);

                    // The same rule as BringOnline applies: the cache is refreshed only after a
                    // successful call and only with caching on.
                    if (_managerclass.CacheInstances)
                    {
                        _managerclass.Refresh(RefreshOption.Groups, groupName);
                        _managerclass.Refresh(RefreshOption.Resources);
                    }
                }
            }
            catch (ManagementException ex)
            {
                string errorMsg = string.Format(Resources.Error_MethodExecute, "Groups.TakeOffline", ex.Message);
                throw new ClusterManagerException(errorMsg, ex);
            }
            catch (Exception ex)
            {
                string errorMsg = string.Format(Resources.Error_MethodExecute, "Groups.TakeOffline", ex.Message);
                throw new ClusterManagerException(errorMsg, ex);
            }
        }

        /// <summary>
        /// Move to new propertyNode the group
        /// </summary>
        /// <param name="groupName">Name of the group</param>
        /// <param name="nodeName">Name of the propertyNode for de group</param>
        /// <param name="timeout">Timeout in Seconds</param>
        public void MoveToNewNode(string groupName, string nodeName, uint timeout)
        {
            #region Validate

            // Checks run in the order connection, group name, group existence, node name, node
            // existence. A call with a missing group and an empty node name therefore reports the
            // missing group first.
            if (!_managerclass.IsConnected)
                throw new ClusterManagerException(Resources.Error_NotConnected);
            if (string.IsNullOrEmpty(groupName))
                throw new ClusterManagerException(
                    string.Format(Resources.Error_ParamEmpty, "groupName"));
            if (!ExistGroup(groupName))
                throw new ClusterManagerException(
                    string.Format(Resources.Error_ParamNotExist, "Group", groupName));
            if (string.IsNullOrEmpty(nodeName))
                throw new ClusterManagerException(
                    string.Format(Resources.Error_ParamEmpty,"nodeName"));
            // The node is checked through the manager's Nodes member before any WMI call, so an
            // unknown node fails with Error_ParamNotExist for "Node" instead of a WMI error.
            if(!_managerclass.Nodes.ExistNode(nodeName))
                throw new ClusterManagerException(
                    string.Format(Resources.Error_ParamNotExist,"Node",nodeName));
            #endregion

            try
            {
                GroupProperty gClass = _managerclass.Groups.GetGroup(groupName);

                using (ManagementBaseObject inparam = gClass.Instance.GetMethodParameters("MoveToNewNode"))
                {
                    // NodeName and TimeOut are the two inputs set on the MoveToNewNode WMI method;
                    // the node name is passed exactly as given.
                    inparam["NodeName"] = nodeName;
                    inparam["TimeOut"] = timeout;
                    gClass.Instance.InvokeMethod("MoveToNewNode", inparam, null);
                    // The cached group and resources are refreshed only after the move call
                    // returns, and only with caching on.
                    if (_managerclass.CacheInstances)
                    {
                        _managerclass.Refresh(RefreshOption.Groups, groupName);
                        _managerclass.Refresh(RefreshOption.Resources);
                    }
                }
            }
            catch (ManagementException ex)
            {
                string errorMsg = string.Format(Resources.Error_MethodExecute, "Groups.MoveToNewNode", ex.Message);
                throw new ClusterManagerException(errorMsg, ex);
            }
            catch (Exception ex)
            {
                string errorMsg = string.Format(Resources.Error_MethodExecute, "Groups.MoveToNewNode", ex.Message);
                throw new ClusterManagerException(errorMsg, ex);
            }
        }

        /// <summary>
        /// Save the properties of an existing Group 
        /// </summary>
        /// <param name="groupClass">Group Properties object</param>
        public GroupProperty Save(GroupProperty groupClass)
        {
            // These checks sit outside the try block, so their exceptions are not wrapped under
            // the Groups.Save label.
            if (!_managerclass.IsConnected)
                throw new ClusterManagerException(Resources.Error_NotConnected);
            if (groupClass == null)
                throw new ClusterManagerException(
                    string.Format(Resources.Error_ParamEmpty, "groupclass"));
            // A null or empty Name makes ExistGroup throw its own ParamEmpty error naming
            // "groupName", before this check's not-exist message can be built.
            if (!ExistGroup(groupClass.Name))
                throw new ClusterManagerException(
                    string.Format(Resources.Error_ParamNotExist, "Group", groupClass.Name));
            try
            {                
                // Writes the group's properties back through GroupTranslate, which also receives
                // the manager's OperationSystem value.
                GroupTranslate.SaveManagementObject(groupClass, _managerclass.OperationSystem);
                //Refresh
                _managerclass.Refresh(RefreshOption.Groups, groupClass.Name);
                // Unlike in the state-changing methods, the refresh above does not depend on
                // CacheInstances. The group is then read again, so the caller gets it as stored
                // after the save rather than the object passed in.
                return _managerclass.Groups.GetGroup(groupClass.Name);
            }
            catch (ManagementException ex)
            {
                string errorMsg = string.Format(Resources.Error_MethodExecute, "Groups.Save", ex.Message);
                throw new ClusterManagerException(errorMsg, ex);
            }
            catch (Exception ex)
            {
                string errorMsg = string.Format(Resources.Error_MethodExecute, "Groups.Save", ex.Message);
                throw new ClusterManagerException(errorMsg, ex);
            }
        }
        /// <summary>
        /// Lists a group's resources, always through a remote query. The cache setting is ignored
        /// and the group's existence is not checked first, so the helper's result for an unknown
        /// name is passed straight through.
        /// </summary>
        public ResourceProperty[] GetResources(string groupName)
        {
            if (!_managerclass.IsConnected)
                throw new ClusterManagerException(Resources.Error_NotConnected);
            if (string.IsNullOrEmpty(groupName))
                throw new ClusterManagerException(string.Format(Resources.Error_ParamEmpty, "groupName"));
            try
            {
                // A new helper is created for each call and queries with the manager's scope.
                return new ClusterWmiHelpper().FindResourcesByGroup(groupName, ManagerInstance.ScopeManager);
            }
            catch (Exception ex)
            {
                string errorMsg = string.Format(Resources.Error_MethodExecute, "Groups.GetResources", ex.Message);
                throw new ClusterManagerException(errorMsg, ex);
            }
        }

        /// <summary>
        /// Returns the node the helper reports as active for the group, always through a remote
        /// query; no existence check comes before it.
        /// </summary>
        public NodeProperty GetActiveNode(string groupName)
        {
            if (!_managerclass.IsConnected)
                throw new ClusterManagerException(Resources.Error_NotConnected);
            if (string.IsNullOrEmpty(groupName))
                throw new ClusterManagerException(string.Format(Resources.Error_ParamEmpty, "groupName"));
            try
            {
                return new ClusterWmiHelpper().FindActiveNodeByGroup(groupName, ManagerInstance.ScopeManager);
            }
            catch (Exception ex)
            {
                string errorMsg = string.Format(Resources.Error_MethodExecute, "Groups.GetActiveNode", ex.Message);
                throw new ClusterManagerException(errorMsg, ex);
            }
        }

        /// <summary>
        /// Returns the group's preferred nodes from a remote query. Like the two methods above, it
        /// bypasses the cache and wraps any failure with its own label.
        /// </summary>
        public NodeProperty[] GetPreferredNodes(string groupName)
        {
            if (!_managerclass.IsConnected)
                throw new ClusterManagerException(Resources.Error_NotConnected);
            if (string.IsNullOrEmpty(groupName))
                throw new ClusterManagerException(string.Format(Resources.Error_ParamEmpty, "groupName"));
            try
            {
                return new ClusterWmiHelpper().FindPreferredNodeByGroup(groupName, ManagerInstance.ScopeManager);
            }
            catch (Exception ex)
            {
                string errorMsg = string.Format(Resources.Error_MethodExecute, "Groups.GetPreferredNodes", ex.Message);
                throw new ClusterManagerException(errorMsg, ex);
            }
        }
        #endregion

    }

    /// <summary>
    /// Chooses what the manager's Refresh reloads; the group methods here pass Groups together with
    /// a group name, and Resources alone. All has the value 0, so it is the enum's default value.
    /// </summary>
    public enum RefreshOption
    {
        All=0,
        Groups=1,
        Resources=2,
        ResourceTypes=3,
        Nodes=4,
        Networks=5,
        NetworkInterface=6,
    }

    /// <summary>
    /// Handler signature for notifications that a resource's state changed: the raising object and
    /// an EventResourceStateChangePropety payload.
    /// </summary>
    public delegate void ResourceStateChangeEventHandler(object sender, EventResourceStateChangePropety ev);
}
