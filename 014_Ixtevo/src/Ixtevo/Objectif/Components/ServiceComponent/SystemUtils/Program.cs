/*
 * Command-line tool that reads switch/value pairs, prints the actions it will take, and then runs
 * them in a fixed order: rename, certificate, autostart, SQL filestream, and reboot last. The
 * parsed values live in local variables of Main only. When a rename or certificate is requested
 * without administrator rights, it starts itself again elevated with the same arguments and exits,
 * leaving the whole job to the new process. QuoteArgument rebuilds those arguments so that each
 * one reaches the new process as the same single token.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Principal;
using System.Text;

namespace Ixtevo.Objectif.Components.ServiceComponent.SystemUtils
{
    /// <summary>
    /// Holds the entry point and the argument-quoting helper.
    /// </summary>
    public class SystemUtilsService
    {
        private static void Main(string[] args)
        {
            // No arguments or a lone "?" prints usage and does nothing else.
            if (args == null || args.Length == 0 || (args.Length == 1 && args[0] == "?"))
            {
                Console.WriteLine("/autostart\t\"path\"\t\tAdd executable to autostart");
                Console.WriteLine("/reboot\t\t\t\tReboot machine");
                Console.WriteLine("/rename\t\t\"Name\"\t\tRename machine");
                Console.WriteLine("/createCert\t\"Name\"\t\tCreate self-signed certificate");
                Console.WriteLine("/enableSqlFilestream\t\"Datasource\"\t\tEnabled filestream to FullAccess. Feature must be enabled on SQL-Server-Configuration");
                return;
            }

            string machine = null;
            string autostartPath = null;
            string cert = null;
            string sqlServer = null;
            bool reboot = false;


            //Argumente lesen 
            for (int i = 0; i < args.Length; i++)
            {
                // Unknown tokens are skipped silently. A repeated switch overwrites the earlier
                // value, so "/rename A /rename B" leaves machine = "B". The token after a value
                // switch is taken as its value even when it looks like a switch: "/rename /reboot"
                // sets machine to "/reboot" and does not set reboot.
                switch (args[i])
                {
                    case "/rename":
                        {
                            // When a value switch is the last token, the index moves past the end
                            // and continue ends the loop, so that option stays null.
                            i++;
                            if (i >= args.Length)
                            {
                                continue;
                            }

                            machine = args[i];
                            break;
                        }

                    case "/createCert":
                        {
                            i++;
                            if (i >= args.Length)
                            {
                                continue;
                            }

                            cert = args[i];
                            break;
                        }

                    case "/reboot":
                        reboot = true;
                        break;

                    case "/autostart":
                        {
                            i++;
                            if (i >= args.Length)
                            {
                                continue;
                            }

                            autostartPath = args[i];
                            break;
                        }

                    case "/enableSqlFilestream":
                        {
                            i++;
                            if (i >= args.Length)
                            {
                                continue;
                            }

                            sqlServer = args[i];
                            break;
                        }
                }
            }
            //Keine Argument definiert
            if (string.IsNullOrEmpty(machine) && string.IsNullOrEmpty(cert) && string.IsNullOrEmpty(autostartPath) &&
                string.IsNullOrEmpty(sqlServer) &&
                !reboot)
            {
                // Reached only with unknown switches or value switches missing their value; the
                // tool exits without printing help.
                return;
            }

            //Parameter vor Rechteabfrage anzeigen
            if (!string.IsNullOrEmpty(machine))
            {
                // Echoing happens before the rights check, so the user sees the plan even when the
                // process is about to relaunch.
                Console.WriteLine("Rename machine to " + machine);
            }

            if (!string.IsNullOrEmpty(cert))
            {
                Console.WriteLine("Create Cert " + cert);
            }

            if (!string.IsNullOrEmpty(autostartPath))
            {
                Console.WriteLine("Autostart " + autostartPath);
            }

            if (reboot)
            {
                Console.WriteLine("Reboot machine");
            }

            if (!string.IsNullOrEmpty(sqlServer))
            {
                Console.WriteLine("Enabled filestream to FullAccess");
            }

            // Only rename and certificate creation trigger the rights check; autostart, filestream
            // and reboot alone run with the current rights.
            if (!string.IsNullOrEmpty(machine) || !string.IsNullOrEmpty(cert))
            {
                WindowsIdentity id = WindowsIdentity.GetCurrent();
                // Without an identity the tool stops before doing anything.
                if (id == null)
                {
                    return;
                }

                WindowsPrincipal principal = new WindowsPrincipal(id);
                bool isAdmin = principal.IsInRole(WindowsBuiltInRole.Administrator);

                Console.WriteLine("Process has AdminRights: " + isAdmin);
                if (!isAdmin)
                {
                    // The runas verb requires UseShellExecute = true. Every original argument is
                    // passed again, so the elevated copy repeats all requested actions, including
                    // those that needed no rights.
                    try
                    {
                        //Neustarten mit Rechten
                        ProcessStartInfo psi = new ProcessStartInfo(Assembly.GetExecutingAssembly().Location)
                        {
                            Arguments = string.Join(" ", Array.ConvertAll(args, QuoteArgument)),
                            UseShellExecute = true,
                            Verb = "runas"
                        };
                        Process.Start(psi);
                    }
                    catch (Exception ex)
                    {
                        // Process.Start throws here, for example when the elevation prompt is
                        // declined; the message is printed and nothing is run.
                        Console.WriteLine(ex.Message);
                    }

                    // This process always quits after the relaunch attempt and does not wait for
                    // the elevated copy.
                    return;
                }
            }

            //Ausführen der Funktionen
            if (!string.IsNullOrEmpty(machine) && machine != Environment.MachineName)
            {
                // A name equal to the current one (case-sensitive compare) skips the rename. An
                // invalid name returns at once, so the certificate, autostart, filestream and
                // reboot steps are skipped too.
                if (!MachineService.IsValidDomainName(machine))
                {
                    Console.WriteLine("New machine name is not valid.");
                    return;
                }

                MachineService.SetMachineName(machine);
            }

            if (!string.IsNullOrEmpty(cert))
            {
                CertService.CreateSelfSignedCertificate(cert);
            }

            if (!string.IsNullOrEmpty(autostartPath))
            {
                // The autostart entry is named after the file without its extension, e.g.
                // "C:\Tools\App.exe" gives "App".
                MachineService.AddToAutostart(Path.GetFileNameWithoutExtension(autostartPath), autostartPath);
            }

            if (!string.IsNullOrEmpty(sqlServer))
            {
                SqlServerInstanceService.ActivateFileStream(sqlServer);
            }

            if (reboot)
            {
                // Reboot comes last so the earlier steps finish first.
                MachineService.RebootMachine();
            }
        }

        /// <summary>
        /// Quotes one argument so that Windows command-line parsing yields it back unchanged.
        /// Backslashes are literal unless a quote follows them, so a run of n backslashes before a
        /// quote becomes 2n+1 backslashes and the quote. Example: a\"b becomes "a\\\"b". A trailing
        /// run is doubled before the closing quote, so C:\dir\ becomes "C:\dir\\". An empty
        /// argument becomes "" and is kept as its own token.
        /// </summary>
        private static string QuoteArgument(string arg)
        {
            StringBuilder sb = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char c in arg)
            {
                if (c == '\\')
                {
                    // Backslashes are counted rather than written, because how many to emit
                    // depends on the next character.
                    backslashes++;
                    continue;
                }

                if (c == '"')
                {
                    sb.Append('\\', backslashes * 2 + 1);
                }
                else
                {
                    sb.Append('\\', backslashes);
                }

                sb.Append(c);
                backslashes = 0;
            }

            // Doubling the trailing run keeps the final backslash from escaping the closing quote.
            sb.Append('\\', backslashes * 2);
            sb.Append('"');
            return sb.ToString();
        }
    }
}
