using System;
using System.Collections.Generic;
using System.Management;
using System.Threading;

using ClusterAwareWMI;
using ClusterAwareProperties;

namespace ClusterAware
{
    /// <summary>
    /// Gerencia uma instancia do MSCluster
    /// </summary>
    public class ClusterManager : IDisposable
    {
        #region Properties

        /// <summary>
        /// Indica se o gerenciador está conectado ao cluster
        /// </summary>
        public bool IsConnected { get; internal set; }

        /// <summary>
        /// Namespace de gerenciamento
        /// </summary>
        public string Scope { get; internal set; }

        /// <summary>
        /// Domínio em que o cluster pertence
        /// </summary>
        public string Domain { get; set; }

        /// <summary>
        /// Computador onde o cluster está localizado
        /// </summary>
        public string Machine
        {
            get { return this._machine; }
            set
            {
                this._machine = value;
                // The comparison is an exact, case-sensitive match against the local machine name.
                // Any other spelling of the local name, such as a different case or a fully
                // qualified name, produces the remote form of the path.
                if (this._machine == Environment.MachineName)
                    this.Scope = "root\\MSCluster";
                else
                    this.Scope = @"\\" + this.Machine + @"\root\MSCluster";
            }
        }

        /// <summary>
        /// Versão do sistema operacional
        /// </summary>
        public WindowsOperationSystem OperationSystem { get; internal set; }

        /// <summary>
        /// Nome do usuário utilizado nas operações do cluster
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// Senha do usuário utilizado para acessar o cluster
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Tipo de segurança WMI utilizado na conexão
        /// </summary>
        public AuthenticationLevel Authentication { get; set; }

        /// <summary>
        /// Indica se as instancias dos objetos de gerenciamento WMI estão sendo cacheadas
        /// </summary>
        public bool CacheInstances
        {
            get { return this._cacheInstances; }
            set
            {
                // While disconnected, the flag is only stored and takes effect on the next
                // Connect. While connected, changing it reconnects at once, which stops all
                // watchers and reloads or empties the cache; Connect may throw
                // ClusterManagerException here.
                if (!this.IsConnected)
                    this._cacheInstances = value;
                else
                    if (this._cacheInstances != value)
                    {
                        this._cacheInstances = value;
                        this.Connect();
                    }
                    else
                        this._cacheInstances = value;
            }
        }


        #region Other Managers

        /// <summary>
        /// Gerenciamento de grupos do Cluster
        /// </summary>
        public GroupMethods Groups
        {
            get { return this._groupMethods; }
        }

        /// <summary>
        /// Gerenciamento de recursos do Cluster
        /// </summary>
        public ResourceMethods Resources
        {
            get { return this._resourceMethods; }
        }

        /// <summary>
        /// Gerenciamento de nodes do Cluster
        /// </summary>
        public NodeMethods Nodes
        {
            get { return this._nodeMethods; }
        }

        /// <summary>
        /// Gerenciamento de Resource Type no Cluster
        /// </summary>
        public ResourceTypeMethods ResourceTypes
        {
            get { return this._resourceTypeMethods; }
        }

        /// <summary>
        /// Gerenciamento de networks no Cluster
        /// </summary>
        public NetworkMethods Networks
        {
            get { return this._networkMethods; }
        }

        /// <summary>
        /// Gerenciamento de network interface no Cluster
        /// </summary>
        public NetworkInterfaceMethods NetworksInterfaces
        {
            get { return this._networkInterfaceMethods; }
        }

        #endregion

        #endregion Properties


        #region Events

        /// <summary>
        /// Monitora as mudanças de estado dos recursos
        /// </summary>
        public event ResourceStateChangeEventHandler ResourceStateChange;

        /// <summary>
        /// Monitora as mudanças de estado do grupo
        /// </summary>
        public event ResourceStateChangeEventHandler GroupStateChange;

        /// <summary>
        /// Monitora a inserção de novos objetos no cluster (Nodes, Resources, Groups, Networks...)
        /// </summary>
        public event ResourceStateChangeEventHandler ClusterObjectAdd;

