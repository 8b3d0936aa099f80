/*
 * Pauses and resumes cluster nodes by calling the WMI methods "Pause" and "Resume" on a node's
 * management instance. Both methods run the same guard chain against the shared manager:
 * connection, operating system (Windows Server 2003 and 2003 R2 are rejected), node name, then
 * node existence. They then invoke the WMI method, refresh the cached node when caching is on, and
 * wrap any failure in a ClusterManagerException.
 */
using System;
using System.Management;

using ClusterAware;
using ClusterAwareProperties;
using ClusterAwareAdmin.Properties;

namespace ClusterAwareAdmin
{
    /// <summary>
    /// NodeAdmin provide methods to manager the nodes on Windows Cluster. This class is include the WMI methods to control the
    /// Nodes. Only available in Windows Server 2008.
    /// </summary>
    public class NodeAdmin : NodeMethods
    {
        /// <summary>
        /// Shared manager that supplies connection state, operating system, node lookup, the
        /// caching flag and refresh; its ManagerInstance is also what the base class receives.
        /// </summary>
        private readonly ClusterManagerAdmin _managerclass;

        /// <summary>
        /// The base call reads managerclass.ManagerInstance, so a null managerclass fails before
        /// the field is set.
        /// </summary>
        public NodeAdmin(ClusterManagerAdmin managerclass)
            : base(managerclass.ManagerInstance)
        {
            _managerclass = managerclass;
        }

        public void Pause(string nodeName)
        {
            // The guard order sets which error wins, so an empty name on a disconnected manager
            // reports not-connected rather than an empty parameter.
            if (!_managerclass.IsConnected)
                throw new ClusterManagerException(Resources.Error_NotConnected);

            if (_managerclass.OperationSystem ==
                WindowsOperationSystem.WindowsServer2003 || _managerclass.OperationSystem ==
                WindowsOperationSystem.WindowsServer2003R2)
                throw new ClusterManagerException(
                    string.Format(Resources.Error_SystemNotSuportMethod, _managerclass.OperationSystem, "Pause"));


            if (string.IsNullOrEmpty(nodeName))
                throw new ClusterManagerException(string.Format(Resources.Error_ParamEmpty, "nodeName"));

            // This check runs outside the try, so an unknown node raises the ParamNotExist message
            // instead of being wrapped as an execution error.
            if (!_managerclass.Nodes.ExistNode(nodeName))
                throw new ClusterManagerException(string.Format(Resources.Error_ParamNotExist, "Node", nodeName));

            try
            {
                NodeProperty server = _managerclass.Nodes.GetNode(nodeName);
                // Disposing the parameter object releases it once the call returns; null options
                // use the WMI defaults.
                using (ManagementBaseObject methodParameters = server.Instance.GetMethodParameters("Pause"))
                {
                    server.Instance.InvokeMethod("Pause", methodParameters, null);
                    // The refresh runs only when instances are cached, so the cached node picks up
                    // its new state after the call.
                    if (_managerclass.CacheInstances)
                        _managerclass.Refresh(RefreshOption.Nodes, nodeName);
                }
            }
            catch (ManagementException nex)
            {
                throw new ClusterManagerException(string.Format(Resources.Error_MethodExecute, "Nodes.Pause",nex.Message), nex);
            }
            catch (Exception ex)
            {
                // This catch also wraps any ClusterManagerException thrown by GetNode or Refresh
                // inside the try.
                throw new ClusterManagerException(string.Format(Resources.Error_MethodExecute, "Nodes.Pause", ex.Message), ex);
            }
        }

        /// <summary>
        /// Resume repeats Pause step for step; only the WMI method name and the error label differ.
        /// </summary>
        public void Resume(string nodeName)
        {
            if (!_managerclass.IsConnected)
                throw new ClusterManagerException(Resources.Error_NotConnected);

            if (_managerclass.OperationSystem ==
                WindowsOperationSystem.WindowsServer2003 || _managerclass.OperationSystem ==
                WindowsOperationSystem.WindowsServer2003R2)
                throw new ClusterManagerException(
                    string.Format(Resources.Error_SystemNotSuportMethod, _managerclass.OperationSystem, "Resume"));


            if (string.IsNullOrEmpty(nodeName))
                throw new ClusterManagerException(string.Format(Resources.Error_ParamEmpty, "nodeName"));

            if (!_managerclass.Nodes.ExistNode(nodeName))
                throw new ClusterManagerException(string.Format(Resources.Error_ParamNotExist, "Node", nodeName));

            try
            {
                NodeProperty server = _managerclass.Nodes.GetNode(nodeName);
                using (ManagementBaseObject methodParameters = server.Instance.GetMethodParameters("Resume"))
                {
                    server.Instance.InvokeMethod("Resume", methodParameters, null);
                    if (_managerclass.CacheInstances)
                        _managerclass.Refresh(RefreshOption.Nodes, nodeName);
                }
            }
            catch (ManagementException nex)
            {
                throw new ClusterManagerException(string.Format(Resources.Error_MethodExecute, "Nodes.Resume", nex.Message), nex);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(string.Format(Resources.Error_MethodExecute, "Nodes.Resume", ex.Message), ex);
            }
        }
    }
}
