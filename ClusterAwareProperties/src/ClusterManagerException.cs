/*
 * Defines a serializable exception type whose constructors add no logic of their own and just pass
 * a message, an inner exception or serialized data to Exception.
 */
using System;

namespace ClusterAwareProperties {
    [Serializable]
    public class ClusterManagerException : Exception {
        public ClusterManagerException() {
        }

        public ClusterManagerException(string message)
            : base(message) {
        }

        public ClusterManagerException(string message, Exception innerException)
            : base(message, innerException) {
        }

        /// <summary>
        /// Rebuilds the exception from serialized data, which binary serialization of a
        /// Serializable exception calls for.
        /// </summary>
        protected ClusterManagerException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context) {
        }
    }
}
