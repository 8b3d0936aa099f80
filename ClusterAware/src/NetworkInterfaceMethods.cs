using System;
using System.Linq;
using System.Management;
using ClusterAwareProperties;
using ClusterAwareWMI;

namespace ClusterAware
{
    /// <summary>
    /// Methods for Network Interface
    /// </summary>
    public class NetworkInterfaceMethods
    {
        /// <summary>
        /// Supplied by the public constructor and never reassigned; every method reads connection
        /// state, cache mode and scope from it.
        /// </summary>
        private readonly ClusterManager _managerclass;

        private NetworkInterfaceMethods() { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="managerclass">Cluster manager object reference</param>
        public NetworkInterfaceMethods(ClusterManager managerclass)
            : this()
        {
            this._managerclass = managerclass;
        }

        #region Properies

        /// <summary>
        /// Gets a cluster manager object reference
        /// </summary>
        public ClusterManager ManagerInstance
        {
            get { return _managerclass; }
        }

        #endregion

        /// <summary>
        /// Indicates whether a network interface exists in the cluster.
        /// </summary>
        /// <param name="networkInterfaceName">The name of the network interface</param>
        /// <returns>true if a network interface with the specified name was found in the cluster; otherwise, false. </returns>
        /// <exception cref="ClusterManagerException">thrown if not connected or the lookup fails</exception>
        public bool ExistNetworkInterface(string networkInterfaceName)
        {
            // Unlike the other lookups, the name is not checked for null or empty here; in cache
            // mode a null name reaches ContainsKey on the dictionary.
            if (!_managerclass.IsConnected) throw new ClusterManagerException(Properties.Resources.Error_NotConnected);

            // In cache mode the result comes only from NetworkInterfaceInstances, with no WMI
            // round trip, so it can lag behind the live cluster.
            if (_managerclass.CacheInstances)
                return _managerclass.NetworkInterfaceInstances.ContainsKey(networkInterfaceName);

            // A failed WMI lookup is reported as an error, so it is not mistaken for a missing
            // interface.
            try
            {
                NetworkInterfaceProperty networkInterfaceProperty = new ClusterWmiHelpper().GetNetworkInterface(networkInterfaceName, _managerclass.ScopeManager);
                return networkInterfaceProperty != null;
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "NetworkInterfaces.ExistNetworkInterface", ex.Message), ex);
            }
        }

        /// <summary>
        /// Gets a array of network interface from cluster.
        /// </summary>
        /// <returns>Array of the network interface in the cluster.</returns>
        /// <exception cref="ClusterManagerException">thrown if method execute returns an error code</exception>
        public NetworkInterfaceProperty[] GetNetworkInterfaces()
        {
            if (!_managerclass.IsConnected) throw new ClusterManagerException(Properties.Resources.Error_NotConnected);

            try
            {
                // Either a snapshot of the cached values or a fresh WMI enumeration; both are
                // wrapped in ClusterManagerException on failure.
                return _managerclass.CacheInstances
                           ? _managerclass.NetworkInterfaceInstances.Values.ToArray()
                           : new ClusterWmiHelpper().GetNetworkInterfaces(_managerclass.ScopeManager);
            }
            catch (ManagementException mex)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "NetworkInterfaces.GetNetworkInterfaces", mex.Message), mex);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "NetworkInterfaces.GetNetworkInterfaces", ex.Message), ex);
            }

        }

        /// <summary>
        /// Gets a network interface from cluster.
        /// </summary>
        /// <param name="networkInterfaceName">The name of the network interface</param>
        /// <returns>Instance of the specified network interface in the cluster.</returns>
        /// <exception cref="ClusterManagerException">thrown if method execute returns an error code or network interface don't exist </exception>
        public NetworkInterfaceProperty GetNetworkInterface(string networkInterfaceName)
        {
            if (!_managerclass.IsConnected) throw new ClusterManagerException(Properties.Resources.Error_NotConnected);
            if (string.IsNullOrEmpty(networkInterfaceName)) throw new ClusterManagerException(string.Format(Properties.Resources.Error_ParamEmpty, "networkInterfaceName"));

            // A cache miss and a null result of the WMI path below both throw a not-exist error.
            if (_managerclass.CacheInstances)
                if (!_managerclass.NetworkInterfaceInstances.ContainsKey(networkInterfaceName))
                    throw new ClusterManagerException(string.Format(Properties.Resources.Error_ParamNotExist, "NetworkInterface", networkInterfaceName));
                else
                    return _managerclass.NetworkInterfaceInstances[networkInterfaceName];

            NetworkInterfaceProperty networkInterface;
            try
            {
                networkInterface = new ClusterWmiHelpper().GetNetworkInterface(networkInterfaceName, _managerclass.ScopeManager);
            }
            catch (ManagementException mex)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "NetworkInterfaces.GetNetworkInterface", mex.Message), mex);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "NetworkInterfaces.GetNetworkInterface", ex.Message), ex);
            }
            if (networkInterface == null)
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_ParamNotExist, "NetworkInterface", networkInterfaceName));
            return networkInterface;
        }

        /// <summary>
        /// Save a network interface in the cluster.
        /// </summary>
        /// <param name="networkInterfaceClass">Network Interface object</param>
        /// <returns>Instance of the specified network interface in the cluster.</returns>
        /// <exception cref="ClusterManagerException">thrown if method execute returns an error code or network interface don't exist</exception>
        public NetworkInterfaceProperty Save(NetworkInterfaceProperty networkInterfaceClass)
        {
            if (!_managerclass.IsConnected) throw new ClusterManagerException(Properties.Resources.Error_NotConnected);
            if (networkInterfaceClass == null) throw new ClusterManagerException(string.Format(Properties.Resources.Error_ParamEmpty, "NetworInterfacekclass"));

            // A save is refused unless the interface already exists, so this method updates and
            // never creates.
            if (_managerclass.CacheInstances)
            {
                if (!_managerclass.NetworkInterfaceInstances.ContainsKey(networkInterfaceClass.Name))
                    throw new ClusterManagerException(string.Format(Properties.Resources.Error_ParamNotExist, "NetworkInterface", networkInterfaceClass.Name));
            }
            else if (!ExistNetworkInterface(networkInterfaceClass.Name))
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_ParamNotExist, "NetworkInterface", networkInterfaceClass.Name));

            try
            {
                // Written first, then re-read from WMI by name so the caller and the cache get the
                // stored state.
                NetworkInterfaceTranslate.SaveManagementObject(networkInterfaceClass, _managerclass.OperationSystem);
                NetworkInterfaceProperty networkInterface = new ClusterWmiHelpper().GetNetworkInterface(networkInterfaceClass.Name, _managerclass.ScopeManager);
                // The cache entry is replaced only after a successful read-back; if the save or
                // read throws, the old entry stays.
                if (_managerclass.CacheInstances)
                    _managerclass.NetworkInterfaceInstances[networkInterfaceClass.Name] = networkInterface;
                return networkInterface;
            }
            catch (ManagementException mex)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "NetworkInterfaces.Save", mex.Message), mex);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "NetworkInterfaces.Save", ex.Message), ex);
            }

        }


    }
}