        /// <summary>
        /// Monitora a remoção de objetos no cluster (Nodes, Resources, Groups, Networks...)
        /// </summary>
        public event ResourceStateChangeEventHandler ClusterObjectRemove;

        #endregion


        #region Private Fields

        private string _machine;
        private bool _cacheInstances;
        private Thread _threadResourceStateChange;
        private bool _abortThreadResourceStateChange;
        private Thread _threadGroupStateChange;
        private bool _abortThreadGroupStateChange;
        private Thread _threadObjectAdd;
        private bool _abortThreadObjectAdd;
        private Thread _threadClusterObjectRemove;
        private bool _abortThreadObjectRemove;
        #endregion


        #region Object Managers

        private readonly ResourceMethods _resourceMethods;
        private readonly GroupMethods _groupMethods;
        private readonly NodeMethods _nodeMethods;
        private readonly ResourceTypeMethods _resourceTypeMethods;
        private readonly NetworkMethods _networkMethods;
        private readonly NetworkInterfaceMethods _networkInterfaceMethods;

        #endregion


        #region ObjectInstance Cache

        internal Dictionary<string, GroupProperty> GroupInstances;
        internal Dictionary<string, ResourceProperty> ResourceInstances;
        internal Dictionary<string, NodeProperty> NodeInstances;
        internal Dictionary<string, ResourceTypeProperty> ResourceTypeInstances;
        internal Dictionary<string, NetworkProperty> NetworkInstances;
        internal Dictionary<string, NetworkInterfaceProperty> NetworkInterfaceInstances;

        #endregion

        #region WMI Manager

        internal ManagementScope ScopeManager;

        internal ClusterManager ManagerInstance;

        #endregion

        #region Construtors

        /// <summary>
        /// Inicia uma instância do nosso gerenciador de clusters, ainda não conecta ao cluster.
        /// </summary>
        public ClusterManager()
        {
            // Machine is assigned next and its setter overwrites Scope, so the local namespace
            // ends up coming from that setter.
            this.Scope = "root\\MSCluster";  /* Root MSCluster */
            this.Machine = Environment.MachineName;   /* Machine local */
            this.Authentication = AuthenticationLevel.PacketPrivacy;  /* Segurança nas chamadas WMI */
            this.OperationSystem = WindowsOperationSystem.Longhorn;
            // The Methods managers below receive this instance and reach the cache dictionaries
            // and ScopeManager through it. They are created before any connection, so their
            // members that need the cluster only work after Connect.
            this.ManagerInstance = this;
            this._resourceMethods = new ResourceMethods(this);
            this._groupMethods = new GroupMethods(this);
            this._nodeMethods = new NodeMethods(this);
            this._resourceTypeMethods = new ResourceTypeMethods(this);
            this._networkMethods = new NetworkMethods(this);
            this._networkInterfaceMethods = new NetworkInterfaceMethods(this);
        }

        #endregion



        #region Methods

        /// <summary>
        /// Efetua a desconexão do cluster, removendo todas as instancias cacheadas e desativando os monitoramentos de eventos, caso estejam.
        /// </summary>
        public void Disconnect()
        {
            // Watchers are stopped before the cached objects are disposed and the scope is
            // dropped, so no watcher thread is still waiting on this connection afterwards.
            this.DisabledWatcherClusterObjectRemove(500);
            this.DisabledWatcherClusterObjectAdd(500);
            this.DisabledWatcherGroupStateChange(500);
            this.DisabledWatcherResourceStateChange(500);
            this.DisposeManagementObjects();
            this.GroupInstances = null;
            this.ResourceInstances = null;
            this.NodeInstances = null;
            this.ResourceTypeInstances = null;
            this.NetworkInstances = null;
            this.NetworkInterfaceInstances = null;
            this.ScopeManager = null;
            this.IsConnected = false;
        }

