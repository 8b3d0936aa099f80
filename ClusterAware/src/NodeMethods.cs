using System;
using System.Linq;
using System.Management;
using ClusterAwareProperties;
using ClusterAwareWMI;

namespace ClusterAware
{
    /// <summary>
    /// Methods for Node
    /// </summary>
    public class NodeMethods
    {
        private readonly ClusterManager _managerclass;

        /// <summary>
        /// Hidden so an instance always has a manager; the public constructor chains here but adds
        /// no null check on it.
        /// </summary>
        private NodeMethods() { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="managerclass">Cluster manager object reference</param>
        public NodeMethods(ClusterManager managerclass)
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
        /// Indicates whether a node exists in the cluster.
        /// </summary>
        /// <param name="nodeName">The case-insensitive name of the node </param>
        /// <returns>true if a node with the specified name was found in the cluster; otherwise, false. </returns>
        /// <exception cref="ClusterManagerException">thrown if not connected, the node name is empty or the lookup fails</exception>
        public bool ExistNode(string nodeName)
        {
            // The connection check comes before the argument check, so a disconnected manager
            // reports not-connected even for an empty name.
            if (!_managerclass.IsConnected) throw new ClusterManagerException(Properties.Resources.Error_NotConnected);
            if (string.IsNullOrEmpty(nodeName)) throw new ClusterManagerException(string.Format(Properties.Resources.Error_ParamEmpty, "nodeName"));

            // With caching on, the answer comes only from the manager's NodeInstances dictionary
            // and no WMI call is made, so a node added to the cluster after the cache was filled
            // reads as absent.
            if (_managerclass.CacheInstances)
                return _managerclass.NodeInstances.ContainsKey(nodeName);

            // A failure of the WMI lookup, such as a lost connection, is thrown rather than
            // reported as false, so callers can tell "absent" from "lookup failed".
            try
            {
                NodeProperty nodeProperty = new ClusterWmiHelpper().GetNode(nodeName, _managerclass.ScopeManager);
                return nodeProperty != null;
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "Nodes.ExistNode", ex.Message), ex);
            }

        }

