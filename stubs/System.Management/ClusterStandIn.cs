// Stand-in for WMI (System.Management) and the failover cluster it manages: one cluster held in
// memory, loaded from cluster.json beside the assemblies, answering the WQL the library sends.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;

namespace System.Management
{
    /// <summary>One instance of a WMI class: its properties and its links to other objects.</summary>
    internal sealed class WmiInstance
    {
        internal string ClassName;
        internal readonly Dictionary<string, object> Properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        internal readonly Dictionary<string, List<string>> Links = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

        internal string Name
        {
            get { object name; return Properties.TryGetValue("Name", out name) ? name as string : null; }
            set { Properties["Name"] = value; }
        }

        /// <summary>A named list of linked objects' names: Group, OwnerNode, Dependencies...</summary>
        internal List<string> Link(string name)
        {
            List<string> names;
            if (!Links.TryGetValue(name, out names))
                Links[name] = names = new List<string>();
            return names;
        }
    }

    /// <summary>
    /// The in-memory cluster. Its state is kept behind Sync, since the library's watcher threads use
    /// it too.
    /// </summary>
    public static class ClusterStandIn
    {
        internal const string Cluster = "MSCluster_Cluster", Node = "MSCluster_Node", Group = "MSCluster_ResourceGroup",
            Resource = "MSCluster_Resource", ResourceType = "MSCluster_ResourceType", Network = "MSCluster_Network",
            NetworkInterface = "MSCluster_NetworkInterface", Disk = "MSCluster_Disk", AvailableDisk = "MSCluster_AvailableDisk",
            OperatingSystem = "Win32_OperatingSystem";

        internal static readonly object Sync = new object();
        internal static readonly List<ManagementBaseObject> Events = new List<ManagementBaseObject>();
        private static Dictionary<string, List<WmiInstance>> _classes;

        /// <summary>The data file copied beside the assemblies.</summary>
        public static string DataFile
        {
            get { return Path.Combine(AppContext.BaseDirectory, "cluster.json"); }
        }

        /// <summary>Reloads the cluster from the data file, dropping every change made since.</summary>
        public static void Reload()
        {
            Reload(DataFile);
        }

        /// <summary>Reloads the cluster from the given data file.</summary>
        public static void Reload(string path)
        {
            var classes = Load(path);
            lock (Sync)
                _classes = classes;
        }

        internal static int EventCount
        {
            get { lock (Sync) return Events.Count; }
        }

        /// <summary>The instances of a class; callers hold Sync.</summary>
        internal static List<WmiInstance> Instances(string className)
        {
            EnsureLoaded();
            List<WmiInstance> instances;
            if (!_classes.TryGetValue(className, out instances))
                _classes[className] = instances = new List<WmiInstance>();
            return instances;
        }

        private static void EnsureLoaded()
        {
            if (_classes == null)
                _classes = Load(DataFile);
        }