        /// <summary>
        /// Conecta o gerenciador do cluster ao cluster, caso necessário faz o cacheamento das instâncias.
        /// </summary>
        public void Connect()
        {
            // Cleared first so that a failing GetScope leaves the manager marked disconnected
            // before the exception is rethrown.
            this.IsConnected = false;

            var wmiHelper = new ClusterWmiHelpper();
            try
            {
                this.ScopeManager = wmiHelper.GetScope(Scope, Domain, Machine, Username, Password, Authentication);

                this.IsConnected = true;
            }
            catch (ManagementException ex)
            {
                // Every connection failure is wrapped in ClusterManagerException with the same
                // message; the original exception is kept as the inner exception.
                throw new ClusterManagerException(Properties.Resources.Error_MethodConnect, ex);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(Properties.Resources.Error_MethodConnect, ex);
            }

            // Connect stops all watchers and does not restart them, so callers must call
            // EnabledWatcher again after connecting. This includes a reconnect from CacheInstances
            // or Refresh(All).
            this.DisabledWatcher();

            // The previous cache's WMI objects are released before the dictionaries are replaced,
            // while the references to them still exist.
            this.DisposeManagementObjects();

            // The dictionaries are created before the CacheInstances check, so after any
            // successful Connect they are empty rather than null, even when caching is off.
            this.NetworkInstances = new Dictionary<string, NetworkProperty>();
            this.ResourceTypeInstances = new Dictionary<string, ResourceTypeProperty>();
            this.GroupInstances = new Dictionary<string, GroupProperty>();
            this.ResourceInstances = new Dictionary<string, ResourceProperty>();
            this.NodeInstances = new Dictionary<string, NodeProperty>();
            this.NetworkInterfaceInstances = new Dictionary<string, NetworkInterfaceProperty>();

            // The operating system is read on every connect, whether or not instances are cached.
            this.OperationSystem = wmiHelper.GetOperationSystem(ScopeManager);

            if (!this.CacheInstances)
                return;

            // Entries are keyed by Name, and Add throws on a duplicate name. Such a throw would
            // leave the connection open with a partly filled cache.
            foreach (var ifaceinstance in wmiHelper.GetNetworkInterfaces(this.ScopeManager))
                this.NetworkInterfaceInstances.Add(ifaceinstance.Name, ifaceinstance);

            foreach (var networkinstance in wmiHelper.GetNetworks(this.ScopeManager))
                this.NetworkInstances.Add(networkinstance.Name, networkinstance);

            foreach (var typeinstance in wmiHelper.GetResourceTypes(this.ScopeManager))
                this.ResourceTypeInstances.Add(typeinstance.Name, typeinstance);

            foreach (var group in wmiHelper.GetGroups(this.ScopeManager))
                this.GroupInstances.Add(group.Name, group);

            foreach (var resource in wmiHelper.GetResources(this.ScopeManager))
                this.ResourceInstances.Add(resource.Name, resource);

            foreach (var node in wmiHelper.GetNodes(this.ScopeManager))
                this.NodeInstances.Add(node.Name, node);

        }

        /// <summary>
        /// Atualiza o cache do cluster.
        /// </summary>
        public void Refresh()
        {
            this.Refresh(RefreshOption.All);
        }

        /// <summary>
        /// Atualiza a opção que o usuário quiser, Node, Groups ou Resources.
        /// </summary>
        /// <param name="options"></param>
        public void Refresh(RefreshOption options)
        {
            this.Refresh(options, null);
        }

