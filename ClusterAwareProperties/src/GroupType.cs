namespace ClusterAwareProperties
{
    /// <summary>
    ///  Enumeration of the type of cluster group
    /// </summary>
    /// <remarks>msdn.microsoft.com/en-us/library/aa370927(VS.85).aspx</remarks>
    public enum GroupType
    {
        /// <summary>
        ///  Value unknown
        /// </summary>
        Unknown = 9999,

        /// <summary>
        /// File Server
        /// </summary>
        FileServer = 100,

        /// <summary>
        /// Print Server
        /// </summary>
        PrintServer,

        /// <summary>
        /// DHCP Server
        /// </summary>
        DhcpServer,

        /// <summary>
        /// Distributed Transaction Server (DTC)
        /// </summary>
        Dtc,

        /// <summary>
        /// Microsoft Message Queuing Service (MSMQ)-type
        /// </summary>
        Msmq,

        /// <summary>
        /// WINS Server
        /// </summary>
        Wins,

        /// <summary>
        /// Stand-alone Distributed File System (DFS)-type
        /// </summary>
        StandAloneDfs,

        /// <summary>
        /// Generic Application
        /// </summary>
        GenericApplication,

        /// <summary>
        /// Generic Service
        /// </summary>
        GenericService,

        /// <summary>
        /// Generic Script
        /// </summary>
        GenericScript,

        /// <summary>
        /// SCSI Name Service
        /// </summary>
        ScsiNameService,

        /// <summary>
        /// Virtual Machine
        /// </summary>
        VirtualMachine,

        /// <summary>
        /// Remote Desktop Session Host
        /// </summary>
        TsSessionBroker
    }
}
