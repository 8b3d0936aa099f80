using System;
using System.Linq;
using System.Management;
using ClusterAwareProperties;
using ClusterAwareWMI;

namespace ClusterAware
{
    /// <summary>
    /// Methods for Network
    /// </summary>
    public class NetworkMethods
    {
        private readonly ClusterManager _managerclass;

        /// <summary>
        /// Private so instances only come from the constructor that takes a manager.
        /// </summary>
        private NetworkMethods() { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="managerclass">Cluster manager object reference</param>
        public NetworkMethods(ClusterManager managerclass)
            : this()
        {
            this._managerclass = managerclass;
        }

        #region Properties

        /// <summary>
        /// Gets a cluster manager object reference
        /// </summary>
        public ClusterManager ManagerInstance
        {
            get { return _managerclass; }
        }


        #endregion

        /// <summary>
        /// Indicates whether a network exists in the cluster.
        /// </summary>
        /// <param name="networkName">The case-insensitive name of the network </param>
        /// <returns>true if a network with the specified name was found in the cluster; otherwise, false. </returns>
        /// <exception cref="ClusterManagerException">thrown if not connected, the network name is empty or the lookup fails</exception>
        public bool ExistNetwork(string networkName)
        {
            // Connection is checked first, then the name; both throw ClusterManagerException
            // rather than returning false.
            if (!_managerclass.IsConnected) throw new ClusterManagerException(Properties.Resources.Error_NotConnected);
            if (string.IsNullOrEmpty(networkName)) throw new ClusterManagerException(string.Format(Properties.Resources.Error_ParamEmpty, "networkName"));

            // Cache mode answers from NetworkInstances alone and never touches WMI.
            if (_managerclass.CacheInstances)
                return _managerclass.NetworkInstances.ContainsKey(networkName);

            // Errors from the WMI lookup are reported as errors, not as a missing network.
            try
            {
                NetworkProperty networkProperty = new ClusterWmiHelpper().GetNetwork(networkName, _managerclass.ScopeManager);
                return networkProperty != null;
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "Networks.ExistNetwork", ex.Message), ex);
            }

        }

        /// <summary>
        /// Gets a array of networks from cluster.
        /// </summary>
        /// <returns>Array of the networks in the cluster.</returns>
        /// <exception cref="ClusterManagerException">thrown if method execute returns an error code</exception>
        public NetworkProperty[] GetNetworks()
        {
            if (!_managerclass.IsConnected) throw new ClusterManagerException(Properties.Resources.Error_NotConnected);

            try
            {
                return _managerclass.CacheInstances
                           ? _managerclass.NetworkInstances.Values.ToArray()
                           : new ClusterWmiHelpper().GetNetworks(_managerclass.ScopeManager);
            }
            catch (ManagementException mex)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "Networks.GetNetworks", mex.Message), mex);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "Networks.GetNetworks", ex.Message), ex);
            }

        }

        /// <summary>
        /// Gets a network from cluster.
        /// </summary>
        /// <param name="networkName">The name of the network member</param>
        /// <returns>Instance of the specified network in the cluster.</returns>
        /// <exception cref="ClusterManagerException">thrown if method execute returns an error code or network don't exist</exception>
        public NetworkProperty GetNetwork(string networkName)
        {
            if (!_managerclass.IsConnected) throw new ClusterManagerException(Properties.Resources.Error_NotConnected);
            if (string.IsNullOrEmpty(networkName)) throw new ClusterManagerException(string.Format(Properties.Resources.Error_ParamEmpty, "networkName"));

            // An unknown name throws, whether it is missed in the cache or by the WMI helper.
            if (_managerclass.CacheInstances)
                if (!_managerclass.NetworkInstances.ContainsKey(networkName))
                    throw new ClusterManagerException(string.Format(Properties.Resources.Error_ParamNotExist, "Network", networkName));
                else
                    return _managerclass.NetworkInstances[networkName];

            NetworkProperty network;
            try
            {
                network = new ClusterWmiHelpper().GetNetwork(networkName, _managerclass.ScopeManager);
            }
            catch (ManagementException mex)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "Networks.GetNetwork", mex.Message), mex);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "Networks.GetNetwork", ex.Message), ex);
            }
            if (network == null)
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_ParamNotExist, "Network", networkName));
            return network;
        }

        /// <summary>
        /// Save a network in the cluster.
        /// </summary>
        /// <param name="networkClass">Network object</param>
        /// <returns>Instance of the specified network in the cluster.</returns>
        /// <exception cref="ClusterManagerException">thrown if method execute returns an error code or network don't exist</exception>
        public NetworkProperty Save(NetworkProperty networkClass)
        {
            if (!_managerclass.IsConnected) throw new ClusterManagerException(Properties.Resources.Error_NotConnected);
            if (networkClass == null) throw new ClusterManagerException(string.Format(Properties.Resources.Error_ParamEmpty, "Networkclass"));

            // Saving requires an existing network: the dictionary key is checked in cache mode,
            // and ExistNetwork otherwise, which throws any WMI error as itself.
            if (_managerclass.CacheInstances)
            {
                if (!_managerclass.NetworkInstances.ContainsKey(networkClass.Name))
                    throw new ClusterManagerException(string.Format(Properties.Resources.Error_ParamNotExist, "Network", networkClass.Name));
            }
            else if (!ExistNetwork(networkClass.Name))
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_ParamNotExist, "Network", networkClass.Name));

            try
            {
                // The network is saved and then re-read by name so the returned object and cache
                // hold what the cluster stored.
                NetworkTranslate.SaveManagementObject(networkClass, _managerclass.OperationSystem);
                NetworkProperty network = new ClusterWmiHelpper().GetNetwork(networkClass.Name, _managerclass.ScopeManager);
                // Only this network's cache entry is updated, keyed by the name given by the
                // caller.
                if (_managerclass.CacheInstances)
                    _managerclass.NetworkInstances[networkClass.Name] = network;
                return network;
            }
            catch (ManagementException mex)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "Networks.Save", mex.Message), mex);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "Networks.Save", ex.Message), ex);
            }

        }


    }
}
