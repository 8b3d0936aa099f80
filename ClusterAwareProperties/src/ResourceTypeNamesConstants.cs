namespace ClusterAwareProperties
{
    /// <summary>
    /// Conversions between a resource type name and WindowsResourcetype.
    /// </summary>
    public static class ResourceTypeNamesConstants
    {
        // The Windows names of the built-in types, at the index of their WindowsResourcetype value.
        private static readonly string[] Names =
        {
            null, "Physical Disk", "IP Address", "Network Name", "Generic Service", "Generic Application", "File Server", "File Share"
        };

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
