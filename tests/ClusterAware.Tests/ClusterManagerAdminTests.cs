using System.Linq;
using ClusterAwareAdmin;
using ClusterAwareProperties;
using Xunit;

namespace ClusterAware.Tests
{
    /// <summary>The jobs of ClusterManagerAdmin and the admin classes (ClusterAwareAdmin).</summary>
    public class ClusterManagerAdminTests : StandInTest
    {
        #region Cluster

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ClusterIsReadSavedAndItsStateKnown(bool cacheInstances)
        {
            // These tests expect a seeded cluster named CLUSTER1 with Majority quorum and shared
            // volumes enabled; later assertions in the file depend on that seed.
            var admin = ConnectAdmin(cacheInstances);
            Assert.Equal("CLUSTER1", admin.ClusterInfo.Name);
            var cluster = admin.GetCluster();
            Assert.Equal(QuorumTypeEnum.Majority, cluster.QuorumType);
            Assert.Equal(SharedVolumes.Enabled, cluster.EnableSharedVolumes);

            cluster.Description = "Saved";
            cluster.SameSubnetThreshold = 10;
            // The check reads through a fresh GetCluster rather than the returned object, so the
            // threshold must have been written, not only set on the local copy.
            var saved = admin.Save(cluster);
            Assert.Equal("Saved", saved.Description);
            Assert.Equal(10u, admin.GetCluster().SameSubnetThreshold);
            Assert.Equal(NodeClusterState.Running, admin.GetClusterState());
        }

        [Fact]
        public void ClusterJobsNeedAConnection()
        {
            // This admin was never connected, so every cluster job must refuse with
            // ClusterManagerException.
            var admin = new ClusterManagerAdmin();
            Assert.Throws<ClusterManagerException>(() => admin.GetCluster());
            Assert.Throws<ClusterManagerException>(() => admin.GetClusterState());
            Assert.Throws<ClusterManagerException>(() => admin.Rename("CLUSTER2", 10));
        }

        [Fact]
        public void DestroyedClusterIsCreatedAgainAndConnectedTo()
        {
            var admin = ConnectAdmin();
            // DestroyCluster leaves the admin disconnected, so Create runs unconnected and Connect
            // must be called again before the new cluster can be read.
            admin.DestroyCluster(false);
            Assert.False(admin.IsConnected);

            // One node with one address and one mask; the new cluster's core group is then
            // expected on that single node.
            admin.Create("CLUSTER9", new[] { "NODE7" }, new[] { "10.0.0.90" }, new[] { "255.255.255.0" });
            admin.Connect();
            Assert.Equal("CLUSTER9", admin.ClusterInfo.Name);
            Assert.Equal(new[] { "NODE7" }, admin.Nodes.GetNodes().Select(n => n.Name));
            Assert.Equal("NODE7", admin.Groups.GetActiveNode("Cluster Group").Name);
            // Create must refuse once a cluster exists; because this call also passes null arrays,
            // it checks only that some refusal happens.
            Assert.Throws<ClusterManagerException>(() => admin.Create("CLUSTER8", null, null, null));
        }

        [Fact]
        public void CreateRefusesWhereAClusterExists()
        {
            var admin = new ClusterManagerAdmin();
            // An empty cluster name is refused, and so is a new cluster while the seeded one is
            // present.
            Assert.Throws<ClusterManagerException>(() => admin.Create("", null, null, null));
            Assert.Throws<ClusterManagerException>(() => admin.Create("CLUSTER2", new[] { "NODE3" }, null, null));
        }

