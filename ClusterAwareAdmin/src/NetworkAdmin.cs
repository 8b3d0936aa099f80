/*
 * Adds a rename operation for cluster networks to the read methods inherited from NetworkMethods,
 * invoking the WMI Rename method on the network's instance found through the manager's Networks.
 * The connection, both names and their existence are checked before any WMI call, and failures in
 * the WMI step are wrapped in ClusterManagerException.
 */
using System;
using System.Collections.Generic;
using System.Management;

using ClusterAware;
using ClusterAwareProperties;

namespace ClusterAwareAdmin
{
    public class NetworkAdmin : NetworkMethods
    {
        private readonly ClusterManagerAdmin _managerclass;

        public NetworkAdmin(ClusterManagerAdmin managerclass)
            : base(managerclass.ManagerInstance)
        { 
            _managerclass = managerclass;
        }

        /// <summary>
        /// Rename a Network
        /// </summary>
        /// <param name="networkName">The network name</param>
        /// <param name="newNetworkName">The new name</param>
        public void Rename(string networkName, string newNetworkName)
        {
            if (!_managerclass.IsConnected)
                throw new ClusterManagerException(Properties.Resources.Error_NotConnected);

            if (String.IsNullOrEmpty(networkName))
                throw new ClusterManagerException(String.Format(Properties.Resources.Error_ParamEmpty, "networkName"));

            // The old name's existence is checked before the new name is tested for emptiness, so
            // a missing network with an empty new name reports the missing network.
            if (!_managerclass.Networks.ExistNetwork(networkName))
                throw new ClusterManagerException(String.Format(Properties.Resources.Error_ParamNotExist, "Network", networkName));

            if (String.IsNullOrEmpty(newNetworkName))
                throw new ClusterManagerException(String.Format(Properties.Resources.Error_ParamEmpty, "newNetworkName"));

            // A new name equal to the old one already exists, so it is rejected here with the
            // already-exists error.
            if (_managerclass.Networks.ExistNetwork(newNetworkName))
                throw new ClusterManagerException(String.Format(Properties.Resources.Error_AlreadyExist, "Network", newNetworkName));

            try
            {
                NetworkProperty network = _managerclass.Networks.GetNetwork(networkName);

                using (ManagementBaseObject inParams = network.Instance.GetMethodParameters("Rename"))
                {
                    inParams["newName"] = newNetworkName;

                    // Make the WMI method call
                    network.Instance.InvokeMethod("Rename", inParams, null);

                    // If the caller has requested notification, refresh the instance
                    if (_managerclass.CacheInstances)
                    {
                        // The cache is keyed by name, so the entry under the old name is removed
                        // and the network is loaded again under its new name.
                        _managerclass.NetworkInstances.Remove(networkName);
                        _managerclass.Refresh(RefreshOption.Networks, newNetworkName);
                    }
                }
            }
            catch (ManagementException mex)
            {
                throw new ClusterManagerException(String.Format(Properties.Resources.Error_MethodExecute, "Networks.Rename", mex.Message),mex);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(String.Format(Properties.Resources.Error_MethodExecute, "Networks.Rename", ex.Message),ex);
            }
        }

    }
}
