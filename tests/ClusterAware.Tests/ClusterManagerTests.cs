/*
 * Exercises ClusterManager against cluster data that the StandInTest base constructor reloads
 * before every test. Because of that reload, each test starts from the same groups, resources,
 * nodes and networks, whatever earlier tests changed. Read checks go through the Connect helper,
 * which returns a ClusterManager whose cache choice is set before it connects. Changes made behind
 * a cached manager's back come from ConnectAdmin, an uncached ClusterManagerAdmin working on the
 * same cluster. Many read tests run twice, once with the cache off and once on, and expect the
 * same answers. Every expected failure in the file is a ClusterManagerException, whether it comes
 * from a missing connection, an empty or null name, an unknown object or a refused operation.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using ClusterAwareProperties;
using Xunit;

namespace ClusterAware.Tests
{
    /// <summary>The jobs of ClusterManager (ClusterAware) and the WQL helper (ClusterAwareWMI) behind them.</summary>
    public class ClusterManagerTests : StandInTest
    {
        /// <summary>
        /// CacheInstances is set in the object initializer, so the cache choice is in place before
        /// Connect runs. TurningTheCacheOnWhileConnectedFillsIt covers the opposite order.
        /// </summary>
        private static ClusterManager Connect(bool cacheInstances = false)
        {
            var manager = new ClusterManager { CacheInstances = cacheInstances };
            manager.Connect();
            return manager;
        }

        #region Connection

        [Fact]
        public void ConnectReadsTheOperatingSystemAndDisconnectEndsTheSession()
        {
            var manager = new ClusterManager();
            // Without a Machine, Scope is the local namespace. The remote test below shows the
            // double-backslash machine prefix that is added once Machine is set.
            Assert.Equal(@"root\MSCluster", manager.Scope);
            manager.Connect();
            Assert.True(manager.IsConnected);
            // The data file reports servers as 6.1.7601 unless LoadServerVersion rewrites it, and
            // that version reads as Windows2008R2.
            Assert.Equal(WindowsOperationSystem.Windows2008R2, manager.OperationSystem);

            manager.Disconnect();
            Assert.False(manager.IsConnected);
            // The Groups accessor is still there after Disconnect, but its queries throw instead
            // of answering.
            Assert.Throws<ClusterManagerException>(() => manager.Groups.GetGroups());
        }

        [Fact]
        public void DisposeDisconnects()
        {
            // Disposal is checked on a caching manager, so Dispose must end the session even while
            // cached instances are held.
            var manager = Connect(true);
            manager.Dispose();
            Assert.False(manager.IsConnected);
        }

        [Fact]
        public void MachineOfTheClusterConnectsThroughARemoteScope()
        {
            // Machine names a cluster node, and the remote scope reaches the same cluster data, as
            // the FileServer1 lookup after Connect shows.
            var manager = new ClusterManager { Machine = "NODE2" };
            Assert.Equal(@"\\NODE2\root\MSCluster", manager.Scope);
            manager.Connect();
            Assert.Equal("FileServer1", manager.Groups.GetGroup("FileServer1").Name);
        }

        [Fact]
        public void UnreachableMachineGivesClusterManagerException()
        {
            // A machine that cannot be reached fails inside Connect, and IsConnected stays false
            // afterwards.
            var manager = new ClusterManager { Machine = "NOSUCHSERVER" };
            Assert.Throws<ClusterManagerException>(() => manager.Connect());
            Assert.False(manager.IsConnected);
        }

        /// <summary>
        /// The last case shows that a version newer than the default still maps to Windows2008R2
        /// rather than failing.
        /// </summary>
        [Theory]
        [InlineData("6.0.6002", WindowsOperationSystem.Windows2008)]
        [InlineData("5.2.3790", WindowsOperationSystem.Windows2003SP1)]
        [InlineData("10.0.17763", WindowsOperationSystem.Windows2008R2)]
        public void OperatingSystemFollowsTheServerVersion(string version, WindowsOperationSystem expected)
        {
            // The reload must come before Connect, since OperationSystem is checked on the manager
            // that connects afterwards.
            LoadServerVersion(version);
            Assert.Equal(expected, Connect().OperationSystem);
        }

        #endregion

        #region Cache and refresh

        [Fact]
        public void CachedGroupsChangeOnlyOnRefresh()
        {
            var cached = Connect(true);
            // ConnectAdmin builds an uncached manager, so its Create goes straight to the cluster
            // while the cached manager keeps its old group list.
            var other = ConnectAdmin();
            other.Groups.Create("Later");
            Assert.False(cached.Groups.ExistGroup("Later"));
            // With the cache on, GetGroup answers from the cache too, so a group the cluster has
            // but the cache lacks is reported as unknown.
            Assert.Throws<ClusterManagerException>(() => cached.Groups.GetGroup("Later"));

            // A refresh that names the group is enough to bring it into the cache. The unnamed
            // refresh after the delete below reloads the group list and drops it.
            cached.Refresh(RefreshOption.Groups, "Later");
            Assert.True(cached.Groups.ExistGroup("Later"));

            other.Groups.Delete("Later");
            cached.Refresh(RefreshOption.Groups);
            Assert.False(cached.Groups.ExistGroup("Later"));

            // A name that is gone is refreshed into the cache as nothing, and disconnects cleanly.
            cached.Refresh(RefreshOption.Groups, "Later");
            cached.Disconnect();
            Assert.False(cached.IsConnected);
        }

        [Fact]
        public void RefreshAllReloadsEveryCache()
        {
            var cached = Connect(true);
            // The pause goes through a separate uncached admin, so the cached NODE2 still reads Up
            // until Refresh with no option reloads the caches.
            ConnectAdmin().Nodes.Pause("NODE2");
            Assert.Equal(NodeState.Up, cached.Nodes.GetNode("NODE2").State);
            cached.Refresh();
            Assert.Equal(NodeState.Paused, cached.Nodes.GetNode("NODE2").State);
        }

        [Fact]
        public void TurningTheCacheOnWhileConnectedFillsIt()
        {
            var manager = Connect();
            // Reads right after switching the cache on still return the full data: six resources
            // and the NODE1 - Public interface.
            manager.CacheInstances = true;
            Assert.Equal(6, manager.Resources.GetResources().Length);
            Assert.True(manager.NetworksInterfaces.ExistNetworkInterface("NODE1 - Public"));
        }

        [Fact]
        public void RefreshNeedsAConnection()
        {
            // A manager that never connected refuses Refresh instead of refreshing nothing.
            Assert.Throws<ClusterManagerException>(() => new ClusterManager().Refresh(RefreshOption.Nodes));
        }

        #endregion

        #region Events

        [Fact]
        public void WatchersRaiseStateChangesAndObjectsAddedAndRemoved()
        {
            var admin = ConnectAdmin();
            // The BlockingCollection carries events from whichever thread raises them to the test
            // thread. Each entry is tagged with the kind of handler that received it.
            var events = new BlockingCollection<Tuple<string, EventResourceStateChangePropety>>();
            admin.ResourceStateChange += (sender, ev) => events.Add(Tuple.Create("resource", ev));
            admin.GroupStateChange += (sender, ev) => events.Add(Tuple.Create("group", ev));
            // Added and removed objects arrive with the same EventResourceStateChangePropety type
            // as state changes.
            admin.ClusterObjectAdd += (sender, ev) => events.Add(Tuple.Create("add", ev));
            admin.ClusterObjectRemove += (sender, ev) => events.Add(Tuple.Create("remove", ev));
            admin.EnabledWatcher();
            // The four changes below start half a second after EnabledWatcher returns.
            Thread.Sleep(500);

            // There is one change per handler kind: a resource brought online, a group taken
            // offline, and a group created and then deleted, which gives one add and one remove.
            admin.Resources.BringOnline("FS IP Address", 10);
            admin.Groups.TakeOffline("Cluster Group", 10);
            admin.Groups.Create("Watched");
            admin.Groups.Delete("Watched");

            // Each kind starts as null and keeps only the first event of its kind. Later events of
            // a kind that is already filled are dropped.
            var received = new[] { "resource", "group", "add", "remove" }.ToDictionary(kind => kind, kind => (EventResourceStateChangePropety)null);
            Tuple<string, EventResourceStateChangePropety> next;
            // The loop stops once all four kinds are filled, or when no event arrives within 5000
            // ms. A kind that is still null then makes its assertions below fail.
            while (received.Values.Any(v => v == null) && events.TryTake(out next, 5000))
                if (received[next.Item1] == null)
                    received[next.Item1] = next.Item2;
            // The watchers are turned off before the assertions, so a failing assertion cannot
            // leave them running.
            admin.DisabledWatcher();

            Assert.Equal("FS IP Address", received["resource"].EventObjectName);
            Assert.Equal(ObjectTypeEvent.Resources, received["resource"].EventObjectType);
            Assert.Equal("Online", received["resource"].EventDescriptionNewState);
            // A resource event also names the group that holds the resource, here FileServer1 for
            // FS IP Address.
            Assert.Equal("FileServer1", received["resource"].EventGroup);
            Assert.Equal("Cluster Group", received["group"].EventObjectName);
            Assert.Equal("Offline", received["group"].EventDescriptionNewState);
            Assert.Equal("Watched", received["add"].EventObjectName);
            Assert.Equal(ObjectTypeEvent.Group, received["remove"].EventObjectType);
        }

        #endregion

        #region Groups

        /// <summary>
        /// Runs once with the cache off and once on, and both paths must give the same three groups
        /// and the same FileServer1 details.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void GroupsAreReadWithTheirResourcesAndNodes(bool cacheInstances)
        {
            var manager = Connect(cacheInstances);
            Assert.True(manager.Groups.ExistGroup("FileServer1"));
            Assert.False(manager.Groups.ExistGroup("NoGroup"));
            // Names are sorted before comparing, so the order in which GetGroups returns them does
            // not matter here.
            Assert.Equal(new[] { "Available Storage", "Cluster Group", "FileServer1" }, manager.Groups.GetGroups().Select(g => g.Name).OrderBy(n => n));

            var group = manager.Groups.GetGroup("FileServer1");
            Assert.Equal(StateGroupResources.Offline, group.State);
            Assert.Equal(StatusResource.OK, group.Status);
            Assert.Equal("File server", group.Description);
            Assert.Equal(new[] { "Cluster Disk 2", "FS IP Address", "FS Share" }, manager.Groups.GetResources("FileServer1").Select(r => r.Name).OrderBy(n => n));
            Assert.Equal("NODE2", manager.Groups.GetActiveNode("FileServer1").Name);
            // Preferred nodes are compared in their given order, NODE2 before NODE1, unlike the
            // sorted lists above.
            Assert.Equal(new[] { "NODE2", "NODE1" }, manager.Groups.GetPreferredNodes("FileServer1").Select(n => n.Name));
        }

        [Fact]
        public void GroupArgumentsAreChecked()
        {
            // Even ExistGroup, which answers false for an unknown name, throws when the manager
            // was never connected.
            Assert.Throws<ClusterManagerException>(() => new ClusterManager().Groups.ExistGroup("FileServer1"));
            var manager = Connect();
            // An empty name is refused like an unknown one, and the cached manager below refuses
            // an unknown name as well.
            Assert.Throws<ClusterManagerException>(() => manager.Groups.GetGroup(""));
            Assert.Throws<ClusterManagerException>(() => manager.Groups.GetGroup("NoGroup"));
            Assert.Throws<ClusterManagerException>(() => Connect(true).Groups.GetGroup("NoGroup"));
        }

        [Fact]
        public void GroupControlChangesStateAndOwner()
        {
            var manager = Connect(true);
            // With the cache on, the state read right after BringOnline already shows both the
            // group and its FS Share resource online, so group control updates the cached group
            // and its resources.
            manager.Groups.BringOnline("FileServer1", 10);
            Assert.Equal(StateGroupResources.Online, manager.Groups.GetGroup("FileServer1").State);
            Assert.Equal(StateResources.Online, manager.Resources.GetResource("FS Share").State);

            manager.Groups.TakeOffline("FileServer1", 10);
            Assert.Equal(StateGroupResources.Offline, manager.Groups.GetGroup("FileServer1").State);
            Assert.Equal(StateResources.Offline, manager.Resources.GetResource("FS Share").State);

            manager.Groups.MoveToNewNode("FileServer1", "NODE1", 10);
            // The move is checked from both sides: the group's active node, and the resources
            // active on NODE1.
            Assert.Equal("NODE1", manager.Groups.GetActiveNode("FileServer1").Name);
            Assert.Contains(manager.Nodes.GetActiveResources("NODE1"), r => r.Name == "FS Share");
        }

        [Fact]
        public void GroupControlRefusesUnknownGroupsAndNodes()
        {
            var admin = ConnectAdmin();
            Assert.Throws<ClusterManagerException>(() => admin.Groups.BringOnline("NoGroup", 10));
            Assert.Throws<ClusterManagerException>(() => admin.Groups.MoveToNewNode("FileServer1", "NODE9", 10));
            Assert.Throws<ClusterManagerException>(() => admin.Groups.MoveToNewNode("FileServer1", "", 10));
            // Pausing NODE1 makes it a refused target even though it exists.
            admin.Nodes.Pause("NODE1");
            Assert.Throws<ClusterManagerException>(() => admin.Groups.MoveToNewNode("FileServer1", "NODE1", 10));
        }

        #endregion

        #region Resources

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ResourcesAreReadWithTheirLinks(bool cacheInstances)
        {
            var manager = Connect(cacheInstances);
            Assert.True(manager.Resources.ExistResource("FS Share"));
            Assert.False(manager.Resources.ExistResource("NoResource"));
            Assert.Equal(6, manager.Resources.GetResources().Length);

            var share = manager.Resources.GetResource("FS Share");
            Assert.Equal("File Server", share.Type);
            Assert.Equal(WindowsResourcetype.FileServer, share.WindowsType);
            Assert.Equal(StateResources.Offline, share.State);
            Assert.Equal(RestartAct.RestartNotify, share.RestartAction);

            // The expression wraps each dependency in brackets and joins them with and.
            // GetDependenciesResource lists the same two resources in that order, and a resource
            // with no dependencies gives an empty array.
            Assert.Equal("[FS IP Address] and [Cluster Disk 2]", manager.Resources.GetDependencieseExpression("FS Share"));
            Assert.Equal(new[] { "FS IP Address", "Cluster Disk 2" }, manager.Resources.GetDependenciesResource("FS Share").Select(r => r.Name));
            Assert.Empty(manager.Resources.GetDependenciesResource("Cluster Disk 2"));
            Assert.Equal(new[] { "Disk 2" }, manager.Resources.GetDisks("Cluster Disk 2").Select(d => d.Name));
            Assert.Equal(new[] { "NODE1", "NODE2" }, manager.Resources.GetPossibleOwnerNode("FS Share").Select(n => n.Name));
        }

        [Fact]
        public void Windows2008RefusesDependencyExpressionsAndDisks()
        {
            // With the servers reporting 6.0.6002, which reads as Windows2008, expression and disk
            // queries are refused, while the plain dependency list still returns both resources.
            LoadServerVersion("6.0.6002");
            var manager = Connect();
            Assert.Throws<ClusterManagerException>(() => manager.Resources.GetDependencieseExpression("FS Share"));
            Assert.Throws<ClusterManagerException>(() => manager.Resources.GetDisks("Cluster Disk 2"));
            Assert.Equal(2, manager.Resources.GetDependenciesResource("FS Share").Length);
        }

        [Fact]
        public void ResourceArgumentsAreChecked()
        {
            var manager = Connect();
            // A null name throws the same exception as an unknown name.
            Assert.Throws<ClusterManagerException>(() => manager.Resources.GetResource(null));
            Assert.Throws<ClusterManagerException>(() => manager.Resources.GetResource("NoResource"));
            Assert.Throws<ClusterManagerException>(() => manager.Resources.TakeOffline("NoResource", 10));
            // MoveToNewGroup checks the target group as well as the resource.
            Assert.Throws<ClusterManagerException>(() => manager.Resources.MoveToNewGroup("FS Share", "NoGroup"));
            Assert.Throws<ClusterManagerException>(() => manager.Resources.GetDependencieseExpression("NoResource"));
            Assert.Throws<ClusterManagerException>(() => new ClusterManager().Resources.GetResources());
        }

        [Fact]
        public void ResourceControlChangesStateAndGroup()
        {
            var manager = Connect(true);
            manager.Resources.BringOnline("FS IP Address", 10);
            Assert.Equal(StateResources.Online, manager.Resources.GetResource("FS IP Address").State);
            manager.Resources.TakeOffline("FS IP Address", 10);
            Assert.Equal(StateResources.Offline, manager.Resources.GetResource("FS IP Address").State);

            manager.Resources.MoveToNewGroup("FS Share", "Cluster Group");
            Assert.Contains(manager.Groups.GetResources("Cluster Group"), r => r.Name == "FS Share");

            // RenewAddress leaves FS IP Address online and ReleaseAddress leaves it offline. The
            // file share is refused because it is not an address resource.
            manager.Resources.RenewAddress("FS IP Address");
            Assert.Equal(StateResources.Online, manager.Resources.GetResource("FS IP Address").State);
            manager.Resources.ReleaseAddress("FS IP Address");
            Assert.Equal(StateResources.Offline, manager.Resources.GetResource("FS IP Address").State);
            Assert.Throws<ClusterManagerException>(() => manager.Resources.RenewAddress("FS Share"));
        }

        [Fact]
        public void FailedResourceShowsFailedWithTheCacheOn()
        {
            var manager = Connect(true);
            // The Failed state is read back through the cache, so it has to reach cached
            // instances.
            manager.Resources.FailResource("Cluster Name");
            Assert.Equal(StateResources.Failed, manager.Resources.GetResource("Cluster Name").State);
        }

        #endregion

        #region Nodes, resource types, networks

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void NodesAreReadWithWhatTheyHold(bool cacheInstances)
        {
            var manager = Connect(cacheInstances);
            Assert.True(manager.Nodes.ExistNode("NODE1"));
            Assert.False(manager.Nodes.ExistNode("NODE9"));
            Assert.Throws<ClusterManagerException>(() => manager.Nodes.GetNode("NODE9"));
            Assert.Equal(2, manager.Nodes.GetNodes().Length);
            var node = manager.Nodes.GetNode("NODE1");
            Assert.Equal(NodeState.Up, node.State);
            // BuildNumber is unsigned, hence the 7601u literal. The u literals in the save tests
            // follow the same rule.
            Assert.Equal(7601u, node.BuildNumber);
            Assert.Equal(new[] { PowerCapacity.NotSupported }, node.PowerManagementCapabilities);
            Assert.Equal(new[] { "Cluster Disk 1", "Cluster IP Address", "Cluster Name" }, manager.Nodes.GetActiveResources("NODE1").Select(r => r.Name).OrderBy(n => n));
            Assert.Equal(new[] { "Available Storage", "Cluster Group" }, manager.Nodes.GetActiveGroups("NODE1").Select(g => g.Name).OrderBy(n => n));
            Assert.Equal(new[] { "NODE1 - Private", "NODE1 - Public" }, manager.Nodes.GetNetworkInterfaces("NODE1").Select(i => i.Name).OrderBy(n => n));
            Assert.Throws<ClusterManagerException>(() => manager.Nodes.GetActiveGroups(""));
        }

        [Fact]
        public void GroupNamedWithABackslashIsFoundAmongItsNodesActiveGroups()
        {
            // The group is created on the admin manager and is expected among NODE1's active
            // groups with its backslash intact.
            var admin = ConnectAdmin();
            admin.Groups.Create(@"Dept\Files");
            var groups = admin.Nodes.GetActiveGroups("NODE1");
            Assert.Contains(groups, g => g != null && g.Name == @"Dept\Files");
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ResourceTypesAreReadWithTheirResources(bool cacheInstances)
        {
            var manager = Connect(cacheInstances);
            Assert.True(manager.ResourceTypes.ExistResourceType("IP Address"));
            Assert.False(manager.ResourceTypes.ExistResourceType("NoType"));
            Assert.Throws<ClusterManagerException>(() => manager.ResourceTypes.GetResourceType("NoType"));
            // The data file holds five resource types, and two of its resources are of type IP
            // Address.
            Assert.Equal(5, manager.ResourceTypes.GetResourceTypes().Length);
            Assert.Equal("clusres2.dll", manager.ResourceTypes.GetResourceType("File Server").DllName);
            Assert.Equal(new[] { "Cluster IP Address", "FS IP Address" }, manager.ResourceTypes.GetResources("IP Address").Select(r => r.Name).OrderBy(n => n));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void NetworksAndInterfacesAreRead(bool cacheInstances)
        {
            var manager = Connect(cacheInstances);
            Assert.True(manager.Networks.ExistNetwork("Cluster Network 1"));
            Assert.False(manager.Networks.ExistNetwork("NoNetwork"));
            Assert.Throws<ClusterManagerException>(() => manager.Networks.GetNetwork("NoNetwork"));
            Assert.Equal(2, manager.Networks.GetNetworks().Length);
            var network = manager.Networks.GetNetwork("Cluster Network 2");
            Assert.Equal(RolesNetwork.InternalUse, network.Role);
            Assert.Equal(StateNetwork.Up, network.State);
            Assert.Equal("192.168.1.0", network.Address);

            Assert.True(manager.NetworksInterfaces.ExistNetworkInterface("NODE2 - Private"));
            Assert.Throws<ClusterManagerException>(() => manager.NetworksInterfaces.GetNetworkInterface("NoInterface"));
            Assert.Equal(4, manager.NetworksInterfaces.GetNetworkInterfaces().Length);
            var iface = manager.NetworksInterfaces.GetNetworkInterface("NODE2 - Private");
            // An interface gives its node and network as names, not as objects.
            Assert.Equal("NODE2", iface.Node);
            Assert.Equal("Cluster Network 2", iface.Network);
            Assert.Equal(StateNetworkInterface.Up, iface.State);
            Assert.Equal(StatusInfoNetwork.Enabled, iface.StatusInfo);
        }

        #endregion

        #region Save

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SavedPropertiesAreReadBack(bool cacheInstances)
        {
            var manager = Connect(cacheInstances);
            var group = manager.Groups.GetGroup("FileServer1");
            group.FailoverThreshold = 7;
            // Each Save returns the object as read back, so the assertions check the returned
            // object rather than the edited instance.
            Assert.Equal(7u, manager.Groups.Save(group).FailoverThreshold);

            var node = manager.Nodes.GetNode("NODE2");
            node.Description = "Second node";
            Assert.Equal("Second node", manager.Nodes.Save(node).Description);

            var type = manager.ResourceTypes.GetResourceType("Generic Service");
            type.LooksAlivePollInterval = 7000;
            Assert.Equal(7000u, manager.ResourceTypes.Save(type).LooksAlivePollInterval);

            var network = manager.Networks.GetNetwork("Cluster Network 1");
            network.Role = RolesNetwork.ClientAccess;
            Assert.Equal(RolesNetwork.ClientAccess, manager.Networks.Save(network).Role);

            var iface = manager.NetworksInterfaces.GetNetworkInterface("NODE1 - Public");
            iface.Description = "Public adapter";
            Assert.Equal("Public adapter", manager.NetworksInterfaces.Save(iface).Description);

            // A fresh uncached manager sees the saved description, so Save writes to the cluster
            // and not only to the cache.
            Assert.Equal("Second node", Connect().Nodes.GetNode("NODE2").Description);
        }

        [Fact]
        public void SavedResourceKeepsItsTypeAndRestartsWhenAsked()
        {
            var manager = Connect();
            var address = manager.Resources.GetResource("Cluster IP Address");
            address.RestartThreshold = 3;
            // With true passed, the saved copy comes back online and keeps its IP Address type
            // along with the new threshold.
            var saved = manager.Resources.Save(address, true, 10);
            Assert.Equal(3u, saved.RestartThreshold);
            Assert.Equal("IP Address", saved.Type);
            Assert.Equal(StateResources.Online, saved.State);

            var share = manager.Resources.GetResource("FS Share");
            share.Description = "Shared files";
            // Saving without the extra arguments still keeps the resource's File Server type.
            Assert.Equal("File Server", manager.Resources.Save(share).Type);
        }

        [Fact]
        public void SaveRefusesAnUnknownObject()
        {
            var manager = Connect();
            var node = manager.Nodes.GetNode("NODE2");
            // The node is evicted through another manager after it was read, so Save meets an
            // object the cluster no longer has. Save(null) is refused with the same exception.
            ConnectAdmin().EvictNode("NODE2");
            Assert.Throws<ClusterManagerException>(() => manager.Nodes.Save(node));
            Assert.Throws<ClusterManagerException>(() => manager.Groups.Save(null));
        }

        #endregion
    }
}