        /// <summary>
        /// Gets a array of nodes from cluster.
        /// </summary>
        /// <returns>Array of the nodes in the cluster.</returns>
        /// <exception cref="ClusterManagerException">thrown if method execute returns an error code</exception>
        public NodeProperty[] GetNodes()
        {
            if (!_managerclass.IsConnected) throw new ClusterManagerException(Properties.Resources.Error_NotConnected);

            try
            {
                // The cached branch copies the dictionary values into a new array, so changes to
                // that array do not alter the cache.
                return _managerclass.CacheInstances
                           ? _managerclass.NodeInstances.Values.ToArray()
                           : new ClusterWmiHelpper().GetNodes(_managerclass.ScopeManager);
            }
            catch (ManagementException mex)
            {
                // WMI failures are caught before the general handler so they get the
                // method-execute message; both wrap the original as the inner exception.
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "Nodes.GetNodes", mex.Message), mex);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "Nodes.GetNodes", ex.Message), ex);
            }

        }

        /// <summary>
        /// Gets a node from cluster.
        /// </summary>
        /// <param name="nodeName">The name of node</param>
        /// <returns>Instance of the specified node in the cluster.</returns>
        /// <exception cref="ClusterManagerException">thrown if method execute returns an error code or node don't exist</exception>
        public NodeProperty GetNode(string nodeName)
        {
            if (!_managerclass.IsConnected) throw new ClusterManagerException(Properties.Resources.Error_NotConnected);
            if (string.IsNullOrEmpty(nodeName)) throw new ClusterManagerException(string.Format(Properties.Resources.Error_ParamEmpty, "nodeName"));

            // In cache mode a missing key throws here, and the WMI path below throws the same
            // error when GetNode finds no node.
            if (_managerclass.CacheInstances)
                if (!_managerclass.NodeInstances.ContainsKey(nodeName))
                    throw new ClusterManagerException(string.Format(Properties.Resources.Error_ParamNotExist, "Node", nodeName));
                else
                    return _managerclass.NodeInstances[nodeName];

            NodeProperty node;
            try
            {
                node = new ClusterWmiHelpper().GetNode(nodeName, _managerclass.ScopeManager);
            }
            catch (ManagementException mex)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "Nodes.GetNode", mex.Message), mex);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "Nodes.GetNode", ex.Message), ex);
            }
            if (node == null)
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_ParamNotExist, "Node", nodeName));
            return node;
        }

        /// <summary>
        /// Save a node in the cluster.
        /// </summary>
        /// <param name="nodeClass">Node object</param>
        /// <returns>Instance of the specified node in the cluster.</returns>
        /// <exception cref="ClusterManagerException">thrown if method execute returns an error code or node don't exist</exception>
        public NodeProperty Save(NodeProperty nodeClass)
        {
            if (!_managerclass.IsConnected) throw new ClusterManagerException(Properties.Resources.Error_NotConnected);
            if (nodeClass == null) throw new ClusterManagerException(string.Format(Properties.Resources.Error_ParamEmpty, "Nodeclass"));

            if (_managerclass.CacheInstances)
            {
                // Existence is checked before saving so an unknown name fails with a not-exist
                // error before anything is written; the cache path only checks the dictionary key,
                // and the other path goes through ExistNode, which throws WMI errors as they are.
                if (!_managerclass.NodeInstances.ContainsKey(nodeClass.Name))
                    throw new ClusterManagerException(string.Format(Properties.Resources.Error_ParamNotExist, "Node", nodeClass.Name));
            }
            else if (!ExistNode(nodeClass.Name))
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_ParamNotExist, "Node", nodeClass.Name));

            try
            {
                // The object is written first and then read back by name, so the returned value
                // and the cache entry reflect what the cluster actually stored rather than the
                // caller's copy.
                NodeTranslate.SaveManagementObject(nodeClass, _managerclass.OperationSystem);
                NodeProperty node = new ClusterWmiHelpper().GetNode(nodeClass.Name, _managerclass.ScopeManager);
                // Only the key for this node is replaced; other cached entries are left as they
                // were.
                if (_managerclass.CacheInstances)
                    _managerclass.NodeInstances[nodeClass.Name] = node;
                return node;
            }
            catch (ManagementException mex)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "Nodes.Save", mex.Message), mex);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "Nodes.Save", ex.Message), ex);
            }

        }

        /// <summary>
        /// Gets the array of resources of a node in cluster.
        /// </summary>
        /// <param name="nodeName">The name of the node.</param>
        /// <returns>Array of the resources of the node in the cluster.</returns>
        /// <exception cref="ClusterManagerException">thrown if method execute returns an error code</exception>
        public ResourceProperty[] GetActiveResources(string nodeName)
        {
            if (!_managerclass.IsConnected) throw new ClusterManagerException(Properties.Resources.Error_NotConnected);
            if (string.IsNullOrEmpty(nodeName)) throw new ClusterManagerException(string.Format(Properties.Resources.Error_ParamEmpty, "nodeName"));

            // Active resources, groups and interfaces always go to WMI, even when caching is on,
            // and every failure is wrapped with the method-execute message.
            try
            {
                return new ClusterWmiHelpper().FindActiveResourcesByNode(nodeName, _managerclass.ScopeManager);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "Nodes.GetActiveResources", ex.Message), ex);
            }

        }

        /// <summary>
        /// Gets the array of groups of a node in cluster.
        /// </summary>
        /// <param name="nodeName">The name of the node.</param>
        /// <returns>Array of the groups of the node in the cluster.</returns>
        /// <exception cref="ClusterManagerException">thrown if method execute returns an error code</exception>
        public GroupProperty[] GetActiveGroups(string nodeName)
        {
            if (!_managerclass.IsConnected) throw new ClusterManagerException(Properties.Resources.Error_NotConnected);
            if (string.IsNullOrEmpty(nodeName)) throw new ClusterManagerException(string.Format(Properties.Resources.Error_ParamEmpty, "nodeName"));

            try
            {
                return new ClusterWmiHelpper().FindActiveGroupsByNode(nodeName, _managerclass.ScopeManager);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "Nodes.GetActiveGroups", ex.Message), ex);
            }

        }

        /// <summary>
        /// Gets the array of network interface of a node in cluster.
        /// </summary>
        /// <param name="nodeName">The name of the node.</param>
        /// <returns>Array of the network interfaces of the node in the cluster.</returns>
        /// <exception cref="ClusterManagerException">thrown if method execute returns an error code</exception>
        public NetworkInterfaceProperty[] GetNetworkInterfaces(string nodeName)
        {
            if (!_managerclass.IsConnected) throw new ClusterManagerException(Properties.Resources.Error_NotConnected);
            if (string.IsNullOrEmpty(nodeName)) throw new ClusterManagerException(string.Format(Properties.Resources.Error_ParamEmpty, "nodeName"));

            try
            {
                return new ClusterWmiHelpper().FindNetworkInterfacesByNode(nodeName, _managerclass.ScopeManager);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "Nodes.GetNetworkInterfaces", ex.Message), ex);
            }

        }

    }
}
