// Stand-in for WMI (System.Management): the methods of the cluster's WMI classes, run on the
// in-memory cluster. Each checks its arguments against the current state, as the cluster does,
// and then changes that state.
using System.Collections.Generic;
using System.Linq;
using static System.Management.ClusterStandIn;

namespace System.Management
{
    internal static class ClusterMethods
    {
        // State values of MSCluster_Node, MSCluster_ResourceGroup and MSCluster_Resource.
        private const uint NodeUp = 0, NodePaused = 2;
        private const uint GroupOnline = 0, GroupOffline = 1;
        private const uint ResourceOnline = 2, ResourceOffline = 3, ResourceFailed = 4;

        private static ManagementException Error(ManagementStatus status, string message)
        {
            return new ManagementException(status, message);
        }

        private static string Text(Dictionary<string, object> args, string name)
        {
            object value;
            string text = args.TryGetValue(name, out value) ? value as string : null;
            if (string.IsNullOrEmpty(text))
                throw Error(ManagementStatus.InvalidParameter, "Invalid parameter " + name);
            return text;
        }

        private static WmiInstance Existing(string className, string name)
        {
            var instance = Find(className, name);
            if (instance == null)
                throw Error(ManagementStatus.NotFound, className + " not found: " + name);
            return instance;
        }

        private static void Unused(string className, string name)
        {
            if (Find(className, name) != null)
                throw Error(ManagementStatus.AlreadyExists, className + " already exists: " + name);
        }

        private static WmiInstance New(string className, string name, params object[] properties)
        {
            var instance = new WmiInstance { ClassName = className, Name = name };
            instance.Properties["Caption"] = name;
            instance.Properties["Status"] = "OK";
            for (int i = 0; i < properties.Length; i += 2)
                instance.Properties[(string)properties[i]] = properties[i + 1];
            return instance;
        }

        private static IEnumerable<WmiInstance> ResourcesOf(WmiInstance group)
        {
            return Instances(Resource).Where(r => GroupOf(r) == group).ToList();
        }

        private static string FirstUpNode()
        {
            return Instances(Node).Where(n => Equals(n.Properties["State"], NodeUp)).Select(n => n.Name).FirstOrDefault();
        }

