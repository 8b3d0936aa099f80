/*
 * Reads cluster disks through a new ClusterWmiHelpper on each call, using the manager's
 * ScopeManager, and adds an available disk to the cluster by invoking the WMI AddToCluster method
 * on that disk's instance. Every public method first requires a connected manager and throws
 * ClusterManagerException otherwise. The lookups come in two sets, for all disks and for available
 * disks, each with an existence test, a list and a single fetch. They turn any helper exception
 * into false, an empty array or null, so a failed query looks the same as a missing disk. Only
 * AddAvailableDiskToCluster reports failures, wrapping them in ClusterManagerException with the
 * original as inner exception.
 */
using System;
using System.Linq;
using System.Management;

using ClusterAware;
using ClusterAwareProperties;
using ClusterAwareWMI;

namespace ClusterAwareAdmin
{
    public class DiskMethods
    {
        /// <summary>
        /// Supplies the connection state and the WMI scope for every call; it is set once in the
        /// public constructor and never replaced.
        /// </summary>
        private readonly ClusterManagerAdmin _managerclass;

        private DiskMethods()
        {
        }

        /// <summary>
        /// Chains to the private parameterless constructor; the argument is not checked, so a null
        /// manager only fails at the first IsConnected read.
        /// </summary>
        public DiskMethods(ClusterManagerAdmin managerclass)
            : this()
        {
            _managerclass = managerclass;
        }

        /// <summary>
        /// Verify if a Disk exist
        /// </summary>
        /// <param name="diskName">The disk name</param>
        /// <returns>true if exists, otherwise false</returns>
        public bool ExistDisk(string diskName)
        {
            if (!_managerclass.IsConnected)
                throw new ClusterManagerException(Properties.Resources.Error_NotConnected);

            if (String.IsNullOrEmpty(diskName))
                throw new ClusterManagerException(String.Format(Properties.Resources.Error_ParamEmpty, "diskName"));

            // A null result and any exception from the helper both yield false, so an unreachable
            // cluster reads the same as an unknown disk name.
            try
            {
                DiskProperty disk = new ClusterWmiHelpper().GetDisk(diskName, _managerclass.ScopeManager);
                return disk != null;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Get all disks
        /// </summary>
        /// <returns>An array with disks</returns>
        public DiskProperty[] GetDisks()
        {
            if (!_managerclass.IsConnected)
                throw new ClusterManagerException(Properties.Resources.Error_NotConnected);

            // On any failure an empty array is returned rather than null, so callers can iterate
            // the result without a null check.
            try
            {
                return new ClusterWmiHelpper().GetDisks(_managerclass.ScopeManager);
            }
            catch
            {
                return new DiskProperty[0];
            }
        }


        /// <summary>
        /// Get a disk by name
        /// </summary>
        /// <param name="diskName">The disk name</param>
        /// <returns></returns>
        public DiskProperty GetDisk(string diskName)
        {
            if (!_managerclass.IsConnected)
                throw new ClusterManagerException(Properties.Resources.Error_NotConnected);

            if (String.IsNullOrEmpty(diskName))
                throw new ClusterManagerException(String.Format(Properties.Resources.Error_ParamEmpty, "diskName"));

            // Any exception from the helper becomes null, the same value ExistDisk treats as not
            // found.
            try
            {
                return new ClusterWmiHelpper().GetDisk(diskName, _managerclass.ScopeManager);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Verify if a Disk available exist
        /// </summary>
        /// <param name="diskName">The disk name</param>
        /// <returns>true if exists, otherwise false</returns>
        public bool ExistAvailableDisk(string diskName)
        {
            if (!_managerclass.IsConnected)
                throw new ClusterManagerException(Properties.Resources.Error_NotConnected);

            if (String.IsNullOrEmpty(diskName))
                throw new ClusterManagerException(String.Format(Properties.Resources.Error_ParamEmpty, "diskName"));

            // Same pattern as ExistDisk, but the query goes through GetAvailableDisk, so a disk
            // that the available-disk query does not report yields false.
            try
            {
                DiskProperty disk = new ClusterWmiHelpper().GetAvailableDisk(diskName, _managerclass.ScopeManager);
                return disk != null;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Get all available disks
        /// </summary>
        /// <returns>An array with disks</returns>
        public DiskProperty[] GetAvailableDisks()
        {
            if (!_managerclass.IsConnected)
                throw new ClusterManagerException(Properties.Resources.Error_NotConnected);

            try
            {
                return new ClusterWmiHelpper().GetAvailableDisks(_managerclass.ScopeManager);
            }
            catch
            {
                return new DiskProperty[0];
            }
        }


        /// <summary>
        /// Get a available disk by name
        /// </summary>
        /// <param name="diskName">The disk name</param>
        /// <returns></returns>
        public DiskProperty GetAvailableDisk(string diskName)
        {
            if (!_managerclass.IsConnected)
                throw new ClusterManagerException(Properties.Resources.Error_NotConnected);

            if (String.IsNullOrEmpty(diskName))
                throw new ClusterManagerException(String.Format(Properties.Resources.Error_ParamEmpty, "diskName"));

            try
            {
                return new ClusterWmiHelpper().GetAvailableDisk(diskName, _managerclass.ScopeManager);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Add available disk to cluster
        /// </summary>
        /// <param name="diskAvailable">The available disk</param>
        /// <returns>The object path of disk added</returns>
        public string AddAvailableDiskToCluster(DiskProperty diskAvailable)
        {
            if (!_managerclass.IsConnected)
                throw new ClusterManagerException(Properties.Resources.Error_NotConnected);

            if (diskAvailable == null)
                throw new ClusterManagerException(String.Format(Properties.Resources.Error_ParamNotExist, "DiskAvailable", diskAvailable));

            string objpath=null;
            // The disk's own WMI instance runs AddToCluster with no input parameters, and the Path
            // value of the output parameters is returned as the object path.
            try
            {
                ManagementBaseObject outParams = diskAvailable.Instance.InvokeMethod("AddToCluster", null, null);
                // If Path is absent or null this line throws, and the catch blocks below rethrow
                // it as ClusterManagerException like any WMI failure.
                objpath = outParams["Path"].ToString();
            }
            catch (ManagementException mex)
            {
                throw new ClusterManagerException(String.Format(Properties.Resources.Error_MethodExecute, "Disks.AddAvailableDiskToCluster", mex.Message), mex);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(String.Format(Properties.Resources.Error_MethodExecute, "Disks.AddAvailableDiskToCluster", ex.Message), ex);
            }

            return objpath;
        }
    }
}
