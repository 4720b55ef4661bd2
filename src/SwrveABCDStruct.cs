using System.Runtime.InteropServices;

#pragma warning disable 414

    /// <summary>
    /// This structure represents the state of the Random Number Generator
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct SwrveABCDStruct
    {
        /// <summary>
        /// Sequential layout fixes A, B, C, D in this order in memory.
        /// </summary>
        public uint A;
        public uint B;
        public uint C;
        public uint D;
    }