        internal static WmiInstance Find(string className, string name)
        {
            return name == null ? null : Instances(className).FirstOrDefault(i => string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        internal static bool IsKnownServer(string server)
        {
            lock (Sync)
            {
                if (string.Equals(server, Environment.MachineName, StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(server, "localhost", StringComparison.OrdinalIgnoreCase))
                    return true;
                return Instances(Cluster).Concat(Instances(Node)).Any(i => string.Equals(i.Name, server, StringComparison.OrdinalIgnoreCase));
            }
        }

        internal static bool IsClusterNamespace(string namespacePath)
        {
            return string.Equals(namespacePath, @"root\MSCluster", StringComparison.OrdinalIgnoreCase);
        }

        internal static bool IsCimNamespace(string namespacePath)
        {
            return string.Equals(namespacePath, @"root\CIMV2", StringComparison.OrdinalIgnoreCase);
        }

        #region Data file

        private static Dictionary<string, List<WmiInstance>> Load(string path)
        {
            var classes = new Dictionary<string, List<WmiInstance>>(StringComparer.OrdinalIgnoreCase);
            using (var document = JsonDocument.Parse(File.ReadAllText(path)))
            {
                foreach (var cls in document.RootElement.EnumerateObject())
                {
                    var instances = new List<WmiInstance>();
                    foreach (var item in cls.Value.EnumerateArray())
                    {
                        var instance = new WmiInstance { ClassName = cls.Name };
                        foreach (var property in item.EnumerateObject())
                        {
                            if (property.Name == "Links")
                                foreach (var link in property.Value.EnumerateObject())
                                    instance.Links[link.Name] = link.Value.EnumerateArray().Select(n => n.GetString()).ToList();
                            else
                                instance.Properties[property.Name] = ToValue(property.Value);
                        }
                        instances.Add(instance);
                    }
                    classes[cls.Name] = instances;
                }
            }
            return classes;
        }

        /// <summary>
        /// Strings, booleans, numbers (uint32) and string arrays as they are; any other type is
        /// written { "type": value }: uint16, uint16[], uint64, sint32 or object (an embedded object).
        /// </summary>
        private static object ToValue(JsonElement value)
        {
            switch (value.ValueKind)
            {
                case JsonValueKind.String: return value.GetString();
                case JsonValueKind.True:
                case JsonValueKind.False: return value.GetBoolean();
                case JsonValueKind.Number: return value.GetUInt32();
                case JsonValueKind.Array: return value.EnumerateArray().Select(s => s.GetString()).ToArray();
                case JsonValueKind.Object:
                    var typed = value.EnumerateObject().Single();
                    switch (typed.Name)
                    {
                        case "uint16": return typed.Value.GetUInt16();
                        case "uint16[]": return typed.Value.EnumerateArray().Select(n => n.GetUInt16()).ToArray();
                        case "uint64": return typed.Value.GetUInt64();
                        case "sint32": return typed.Value.GetInt32();
                        case "object":
                            return new ManagementBaseObject("MSCluster_Property", Environment.MachineName, @"root\MSCluster",
                                typed.Value.EnumerateObject().ToDictionary(p => p.Name, p => ToValue(p.Value)));
                    }
                    throw new InvalidDataException("Unknown value type " + typed.Name);
                default: return null;
            }
        }

        #endregion

        #region Paths

        /// <summary>Escapes a key value for an object path: \ and " get a backslash.</summary>
        internal static string Escape(string name)
        {
            return name.Replace(@"\", @"\\").Replace("\"", "\\\"");
        }

        internal static string RelativePath(string className, string name)
        {
            return className + ".Name=\"" + Escape(name) + "\"";
        }

        /// <summary>Reads a quoted text whose quote is its first character, undoing backslash escapes.</summary>
        private static string Unquote(string text, int start, out int end)
        {
            char quote = text[start];
            var result = new StringBuilder();
            int i = start + 1;
            for (; i < text.Length && text[i] != quote; i++)
            {
                if (text[i] == '\\' && i + 1 < text.Length)
                    i++;
                result.Append(text[i]);
            }
            end = i;
            return result.ToString();
        }

        /// <summary>Splits an object path Class.Key="value"[,...] into its class and first key value.</summary>
        private static bool ParseEnd(string path, out string className, out string name)
        {
            className = name = null;
            int dot = path.IndexOf('.'), equals = path.IndexOf('=');
            if (dot < 0 || equals < dot || equals + 1 >= path.Length)
                return false;
            className = path.Substring(0, dot).Trim();
            int end;
            name = Unquote(path, equals + 1, out end);
            return true;
        }

        #endregion

        #region Queries

        /// <summary>
        /// Only SELECT * FROM a class, with at most one WHERE property = 'text' test, is accepted
        /// in this stub; any other query throws InvalidQuery. Real WQL also takes property lists,
        /// AND/OR, other operators and ASSOCIATORS OF / REFERENCES OF queries.
        /// </summary>
        private static readonly Regex QueryPattern = new Regex(
            @"^\s*select\s+\*\s+from\s+(\w+)(?:\s+where\s+(\w+)\s*=\s*(['""].*))?\s*$",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);

        private static Match Parse(string query)
        {
            var match = QueryPattern.Match(query);
            if (!match.Success)
                throw new ManagementException(ManagementStatus.InvalidQuery, "Invalid query " + query);
            return match;
        }

        internal static string QueriedClass(string query)
        {
            return Parse(query).Groups[1].Value;
        }

        /// <summary>
        /// Answers SELECT * FROM class [WHERE property = 'text'] with copies of the matching objects.
        /// </summary>
        internal static List<ManagementObject> Query(ManagementScope scope, string query)
        {
            var match = Parse(query);
            string className = match.Groups[1].Value, property = match.Groups[2].Value;
            int end;
            string literal = match.Groups[3].Success ? Unquote(match.Groups[3].Value, 0, out end) : null;
            bool cim = IsCimNamespace(scope.NamespacePath);
            // Win32_OperatingSystem is the only class this stub serves from root\CIMV2, so a query
            // for any other CIMV2 class, such as Win32_ComputerSystem, throws InvalidClass here,
            // where WMI would answer it.
            if (cim != string.Equals(className, OperatingSystem, StringComparison.OrdinalIgnoreCase))
                throw new ManagementException(ManagementStatus.InvalidClass, "Invalid class " + className);

            lock (Sync)
            {
                EnsureLoaded();
                var rows = Associations(className);
                bool association = rows != null;
                if (!association)
                {
                    if (!_classes.ContainsKey(className))
                        throw new ManagementException(ManagementStatus.InvalidClass, "Invalid class " + className);
                    rows = Instances(className).Select(i => new ManagementObject(className, i.Name, scope, i.Properties)).ToList();
                }
                if (literal == null)
                    return rows;
                return rows.Where(row => Matches(row, property, literal, association)).ToList();
            }
        }

        /// <summary>
        /// A property equals the text, whatever its case; an association end matches by its class
        /// and key, whatever the quotes.
        /// </summary>
        private static bool Matches(ManagementBaseObject row, string property, string literal, bool association)
        {
            object value;
            if (!row.Properties.TryGetValue(property, out value) || value == null)
                return false;
            string rowClass, rowName, wantedClass, wantedName;
            // Association ends are compared by class and first key only in this stub, so for a
            // compound path such as MSCluster_NetworkInterface.DeviceID="…",SystemName="…" the
            // SystemName part is not checked. WMI compares the whole reference.
            if (association && ParseEnd(value.ToString(), out rowClass, out rowName))
                return ParseEnd(literal, out wantedClass, out wantedName) &&
                       string.Equals(rowClass, wantedClass, StringComparison.OrdinalIgnoreCase) &&
                       string.Equals(rowName, wantedName, StringComparison.OrdinalIgnoreCase);
            return string.Equals(value.ToString(), literal, StringComparison.OrdinalIgnoreCase);
        }

        internal static WmiInstance GroupOf(WmiInstance resource)
        {
            return Find(Group, resource.Link("Group").FirstOrDefault());
        }

        /// <summary>
        /// The rows of an association class, made from the cluster's current links; null for a class
        /// that is no association.
        /// </summary>
        private static List<ManagementObject> Associations(string className)
        {
            var links = new List<Tuple<string, string>>();
            string groupEnd = "GroupComponent", partEnd = "PartComponent";
            var resources = Instances(Resource);
            switch (className.ToLowerInvariant())
            {
                case "mscluster_nodetoactiveresource":
                    foreach (var resource in resources)
                    {
                        var group = GroupOf(resource);
                        if (group != null && group.Link("OwnerNode").Count > 0)
                            links.Add(Tuple.Create(RelativePath(Node, group.Link("OwnerNode")[0]), RelativePath(Resource, resource.Name)));
                    }
                    break;
                case "mscluster_nodetoactivegroup":
                    foreach (var group in Instances(Group).Where(g => g.Link("OwnerNode").Count > 0))
                        links.Add(Tuple.Create(RelativePath(Node, group.Link("OwnerNode")[0]), RelativePath(Group, group.Name)));
                    break;
                case "mscluster_nodetonetworkinterface":
                    foreach (var iface in Instances(NetworkInterface))
                        links.Add(Tuple.Create(RelativePath(Node, (string)iface.Properties["Node"]),
                            NetworkInterface + ".DeviceID=\"" + Escape(iface.Name) + "\",SystemName=\"" + Escape((string)iface.Properties["Node"]) + "\""));
                    break;
                case "mscluster_resourcegrouptoresource":
                    foreach (var resource in resources.Where(r => GroupOf(r) != null))
                        links.Add(Tuple.Create(RelativePath(Group, GroupOf(resource).Name), RelativePath(Resource, resource.Name)));
                    break;
                case "mscluster_resourcegrouptopreferrednode":
                    foreach (var group in Instances(Group))
                        links.AddRange(group.Link("PreferredOwners").Select(n => Tuple.Create(RelativePath(Group, group.Name), RelativePath(Node, n))));
                    break;
                case "mscluster_resourcetodependentresource":
                    groupEnd = "Antecedent";
                    partEnd = "Dependent";
                    foreach (var resource in resources)
                        links.AddRange(resource.Link("Dependencies").Select(d => Tuple.Create(RelativePath(Resource, d), RelativePath(Resource, resource.Name))));
                    break;
                case "mscluster_resourcetodisk":
                    foreach (var resource in resources)
                        links.AddRange(resource.Link("Disks").Select(d => Tuple.Create(RelativePath(Resource, resource.Name), RelativePath(Disk, d))));
                    break;
                case "mscluster_resourcetopossibleowner":
                    foreach (var resource in resources)
                        links.AddRange(resource.Link("PossibleOwners").Select(n => Tuple.Create(RelativePath(Resource, resource.Name), RelativePath(Node, n))));
                    break;
                case "mscluster_resourcetypetoresource":
                    foreach (var resource in resources)
                        links.Add(Tuple.Create(RelativePath(ResourceType, (string)resource.Properties["Type"]), RelativePath(Resource, resource.Name)));
                    break;
                default:
                    return null;
            }
            return links.Select(link => new ManagementObject(className, null, null,
                new Dictionary<string, object> { { groupEnd, link.Item1 }, { partEnd, link.Item2 } })).ToList();
        }

        #endregion

        /// <summary>Writes the properties changed on a copy back to its instance.</summary>
        internal static void Put(ManagementObject copy)
        {
            lock (Sync)
            {
                var instance = Find(copy.ClassName, copy.Key);
                if (instance == null)
                    throw new ManagementException(ManagementStatus.NotFound, "Not found: " + copy.Key);
                foreach (var name in copy.Changed.Where(n => n != "Name" && n != "State"))
                    instance.Properties[name] = ManagementBaseObject.CopyValue(copy.Properties[name]);
                copy.Changed.Clear();
            }
        }

        #region Events

        // Event object type (EventObjectType) and the base of its CLUSTER_CHANGE flags: the state
        // flag is the base, the deleted flag twice it and the added flag four times it.
        private static readonly Dictionary<string, Tuple<uint, uint>> EventKinds = new Dictionary<string, Tuple<uint, uint>>(StringComparer.OrdinalIgnoreCase)
        {
            { Node, Tuple.Create(2u, 0x1u) }, { Group, Tuple.Create(3u, 0x1000u) }, { Resource, Tuple.Create(4u, 0x100u) },
            { ResourceType, Tuple.Create(5u, 0x8000u) }, { Network, Tuple.Create(6u, 0x100000u) }
        };

        /// <summary>Raises an event about an instance: a state change, an add or a remove.</summary>
        private static void Raise(string eventClass, WmiInstance instance, uint flagFactor)
        {
            var kind = EventKinds[instance.ClassName];
            var properties = new Dictionary<string, object>
            {
                { "EventObjectName", instance.Name }, { "EventObjectType", kind.Item1 },
                { "EventObjectPath", RelativePath(instance.ClassName, instance.Name) },
                { "EventTypeMajor", kind.Item2 * flagFactor }, { "EventTypeMinor", 0u },
                { "TIME_CREATED", (ulong)DateTime.UtcNow.ToFileTimeUtc() }
            };
            object state;
            if (instance.Properties.TryGetValue("State", out state))
                properties["EventNewState"] = state;
            var group = instance.ClassName == Resource ? GroupOf(instance) : instance.ClassName == Group ? instance : null;
            if (group != null)
            {
                properties["EventGroup"] = group.Name;
                properties["EventNode"] = group.Link("OwnerNode").FirstOrDefault();
            }
            Events.Add(new ManagementBaseObject(eventClass, Environment.MachineName, @"root\MSCluster", properties));
            Monitor.PulseAll(Sync);
        }

        /// <summary>Sets an object's State; a changed state of a group or resource raises its event.</summary>
        internal static void SetState(WmiInstance instance, uint state)
        {
            object old;
            if (instance.Properties.TryGetValue("State", out old) && Equals(old, state))
                return;
            instance.Properties["State"] = state;
            if (instance.ClassName == Resource)
                Raise("MSCluster_EventResourceStateChange", instance, 1);
            else if (instance.ClassName == Group)
                Raise("MSCluster_EventGroupStateChange", instance, 1);
        }

        internal static void Add(WmiInstance instance)
        {
            Instances(instance.ClassName).Add(instance);
            if (EventKinds.ContainsKey(instance.ClassName))
                Raise("MSCluster_EventObjectAdd", instance, 4);
        }

        internal static void Remove(WmiInstance instance)
        {
            Instances(instance.ClassName).Remove(instance);
            if (EventKinds.ContainsKey(instance.ClassName))
                Raise("MSCluster_EventObjectRemove", instance, 2);
        }

        #endregion
    }
}
