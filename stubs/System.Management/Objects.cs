// Stand-in for WMI (System.Management): the objects, searcher and errors the library calls. Every
// object is a copy of the in-memory cluster's state; Put writes the changed properties back.
using System.Collections;
using System.Collections.Generic;

namespace System.Management
{
    public enum ManagementStatus
    {
        NoError = 0,
        Failed = unchecked((int)0x80041001),
        NotFound = unchecked((int)0x80041002),
        InvalidParameter = unchecked((int)0x80041008),
        NotSupported = unchecked((int)0x8004100C),
        InvalidNamespace = unchecked((int)0x8004100E),
        InvalidClass = unchecked((int)0x80041010),
        InvalidQuery = unchecked((int)0x80041017),
        AlreadyExists = unchecked((int)0x80041019),
        InvalidMethod = unchecked((int)0x8004102E),
        Timedout = unchecked((int)0x80043001)
    }

    public class ManagementException : SystemException
    {
        internal ManagementException(ManagementStatus errorCode, string message)
            : base(message)
        {
            ErrorCode = errorCode;
        }

        public ManagementStatus ErrorCode { get; private set; }
    }

    public class ManagementBaseObject : IDisposable
    {
        internal readonly string ClassName;
        internal readonly string Server;
        internal readonly string NamespacePath;
        internal readonly Dictionary<string, object> Properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        internal readonly HashSet<string> Changed = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        internal ManagementBaseObject(string className, string server, string namespacePath, IDictionary<string, object> properties)
        {
            ClassName = className;
            Server = server;
            NamespacePath = namespacePath;
            if (properties != null)
                foreach (var property in properties)
                    Properties[property.Key] = CopyValue(property.Value);
        }

        /// <summary>A property the object does not hold is an error, as in WMI.</summary>
        public object this[string propertyName]
        {
            get
            {
                object value;
                if (!Properties.TryGetValue(propertyName, out value))
                    throw new ManagementException(ManagementStatus.NotFound, "Not found: " + propertyName);
                return value;
            }
            set
            {
                // Any property name is accepted and added here, unlike WMI, where setting a
                // property that the class does not define throws.
                Properties[propertyName] = value;
                Changed.Add(propertyName);
            }
        }

        public ManagementPath ClassPath
        {
            get { return new ManagementPath(@"\\" + Server + @"\" + NamespacePath + ":" + ClassName); }
        }

        /// <summary>
        /// Does nothing in this stub; in System.Management, Dispose releases the underlying WMI
        /// object.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>Arrays and embedded objects are copied, so no two objects share them.</summary>
        internal static object CopyValue(object value)
        {
            var embedded = value as ManagementBaseObject;
            if (embedded != null)
                return new ManagementBaseObject(embedded.ClassName, embedded.Server, embedded.NamespacePath, embedded.Properties);
            var array = value as Array;
            return array != null ? array.Clone() : value;
        }
    }

    public class ManagementObject : ManagementBaseObject
    {
        /// <summary>The Name of the instance when it was read; null for a class.</summary>
        internal readonly string Key;
        internal readonly ManagementScope Scope;

        internal ManagementObject(string className, string key, ManagementScope scope, IDictionary<string, object> properties)
            : base(className, scope == null ? Environment.MachineName : scope.Server,
                   scope == null ? @"root\CIMV2" : scope.NamespacePath, properties)
        {
            Key = key;
            Scope = scope;
        }

        /// <summary>
        /// The method name is ignored and the parameters object starts empty, unlike
        /// System.Management, which fills it with the in-parameters that the class declares for
        /// that method.
        /// </summary>
        public ManagementBaseObject GetMethodParameters(string methodName)
        {
            return new ManagementBaseObject("__PARAMETERS", Server, NamespacePath, null);
        }

        /// <summary>
        /// The options argument is ignored in this stub.
        /// </summary>
        public ManagementBaseObject InvokeMethod(string methodName, ManagementBaseObject inParameters, object options)
        {
            return ClusterMethods.Invoke(this, methodName, inParameters);
        }

        public void Put()
        {
            ClusterStandIn.Put(this);
        }

        public override string ToString()
        {
            string path = ClassPath.Path;
            return Key == null ? path : path + ".Name=\"" + ClusterStandIn.Escape(Key) + "\"";
        }
    }

    /// <summary>A WMI class, on which the static methods (CreateGroup, CreateResource...) run.</summary>
    public class ManagementClass : ManagementObject
    {
        public ManagementClass(ManagementScope scope, ManagementPath path, ObjectGetOptions options)
            : base(path.ClassName, null, scope, null)
        {
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        private readonly List<ManagementObject> _objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            _objects = objects;
        }

        public IEnumerator GetEnumerator()
        {
            return _objects.GetEnumerator();
        }
    }

    public class ManagementObjectSearcher
    {
        private readonly ManagementScope _scope;
        private readonly ObjectQuery _query;

        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query)
        {
            _scope = scope;
            _query = query;
        }

        public ManagementObjectCollection Get()
        {
            if (!_scope.IsConnected)
                _scope.Connect();
            return new ManagementObjectCollection(ClusterStandIn.Query(_scope, _query.QueryString));
        }
    }
}
