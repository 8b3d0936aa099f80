/*
 * Performs write operations on cluster resource groups over WMI, on top of the read methods
 * inherited from GroupMethods. Create calls CreateGroup on the MSCluster_ResourceGroup class.
 * Delete, Rename, Destroy, SetType and SetPreferredOwners first look the group up through the
 * manager's Groups and then invoke a method on that group's WMI instance. Each method checks the
 * connection and its arguments before touching WMI, and wraps any failure in the WMI step in
 * ClusterManagerException with the original as inner exception. When the manager caches instances,
 * each method keeps the caches in step, refreshing new or changed groups and removing entries for
 * groups and resources that are gone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;

using ClusterAware;
using ClusterAwareProperties;

namespace ClusterAwareAdmin
{
    public class GroupAdmin : GroupMethods
    {
        /// <summary>
        /// The admin manager passed to the constructor; its ManagerInstance goes to the base class,
        /// and this reference serves the connection check, the WMI scope, the operating-system
        /// check and the instance caches.
        /// </summary>
        private readonly ClusterManagerAdmin _managerclass;

        public GroupAdmin(ClusterManagerAdmin managerclass)
            : base(managerclass.ManagerInstance)
        { 
            _managerclass = managerclass;
        }

        /// <summary>
        /// Create a Group
        /// </summary>
        /// <param name="groupName">The group name</param>
        public void Create(string groupName)
        {
            if (!_managerclass.IsConnected)
                throw new ClusterManagerException(Properties.Resources.Error_NotConnected);

            // Create does not test whether the name is already taken; a duplicate is left to the
            // WMI call, and any error it raises surfaces through the catch blocks.
            if (String.IsNullOrEmpty(groupName))
                throw new ClusterManagerException(String.Format(Properties.Resources.Error_ParamEmpty, "groupName"));

            try
            {
                // The class path is relative, so it resolves against the namespace of
                // ScopeManager; CreateGroup is invoked on the class itself because no instance of
                // the new group exists yet.
                ManagementPath systemClusterGroupPath = new ManagementPath("MSCluster_ResourceGroup");
                using (ManagementClass Group = new ManagementClass(_managerclass.ScopeManager, systemClusterGroupPath, new ObjectGetOptions()))
                {
                    using (ManagementBaseObject inParams = Group.GetMethodParameters("CreateGroup"))
                    {
                        // The refresh that follows runs inside this try, so a refresh error is
                        // reported as a Create failure even though the group has already been
                        // created.
                        inParams["GroupName"] = groupName;

                        // Make the WMI method call
                        Group.InvokeMethod("CreateGroup", inParams, null);

                        // If the caller has requested notification, refresh the instance
                        if (_managerclass.CacheInstances)
                            _managerclass.Refresh(RefreshOption.Groups, groupName);
                    }
                }
            }
            catch (ManagementException mex)
            {
                throw new ClusterManagerException(String.Format(Properties.Resources.Error_MethodExecute, "Groups.Create", mex.Message), mex);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(String.Format(Properties.Resources.Error_MethodExecute, "Groups.Create", ex.Message), ex);
            }
        }

        /// <summary>
        /// Delete a Group
        /// </summary>
        /// <param name="groupName">The group name</param>
        public void Delete(string groupName)
        {
            if (!_managerclass.IsConnected)
                throw new ClusterManagerException(Properties.Resources.Error_NotConnected);

            if (String.IsNullOrEmpty(groupName))
                throw new ClusterManagerException(String.Format(Properties.Resources.Error_ParamEmpty, "groupName"));

            // The existence check runs before the try, so a missing group raises the not-exist
            // message instead of the wrapped method-execute message.
            if(!_managerclass.Groups.ExistGroup(groupName))
                throw new ClusterManagerException(String.Format(Properties.Resources.Error_ParamNotExist, "Group", groupName));

            try
            {
                GroupProperty group = _managerclass.Groups.GetGroup(groupName);
                // GetResources is called before DeleteGroup so the group's resources can still be
                // listed; only the Select projection is deferred, and it runs during the foreach
                // below.
                IEnumerable<string> resourcenames = _managerclass.Groups.GetResources(groupName).Select(r => r.Name);

                using (ManagementBaseObject inParams = group.Instance.GetMethodParameters("DeleteGroup"))
                {
                
                    group.Instance.InvokeMethod("DeleteGroup", inParams, null);
    
                    // If the caller has requested notification, refresh the instance
                    if (_managerclass.CacheInstances)
                    {
                        // The group and every resource name gathered above are removed from the
                        // caches instead of refreshed.
                        _managerclass.GroupInstances.Remove(groupName);
                        foreach (string resourcename in resourcenames)
                            _managerclass.ResourceInstances.Remove(resourcename);
                    }
                }
            }
            catch (ManagementException mex)
            {
                // Exceptions from the lookups, the WMI call and the cache updates inside the try
                // all end up here or below, labelled Groups.Delete.
                throw new ClusterManagerException(String.Format(Properties.Resources.Error_MethodExecute, "Groups.Delete", mex.Message), mex);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(String.Format(Properties.Resources.Error_MethodExecute, "Groups.Delete", ex.Message), ex);
            }
        }

        /// <summary>
        /// Rename a Group
        /// </summary>
        /// <param name="groupName">The group name</param>
        /// <param name="newgroupName">New group name</param>
        public void Rename(string groupName, string newgroupName)
        {
            if (!_managerclass.IsConnected)
                throw new ClusterManagerException(Properties.Resources.Error_NotConnected);

            if (String.IsNullOrEmpty(groupName))
                throw new ClusterManagerException(String.Format(Properties.Resources.Error_ParamEmpty, "groupName"));

            if (String.IsNullOrEmpty(newgroupName))
                throw new ClusterManagerException(String.Format(Properties.Resources.Error_ParamEmpty, "newgroupName"));


            // The old name must exist and the new one must not, so renaming a group to its own
            // name fails with the already-exists error before WMI is called.
            if(!_managerclass.Groups.ExistGroup(groupName))
                throw new ClusterManagerException(String.Format(Properties.Resources.Error_ParamNotExist, "Group", groupName));

            if (_managerclass.Groups.ExistGroup(newgroupName))
                throw new ClusterManagerException(String.Format(Properties.Resources.Error_AlreadyExist, "Group", newgroupName));

            try
            {
                GroupProperty group = _managerclass.Groups.GetGroup(groupName);

                using (ManagementBaseObject inParams = group.Instance.GetMethodParameters("Rename"))
                {
                    inParams["newName"] = newgroupName;

                    // Make the WMI method call
                    group.Instance.InvokeMethod("Rename", inParams, null);

                    // If the caller has requested notification, refresh the instance
                    if (_managerclass.CacheInstances)
                    {
                        // The caches are keyed by name, so the entry under the old name is dropped
                        // and the group is loaded again under its new name.
                        _managerclass.GroupInstances.Remove(groupName);
                        _managerclass.Refresh(RefreshOption.Groups, newgroupName);
                    }
                }
            }
            catch (ManagementException mex)
            {
                throw new ClusterManagerException(String.Format(Properties.Resources.Error_MethodExecute, "Groups.Rename", mex.Message),mex);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(String.Format(Properties.Resources.Error_MethodExecute, "Groups.Rename", ex.Message),ex);
            }
        }

        /// <summary>
        /// Destroy the Group
        /// </summary>
        /// <param name="groupName">The group name</param>
        public void Destroy(string groupName)
        {
            if (!_managerclass.IsConnected)
                throw new ClusterManagerException(Properties.Resources.Error_NotConnected);

            // The operating-system check comes before the argument checks, so on Win2003 or WinNt
            // even an empty name gets the unsupported-method error.
            if (_managerclass.OperationSystem == WindowsOperationSystem.Win2003 || _managerclass.OperationSystem == WindowsOperationSystem.WinNt)
                throw new ClusterManagerException(String.Format(Properties.Resources.Error_SystemNotSuportMethod, _managerclass.OperationSystem, "Destroy"));

            if (String.IsNullOrEmpty(groupName))
                throw new ClusterManagerException(String.Format(Properties.Resources.Error_ParamEmpty, "groupName"));

            if (!_managerclass.Groups.ExistGroup(groupName))
                throw new ClusterManagerException(String.Format(Properties.Resources.Error_ParamNotExist, "Group", groupName));


            try
            {
                GroupProperty group = _managerclass.Groups.GetGroup(groupName);
                // As in Delete, the group's resources are listed before DestroyGroup runs, so
                // their cached entries can be removed afterwards.
                IEnumerable<string> resourcenames = _managerclass.Groups.GetResources(groupName).Select(r => r.Name);

                using (ManagementBaseObject inParams = group.Instance.GetMethodParameters("DestroyGroup"))
                {

                    group.Instance.InvokeMethod("DestroyGroup", inParams, null);

                    // If the caller has requested notification, refresh the instance
                    if (_managerclass.CacheInstances)
                    {
                        _managerclass.GroupInstances.Remove(groupName);
                        foreach (string resourcename in resourcenames)
                            _managerclass.ResourceInstances.Remove(resourcename);
                    }
                }
            }
            catch (ManagementException mex)
            {
                throw new ClusterManagerException(String.Format(Properties.Resources.Error_MethodExecute, "Groups.Destroy", mex.Message), mex);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(String.Format(Properties.Resources.Error_MethodExecute, "Groups.Destroy", ex.Message), ex);
            }
        }

        /// <summary>
        /// Set the Group Type
        /// </summary>
        /// <param name="groupName">The group name</param>
        /// <param name="newtype">The new group type</param>
        public void SetType(string groupName, GroupType newtype)
        {
            if (!_managerclass.IsConnected)
                throw new ClusterManagerException(Properties.Resources.Error_NotConnected);

            // Same ordering as Destroy: Win2003 and WinNt are rejected before the name is
            // examined.
            if (_managerclass.OperationSystem == WindowsOperationSystem.Win2003 || _managerclass.OperationSystem == WindowsOperationSystem.WinNt)
                throw new ClusterManagerException(String.Format(Properties.Resources.Error_SystemNotSuportMethod, _managerclass.OperationSystem, "SetType"));


            if (String.IsNullOrEmpty(groupName))
                throw new ClusterManagerException(String.Format(Properties.Resources.Error_ParamEmpty, "groupName"));

            if (!_managerclass.Groups.ExistGroup(groupName))
                throw new ClusterManagerException(String.Format(Properties.Resources.Error_ParamNotExist, "Group", groupName));


            try
            {
                GroupProperty group = _managerclass.Groups.GetGroup(groupName);

                using (ManagementBaseObject inParams = group.Instance.GetMethodParameters("SetGroupType"))
                {
                    // The enum goes through its int value and a string to reach the uint the WMI
                    // parameter takes: a member with value 2 becomes "2" and then 2u, while a
                    // negative value makes uint.Parse throw, which the catch blocks wrap.
                    inParams["GroupType"] = uint.Parse(((int)newtype).ToString());

                    // Make the WMI method call
                    group.Instance.InvokeMethod("SetGroupType", inParams, null);

                    // If the caller has requested notification, refresh the instance
                    if (_managerclass.CacheInstances)
                        _managerclass.Refresh(RefreshOption.Groups, groupName);
                }
            }
            catch (ManagementException mex)
            {
                throw new ClusterManagerException(String.Format(Properties.Resources.Error_MethodExecute, "Groups.SetType", mex.Message), mex);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(String.Format(Properties.Resources.Error_MethodExecute, "Groups.SetType", ex.Message), ex);
            }
        }

        /// <summary>
        /// Set preferred owners for a Group
        /// </summary>
        /// <param name="groupName">The group name</param>
        /// <param name="nodes">The preferred owners name</param>
        public void SetPreferredOwners(string groupName, string[] nodes)
        {
            if (!_managerclass.IsConnected)
                throw new ClusterManagerException(Properties.Resources.Error_NotConnected);

            if (_managerclass.OperationSystem == WindowsOperationSystem.Win2003 || _managerclass.OperationSystem == WindowsOperationSystem.WinNt)
                throw new ClusterManagerException(String.Format(Properties.Resources.Error_SystemNotSuportMethod, _managerclass.OperationSystem, "SetPreferredOwners"));

            if (String.IsNullOrEmpty(groupName))
                throw new ClusterManagerException(String.Format(Properties.Resources.Error_ParamEmpty, "groupName"));

            if (!_managerclass.Groups.ExistGroup(groupName))
                throw new ClusterManagerException(String.Format(Properties.Resources.Error_ParamNotExist, "Group", groupName));

            try
            {
                GroupProperty group = _managerclass.Groups.GetGroup(groupName);

                using (ManagementBaseObject inParams = group.Instance.GetMethodParameters("SetPreferredOwners"))
                {
                    // The array is passed to WMI exactly as given; null or an empty array is not
                    // checked here and is left to the WMI method.
                    inParams["NodeNames"] = nodes;

                    // Make the WMI method call
                    group.Instance.InvokeMethod("SetPreferredOwners", inParams, null);

                    // If the caller has requested notification, refresh the instance
                    if (_managerclass.CacheInstances)
                        _managerclass.Refresh(RefreshOption.Groups, groupName);
                }
            }
            catch (ManagementException mex)
            {
                throw new ClusterManagerException(String.Format(Properties.Resources.Error_MethodExecute, "Groups.SetPreferredOwners", mex.Message), mex);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(String.Format(Properties.Resources.Error_MethodExecute, "Groups.SetPreferredOwners", ex.Message), ex);
            }
        }

    }
}