        [Fact]
        public void ClusterIsRenamedAndNodesAddedEvictedAndCleanedUp()
        {
            var admin = ConnectAdmin(true);
            // The new name must be visible through a fresh GetCluster.
            admin.Rename("CLUSTER2", 10);
            Assert.Equal("CLUSTER2", admin.GetCluster().Name);

            admin.AddNode("NODE3");
            Assert.True(admin.Nodes.ExistNode("NODE3"));
            admin.EvictNode("NODE3");
            Assert.False(admin.Nodes.ExistNode("NODE3"));

            // After ForceCleanup removes NODE2, FileServer1 must report NODE1 as its active node.
            admin.ForceCleanup("NODE2", 1000);
            Assert.False(admin.Nodes.ExistNode("NODE2"));
            Assert.Equal("NODE1", admin.Groups.GetActiveNode("FileServer1").Name);

            // Adding an existing node, evicting an unknown node and evicting with an empty name
            // are each refused.
            Assert.Throws<ClusterManagerException>(() => admin.AddNode("NODE1"));
            Assert.Throws<ClusterManagerException>(() => admin.EvictNode("NODE9"));
            Assert.Throws<ClusterManagerException>(() => admin.EvictNode(""));
        }

        [Fact]
        public void QuorumFollowsTheChosenConfiguration()
        {
            var admin = ConnectAdmin();
            // Each quorum call is checked with a new GetCluster read: a disk as quorum resource
            // gives NoMajority, and a disk plus a file share gives Majority with the share stored
            // as QuorumPath.
            admin.SetQuorumResource(admin.Resources.GetResource("Cluster Disk 1"));
            Assert.Equal(QuorumTypeEnum.NoMajority, admin.GetCluster().QuorumType);

            admin.SetMajorityQuorum("Cluster Disk 2", @"\\FS1\Witness");
            var cluster = admin.GetCluster();
            Assert.Equal(QuorumTypeEnum.Majority, cluster.QuorumType);
            Assert.Equal(@"\\FS1\Witness", cluster.QuorumPath);

            admin.SetDiskQuorum("Cluster Disk 1", @"Q:\MSCS");
            Assert.Equal(QuorumTypeEnum.NoMajority, admin.GetCluster().QuorumType);
            // Cluster Name is refused as a disk quorum.
            Assert.Throws<ClusterManagerException>(() => admin.SetDiskQuorum("Cluster Name", @"Q:\MSCS"));

            admin.SetNodeMajorityQuorum();
            Assert.Equal(QuorumTypeEnum.Majority, admin.GetCluster().QuorumType);

            // A group's Instance is refused as quorum resource, and SetMajorityQuorum with an
            // empty share path is refused too.
            Assert.Throws<ClusterManagerException>(() => admin.SetQuorumResource(admin.Groups.GetGroup("FileServer1").Instance));
            Assert.Throws<ClusterManagerException>(() => admin.SetMajorityQuorum("Cluster Disk 2", ""));
        }

        [Fact]
        public void SharedVolumesTakeAndGiveBackADisk()
        {
            var admin = ConnectAdmin();
            // Cluster Disk 2 goes into shared volumes and back out, checked by
            // IsClusterSharedVolume; FS Share is refused.
            admin.AddResourceToClusterSharedVolumes("Cluster Disk 2");
            Assert.True(admin.Resources.GetResource("Cluster Disk 2").IsClusterSharedVolume);
            admin.RemoveResourceToClusterSharedVolumes("Cluster Disk 2");
            Assert.False(admin.Resources.GetResource("Cluster Disk 2").IsClusterSharedVolume);
            Assert.Throws<ClusterManagerException>(() => admin.AddResourceToClusterSharedVolumes("FS Share"));
        }

        [Fact]
        public void Windows2008RefusesSharedVolumes()
        {
            // The 6.0.6002 server version is loaded before connecting, so the admin must refuse
            // both shared-volume calls.
            LoadServerVersion("6.0.6002");
            var admin = ConnectAdmin();
            Assert.Throws<ClusterManagerException>(() => admin.AddResourceToClusterSharedVolumes("Cluster Disk 2"));
            Assert.Throws<ClusterManagerException>(() => admin.RemoveResourceToClusterSharedVolumes("Cluster Disk 2"));
        }

        #endregion

