namespace ClusterAwareProperties
{
    /// <summary>
    /// Names of the built-in cluster resource types, and the conversions between a type name and
    /// WindowsResourcetype.
    /// </summary>
    public static class ResourceTypeNamesConstants
    {
        public const string PhysicalDisk = "Physical Disk";
        public const string IpAddress = "IP Address";
        public const string NetworkName = "Network Name";
        public const string GenericService = "Generic Service";
        public const string GenericApplication = "Generic Application";
        public const string FileServer = "File Server";
        public const string FileShare = "File Share";

        private static readonly string[] Names =
            { null, PhysicalDisk, IpAddress, NetworkName, GenericService, GenericApplication, FileServer, FileShare };

        /// <summary>
        /// Gives the built-in type a name stands for, or Other for any other name.
        /// </summary>
        public static WindowsResourcetype ConvertToWindowsResourceType(string typeName)
        {
            int index = System.Array.FindIndex(Names, name => name != null &&
                string.Equals(name, typeName, System.StringComparison.OrdinalIgnoreCase));
            return index < 0 ? WindowsResourcetype.Other : (WindowsResourcetype)index;
        }

        /// <summary>
        /// Gives the name to save: the Windows name of a built-in type, the given name for any other.
        /// </summary>
        public static string ConvertToResourcetypeName(this WindowsResourcetype resourcetype, string typeName)
        {
            return resourcetype == WindowsResourcetype.Other ? typeName : Names[(int)resourcetype];
        }
    }
}
