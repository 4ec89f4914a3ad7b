/*
 * Asks the Windows IP Helper API for the interface table, walks its rows in native memory and
 * returns the permanent address of the first row passing the filter as hyphenated hex. The private
 * structs mirror the native layout so a pointer can step through rows, and the table must then be
 * released with FreeMibTable.
 */
using System;
using System.Runtime.InteropServices;

internal static class TeacherMacReader
{
    private const uint NormalWithoutStatistics = 2;
    private const uint ErrorNotSupported = 50;
    private const uint ErrorInvalidParameter = 87;
    private const byte HardwareInterface = 1;
    private const byte FilterInterface = 2;
    private const byte EndpointInterface = 128;
    private const uint SoftwareLoopback = 24;
    private const uint Tunnel = 131;
    private const uint InterfaceNotPresent = 6;

    /// <summary>
    /// Field order and sizes must match the native row, because the loop advances by this struct's
    /// size; a mismatch would misread every row after the first.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct InterfaceRow
    {
        public ulong Luid;
        public uint Index;
        public Guid InterfaceGuid;
        public unsafe fixed char Alias[257];
        public unsafe fixed char Description[257];
        public uint AddressLength;
        public unsafe fixed byte Address[32];
        public unsafe fixed byte PermanentAddress[32];
        public uint Mtu;
        public uint Type;
        public uint TunnelType;
        public uint MediaType;
        public uint PhysicalMediumType;
        public uint AccessType;
        public uint DirectionType;
        public byte Flags;
        public uint OperStatus;
        public uint AdminStatus;
        public uint MediaConnectState;
        public Guid NetworkGuid;
        public uint ConnectionType;
        public unsafe fixed ulong Counters[20];
    }

    /// <summary>
    /// Count is followed inline by Count rows, FirstRow being the first of them.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct InterfaceTable
    {
        public uint Count;
        public InterfaceRow FirstRow;
    }

    [DllImport("iphlpapi.dll", EntryPoint = "GetIfTable2Ex", ExactSpelling = true)]
    private static extern uint GetIfTable2Ex(uint level, out IntPtr table);

    [DllImport("iphlpapi.dll", EntryPoint = "GetIfTable2", ExactSpelling = true)]
    private static extern uint GetIfTable2(out IntPtr table);

    [DllImport("iphlpapi.dll", EntryPoint = "FreeMibTable", ExactSpelling = true)]
    private static extern void FreeMibTable(IntPtr table);

    /// <summary>
    /// Gives the first physical adapter's MAC, such as 00-1A-2B-3C-4D-5E, or null.
    /// </summary>
    public static unsafe string Read()
    {
        uint result = GetIfTable2Ex(NormalWithoutStatistics, out IntPtr table);
        // If the Ex call reports not supported or invalid parameter, the plain call is tried
        // instead; any other failure returns null at once.
        if (result == ErrorNotSupported || result == ErrorInvalidParameter)
        {
            result = GetIfTable2(out table);
        }
        if (result != 0)
        {
            return null;
        }
        try
        {
            InterfaceTable* header = (InterfaceTable*)table;
            for (InterfaceRow* row = &header->FirstRow; row < &header->FirstRow + header->Count; row++)
            {
                // Of the three flag bits, only the hardware bit may be set: flags 1 passes, while
                // flags 3 (hardware plus filter) masks to 3 and is skipped.
                if ((row->Flags & (HardwareInterface | FilterInterface | EndpointInterface)) == HardwareInterface
                    && row->Type != SoftwareLoopback && row->Type != Tunnel && row->OperStatus != InterfaceNotPresent)
                {
                    return BitConverter.ToString(new Span<byte>(row->PermanentAddress, (int)row->AddressLength).ToArray());
                }
            }
            return null;
        }
        finally
        {
            // Runs after both the match return and the null return, but is not reached when the
            // table call failed.
            FreeMibTable(table);
        }
    }
}
