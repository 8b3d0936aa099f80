/*
 * Runs WQL queries against the cluster classes of the WMI namespace that a ManagementScope points
 * to, and wraps each returned ManagementObject in a property type. GetScope builds and connects
 * that scope. Every other method first connects the scope if it is not yet connected, then queries
 * it. Listing methods return arrays, and single lookups return the first match or null.
 * Association lookups read reference paths, strip them down to key names and resolve each name
 * with a single lookup, so they cost one extra query per link. The class keeps no fields; the
 * scope passed in is the only shared state, and any method may connect it as a side effect.
 */
using System.Management;
using System.Collections.Generic;
using System;
using System.Linq;
using ClusterAwareProperties;

namespace ClusterAwareWMI
{
    /// <summary>
    /// Stateless helper: every method takes the scope it works on, so one instance can serve
    /// several clusters at once.
    /// </summary>
    class ClusterWmiHelpper
    {
        #region OS and Security
        /// <summary>
        /// Get Windows Operation Sytem type.
        /// </summary>
        /// <param name="scope"></param>
        /// <returns></returns>
        internal WindowsOperationSystem GetOperationSystem(ManagementScope scope)
        {
            // A failed connection throws here, before any query is built or the namespace is
            // switched.
            if (!scope.IsConnected)
                scope.Connect();
            // Works on a clone so the caller's scope keeps its cluster namespace while the copy is
            // pointed at root\CIMV2, where Win32_OperatingSystem is queried. string.Replace is
            // case-sensitive, so a path spelled with other casing is left unchanged and the query
            // runs against that unchanged namespace.
            ManagementScope cimScope = scope.Clone();
            cimScope.Path = new ManagementPath(scope.Path.ToString().Replace("root\\MSCluster", "root\\CIMV2"));
            ObjectQuery oQuery = new ObjectQuery("select * from Win32_OperatingSystem");
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(cimScope, oQuery);
            var queryCollection = searcher.Get();

            // Only the first instance is read; when none comes back, the default value set below
            // is returned.
            var operationsys = queryCollection.Cast<ManagementObject>().FirstOrDefault();
            // Starts at the enum's default value, which is what is returned when no row is found
            // or when the version matches no case below.
            WindowsOperationSystem windowsOS = new WindowsOperationSystem();
            if (operationsys != null)
            {
                // Branches on the first character of Version. Example: 6.1.7601 gives "6", and the
                // 6.1 check below picks Windows2008r2; 5.2.3790 gives "5", and the service pack
                // decides. A version starting with any other character, such as 10.0, falls
                // through and keeps the default value.
                switch (operationsys["Version"].ToString().Substring(0, 1))
                {
                    case "5":
                        // Compares the string form of ServicePackMajorVersion: "2" gives
                        // Windows2003SP2, and any other value, "1" for example, gives
                        // Windows2003SP1.
                        windowsOS = (operationsys["ServicePackMajorVersion"].ToString() != "2") ? WindowsOperationSystem.Windows2003SP1 : WindowsOperationSystem.Windows2003SP2;
                        break;
                    case "6":
                        // The two checks are separate ifs on the first three characters; a 6.x
                        // version other than 6.0 or 6.1, such as 6.2, leaves the default value in
                        // place.
                        if (operationsys["Version"].ToString().Substring(0, 3) == "6.0")
                            windowsOS = WindowsOperationSystem.Windows2008;
                        if (operationsys["Version"].ToString().Substring(0, 3) == "6.1")
                            windowsOS = WindowsOperationSystem.Windows2008r2;
                        break;
                }
            }
            return windowsOS;
        }