        #region Groups

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void GroupsAreCreatedRenamedOwnedAndDeleted(bool cacheInstances)
        {
            var admin = ConnectAdmin(cacheInstances);
            // Creating a duplicate group, renaming onto an existing group, preferring an unknown
            // node and deleting a missing group are each refused.
            admin.Groups.Create("Web");
            Assert.True(admin.Groups.ExistGroup("Web"));
            Assert.Throws<ClusterManagerException>(() => admin.Groups.Create("Web"));

            admin.Groups.Rename("Web", "Web2");
            Assert.False(admin.Groups.ExistGroup("Web"));
            Assert.True(admin.Groups.ExistGroup("Web2"));
            Assert.Throws<ClusterManagerException>(() => admin.Groups.Rename("Web2", "FileServer1"));

            admin.Groups.SetPreferredOwners("Web2", new[] { "NODE2" });
            // The preferred list read back must be exactly NODE2.
            Assert.Equal(new[] { "NODE2" }, admin.Groups.GetPreferredNodes("Web2").Select(n => n.Name));
            Assert.Throws<ClusterManagerException>(() => admin.Groups.SetPreferredOwners("Web2", new[] { "NODE9" }));
            // SetType has no assertion; the test only requires that it does not throw.
            admin.Groups.SetType("Web2", GroupType.GenericService);

            admin.Groups.Delete("Web2");
            Assert.False(admin.Groups.ExistGroup("Web2"));
            Assert.Throws<ClusterManagerException>(() => admin.Groups.Delete("Web2"));
        }

        [Fact]
        public void GroupHoldingResourcesIsDestroyedButNotDeleted()
        {
            var admin = ConnectAdmin(true);
            // Delete refuses a group that still holds resources, while Destroy removes the group
            // together with them, so FS Share disappears too.
            Assert.Throws<ClusterManagerException>(() => admin.Groups.Delete("FileServer1"));
            admin.Groups.Destroy("FileServer1");
            Assert.False(admin.Groups.ExistGroup("FileServer1"));
            Assert.False(admin.Resources.ExistResource("FS Share"));
            // A fresh connection must count 3 resources, proving the removal was written to the
            // cluster state and not only to the cached view.
            Assert.Equal(3, ConnectAdmin().Resources.GetResources().Length);
        }

        #endregion

        #region Resources

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ResourceIsCreatedInANewGroupRenamedAndDeleted(bool cacheInstances)
        {
            var admin = ConnectAdmin(cacheInstances);
            // Printing did not exist before, so this call must have made the group; the final true
            // must come back as SeparateMonitor.
            admin.Resources.Create("Printing", "Spooler", "Generic Service", true);
            Assert.True(admin.Groups.ExistGroup("Printing"));
            var spooler = admin.Resources.GetResource("Spooler");
            Assert.Equal("Generic Service", spooler.Type);
            Assert.True(spooler.SeparateMonitor);
            // An unknown resource type is refused.
            Assert.Throws<ClusterManagerException>(() => admin.Resources.Create("Printing", "Spooler2", "NoType", false));

            admin.Resources.Rename("Spooler", "Print Spooler");
            Assert.True(admin.Resources.ExistResource("Print Spooler"));
            Assert.Throws<ClusterManagerException>(() => admin.Resources.Rename("Print Spooler", "FS Share"));

            admin.Resources.Delete("Print Spooler");
            Assert.False(admin.Resources.ExistResource("Print Spooler"));
            // Deleting the group's only resource leaves Printing in place, but empty.
            Assert.Empty(admin.Groups.GetResources("Printing"));
        }

