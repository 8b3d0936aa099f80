/*
 * Connects a ClusterManagerAdmin and prints the cluster name, each node's state, and each group
 * with its state, active node and resources. It then brings FileServer1 online and disconnects.
 * Connect has to come before any read, and Disconnect comes last.
 */
using System;
using ClusterAwareAdmin;

namespace ClusterAwareExample
{
    /// <summary>
    /// Connects to the cluster of this machine (here the WMI stand-in of stubs/System.Management),
    /// prints it, brings one group online and disconnects.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            var admin = new ClusterManagerAdmin();
            admin.Connect();

            Console.WriteLine("Cluster {0}", admin.ClusterInfo.Name);
            foreach (var node in admin.Nodes.GetNodes())
                Console.WriteLine("  Node {0}: {1}", node.Name, node.State);

            foreach (var group in admin.Groups.GetGroups())
            {
                Console.WriteLine("  Group {0}: {1} on {2}", group.Name, group.State, admin.Groups.GetActiveNode(group.Name).Name);
                foreach (var resource in admin.Groups.GetResources(group.Name))
                    Console.WriteLine("    Resource {0} ({1}): {2}", resource.Name, resource.Type, resource.State);
            }

            admin.Groups.BringOnline("FileServer1", 60);
            // Fetches the group again by name, rather than reusing an earlier object, so the
            // printed state is the one after BringOnline.
            Console.WriteLine("Group FileServer1 brought online: {0}", admin.Groups.GetGroup("FileServer1").State);

            admin.Disconnect();
        }
    }
}