        /// <summary>
        /// Atualiza a opção que o usuário quiser, Node, Groups ou Resources, podendo informar o nome de um objeto adicionando apenas este no cache.
        /// </summary>
        /// <param name="options"></param>
        /// <param name="nameObject"></param>
        public void Refresh(RefreshOption options, string nameObject)
        {
            // Refresh needs a live connection even when CacheInstances is off. In that case every
            // option passes this check and then does nothing.
            if (!this.IsConnected)
                throw new ClusterManagerException(Properties.Resources.Error_NotConnected);
            switch (options)
            {
                case RefreshOption.All:
                    if (!this.CacheInstances)
                        break;
                    // A full refresh is a disconnect and reconnect. It therefore also stops every
                    // watcher, and the watchers stay off afterwards.
                    this.Disconnect();
                    Connect();
                    break;

                case RefreshOption.Groups:
                    if (!this.CacheInstances)
                        break;
                    var wmiHelperG = new ClusterWmiHelpper();
                    // With a name, only that entry is fetched and then inserted or overwritten.
                    // With null, the whole dictionary is rebuilt from the cluster, which drops
                    // entries for objects that no longer exist. Either way the replaced objects
                    // are disposed, as Connect and Disconnect dispose the whole cache.
                    if (nameObject != null)
                    {
                        if (this.GroupInstances.ContainsKey(nameObject))
                            ReplaceManagementObject(this.GroupInstances, nameObject, wmiHelperG.GetGroup(nameObject, this.ScopeManager));
                        else
                            this.GroupInstances.Add(nameObject, wmiHelperG.GetGroup(nameObject, this.ScopeManager));
                    }
                    else
                    {
                        // A new dictionary is assigned rather than the old one being cleared, so
                        // code that held the previous dictionary keeps the old, disposed contents.
                        DisposeManagementObjects(this.GroupInstances.Values);
                        this.GroupInstances = new Dictionary<string, GroupProperty>();
                        foreach (var group in wmiHelperG.GetGroups(this.ScopeManager))
                            this.GroupInstances.Add(group.Name, group);
                    }
                    break;

                case RefreshOption.Resources:
                    if (!this.CacheInstances)
                        break;
                    var wmiHelperR = new ClusterWmiHelpper();
                    if (nameObject != null)
                    {
                        if (this.ResourceInstances.ContainsKey(nameObject))
                            ReplaceManagementObject(this.ResourceInstances, nameObject, wmiHelperR.GetResource(nameObject, this.ScopeManager));
                        else
                            this.ResourceInstances.Add(nameObject, wmiHelperR.GetResource(nameObject, this.ScopeManager));
                    }
                    else
                    {
                        DisposeManagementObjects(this.ResourceInstances.Values);
                        this.ResourceInstances = new Dictionary<string, ResourceProperty>();
                        foreach (var resource in wmiHelperR.GetResources(this.ScopeManager))
                            this.ResourceInstances.Add(resource.Name, resource);
                    }
                    break;

                case RefreshOption.Nodes:
                    if (!this.CacheInstances)
                        break;
                    var wmiHelperN = new ClusterWmiHelpper();
                    if (nameObject != null)
                    {
                        if (this.NodeInstances.ContainsKey(nameObject))
                            ReplaceManagementObject(this.NodeInstances, nameObject, wmiHelperN.GetNode(nameObject, this.ScopeManager));
                        else
                            this.NodeInstances.Add(nameObject, wmiHelperN.GetNode(nameObject, this.ScopeManager));
                    }
                    else
                    {
                        DisposeManagementObjects(this.NodeInstances.Values);
                        this.NodeInstances = new Dictionary<string, NodeProperty>();
                        foreach (var node in wmiHelperN.GetNodes(this.ScopeManager))
                            this.NodeInstances.Add(node.Name, node);
                    }
                    break;

                case RefreshOption.ResourceTypes:
                    if (!this.CacheInstances)
                        break;
                    var wmiHelperRT = new ClusterWmiHelpper();
                    if (nameObject != null)
                    {
                        if (this.ResourceTypeInstances.ContainsKey(nameObject))
                            ReplaceManagementObject(this.ResourceTypeInstances, nameObject, wmiHelperRT.GetResourceType(nameObject, this.ScopeManager));
                        else
                            this.ResourceTypeInstances.Add(nameObject, wmiHelperRT.GetResourceType(nameObject, this.ScopeManager));
                    }
                    else
                    {
                        DisposeManagementObjects(this.ResourceTypeInstances.Values);
                        this.ResourceTypeInstances = new Dictionary<string, ResourceTypeProperty>();
                        foreach (var typeinstance in wmiHelperRT.GetResourceTypes(this.ScopeManager))
                            this.ResourceTypeInstances.Add(typeinstance.Name, typeinstance);
                    }
                    break;

                case RefreshOption.Networks:
                    if (!this.CacheInstances)
                        break;
                    var wmiHelperNet = new ClusterWmiHelpper();
                    if (nameObject != null)
                    {
                        if (this.NetworkInstances.ContainsKey(nameObject))
                            ReplaceManagementObject(this.NetworkInstances, nameObject, wmiHelperNet.GetNetwork(nameObject, this.ScopeManager));
                        else
                            this.NetworkInstances.Add(nameObject, wmiHelperNet.GetNetwork(nameObject, this.ScopeManager));
                    }
                    else
                    {
                        DisposeManagementObjects(this.NetworkInstances.Values);
                        this.NetworkInstances = new Dictionary<string, NetworkProperty>();
                        foreach (var networkinstance in wmiHelperNet.GetNetworks(this.ScopeManager))
                            this.NetworkInstances.Add(networkinstance.Name, networkinstance);
                    }
                    break;

                case RefreshOption.NetworkInterface:
                    if (!this.CacheInstances)
                        break;
                    var wmiHelperNif = new ClusterWmiHelpper();
                    if (nameObject != null)
                    {
                        if (this.NetworkInterfaceInstances.ContainsKey(nameObject))
                            ReplaceManagementObject(this.NetworkInterfaceInstances, nameObject, wmiHelperNif.GetNetworkInterface(nameObject, this.ScopeManager));
                        else
                            this.NetworkInterfaceInstances.Add(nameObject, wmiHelperNif.GetNetworkInterface(nameObject, this.ScopeManager));
                    }
                    else
                    {
                        DisposeManagementObjects(this.NetworkInterfaceInstances.Values);
                        this.NetworkInterfaceInstances = new Dictionary<string, NetworkInterfaceProperty>();
                        foreach (var ifaceinstance in wmiHelperNif.GetNetworkInterfaces(this.ScopeManager))
                            this.NetworkInterfaceInstances.Add(ifaceinstance.Name, ifaceinstance);
                    }
                    break;
            }
        }