        [Fact]
        public void DependenciesAreAddedRemovedAndSet()
        {
            var admin = ConnectAdmin(true);
            // Dependency expressions are bracketed names joined with and: removing FS IP Address
            // leaves [Cluster Disk 2], and adding it back appends it after the disk.
            admin.Resources.RemoveDependency("FS Share", "FS IP Address");
            Assert.Equal("[Cluster Disk 2]", admin.Resources.GetDependencieseExpression("FS Share"));
            admin.Resources.AddDependency("FS Share", "FS IP Address");
            Assert.Equal("[Cluster Disk 2] and [FS IP Address]", admin.Resources.GetDependencieseExpression("FS Share"));
            // Adding the same dependency twice, or a dependency on a missing resource, is refused.
            Assert.Throws<ClusterManagerException>(() => admin.Resources.AddDependency("FS Share", "FS IP Address"));
            Assert.Throws<ClusterManagerException>(() => admin.Resources.AddDependency("FS Share", "NoResource"));

            // SetDependencies replaces the whole expression, so only FS IP Address remains.
            admin.Resources.SetDependencies("FS Share", "[FS IP Address]");
            Assert.Equal(new[] { "FS IP Address" }, admin.Resources.GetDependenciesResource("FS Share").Select(r => r.Name));
        }

        [Fact]
        public void CheckpointsAndPossibleOwnersAreAddedAndRemoved()
        {
            var admin = ConnectAdmin(true);
            // Each checkpoint must read back as a single-item list holding exactly the string
            // given; a duplicate registry checkpoint is refused.
            admin.Resources.AddRegistryCheckpoint("FS Share", @"Software\Share");
            admin.Resources.AddCryptoCheckpoint("FS Share", "1\\MS_ENHANCED_PROV\\Share");
            var share = admin.Resources.GetResource("FS Share");
            Assert.Equal(new[] { @"Software\Share" }, share.RegistryCheckpoints);
            Assert.Equal(new[] { "1\\MS_ENHANCED_PROV\\Share" }, share.CryptoCheckpoints);
            Assert.Throws<ClusterManagerException>(() => admin.Resources.AddRegistryCheckpoint("FS Share", @"Software\Share"));

            admin.Resources.RemoveRegistryCheckpoint("FS Share", @"Software\Share");
            admin.Resources.RemoveCryptoCheckpoint("FS Share", "1\\MS_ENHANCED_PROV\\Share");
            Assert.Empty(admin.Resources.GetResource("FS Share").RegistryCheckpoints);
            Assert.Empty(admin.Resources.GetResource("FS Share").CryptoCheckpoints);
            // Removing a crypto checkpoint that is not present is refused.
            Assert.Throws<ClusterManagerException>(() => admin.Resources.RemoveCryptoCheckpoint("FS Share", "Missing"));

            // FS Share starts with two possible owners: removing NODE1 leaves NODE2, adding it
            // back restores the count to 2, and an unknown node is refused.
            admin.Resources.RemovePossibleOwner("FS Share", "NODE1");
            Assert.Equal(new[] { "NODE2" }, admin.Resources.GetPossibleOwnerNode("FS Share").Select(n => n.Name));
            admin.Resources.AddPossibleOwner("FS Share", "NODE1");
            Assert.Equal(2, admin.Resources.GetPossibleOwnerNode("FS Share").Length);
            Assert.Throws<ClusterManagerException>(() => admin.Resources.AddPossibleOwner("FS Share", "NODE9"));
        }

        #endregion

        #region Resource types, nodes, networks, disks

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ResourceTypeIsCreatedAndDeleted(bool cacheInstances)
        {
            var admin = ConnectAdmin(cacheInstances);
            // The DLL name must be stored as given; deleting a missing type or the IP Address type
            // is refused, and so is a type with an empty display name.
            admin.ResourceTypes.Create("Custom", "Custom Type", "custom.dll", 5000, 60000);
            Assert.Equal("custom.dll", admin.ResourceTypes.GetResourceType("Custom").DllName);
            admin.ResourceTypes.Delete("Custom");
            Assert.False(admin.ResourceTypes.ExistResourceType("Custom"));
            Assert.Throws<ClusterManagerException>(() => admin.ResourceTypes.Delete("Custom"));
            Assert.Throws<ClusterManagerException>(() => admin.ResourceTypes.Delete("IP Address"));
            Assert.Throws<ClusterManagerException>(() => admin.ResourceTypes.Create("Custom", "", "custom.dll", 5000, 60000));
        }

