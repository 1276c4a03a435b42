// Stand-in for the host: the state that Windows' Bluetooth stack and audio endpoints hold, kept in one
// plain-text file in the current directory. Compiled into the InTheHand.Net and CoreAudioApi stand-ins,
// read anew on every query and written on every change. The format is in the README.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace HostStandIn
{
    internal static class HostState
    {
        private const string FileName = "bluetooth-host.txt";

        // One row a line, its fields separated by '|':
        //   device|address|name|on or off|offered services|connected services|audio endpoint guid
        //   endpoint|guid|friendly name
        //   default|role|guid
        public static List<string[]> Read()
        {
            if (!File.Exists(FileName))
                return new List<string[]>();

            return File.ReadAllLines(FileName).Select(line => line.Split('|')).ToList();
        }

        public static void Write(List<string[]> rows)
        {
            File.WriteAllLines(FileName, rows.Select(row => string.Join("|", row)));
        }

        public static IEnumerable<string[]> Devices(List<string[]> rows)
        {
            return rows.Where(row => row[0] == "device");
        }

        /// <summary>
        /// The names in a comma-separated field, such as a device's services.
        /// </summary>
        public static string[] Names(string field)
        {
            return field.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
