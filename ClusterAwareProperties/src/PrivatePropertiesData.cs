using System.Management;

namespace ClusterAwareProperties
{
    /// <summary>
    /// Keeps the PrivateProperties embedded object of a cluster object, so a Save writes it back.
    /// </summary>
    public class PrivatePropertiesData
    {
        private readonly ManagementBaseObject _privateProperties;

        public PrivatePropertiesData(ManagementObject queryObj)
        {
            _privateProperties = queryObj.PropertyValue<ManagementBaseObject>("PrivateProperties");
        }

        /// <summary>
        /// The embedded object as it was read, with any change made to it since.
        /// </summary>
        public ManagementBaseObject ConvertToManagemenBasetObject()
        {
            return _privateProperties;
        }
    }
}