        #region Mutiple Monitoring

        /// <summary>
        /// Ativa o monitoramento múltiplo.
        /// </summary>
        public void EnabledWatcher()
        {
            // Each watcher gets its own thread and restarts if it was already running. All four
            // need an established connection.
            this.EnabledWatcherClusterObjectAdd();
            this.EnabledWatcherClusterObjectRemove();
            this.EnabledWatcherGroupStateChange();
            this.EnabledWatcherResourceStateChange();
        }

        /// <summary>
        /// Desativa o monitoramento múltiplo.
        /// </summary>
        public void DisabledWatcher()
        {
            this.DisabledWatcherClusterObjectAdd(500);
            this.DisabledWatcherClusterObjectRemove(500);
            this.DisabledWatcherGroupStateChange(500);
            this.DisabledWatcherResourceStateChange(500);
        }

        #endregion

        #region Monitoring of Resource Event Change

        /// <summary>
        /// Desativa o monitoramento dos eventos de mudança de estado do recurso.
        /// </summary>
        public void DisabledWatcherResourceStateChange(Int32 timeOutWatcher)
        {
            // With no watcher started, this is a no-op, so it is safe to call repeatedly or before
            // Connect.
            if (this._threadResourceStateChange == null)
                return;

            this._abortThreadResourceStateChange = true;

            // This blocks the caller by polling every 100 ms until the thread has left its loop.
            // Each watcher loop wakes at least once a second, so the wait is usually about a
            // second. A handler that never returns blocks this call indefinitely, and calling this
            // from inside a ResourceStateChange handler would wait on its own thread.
            while (this._threadResourceStateChange.ThreadState != ThreadState.Stopped)
                Thread.Sleep(100);

            this._threadResourceStateChange = null;
        }

