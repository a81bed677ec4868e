/*
 * Runs the SystemUtils program end to end by invoking its assembly's entry point with command-line
 * arguments and capturing everything it prints. Helpers read and delete values under the
 * machine-wide Run key, so a test can check what /autostart wrote and then remove it. The
 * certificate test removes what /createCert put into the LocalMachine personal and Root stores.
 * Every test builds its names from a fresh GUID so runs never meet existing entries, and cleanup
 * sits in finally blocks so a failed assertion still undoes the change.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using Ixtevo.Objectif.Components.ServiceComponent.SystemUtils;
using Microsoft.Win32;
using Xunit;

namespace SystemUtils.Tests
{
    /// <summary>
    /// Runs SystemUtils.exe's own Main, as the program is started, and looks at what it prints and
    /// changes. Renaming the machine and rebooting are left out: they would change this machine.
    /// </summary>
    public class SystemUtilsTests
    {
        /// <summary>
        /// The key is opened relative to HKEY_LOCAL_MACHINE, so the tests read and change
        /// machine-wide autostart entries rather than the current user's.
        /// </summary>
        private const string RunKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run\";

        private static string Run(params string[] args)
        {
            // The current writer is kept so it can be put back; without that, later tests would
            // keep printing into this run's buffer.
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                // The argument array is wrapped in an object[] so it arrives as Main's single
                // string[] parameter instead of being spread into separate arguments. An exception
                // thrown by Main surfaces here wrapped in a TargetInvocationException.
                typeof(SystemUtilsService).Assembly.EntryPoint.Invoke(null, new object[] { args });
            }
            finally
            {
                // Restored in finally so the console is repaired even when Main throws.
                Console.SetOut(console);
            }
            return output.ToString();
        }

        /// <summary>
        /// Returns null both when the Run key is absent (the ?. short-circuits) and when no value
        /// of that name exists.
        /// </summary>
        private static object AutostartValue(string name)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(RunKey))
            {
                return key?.GetValue(name);
            }
        }

        private static void RemoveAutostart(string name)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(RunKey, true))
            {
                // Passing false makes a missing value no error, so cleanup works whether or not
                // the run wrote anything.
                key?.DeleteValue(name, false);
            }
        }

        [Fact]
        public void QuestionMarkPrintsTheUsage()
        {
            string usage = Run("?");

            Assert.Contains("/autostart", usage);
            Assert.Contains("/createCert", usage);
            Assert.Contains("/enableSqlFilestream", usage);
            // Starting with no arguments must print exactly the same usage text as "?".
            Assert.Equal(usage, Run());
        }

        [Fact]
        public void SwitchWithoutValueOrUnknownSwitchesDoNothing()
        {
            // A known switch without its value and unknown switches must both produce no output at
            // all, not even the usage text.
            Assert.Equal("", Run("/autostart"));
            Assert.Equal("", Run("/unknown", "value", "/other"));
        }

        [Fact]
        public void InvalidMachineNameStopsTheRunBeforeTheOtherSteps()
        {
            string name = "SystemUtilsTest" + Guid.NewGuid().ToString("N");
            try
            {
                // The autostart switch comes before the invalid rename, yet the Run value must not
                // exist afterwards. The machine-name check therefore has to stop the whole run
                // before any step executes, not just skip the rename.
                string output = Run("/autostart", "/opt/" + name + ".exe", "/rename", "not a valid name!");

                Assert.Contains("New machine name is not valid.", output);
                Assert.Null(AutostartValue(name));
            }
            finally
            {
                RemoveAutostart(name);
            }
        }

        [Fact]
        public void AutostartWritesTheRunEntryNamedAfterTheFile()
        {
            string name = "SystemUtilsTest" + Guid.NewGuid().ToString("N");
            string path = "/opt/tools/" + name + ".exe";
            try
            {
                Run("/autostart", path);

                // The value is named after the file without directory or extension:
                // "/opt/tools/SystemUtilsTest<guid>.exe" is stored under "SystemUtilsTest<guid>"
                // and holds the full path.
                Assert.Equal(path, AutostartValue(name));
            }
            finally
            {
                RemoveAutostart(name);
            }
        }

        [Fact]
        public void CreateCertInstallsATrustedServerCertificate()
        {
            // Eight hex characters of a GUID keep the subject short while making a clash with an
            // existing certificate unlikely.
            string host = "systemutils-test-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            try
            {
                Run("/createCert", host);

                // Single fails on zero matches and on duplicates, so installing the certificate
                // twice would also fail the test.
                X509Certificate2 certificate = CertService.GetCerts("CN=" + host).Single();
                Assert.True(CertService.DoesValidCertExist(host));
                X509EnhancedKeyUsageExtension usage = certificate.Extensions.OfType<X509EnhancedKeyUsageExtension>().Single();
                // Only the first enhanced key usage is checked, and it must carry this OID.
                Assert.Equal("1.3.6.1.5.5.7.3.1", usage.EnhancedKeyUsages[0].Value);
                // Finding it in the LocalMachine Root store is what makes the certificate trusted
                // on this machine, beyond merely being installed.
                Assert.NotNull(CertService.FindCertificate("LocalMachine", "Root", "CN=" + host, "FindBySubjectName"));
            }
            finally
            {
                // The store constructed with only a location is the LocalMachine personal (My)
                // store; the second is the trusted Root store, where /createCert also places a
                // copy.
                foreach (X509Store store in new[] { new X509Store(StoreLocation.LocalMachine), new X509Store(StoreName.Root, StoreLocation.LocalMachine) })
                {
                    store.Open(OpenFlags.ReadWrite);
                    // FindBySubjectName matches subjects that contain the host text, and validOnly
                    // false also removes certificates that fail validation.
                    foreach (X509Certificate2 c in store.Certificates.Find(X509FindType.FindBySubjectName, host, false))
                    {
                        store.Remove(c);
                    }
                    store.Close();
                }
            }
        }
    }
}
