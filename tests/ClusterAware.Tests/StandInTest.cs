using System;
using System.IO;
using System.Management;
using ClusterAwareAdmin;

namespace ClusterAware.Tests
{
    /// <summary>
    /// Every test starts from the stand-in's data file; the tests run one at a time
    /// (xunit.runner.json), since the stand-in holds one cluster per process.
    /// </summary>
    public abstract class StandInTest
    {
        protected StandInTest()
        {
            ClusterStandIn.Reload();
        }

        protected static ClusterManagerAdmin ConnectAdmin(bool cacheInstances = false)
        {
            var manager = new ClusterManagerAdmin { CacheInstances = cacheInstances };
            manager.Connect();
            return manager;
        }

        /// <summary>Loads the data file with the servers reporting another Windows version.</summary>
        protected static void LoadServerVersion(string version)
        {
            string path = Path.Combine(Path.GetTempPath(), "cluster-" + Guid.NewGuid() + ".json");
            File.WriteAllText(path, File.ReadAllText(ClusterStandIn.DataFile).Replace("\"6.1.7601\"", "\"" + version + "\""));
            ClusterStandIn.Reload(path);
            File.Delete(path);
        }
    }
}
