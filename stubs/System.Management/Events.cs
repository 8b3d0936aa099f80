// Stand-in for WMI (System.Management): event watchers over the in-memory cluster's events.
using System.Threading;

namespace System.Management
{
    public class EventWatcherOptions
    {
        /// <summary>
        /// Only Timeout is kept and context and blockSize are dropped, unlike System.Management,
        /// whose EventWatcherOptions also keeps Context and BlockSize.
        /// </summary>
        public EventWatcherOptions(object context, TimeSpan timeout, int blockSize)
        {
            Timeout = timeout;
        }

        public TimeSpan Timeout { get; set; }
    }

    /// <summary>
    /// Receives, in order, the events of its class that the cluster raised since the watcher was
    /// made. WaitForNextEvent waits at most Options.Timeout, then throws Timedout.
    /// </summary>
    public class ManagementEventWatcher : IDisposable
    {
        private readonly string _eventClass;
        private int _position;
        private bool _stopped;

        public ManagementEventWatcher(ManagementScope scope, EventQuery query)
        {
            if (!scope.IsConnected)
                scope.Connect();
            _eventClass = ClusterStandIn.QueriedClass(query.QueryString);
            _position = ClusterStandIn.EventCount;
            Options = new EventWatcherOptions(null, System.Threading.Timeout.InfiniteTimeSpan, 1);
        }

        public EventWatcherOptions Options { get; set; }

        public ManagementBaseObject WaitForNextEvent()
        {
            TimeSpan timeout = Options.Timeout;
            DateTime deadline = timeout == System.Threading.Timeout.InfiniteTimeSpan ? DateTime.MaxValue : DateTime.UtcNow + timeout;
            lock (ClusterStandIn.Sync)
            {
                while (!_stopped)
                {
                    while (_position < ClusterStandIn.Events.Count)
                    {
                        var raised = ClusterStandIn.Events[_position++];
                        if (string.Equals(raised.ClassName, _eventClass, StringComparison.OrdinalIgnoreCase))
                            return new ManagementBaseObject(raised.ClassName, raised.Server, raised.NamespacePath, raised.Properties);
                    }
                    TimeSpan remaining = deadline == DateTime.MaxValue ? System.Threading.Timeout.InfiniteTimeSpan : deadline - DateTime.UtcNow;
                    if (remaining != System.Threading.Timeout.InfiniteTimeSpan && remaining <= TimeSpan.Zero)
                        throw new ManagementException(ManagementStatus.Timedout, "Timed out");
                    Monitor.Wait(ClusterStandIn.Sync, remaining);
                }
            }
            throw new ManagementException(ManagementStatus.Failed, "The watcher is stopped");
        }

        public void Stop()
        {
            lock (ClusterStandIn.Sync)
            {
                _stopped = true;
                Monitor.PulseAll(ClusterStandIn.Sync);
            }
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