        /// <summary>
        /// Ativa o monitoramento dos eventos de mudança de estado do recurso.
        /// </summary>
        public void EnabledWatcherResourceStateChange()
        {
            // Enabling twice restarts the watcher, so only one thread per event kind ever runs and
            // handlers are not raised twice.
            if (this._threadResourceStateChange != null)
                this.DisabledWatcherResourceStateChange(500);

            this._abortThreadResourceStateChange = false;
            // The thread reads ScopeManager when it starts, so Connect must have succeeded first.
            // Otherwise the watcher is created against a null scope.
            this._threadResourceStateChange = new Thread(ThreadWatcherResourceStateChange);
            this._threadResourceStateChange.Start();
        }

        #endregion

        #region Monitoring of Group Event Change

        /// <summary>
        /// Desativa o monitoramento dos eventos de mudança de estado do grupo.
        /// </summary>
        public void DisabledWatcherGroupStateChange(Int32 timeOutWatcher)
        {
            if (this._threadGroupStateChange == null)
                return;

            this._abortThreadGroupStateChange = true;

            // Polls every 100 ms until the group watcher thread stops. It blocks as long as a
            // running GroupStateChange handler does.
            while (this._threadGroupStateChange.ThreadState != ThreadState.Stopped)
                Thread.Sleep(100);

            this._threadGroupStateChange = null;
        }

        /// <summary>
        /// Ativa o monitoramento dos eventos de mudança de estado do grupo.
        /// </summary>
        public void EnabledWatcherGroupStateChange()
        {
            if (this._threadGroupStateChange != null)
                this.DisabledWatcherGroupStateChange(500);

            this._abortThreadGroupStateChange = false;
            this._threadGroupStateChange = new Thread(ThreadWatcherGroupStateChange);
            this._threadGroupStateChange.Start();
        }

        #endregion

        #region Monitoring of Create Cluster Object 

        /// <summary>
        /// Desativa o monitoramento de criação dos objetos do cluster (Nodes, Resources, Groups, Networks...).
        /// </summary>
        public void DisabledWatcherClusterObjectAdd(int timeOutWatcher)
        {
            if (this._threadObjectAdd == null)
                return;

            this._abortThreadObjectAdd = true;

            // Polls every 100 ms until the add watcher thread stops. It blocks as long as a
            // running ClusterObjectAdd handler does.
            while (this._threadObjectAdd.ThreadState != ThreadState.Stopped)
                Thread.Sleep(100);

            this._threadObjectAdd = null;

        }

        /// <summary>
        /// Ativa o monitoramento de criação dos objetos do cluster (Nodes, Resources, Groups, Networks...).
        /// </summary>
        public void EnabledWatcherClusterObjectAdd()
        {
            if (this._threadObjectAdd != null)
                this.DisabledWatcherClusterObjectAdd(500);

            this._abortThreadObjectAdd = false;
            this._threadObjectAdd = new Thread(ThreadWatcherObjectAdd);
            this._threadObjectAdd.Start();
        }

        #endregion

        #region Monitoring of Remove Cluster Object 

        /// <summary>
        /// Desativa o monitoramento de remoção dos objetos do cluster (Nodes, Resources, Groups, Networks...).
        /// </summary>
        public void DisabledWatcherClusterObjectRemove(Int32 timeOutWatcher)
        {
            if (this._threadClusterObjectRemove == null)
                return;

            this._abortThreadObjectRemove = true;

            // Polls every 100 ms until the remove watcher thread stops. It blocks as long as a
            // running ClusterObjectRemove handler does.
            while (this._threadClusterObjectRemove.ThreadState != ThreadState.Stopped)
                Thread.Sleep(100);

            this._threadClusterObjectRemove = null;
        }