        [Fact]
        public void NodeIsPausedAndResumed()
        {
            var admin = ConnectAdmin(true);
            // Pausing an already paused node is refused; Resume brings NODE2 back to Up and
            // refuses an unknown node.
            admin.Nodes.Pause("NODE2");
            Assert.Equal(NodeState.Paused, admin.Nodes.GetNode("NODE2").State);
            Assert.Throws<ClusterManagerException>(() => admin.Nodes.Pause("NODE2"));
            admin.Nodes.Resume("NODE2");
            Assert.Equal(NodeState.Up, admin.Nodes.GetNode("NODE2").State);
            Assert.Throws<ClusterManagerException>(() => admin.Nodes.Resume("NODE9"));
        }

        [Fact]
        public void Windows2003RefusesPause()
        {
            // With version 5.2.3790 loaded, Pause is refused and NODE2 must stay Up, so the
            // refusal comes before any change.
            LoadServerVersion("5.2.3790");
            var admin = ConnectAdmin();
            Assert.Throws<ClusterManagerException>(() => admin.Nodes.Pause("NODE2"));
            Assert.Equal(NodeState.Up, admin.Nodes.GetNode("NODE2").State);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void NetworkIsRenamed(bool cacheInstances)
        {
            var admin = ConnectAdmin(cacheInstances);
            // The new network name must reach the interfaces, as a second connection reads it on
            // NODE1 - Private; renaming onto an existing network is refused.
            admin.Networks.Rename("Cluster Network 2", "Heartbeat");
            Assert.True(admin.Networks.ExistNetwork("Heartbeat"));
            Assert.False(admin.Networks.ExistNetwork("Cluster Network 2"));
            Assert.Equal("Heartbeat", ConnectAdmin().NetworksInterfaces.GetNetworkInterface("NODE1 - Private").Network);
            Assert.Throws<ClusterManagerException>(() => admin.Networks.Rename("Heartbeat", "Cluster Network 1"));
        }

        [Fact]
        public void DisksAreReadAndAnAvailableDiskAdded()
        {
            var admin = ConnectAdmin();
            var disks = new DiskMethods(admin);
            // The seed is expected to hold two cluster disks, one of them Disk 1, and Disk 3 as
            // the only available disk.
            Assert.True(disks.ExistDisk("Disk 1"));
            Assert.False(disks.ExistDisk("Disk 3"));
            Assert.Equal(2, disks.GetDisks().Length);
            Assert.Equal(305419896u, disks.GetDisk("Disk 1").Signature);
            Assert.True(disks.ExistAvailableDisk("Disk 3"));
            Assert.Single(disks.GetAvailableDisks());

            // Adding Disk 3 returns its object path and moves it from the available list to the
            // cluster disks, with a Physical Disk resource whose disks include it.
            string path = disks.AddAvailableDiskToCluster(disks.GetAvailableDisk("Disk 3"));
            Assert.EndsWith("MSCluster_Disk.Name=\"Disk 3\"", path);
            Assert.True(disks.ExistDisk("Disk 3"));
            Assert.Empty(disks.GetAvailableDisks());
            Assert.Contains(admin.Resources.GetResources(), r => r.Type == "Physical Disk" && admin.Resources.GetDisks(r.Name).Any(d => d.Name == "Disk 3"));
        }

        [Fact]
        public void NullAvailableDiskGivesClusterManagerException()
        {
            var disks = new DiskMethods(ConnectAdmin());
            // A null disk must give ClusterManagerException, an unknown disk name gives null
            // rather than throwing, and disk reads on an unconnected admin are refused.
            Assert.Throws<ClusterManagerException>(() => disks.AddAvailableDiskToCluster(null));
            Assert.Null(disks.GetDisk("NoDisk"));
            Assert.Throws<ClusterManagerException>(() => new DiskMethods(new ClusterManagerAdmin()).GetDisks());
        }

        #endregion
    }
}
