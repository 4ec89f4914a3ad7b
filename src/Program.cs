/*
 * Prints the address from TeacherMacReader.Read, or reports a null result on standard error.
 */
using System;

/// <summary>
/// Prints this machine's MAC address.
/// </summary>
internal static class Program
{
    private static int Main()
    {
        string mac = TeacherMacReader.Read();
        if (mac == null)
        {
            Console.Error.WriteLine("No network adapter was found.");
            // A nonzero exit code marks the null case.
            return 1;
        }
        Console.WriteLine(mac);
        return 0;
    }
}