        /// <summary>
        /// Ativa o monitoramento de remoção dos objetos do cluster (Nodes, Resources, Groups, Networks...).
        /// </summary>
        public void EnabledWatcherClusterObjectRemove()
        {
            if (this._threadClusterObjectRemove != null)
                this.DisabledWatcherClusterObjectRemove(500);

            this._abortThreadObjectRemove = false;
            this._threadClusterObjectRemove = new Thread(ThreadWatcherObjectRemove);
            this._threadClusterObjectRemove.Start();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Each cached property is disposed, which disposes its Instance. All dictionaries may be
        /// null here, as before the first Connect or after Disconnect.
        /// </summary>
        private void DisposeManagementObjects()
        {
            if (this.GroupInstances != null)
                DisposeManagementObjects(this.GroupInstances.Values);

            if (this.ResourceInstances != null)
                DisposeManagementObjects(this.ResourceInstances.Values);

            if (this.NodeInstances != null)
                DisposeManagementObjects(this.NodeInstances.Values);

            if (this.ResourceTypeInstances != null)
                DisposeManagementObjects(this.ResourceTypeInstances.Values);

            if (this.NetworkInstances != null)
                DisposeManagementObjects(this.NetworkInstances.Values);

            if (this.NetworkInterfaceInstances != null)
                DisposeManagementObjects(this.NetworkInterfaceInstances.Values);
        }

        /// <summary>
        /// Puts a fetched object in the cache in place of the one cached under its name, which is
        /// disposed once it is replaced.
        /// </summary>
        private static void ReplaceManagementObject<T>(Dictionary<string, T> instances, string name, T instance) where T : class, IDisposable
        {
            T replaced = instances[name];
            instances[name] = instance;
            if (replaced != null)
                replaced.Dispose();
        }

        /// <summary>
        /// Disposes cached objects; a null entry, cached when Refresh was given a name that was
        /// not found, is skipped.
        /// </summary>
        private static void DisposeManagementObjects(IEnumerable<IDisposable> instances)
        {
            foreach (var objinstance in instances)
                if (objinstance != null)
                    objinstance.Dispose();
        }

        #endregion

        #endregion

        #region Threads

        private void ThreadWatcherResourceStateChange()
        {
            // The one-second timeout makes WaitForNextEvent give up at least once a second, so the
            // loop rechecks the abort flag regularly. This keeps the wait in
            // DisabledWatcherResourceStateChange to roughly one second plus the time a handler
            // takes.
            var timeOut = new TimeSpan(0, 0, 0, 1);

            var eventWatcher = new ClusterWmiHelpper().GetEventResourceStateChange(ScopeManager);

            while (!this._abortThreadResourceStateChange)
            {
                try
                {
                    eventWatcher.Options = new EventWatcherOptions(null, timeOut, 1);
                    // When no event arrives within the timeout, WaitForNextEvent throws a timeout,
                    // which the catch below swallows before looping again. Any other WMI error,
                    // such as a lost connection, ends the loop instead of spinning on it. An
                    // exception thrown by a subscriber's handler is swallowed, so a failing
                    // handler never ends monitoring.
                    var eventArgs = new EventResourceStateChangePropety(eventWatcher.WaitForNextEvent());
                    // Handlers run on this watcher thread, not on the thread that enabled the
                    // watcher. Callers that touch UI or shared state must marshal or lock
                    // themselves.
                    if (this.ResourceStateChange != null)
                        this.ResourceStateChange(this, eventArgs);
                }
                catch (ManagementException mex)
                {
                    if (mex.ErrorCode != ManagementStatus.Timedout)
                        break;
                }
                catch { }
            }
            // The watcher is stopped and released only here, after the abort flag or a WMI error
            // ends the loop. A thread waiting on WaitForNextEvent leaves within one timeout period.
            eventWatcher.Stop();
            eventWatcher.Dispose();
        }

        private void ThreadWatcherGroupStateChange()
        {
            // Same one-second timeout as the resource watcher, so DisabledWatcherGroupStateChange
            // waits at most about a second plus handler time.
            var timeOut = new TimeSpan(0, 0, 0, 1);

            var eventWatcher = new ClusterWmiHelpper().GetEventGroupStateChange(ScopeManager);

            while (!this._abortThreadGroupStateChange)
            {
                try
                {
                    eventWatcher.Options = new EventWatcherOptions(null, timeOut, 1);
                    // Timeouts and handler exceptions are swallowed below, so the loop keeps
                    // polling until the abort flag is set; any other WMI error ends it. Handlers
                    // run on this background thread.
                    var eventArgs = new EventResourceStateChangePropety(eventWatcher.WaitForNextEvent());
                    if (this.GroupStateChange != null)
                        this.GroupStateChange(this, eventArgs);
                }
                catch (ManagementException mex)
                {
                    if (mex.ErrorCode != ManagementStatus.Timedout)
                        break;
                }
                catch { }
            }
            eventWatcher.Stop();
            eventWatcher.Dispose();
        }

        private void ThreadWatcherObjectAdd()
        {
            // One-second timeout so the abort flag is checked at least once a second while no
            // objects are being added.
            var timeOut = new TimeSpan(0, 0, 0, 1);

            var eventWatcher = new ClusterWmiHelpper().GetEventClusterObjectAdd(ScopeManager);

            while (!this._abortThreadObjectAdd)
            {
                try
                {
                    eventWatcher.Options = new EventWatcherOptions(null, timeOut, 1);
                    // A timeout throws and is swallowed below, and handler exceptions are
                    // swallowed the same way; any other WMI error ends the loop. ClusterObjectAdd
                    // is raised on this watcher thread.
                    var eventArgs = new EventResourceStateChangePropety(eventWatcher.WaitForNextEvent());
                    if (this.ClusterObjectAdd != null)
                        this.ClusterObjectAdd(this, eventArgs);
                }
                catch (ManagementException mex)
                {
                    if (mex.ErrorCode != ManagementStatus.Timedout)
                        break;
                }
                catch { }
            }
            eventWatcher.Stop();
            eventWatcher.Dispose();
        }

        private void ThreadWatcherObjectRemove()
        {
            // One-second timeout so the abort flag is checked at least once a second while no
            // objects are being removed.
            var timeOut = new TimeSpan(0, 0, 0, 1);

            var eventWatcher = new ClusterWmiHelpper().GetEventClusterObjectRemove(ScopeManager);

            while (!this._abortThreadObjectRemove)
            {
                try
                {
                    eventWatcher.Options = new EventWatcherOptions(null, timeOut, 1);
                    // A timeout throws and is swallowed below, and handler exceptions are
                    // swallowed the same way; any other WMI error ends the loop.
                    // ClusterObjectRemove is raised on this watcher thread.
                    var eventArgs = new EventResourceStateChangePropety(eventWatcher.WaitForNextEvent());
                    if (this.ClusterObjectRemove != null)
                        this.ClusterObjectRemove(this, eventArgs);
                }
                catch (ManagementException mex)
                {
                    if (mex.ErrorCode != ManagementStatus.Timedout)
                        break;
                }
                catch { }
            }
            eventWatcher.Stop();
            eventWatcher.Dispose();
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Encerra nossa conexão no cluster, libera os threads dos monitoramentos caso ativados, libera cache alocado
        /// </summary>
        public virtual void Dispose()
        {
            // When connected, Disconnect already does everything below. The repeated steps cover a
            // manager that was never connected or has already been disconnected; each step is a
            // no-op when there is nothing left to release.
            if (this.IsConnected)
                this.Disconnect();
            this.DisabledWatcherClusterObjectRemove(500);
            this.DisabledWatcherClusterObjectAdd(500);
            this.DisabledWatcherGroupStateChange(500);
            this.DisabledWatcherResourceStateChange(500);
            this.DisposeManagementObjects();
            this.GroupInstances = null;
            this.ResourceInstances = null;
            this.NodeInstances = null;
            this.ResourceTypeInstances = null;
            this.NetworkInstances = null;
            this.NetworkInterfaceInstances = null;
            this.ScopeManager = null;
        }

        #endregion
    }
}
