namespace ClusterAwareProperties
{
    /// <summary>
    /// Name of the naming scheme for the instance of the managed system element
    /// </summary>
    /// <remarks>http://msdn.microsoft.com/en-us/library/hh830523(v=vs.85).aspx</remarks>
    public enum NameFormat
    {
        /// <summary>
        /// Not mapped or Unknown values
        /// </summary>
        NotRulesmapped = 0,

        /// <summary>
        /// IP address format
        /// </summary>
        Ip = 1,

        /// <summary>
        /// Telephone number (dialing format)
        /// </summary>
        Dial = 2,

        /// <summary>
        /// CCITT Provisional Recommendation X.121
        /// </summary>
        Hid = 3,

        /// <summary>
        /// Provisional CCITT Recommendation X.121 — international numbering
        /// </summary>
        Nwa = 4,

        /// <summary>
        /// ANSI X3T9.5 FDDI hardware address
        /// </summary>
        /// <remarks>ANSI – American national standards institute</remarks>
        /// <remarks>FDDI – fiber distributed data interface</remarks>
        Hwa = 5,
        /// <summary>
        /// Values 6 to 14 continue the same fixed numbering as the naming schemes above. Keep the
        /// explicit numbers, because they are compared with the values read from WMI.
        /// </summary>
        X25 = 6,
        Isdn = 7,
        Ipx = 8,
        Dcc = 9,
        Icd = 10,
        E164 = 11,
        Sna = 12,
        Oidosi = 13,
        Other = 14
    }
}