        /// <summary>Adds a name to a link list, or removes it; a name already there, or missing, is refused.</summary>
        private static void ChangeList(List<string> names, string name, bool add)
        {
            int index = names.FindIndex(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
            if (add && index >= 0)
                throw Error(ManagementStatus.AlreadyExists, "Already in the list: " + name);
            if (!add && index < 0)
                throw Error(ManagementStatus.NotFound, "Not in the list: " + name);
            if (add)
                names.Add(name);
            else
                names.RemoveAt(index);
        }

        private static void ChangeArray(WmiInstance instance, string property, string name, bool add)
        {
            object value;
            var names = (instance.Properties.TryGetValue(property, out value) && value is string[]) ? ((string[])value).ToList() : new List<string>();
            ChangeList(names, name, add);
            instance.Properties[property] = names.ToArray();
        }

        /// <summary>Replaces a name in every link list of every object, after a rename or removal.</summary>
        private static void Relink(string oldName, string newName)
        {
            foreach (var instance in new[] { Node, Group, Resource }.SelectMany(Instances))
                foreach (var names in instance.Links.Values)
                {
                    int index = names.FindIndex(n => string.Equals(n, oldName, StringComparison.OrdinalIgnoreCase));
                    if (index >= 0 && newName == null)
                        names.RemoveAt(index);
                    else if (index >= 0)
                        names[index] = newName;
                }
        }

        private static void Rename(WmiInstance instance, string newName)
        {
            Unused(instance.ClassName, newName);
            Relink(instance.Name, newName);
            instance.Name = newName;
            instance.Properties["Caption"] = newName;
        }

        /// <summary>Takes a node out of the cluster: its groups move to a node that is up.</summary>
        private static void RemoveNode(WmiInstance node)
        {
            Remove(node);
            Relink(node.Name, null);
            Instances(NetworkInterface).RemoveAll(i => string.Equals((string)i.Properties["Node"], node.Name, StringComparison.OrdinalIgnoreCase));
            string other = FirstUpNode();
            foreach (var group in Instances(Group).Where(g => g.Link("OwnerNode").Count == 0 && other != null))
                group.Link("OwnerNode").Add(other);
        }

        private static void RemoveResource(WmiInstance resource)
        {
            Remove(resource);
            Relink(resource.Name, null);
        }

        internal static ManagementBaseObject Invoke(ManagementObject target, string method, ManagementBaseObject inParameters)
        {
            var args = inParameters == null ? new Dictionary<string, object>() : inParameters.Properties;
            var output = new Dictionary<string, object> { { "ReturnValue", 0u } };
            // A method on a root\CIMV2 class, such as Reboot on Win32_OperatingSystem, throws
            // InvalidClass in this stub, whereas WMI runs it there.
            if (!IsClusterNamespace(target.NamespacePath))
                throw Error(ManagementStatus.InvalidClass, "Invalid class " + target.ClassName);
            lock (Sync)
            {
                var self = target.Key == null ? null : Existing(target.ClassName, target.Key);
                switch (target.ClassName + "." + method)
                {
                    case Cluster + ".CreateCluster": CreateCluster(target, args); break;
                    case Cluster + ".GetNodeClusterState":
                        var node = Find(Node, target.Server) ?? Find(Node, FirstUpNode());
                        output["ClusterState"] = node == null ? 1u : Equals(node.Properties["State"], NodeUp) || Equals(node.Properties["State"], NodePaused) ? 19u : 3u;
                        break;
                    case Cluster + ".Rename": Rename(self, Text(args, "newName")); break;
                    case Cluster + ".SetQuorumResource":
                        var quorum = args.TryGetValue("Resource", out object value) ? value as ManagementObject : null;
                        if (quorum == null || quorum.ClassName != Resource)
                            throw Error(ManagementStatus.InvalidParameter, "Invalid parameter Resource");
                        self.Properties["QuorumType"] = "No Majority";
                        self.Properties["QuorumPath"] = Existing(Resource, quorum.Key).Name;
                        break;
                    case Cluster + ".SetMajorityQuorum":
                    case Cluster + ".SetDiskQuorum":
                        var witness = Existing(Resource, Text(args, "Resource"));
                        if (method == "SetDiskQuorum" && !Equals(witness.Properties["Type"], "Physical Disk"))
                            throw Error(ManagementStatus.InvalidParameter, "Not a disk resource: " + witness.Name);
                        self.Properties["QuorumType"] = method == "SetDiskQuorum" ? "No Majority" : "Majority";
                        self.Properties["QuorumPath"] = Text(args, "QuorumPath");
                        break;
                    case Cluster + ".SetNodeMajorityQuorum":
                        self.Properties["QuorumType"] = "Majority";
                        self.Properties["QuorumPath"] = "";
                        break;
                    case Cluster + ".AddNode":
                        Unused(Node, Text(args, "NodeName"));
                        Add(New(Node, Text(args, "NodeName"), "State", NodeUp));
                        break;
                    case Cluster + ".EvictNode":
                    case Cluster + ".ForceCleanup":
                        RemoveNode(Existing(Node, Text(args, "NodeName")));
                        break;
                    case Cluster + ".DestroyCluster":
                        foreach (var className in new[] { Resource, Group, NetworkInterface, Network, Disk, Node, Cluster })
                            foreach (var instance in Instances(className).ToList())
                                Remove(instance);
                        break;
                    case Cluster + ".AddResourceToClusterSharedVolumes":
                    case Cluster + ".RemoveResourceFromClusterSharedVolumes":
                        var volume = Existing(Resource, Text(args, "Resource"));
                        bool shared = method.StartsWith("Add");
                        if (!Equals(volume.Properties["Type"], "Physical Disk") || Equals(volume.Properties.GetValueOrDefault("IsClusterSharedVolume"), shared))
                            throw Error(ManagementStatus.InvalidParameter, "Invalid parameter Resource");
                        volume.Properties["IsClusterSharedVolume"] = shared;
                        break;

                    case Node + ".Pause":
                    case Node + ".Resume":
                        if (!Equals(self.Properties["State"], method == "Pause" ? NodeUp : NodePaused))
                            throw Error(ManagementStatus.InvalidParameter, "The node cannot " + method);
                        self.Properties["State"] = method == "Pause" ? NodePaused : NodeUp;
                        break;

                    case Group + ".CreateGroup":
                        Unused(Group, Text(args, "GroupName"));
                        var created = New(Group, Text(args, "GroupName"), "State", GroupOffline, "PersistentState", false);
                        string owner = FirstUpNode();
                        if (owner != null)
                            created.Link("OwnerNode").Add(owner);
                        Add(created);
                        break;
                    case Group + ".DeleteGroup":
                        if (ResourcesOf(self).Any())
                            throw Error(ManagementStatus.Failed, "The group is not empty: " + self.Name);
                        Remove(self);
                        break;
                    case Group + ".DestroyGroup":
                        foreach (var resource in ResourcesOf(self))
                            RemoveResource(resource);
                        Remove(self);
                        break;
                    case Group + ".Rename": Rename(self, Text(args, "newName")); break;
                    case Group + ".SetGroupType":
                        self.Properties["GroupType"] = (uint)args["GroupType"];
                        break;
                    case Group + ".SetPreferredOwners":
                        var owners = (args.GetValueOrDefault("NodeNames") as string[] ?? new string[0]).Select(n => Existing(Node, n).Name).ToList();
                        self.Links["PreferredOwners"] = owners;
                        break;
                    case Group + ".BringOnline":
                    case Group + ".TakeOffline":
                        bool online = method == "BringOnline";
                        foreach (var resource in ResourcesOf(self))
                            SetState(resource, online ? ResourceOnline : ResourceOffline);
                        SetState(self, online ? GroupOnline : GroupOffline);
                        break;
                    case Group + ".MoveToNewNode":
                        var to = Existing(Node, Text(args, "NodeName"));
                        if (!Equals(to.Properties["State"], NodeUp))
                            throw Error(ManagementStatus.Failed, "The node is not up: " + to.Name);
                        self.Links["OwnerNode"] = new List<string> { to.Name };
                        break;

                    case Resource + ".CreateResource":
                        string resourceName = Text(args, "ResourceName");
                        var inGroup = Existing(Group, Text(args, "Group"));
                        var ofType = Existing(ResourceType, Text(args, "ResourceType"));
                        Unused(Resource, resourceName);
                        var newResource = New(Resource, resourceName, "Type", ofType.Name, "State", ResourceOffline,
                            "SeparateMonitor", args.GetValueOrDefault("SeparateMonitor") is bool && (bool)args["SeparateMonitor"],
                            "RestartAction", 2u, "RegistryCheckpoints", new string[0], "CryptoCheckpoints", new string[0]);
                        newResource.Link("Group").Add(inGroup.Name);
                        newResource.Links["PossibleOwners"] = Instances(Node).Select(n => n.Name).ToList();
                        Add(newResource);
                        break;
                    case Resource + ".DeleteResource": RemoveResource(self); break;
                    case Resource + ".Rename": Rename(self, Text(args, "newName")); break;
                    case Resource + ".BringOnline": SetState(self, ResourceOnline); break;
                    case Resource + ".TakeOffline": SetState(self, ResourceOffline); break;
                    case Resource + ".FailResource": SetState(self, ResourceFailed); break;
                    case Resource + ".MoveToNewGroup":
                        self.Links["Group"] = new List<string> { Existing(Group, Text(args, "Group")).Name };
                        break;
                    case Resource + ".AddDependency":
                    case Resource + ".RemoveDependency":
                        var dependency = Existing(Resource, Text(args, "Resource"));
                        if (dependency == self || GroupOf(dependency) != GroupOf(self))
                            throw Error(ManagementStatus.InvalidParameter, "Invalid dependency " + dependency.Name);
                        ChangeList(self.Link("Dependencies"), dependency.Name, method == "AddDependency");
                        break;
                    case Resource + ".SetDependencies":
                        // The expression names each resource in brackets: [Disk Q:] and [IP Address]
                        string expression = args.GetValueOrDefault("Expression") as string ?? "";
                        // The expression's and/or words are not read in this stub: only the
                        // bracketed names are kept, and GetDependencies below joins them all with
                        // " and ". The cluster keeps an expression that uses or as or, so [A] or
                        // [B] comes back here as [A] and [B].
                        self.Links["Dependencies"] = System.Text.RegularExpressions.Regex.Matches(expression, @"\[([^\]]*)\]").Select(m => Existing(Resource, m.Groups[1].Value).Name).ToList();
                        break;
                    case Resource + ".GetDependencies":
                        output["Expression"] = string.Join(" and ", self.Link("Dependencies").Select(d => "[" + d + "]"));
                        break;
                    case Resource + ".AddRegistryCheckpoint":
                    case Resource + ".RemoveRegistryCheckpoint":
                        ChangeArray(self, "RegistryCheckpoints", Text(args, "CheckpointName"), method.StartsWith("Add"));
                        break;
                    case Resource + ".AddCryptoCheckpoint":
                    case Resource + ".RemoveCryptoCheckpoint":
                        ChangeArray(self, "CryptoCheckpoints", Text(args, "CheckpointName"), method.StartsWith("Add"));
                        break;
                    case Resource + ".AddPossibleOwner":
                    case Resource + ".RemovePossibleOwner":
                        ChangeList(self.Link("PossibleOwners"), Existing(Node, Text(args, "NodeName")).Name, method.StartsWith("Add"));
                        break;
                    case Resource + ".RenewAddress":
                    case Resource + ".ReleaseAddress":
                        if (!Equals(self.Properties["Type"], "IP Address"))
                            throw Error(ManagementStatus.NotSupported, "Not an IP address resource: " + self.Name);
                        SetState(self, method == "RenewAddress" ? ResourceOnline : ResourceOffline);
                        break;

                    case ResourceType + ".CreateResourceType":
                        Unused(ResourceType, Text(args, "Name"));
                        Add(New(ResourceType, Text(args, "Name"), "DisplayName", Text(args, "DisplayName"), "DllName", Text(args, "DLLName"),
                            "LooksAlivePollInterval", args["LooksAlivePollInterval"], "IsAlivePollInterval", args["IsAlivePollInterval"]));
                        break;
                    case ResourceType + ".DeleteResourceType":
                        if (Instances(Resource).Any(r => string.Equals((string)r.Properties["Type"], self.Name, StringComparison.OrdinalIgnoreCase)))
                            throw Error(ManagementStatus.Failed, "Resources of the type exist: " + self.Name);
                        Remove(self);
                        break;

                    case Network + ".Rename":
                        string oldName = self.Name;
                        Rename(self, Text(args, "newName"));
                        foreach (var iface in Instances(NetworkInterface).Where(i => Equals(i.Properties["Network"], oldName)))
                            iface.Properties["Network"] = self.Name;
                        break;

                    case AvailableDisk + ".AddToCluster":
                        output["Path"] = AddToCluster(self, target.Scope);
                        break;

                    default:
                        // A method that the cluster's WMI classes define but that this switch has
                        // no case for throws InvalidMethod in this stub, where WMI would run it.
                        throw Error(ManagementStatus.InvalidMethod, "Invalid method " + target.ClassName + "." + method);
                }
            }
            return new ManagementBaseObject("__PARAMETERS", target.Server, target.NamespacePath, output);
        }

        /// <summary>Creates a cluster where none exists: its nodes and a core group with its name and addresses.</summary>
        private static void CreateCluster(ManagementObject target, Dictionary<string, object> args)
        {
            string name = Text(args, "ClusterName");
            if (Instances(Cluster).Any())
                throw Error(ManagementStatus.AlreadyExists, "A cluster already exists");
            var nodes = args.GetValueOrDefault("NodeNames") as string[] ?? new[] { target.Server };
            var addresses = args.GetValueOrDefault("IPAddresses") as string[] ?? new string[0];
            Add(New(Cluster, name, "QuorumType", "Majority", "QuorumPath", ""));
            foreach (var node in nodes)
                Add(New(Node, node, "State", NodeUp));
            var group = New(Group, "Cluster Group", "State", GroupOnline);
            group.Link("OwnerNode").Add(nodes.First());
            Add(group);
            var resources = new[] { New(Resource, name, "Type", "Network Name", "State", ResourceOnline, "CoreResource", true) }
                .Concat(addresses.Select((address, i) => New(Resource, "Cluster IP Address" + (i == 0 ? "" : " " + (i + 1)),
                    "Type", "IP Address", "State", ResourceOnline, "CoreResource", true)));
            foreach (var resource in resources)
            {
                resource.Link("Group").Add(group.Name);
                resource.Links["PossibleOwners"] = nodes.ToList();
                Add(resource);
            }
        }

        /// <summary>
        /// Makes an available disk a cluster disk, with a Physical Disk resource in the group
        /// Available Storage; gives the new disk's path.
        /// </summary>
        private static string AddToCluster(WmiInstance available, ManagementScope scope)
        {
            var storage = Find(Group, "Available Storage");
            if (storage == null)
            {
                storage = New(Group, "Available Storage", "State", GroupOffline);
                storage.Link("OwnerNode").Add(FirstUpNode());
                Add(storage);
            }
            Instances(AvailableDisk).Remove(available);
            var disk = new WmiInstance { ClassName = Disk };
            foreach (var property in available.Properties)
                disk.Properties[property.Key] = property.Value;
            Instances(Disk).Add(disk);
            int number = 1;
            while (Find(Resource, "Cluster Disk " + number) != null)
                number++;
            var resource = New(Resource, "Cluster Disk " + number, "Type", "Physical Disk", "State", ResourceOffline);
            resource.Link("Group").Add(storage.Name);
            resource.Link("Disks").Add(disk.Name);
            resource.Links["PossibleOwners"] = Instances(Node).Select(n => n.Name).ToList();
            Add(resource);
            return @"\\" + scope.Server + @"\" + scope.NamespacePath + ":" + RelativePath(Disk, disk.Name);
        }
    }
}
