/*
 * Changes Windows machine settings. It can set the computer name through registry values, force an
 * immediate restart with shutdown.exe, and add or remove Run-key entries that launch an
 * application. The methods are independent and write under HKEY_LOCAL_MACHINE.
 */
using System;
using System.Diagnostics;
using System.Management;
using Microsoft.Win32;

namespace Ixtevo.Objectif.Components.ServiceComponent.SystemUtils
{
    public static class MachineService
    {
        private const string AUTOSTART_REGISTRY_KEY_PATH = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run\";

        /// <summary>
        /// Accepts anything Uri.CheckHostName classes as a DNS name or an IPv4 or IPv6 address, so
        /// an IP address string passes as well as "srv01". A null or empty name gives Unknown and
        /// is rejected.
        /// </summary>
        public static bool IsValidDomainName(string name)
        {
            return Uri.CheckHostName(name) != UriHostNameType.Unknown;
        }

        /// <summary>
        /// Writes the name to the ActiveComputerName and ComputerName keys and to both Tcpip host
        /// name values. It returns false without writing anything when the name fails the check,
        /// and true after all writes.
        /// </summary>
        public static bool SetMachineName(string newName)
        {
            if (!MachineService.IsValidDomainName(newName))
            {
                return false;
            }
            RegistryKey localMachine = Registry.LocalMachine;
            RegistryKey registryKey = localMachine.CreateSubKey("SYSTEM\\CurrentControlSet\\Control\\ComputerName\\ActiveComputerName");
            registryKey.SetValue("ComputerName", newName);
            registryKey.Close();
            RegistryKey registryKey2 = localMachine.CreateSubKey("SYSTEM\\CurrentControlSet\\Control\\ComputerName\\ComputerName");
            registryKey2.SetValue("ComputerName", newName);
            registryKey2.Close();
            RegistryKey registryKey3 = localMachine.CreateSubKey("SYSTEM\\CurrentControlSet\\services\\Tcpip\\Parameters\\");
            registryKey3.SetValue("Hostname", newName);
            registryKey3.SetValue("NV Hostname", newName);
            registryKey3.Close();
            return true;
        }

        public static void RebootMachine()
        {
            // -r restarts, -f closes running applications without prompting, and -t 0 removes the
            // delay.
            Process.Start("shutdown.exe", "-r -f -t 0 -d P:4:1");
        }

        public static void RemoveFromAutostart(string appName)
        {
            // Opened writable so DeleteValue is allowed, and a missing Run key is skipped.
            RegistryKey runKey = Registry.LocalMachine.OpenSubKey(AUTOSTART_REGISTRY_KEY_PATH, true);
            if (runKey != null)
            {
                runKey.DeleteValue(appName);
            }
        }

        public static void AddToAutostart(string appName, string appPath)
        {
            // CreateSubKey ensures the Run key exists before it is opened for writing, so
            // OpenSubKey returns a key.
            Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run\");
            Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run\", true).SetValue(appName, appPath, RegistryValueKind.String);
        }
    }
}