        /// <summary>
        /// Get Security to access in cluster Windows
        /// </summary>
        /// <param name="scope"></param>
        /// <param name="domain"></param>
        /// <param name="machine"></param>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <param name="authenticationLevel"></param>
        /// <returns></returns>
        internal ManagementScope GetScope(string scope, string domain, string machine, string userName, string password, AuthenticationLevel authenticationLevel)
        {
            // Each credential part is set only when its argument is non-null, so a null argument
            // leaves that ConnectionOptions property at its default.
            ConnectionOptions connectionOptions = new ConnectionOptions();
            connectionOptions.Authentication = authenticationLevel;
            if (userName != null)
                connectionOptions.Username = userName;
            if (password != null)
                connectionOptions.Password = password;
            if (domain != null)
                connectionOptions.Authority = string.Format("ntlmdomain:{0}", domain);
            ManagementScope managementScope = new ManagementScope(scope, connectionOptions);
            // Connects eagerly, so bad credentials or an unreachable target raise an exception
            // here rather than on the first query; the returned scope is already connected.
            managementScope.Connect();
            return managementScope;
        }
        #endregion
        #region Cluster  
        /// <summary>
        /// Gets the cluster of associated nodes
        /// </summary>
        /// <param name="scope"></param>
        /// <returns></returns>
        internal  ClusterProperties GetCluster(ManagementScope scope)
        {
            // The same guard opens every query method below: it connects only when needed, so
            // callers can pass either a fresh scope or one from GetScope.
            if (!scope.IsConnected)
                scope.Connect();
            ObjectQuery oQuery = new ObjectQuery("SELECT * FROM MSCluster_Cluster");
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, oQuery);
            var queryCollection = searcher.Get();
            // Select is lazy, so FirstOrDefault wraps only the first row in ClusterProperties;
            // when there is no MSCluster_Cluster instance the result is null.
            return queryCollection.Cast<ManagementObject>().Select(queryObj => new ClusterProperties(queryObj)).FirstOrDefault();
        }
        #endregion

