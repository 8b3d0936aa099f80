// Stand-in for WMI (System.Management): the connection types the library calls. A scope connects
// to the in-memory cluster of ClusterStandIn, not to a real WMI service.
using System.Runtime.InteropServices;

namespace System.Management
{
    public enum AuthenticationLevel
    {
        Default = 0,
        PacketPrivacy = 6
    }

    public class ConnectionOptions
    {
        public AuthenticationLevel Authentication { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string Authority { get; set; }
    }

    public class ObjectGetOptions
    {
    }

    public class ObjectQuery
    {
        public ObjectQuery(string query)
        {
            QueryString = query;
        }

        public string QueryString { get; set; }
    }

    public class EventQuery : ObjectQuery
    {
        public EventQuery(string query) : base(query)
        {
        }
    }

    /// <summary>
    /// A WMI path: [\\SERVER\]namespace[:Class[.Key="value"]], or a bare class name.
    /// </summary>
    public class ManagementPath
    {
        public ManagementPath(string path)
        {
            Path = path;
        }

        public string Path { get; set; }

        /// <summary>The server named by the path, or null for the local machine.</summary>
        internal string Server
        {
            get
            {
                if (Path == null || !Path.StartsWith(@"\\")) return null;
                int end = Path.IndexOf('\\', 2);
                string server = end < 0 ? Path.Substring(2) : Path.Substring(2, end - 2);
                return server == "." ? null : server;
            }
        }

        /// <summary>The namespace part, such as root\MSCluster; null for a bare class name.</summary>
        internal string NamespacePath
        {
            get
            {
                string text = Path ?? "";
                if (text.StartsWith(@"\\"))
                {
                    int end = text.IndexOf('\\', 2);
                    text = end < 0 ? "" : text.Substring(end + 1);
                }
                int colon = text.IndexOf(':');
                text = colon < 0 ? text : text.Substring(0, colon);
                return text.IndexOf('\\') < 0 ? null : text;
            }
        }

        /// <summary>The class part: after the colon, or the whole path when it names a class only.</summary>
        internal string ClassName
        {
            get
            {
                string text = Path ?? "";
                int colon = text.IndexOf(':');
                text = colon < 0 ? text : text.Substring(colon + 1);
                int dot = text.IndexOf('.');
                return dot < 0 ? text : text.Substring(0, dot);
            }
        }

        public override string ToString()
        {
            return Path;
        }
    }

    public class ManagementScope
    {
        public ManagementScope(string path, ConnectionOptions options)
        {
            Path = new ManagementPath(path);
            Options = options;
        }

        public ManagementPath Path { get; set; }

        public ConnectionOptions Options { get; set; }

        public bool IsConnected { get; private set; }

        internal string Server
        {
            get { return Path.Server ?? Environment.MachineName; }
        }

        internal string NamespacePath
        {
            get { return Path.NamespacePath; }
        }

        /// <summary>
        /// Connects when the server is this machine, the cluster's name or one of its nodes, and the
        /// namespace is root\MSCluster or root\CIMV2; any other server is unreachable, as in WMI.
        /// </summary>
        public void Connect()
        {
            string server = Path.Server;
            if (server != null && !ClusterStandIn.IsKnownServer(server))
                throw new COMException("The RPC server is unavailable.", unchecked((int)0x800706BA));
            if (!ClusterStandIn.IsClusterNamespace(NamespacePath) && !ClusterStandIn.IsCimNamespace(NamespacePath))
                throw new ManagementException(ManagementStatus.InvalidNamespace, "Invalid namespace " + NamespacePath);
            IsConnected = true;
        }

        public ManagementScope Clone()
        {
            return new ManagementScope(Path.Path, Options);
        }
    }
}