        #region Groups
        /// <summary>
        /// Gets all groups of cluster.
        /// </summary>
        /// <param name="scope"></param>
        /// <returns></returns>
        internal GroupProperty[] GetGroups(ManagementScope scope)
        {
            if (!scope.IsConnected)
                scope.Connect();
            List<GroupProperty> results = new List<GroupProperty>();
            ObjectQuery oQuery = new ObjectQuery("SELECT * FROM MSCluster_ResourceGroup");
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, oQuery);
            var queryCollection = searcher.Get();
            // The list stays empty when the query returns no groups, so callers get an empty array
            // rather than null.
            results.AddRange(queryCollection.Cast<ManagementObject>().Select(queryObj => new GroupProperty(queryObj)));
            return results.ToArray();
        }
        /// <summary>
        /// Get a group.
        /// </summary>
        /// <param name="groupName"></param>
        /// <param name="scope"></param>
        /// <returns></returns>
        internal GroupProperty GetGroup(string groupName,ManagementScope scope)
        {
            if (!scope.IsConnected)
                scope.Connect();
            // Backslashes in groupName are doubled for the WQL literal, as GetResource does; a single
            // quote in a name still ends the literal early.
            ObjectQuery oQuery = new ObjectQuery("SELECT * FROM MSCluster_ResourceGroup where Name='" + groupName.Replace("\\", "\\\\") + "'");
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, oQuery);
            var queryCollection = searcher.Get();
            // Null when no group has that exact name. A null groupName throws a
            // NullReferenceException at the Replace call in the query text.
            return queryCollection.Cast<ManagementObject>().Select(queryObj => new GroupProperty(queryObj)).FirstOrDefault();
        }
        #endregion

        #region Resources
        /// <summary>
        /// Gets all the resources of the cluster
        /// </summary>
        /// <param name="scope"></param>
        /// <returns></returns>
        internal ResourceProperty[] GetResources(ManagementScope scope)
        {
            if (!scope.IsConnected)
                scope.Connect();
            ObjectQuery oQuery = new ObjectQuery("SELECT * FROM MSCluster_Resource");
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, oQuery);
            var queryCollection = searcher.Get();
            // Projects straight to an array without the list the other listing methods use; with
            // no resources this is an empty array.
            return queryCollection.Cast<ManagementObject>().Select(queryObj => new ResourceProperty(queryObj)).ToArray();
        }
        /// <summary>
        /// Get active resources of node.
        /// </summary>
        /// <param name="nameNode"></param>
        /// <param name="scope"></param>
        /// <returns></returns>
        internal ResourceProperty[] FindActiveResourcesByNode(string nameNode, ManagementScope scope)
        {
            if (!scope.IsConnected)
                scope.Connect();
            // Filters the association on the node side. nameNode NODE1 gives WHERE GroupComponent
            // = "MSCluster_Node.Name='NODE1'". The name is inserted as given, with no backslash
            // doubling.
            ObjectQuery oQuerynode = new ObjectQuery("SELECT * FROM MSCluster_NodeToActiveResource WHERE GroupComponent = \"MSCluster_Node.Name='" + nameNode + "'\"");
            ManagementObjectSearcher searchernode = new ManagementObjectSearcher(scope, oQuerynode);
            var queryCollectionnode = searchernode.Get();
            // Each PartComponent is a reference path; removing the class-and-key prefix and every
            // double quote leaves the key value. Example: MSCluster_Resource.Name="Disk Q:\\Data"
            // becomes Disk Q:\\Data. ToList reads the whole collection before any follow-up query
            // starts.
            var resources = queryCollectionnode.Cast<ManagementObject>().Select(s => s["PartComponent"].ToString().Replace("MSCluster_Resource.Name=\"", "").Replace("\"", "")).ToList();
            // Collapsing to Disk Q:\Data is needed because GetResource doubles the backslash again
            // for its WQL literal; without it, the lookup would search for a name with two
            // backslashes. Each name costs one more query, and a name with no match leaves a null
            // element in the array.
            return resources.Select(res => GetResource(res.Replace("\\\\", "\\"), scope)).ToArray();
        }
        /// <summary>
        /// Get active groups of node
        /// </summary>
        /// <param name="nameNode"></param>
        /// <param name="scope"></param>
        /// <returns></returns>
        internal GroupProperty[] FindActiveGroupsByNode(string nameNode, ManagementScope scope)
        {
            if (!scope.IsConnected)
                scope.Connect();
            // Reads the same MSCluster_NodeToActiveGroup association as FindActiveNodeByGroup, but
            // from the other end: the node is fixed in GroupComponent and the groups come from
            // PartComponent.
            ObjectQuery oQuerynode = new ObjectQuery("SELECT * FROM MSCluster_NodeToActiveGroup WHERE GroupComponent = \"MSCluster_Node.Name='" + nameNode + "'\"");
            ManagementObjectSearcher searchernode = new ManagementObjectSearcher(scope, oQuerynode);
            var queryCollectionnode = searchernode.Get();
            // Same path handling as for resources: prefix and quotes removed here, doubled
            // backslashes collapsed before GetGroup, which doubles them again.
            var groups = queryCollectionnode.Cast<ManagementObject>().Select(s => s["PartComponent"].ToString().Replace("MSCluster_ResourceGroup.Name=\"", "").Replace("\"", "")).ToList();
            // Runs one GetGroup query per linked group; a group that is not found becomes a null
            // element.
            return groups.Select(grp => GetGroup(grp.Replace("\\\\", "\\"), scope)).ToArray();
        }
        /// <summary>
        /// Get active node of group
        /// </summary>
        /// <param name="nameGroup"></param>
        /// <param name="scope"></param>
        /// <returns></returns>
        internal NodeProperty FindActiveNodeByGroup(string nameGroup, ManagementScope scope)
        {
            if (!scope.IsConnected)
                scope.Connect();
            // Filters on the group side of the association; nameGroup is placed inside the single
            // quotes as given.
            ObjectQuery oQuerynode = new ObjectQuery("SELECT * FROM MSCluster_NodeToActiveGroup WHERE PartComponent = \"MSCluster_ResourceGroup.Name='" + nameGroup + "'\"");
            ManagementObjectSearcher searchernode = new ManagementObjectSearcher(scope, oQuerynode);
            var queryCollectionnode = searchernode.Get();
            // Takes only the first linked node and keeps its name as extracted, without backslash
            // collapsing. When the group has no link, node is null and that null is passed to
            // GetNode.
            var node = queryCollectionnode.Cast<ManagementObject>().Select(s => s["GroupComponent"].ToString().Replace("MSCluster_Node.Name=\"", "").Replace("\"", "")).FirstOrDefault();
            // GetNode runs a second query by name and returns null when nothing matches.
            return GetNode(node, scope);

        }
        /// <summary>
        /// Get network interfaces of node 
        /// </summary>
        /// <param name="nameNode"></param>
        /// <param name="scope"></param>
        /// <returns></returns>
        internal NetworkInterfaceProperty[] FindNetworkInterfacesByNode(string nameNode, ManagementScope scope)
        {
            if (!scope.IsConnected)
                scope.Connect();
            // Same node-side filter as FindActiveResourcesByNode, here on the node-to-interface
            // association.
            ObjectQuery oQuerynode = new ObjectQuery("SELECT * FROM MSCluster_NodeToNetworkInterface WHERE GroupComponent = \"MSCluster_Node.Name='" + nameNode + "'\"");
            ManagementObjectSearcher searchernode = new ManagementObjectSearcher(scope, oQuerynode);
            var queryCollectionnode = searchernode.Get();
            // Removes the prefix without its quote, then every quote, then keeps the text before
            // the first comma. Example: MSCluster_NetworkInterface.DeviceID="A",SystemName="B"
            // becomes "A",SystemName="B", then A,SystemName=B, then A.
            var networkInterfaces = queryCollectionnode.Cast<ManagementObject>().Select(s => s["PartComponent"].ToString().Replace("MSCluster_NetworkInterface.DeviceID=", "").Replace("\"", "").Split(',')[0]).ToList();
            // Passes each extracted value to GetNetworkInterface, which compares it with the Name
            // property; this runs one query per interface.
            return networkInterfaces.Select(net => GetNetworkInterface(net, scope)).ToArray();
        }
        /// <summary>
        /// Get resources of the group 'nameGroup'
        /// </summary>
        /// <param name="nameGroup"></param>
        /// <param name="scope"></param>
        /// <returns></returns>
        internal ResourceProperty[] FindResourcesByGroup(string nameGroup, ManagementScope scope)
        {
            if (!scope.IsConnected)
                scope.Connect();
            // Association from a group to its member resources; for example, group Group A gives
            // GroupComponent = "MSCluster_ResourceGroup.Name='Group A'".
            ObjectQuery oQueryResource = new ObjectQuery("SELECT * FROM MSCluster_ResourceGroupToResource WHERE GroupComponent = \"MSCluster_ResourceGroup.Name='" + nameGroup + "'\"");
            ManagementObjectSearcher searcherresource = new ManagementObjectSearcher(scope, oQueryResource);
            var queryCollectionResource = searcherresource.Get();
            var res = queryCollectionResource.Cast<ManagementObject>().Select(s => s["PartComponent"].ToString().Replace("MSCluster_Resource.Name=\"", "").Replace("\"", "")).ToList();
            // Same collapse-then-double round trip as in FindActiveResourcesByNode; the array
            // keeps the order in which the association rows arrived.
            return res.Select(resource => GetResource(resource.Replace("\\\\", "\\"), scope)).ToArray();
        }
        /// <summary>
        /// Get preferred nodes of group 'nameGroup'.
        /// </summary>
        /// <param name="nameGroup"></param>
        /// <param name="scope"></param>
        /// <returns></returns>
        internal NodeProperty[] FindPreferredNodeByGroup(string nameGroup, ManagementScope scope)
        {
            if (!scope.IsConnected)
                scope.Connect();
            // Association from a group to the nodes listed as preferred for it, filtered on the
            // group.
            ObjectQuery oQueryResource = new ObjectQuery("SELECT * FROM MSCluster_ResourceGroupToPreferredNode WHERE GroupComponent = \"MSCluster_ResourceGroup.Name='" + nameGroup + "'\"");
            ManagementObjectSearcher searcherresource = new ManagementObjectSearcher(scope, oQueryResource);
            var queryCollectionResource = searcherresource.Get();
            var nodes = queryCollectionResource.Cast<ManagementObject>().Select(s => s["PartComponent"].ToString().Replace("MSCluster_Node.Name=\"", "").Replace("\"", "")).ToList();
            // Node names go to GetNode unchanged, with no backslash handling. The array follows
            // WMI's row order; this method does no sorting of its own.
            return nodes.Select(n => GetNode(n, scope)).ToArray();
        }
        /// <summary>
        /// Find information of a specific resource.
        /// </summary>
        /// <param name="nameResource"></param>
        /// <param name="scope"></param>
        /// <returns></returns>
        internal ResourceProperty GetResource(string nameResource, ManagementScope scope)
        {
            if (!scope.IsConnected)
                scope.Connect();
            // Doubling makes the WQL literal match the stored name: nameResource A\B becomes Name
            // = 'A\\B'. Callers that read names from reference paths collapse \\ to \ first, so
            // the doubling lands on a single backslash. A null nameResource throws at Replace.
            ObjectQuery oQuery = new ObjectQuery("SELECT * FROM MSCluster_Resource where Name = '" + nameResource.Replace("\\", "\\\\") + "'");
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, oQuery);
            var queryCollection = searcher.Get();
            // Wraps only the first match; returns null when no resource has that name.
            return queryCollection.Cast<ManagementObject>().Select(queryObj => new ResourceProperty(queryObj)).FirstOrDefault();
        }
        #endregion
        #region Nodes
        /// <summary>
        /// Gets all of the nodes of the cluster.
        /// </summary>
        /// <param name="scope"></param>
        /// <returns></returns>
        internal NodeProperty[] GetNodes(ManagementScope scope)
        {
            if (!scope.IsConnected)
                scope.Connect();
            List<NodeProperty> results = new List<NodeProperty>();
            ObjectQuery oQuery = new ObjectQuery("SELECT * FROM MSCluster_Node");
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, oQuery);
            var queryCollection = searcher.Get();
            // Wraps every MSCluster_Node row in the order returned; no nodes gives an empty array.
            results.AddRange(queryCollection.Cast<ManagementObject>().Select(queryObj => new NodeProperty(queryObj)));
            return results.ToArray();
        }
        /// <summary>
        /// Gets information about the node 'nameNode'.
        /// </summary>
        /// <param name="nameNode"></param>
        /// <param name="scope"></param>
        /// <returns></returns>
        internal NodeProperty GetNode(string nameNode, ManagementScope scope)
        {
            if (!scope.IsConnected)
                scope.Connect();
            // nameNode is inserted without the backslash doubling that GetResource and GetDisk
            // apply. The association methods that resolve nodes pass it the plain names taken from
            // reference paths.
            ObjectQuery oQuery = new ObjectQuery("SELECT * FROM MSCluster_Node where Name ='" + nameNode + "'");
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, oQuery);
            var queryCollection = searcher.Get();

            // Null when no node matches; only the first match is wrapped.
            return queryCollection.Cast<ManagementObject>().Select(queryObj => new NodeProperty(queryObj)).FirstOrDefault();
        }
        #endregion

        #region ResourceTypes
        /// <summary>
        /// Get resourcetype of cluster.
        /// </summary>
        /// <param name="scope"></param>
        /// <returns></returns>
        internal ResourceTypeProperty[] GetResourceTypes(ManagementScope scope)
        {
            if (!scope.IsConnected)
                scope.Connect();
            List<ResourceTypeProperty> results = new List<ResourceTypeProperty>();
            ObjectQuery oQuery = new ObjectQuery("SELECT * FROM MSCluster_ResourceType");
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, oQuery);
            var queryCollection = searcher.Get();
            // Each resource type row becomes one ResourceTypeProperty; no types gives an empty
            // array.
            results.AddRange(queryCollection.Cast<ManagementObject>().Select(queryObj => new ResourceTypeProperty(queryObj)));
            return results.ToArray();
        }

        /// <summary>
        /// Get information about resourcetype.
        /// </summary>
        /// <param name="nameResourcetype"></param>
        /// <param name="scope"></param>
        /// <returns></returns>
        internal ResourceTypeProperty GetResourceType(string nameResourcetype, ManagementScope scope)
        {
            if (!scope.IsConnected)
                scope.Connect();
            // The name goes into the literal as given; the method returns null when no resource
            // type has that name.
            ObjectQuery oQuery = new ObjectQuery("SELECT * FROM MSCluster_ResourceType  where Name ='" + nameResourcetype + "'");
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, oQuery);
            var queryCollection = searcher.Get();
            return queryCollection.Cast<ManagementObject>().Select(queryObj => new ResourceTypeProperty(queryObj)).FirstOrDefault();
        }
        #endregion

        #region Networks
        /// <summary>
        /// Gets all network.
        /// </summary>
        /// <param name="scope"></param>
        /// <returns></returns>
        internal NetworkProperty[] GetNetworks(ManagementScope scope)
        {
            if (!scope.IsConnected)
                scope.Connect();
            List<NetworkProperty> results = new List<NetworkProperty>();
            ObjectQuery oQuery = new ObjectQuery("SELECT * FROM MSCluster_Network");
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, oQuery);
            var queryCollection = searcher.Get();
            // Wraps each MSCluster_Network row; no networks gives an empty array.
            results.AddRange(queryCollection.Cast<ManagementObject>().Select(queryObj => new NetworkProperty(queryObj)));
            return results.ToArray();
        }

        /// <summary>
        /// Get information about the network.
        /// </summary>
        /// <param name="nameNetwork"></param>
        /// <param name="scope"></param>
        /// <returns></returns>
        internal NetworkProperty GetNetwork(string nameNetwork, ManagementScope scope)
        {
            if (!scope.IsConnected)
                scope.Connect();
            ObjectQuery oQuery = new ObjectQuery("SELECT * FROM MSCluster_Network  where Name ='" + nameNetwork + "'");
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, oQuery);
            var queryCollection = searcher.Get();
            // Returns the first network whose Name equals nameNetwork, or null.
            return queryCollection.Cast<ManagementObject>().Select(queryObj => new NetworkProperty(queryObj)).FirstOrDefault();
        }
        #endregion
        #region Disks
        /// <summary>
        /// Get all disks of cluster
        /// </summary>
        /// <param name="scope"></param>
        /// <returns></returns>
        internal DiskProperty[] GetDisks(ManagementScope scope)
        {
            if (!scope.IsConnected)
                scope.Connect();
            List<DiskProperty> results = new List<DiskProperty>();
            ObjectQuery oQuery = new ObjectQuery("SELECT * FROM MSCluster_Disk");
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, oQuery);
            var queryCollection = searcher.Get();
            // Each MSCluster_Disk row becomes a DiskProperty; an empty result gives an empty
            // array.
            results.AddRange(queryCollection.Cast<ManagementObject>().Select(queryObj => new DiskProperty(queryObj)));
            return results.ToArray();
        }

        /// <summary>
        /// Get information about disk.
        /// </summary>
        /// <param name="diskName"></param>
        /// <param name="scope"></param>
        /// <returns></returns>
        internal DiskProperty GetDisk(string diskName, ManagementScope scope)
        {
            if (!scope.IsConnected)
                scope.Connect();
            // Doubles backslashes like GetResource does, which lets FindDisksByResource pass
            // collapsed names taken from reference paths.
            ObjectQuery oQuery = new ObjectQuery("SELECT * FROM MSCluster_Disk where Name='" + diskName.Replace("\\", "\\\\") + "'");
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, oQuery);
            var queryCollection = searcher.Get();
            return queryCollection.Cast<ManagementObject>().Select(queryObj => new DiskProperty(queryObj)).FirstOrDefault();
        }

        /// <summary>
        /// Gets all the available disks to form clusters.
        /// </summary>
        /// <param name="scope"></param>
        /// <returns></returns>
        internal DiskProperty[] GetAvailableDisks(ManagementScope scope)
        {
            if (!scope.IsConnected)
                scope.Connect();
            List<DiskProperty> results = new List<DiskProperty>();
            ObjectQuery oQuery = new ObjectQuery("SELECT * FROM MSCluster_AvailableDisk");
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, oQuery);
            var queryCollection = searcher.Get();
            // MSCluster_AvailableDisk rows are wrapped in the same DiskProperty type as
            // MSCluster_Disk rows, so the element type alone does not show which class a disk came
            // from.
            results.AddRange(queryCollection.Cast<ManagementObject>().Select(queryObj => new DiskProperty(queryObj)));
            return results.ToArray();
        }

        /// <summary>
        /// Gets disk with specific information.
        /// </summary>
        /// <param name="diskName"></param>
        /// <param name="scope"></param>
        /// <returns></returns>
        internal DiskProperty GetAvailableDisk(string diskName, ManagementScope scope)
        {
            if (!scope.IsConnected)
                scope.Connect();
            // diskName goes into the literal as given, without GetDisk's backslash doubling, so a
            // name containing a backslash must arrive already doubled to match.
            ObjectQuery oQuery = new ObjectQuery("SELECT * FROM MSCluster_AvailableDisk" + " where Name='" + diskName + "'");
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, oQuery);
            var queryCollection = searcher.Get();
            return queryCollection.Cast<ManagementObject>().Select(queryObj => new DiskProperty(queryObj)).FirstOrDefault();
        }
        #endregion
        #region NetworkInterfaces
        /// <summary>
        /// Gets network interfaces of cluster.
        /// </summary>
        /// <param name="scope"></param>
        /// <returns></returns>
        internal NetworkInterfaceProperty[] GetNetworkInterfaces(ManagementScope scope)
        {
            if (!scope.IsConnected)
                scope.Connect();
            List<NetworkInterfaceProperty> results = new List<NetworkInterfaceProperty>();
            ObjectQuery oQuery = new ObjectQuery("SELECT * FROM MSCluster_NetworkInterface");
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, oQuery);
            var queryCollection = searcher.Get();

            // Wraps every interface row; no interfaces gives an empty array.
            results.AddRange(queryCollection.Cast<ManagementObject>().Select(queryObj => new NetworkInterfaceProperty(queryObj)));
            return results.ToArray();
        }

        /// <summary>
        /// Get Network Interfaces.
        /// </summary>
        /// <param name="nameNetwork"></param>
        /// <param name="scope"></param>
        /// <returns></returns>
        internal NetworkInterfaceProperty GetNetworkInterface(string nameNetwork, ManagementScope scope)
        {
            if (!scope.IsConnected)
                scope.Connect();
            // Matches on Name; FindNetworkInterfacesByNode passes the first field it cut from each
            // reference path.
            ObjectQuery oQuery = new ObjectQuery("SELECT * FROM MSCluster_NetworkInterface where Name ='" + nameNetwork + "'");
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, oQuery);
            var queryCollection = searcher.Get();
            // Null when no interface matches; only the first match is wrapped.
            return queryCollection.Cast<ManagementObject>().Select(queryObj => new NetworkInterfaceProperty(queryObj)).FirstOrDefault();
        }
        #endregion

        #region Dependencies
        /// <summary>
        /// Get dependencies of resource.
        /// </summary>
        /// <param name="nameResource"></param>
        /// <param name="scope"></param>
        /// <returns></returns>
        internal ResourceProperty[] FindDependenciesResourceByResource(string nameResource, ManagementScope scope)
        {
            if (!scope.IsConnected)
                scope.Connect();
            // Dependent is matched against the resource itself; for example, nameResource IP gives
            // Dependent = "MSCluster_Resource.Name='IP'".
            ObjectQuery oQueryResource = new ObjectQuery("SELECT * FROM MSCluster_ResourceToDependentResource WHERE Dependent = \"MSCluster_Resource.Name='" + nameResource + "'\"");
            ManagementObjectSearcher searcherresource = new ManagementObjectSearcher(scope, oQueryResource);
            var queryCollectionResource = searcherresource.Get();
            // The Dependent filter selects links where nameResource is the dependent, and the
            // Antecedent side of each link, the resource it depends on, is what gets returned.
            var res = queryCollectionResource.Cast<ManagementObject>().Select(s => s["Antecedent"].ToString().Replace("MSCluster_Resource.Name=\"", "").Replace("\"", "")).ToList();
            // Collapses each antecedent name and resolves it through GetResource, one query per
            // dependency. Only direct dependencies come back; there is no recursion into their own
            // dependencies.
            return res.Select(resource => GetResource(resource.Replace("\\\\", "\\"), scope)).ToArray();
        }

        /// <summary>
        /// Get Disks of resource.
        /// </summary>
        /// <param name="nameResource"></param>
        /// <param name="scope"></param>
        /// <returns></returns>
        internal DiskProperty[] FindDisksByResource(string nameResource, ManagementScope scope)
        {
            if (!scope.IsConnected)
                scope.Connect();
            // Association from a resource to its disks, filtered on the resource name as given.
            ObjectQuery oQueryResource = new ObjectQuery("SELECT * FROM MSCluster_ResourceToDisk  WHERE GroupComponent = \"MSCluster_Resource.Name='" + nameResource + "'\"");
            ManagementObjectSearcher searcherresource = new ManagementObjectSearcher(scope, oQueryResource);
            var queryCollectionResource = searcherresource.Get();
            // Strips the disk reference path down to its Name value, leaving its backslashes
            // doubled at this point.
            var res = queryCollectionResource.Cast<ManagementObject>().Select(s => s["PartComponent"].ToString().Replace("MSCluster_Disk.Name=\"", "").Replace("\"", "")).ToList();
            // GetDisk doubles the backslashes again when it builds its WQL literal, as GetResource
            // does.
            return res.Select(dsk => GetDisk(dsk.Replace("\\\\", "\\"), scope)).ToArray();
        }
        /// <summary>
        /// Get possible owner node of resource.
        /// </summary>
        /// <param name="nameResource"></param>
        /// <param name="scope"></param>
        /// <returns></returns>
        internal NodeProperty[] FindPossibleOwnerNodesByResource(string nameResource, ManagementScope scope)
        {
            if (!scope.IsConnected)
                scope.Connect();
            // Association from a resource to the nodes allowed to own it, filtered on the resource
            // side.
            ObjectQuery oQueryResource = new ObjectQuery("SELECT * FROM MSCluster_ResourceToPossibleOwner  WHERE GroupComponent = \"MSCluster_Resource.Name='" + nameResource + "'\"");
            ManagementObjectSearcher searcherresource = new ManagementObjectSearcher(scope, oQueryResource);
            var queryCollectionResource = searcherresource.Get();
            var nodes = queryCollectionResource.Cast<ManagementObject>().Select(s => s["PartComponent"].ToString().Replace("MSCluster_Node.Name=\"", "").Replace("\"", "")).ToList();
            // Runs one GetNode query per possible owner; names pass unchanged, and a missing node
            // becomes a null element.
            return nodes.Select(n => GetNode(n, scope)).ToArray();
        }
        /// <summary>
        /// Get resource that are filed in resourcetype.
        /// </summary>
        /// <param name="nameResourcetype"></param>
        /// <param name="scope"></param>
        /// <returns></returns>
        internal ResourceProperty[] FindResourcesByResourceType(string nameResourcetype, ManagementScope scope)
        {
            if (!scope.IsConnected)
                scope.Connect();
            // Association from a resource type to its resources; nameResourcetype is inserted into
            // the reference literal as given.
            ObjectQuery oQueryResource = new ObjectQuery("SELECT * FROM MSCluster_ResourceTypeToResource  WHERE GroupComponent = \"MSCluster_ResourceType.Name='" + nameResourcetype + "'\"");
            ManagementObjectSearcher searcherresource = new ManagementObjectSearcher(scope, oQueryResource);
            var queryCollectionResource = searcherresource.Get();
            var res = queryCollectionResource.Cast<ManagementObject>().Select(s => s["PartComponent"].ToString().Replace("MSCluster_Resource.Name=\"", "").Replace("\"", "")).ToList();
            // Same collapse-then-double round trip as in the other resource lookups; each resource
            // costs one GetResource query.
            return res.Select(resource => GetResource(resource.Replace("\\\\", "\\"), scope)).ToArray();
        }
        #endregion
        #region WMIEvents
        /// <summary>
        /// Gets the Event Watchers State's change of resource.
        /// </summary>
        /// <param name="scope"></param>
        /// <returns></returns>
        internal ManagementEventWatcher GetEventResourceStateChange(ManagementScope scope)
        {
            if (!scope.IsConnected)
                scope.Connect();
            EventQuery query = new EventQuery("SELECT * FROM MSCluster_EventResourceStateChange");
            // The watcher is returned unstarted: no event is delivered until the caller calls
            // Start with an EventArrived handler, or calls WaitForNextEvent. The caller also owns
            // Stop and Dispose.
            return new ManagementEventWatcher(scope, query);
        }
        /// <summary>
        /// Gets the Event Watchers State's change of group.
        /// </summary>
        /// <param name="scope"></param>
        /// <returns></returns>
        internal ManagementEventWatcher GetEventGroupStateChange(ManagementScope scope)
        {
            if (!scope.IsConnected)
                scope.Connect();
            EventQuery query = new EventQuery("SELECT * FROM MSCluster_EventGroupStateChange");
            // Same unstarted-watcher contract as GetEventResourceStateChange, here for group state
            // changes.
            return new ManagementEventWatcher(scope, query);
        }
        /// <summary>
        /// Gets the Event Watcher of cluster object add.
        /// </summary>
        /// <param name="scope"></param>
        /// <returns></returns>
        internal ManagementEventWatcher GetEventClusterObjectAdd(ManagementScope scope)
        {
            if (!scope.IsConnected)
                scope.Connect();
            EventQuery query = new EventQuery("SELECT * FROM MSCluster_EventObjectAdd");
            // Watches object-add events in the scope's namespace; the caller starts, stops and
            // disposes the watcher.
            return new ManagementEventWatcher(scope, query);
        }
        /// <summary>
        /// Gets the Event Watcher of cluster object remove.
        /// </summary>
        /// <param name="scope"></param>
        /// <returns></returns>
        internal ManagementEventWatcher GetEventClusterObjectRemove(ManagementScope scope)
        {
            if (!scope.IsConnected)
                scope.Connect();
            EventQuery query = new EventQuery("SELECT * FROM MSCluster_EventObjectRemove");
            // Watches object-remove events; as with the other watcher methods, nothing is received
            // until the caller starts it.
            return new ManagementEventWatcher(scope, query);
        }
        #endregion
    }
}
