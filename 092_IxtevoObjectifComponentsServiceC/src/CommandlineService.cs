/*
 * Runs administrative commands from the command line. They start and stop the product's Windows
 * service, change its logon account, write licence and edition settings, and create, reconfigure,
 * delete or work on named service endpoints. RunCommandLineCommand reads the first argument as the
 * command, case-insensitively, and the second as the endpoint name, then hands off to one handler,
 * which finds its options anywhere in the argument array by prefix. Restart, reconfigure, delete
 * and create all go through StopServiceEndpoint and StartServiceEndpoint, and create also reuses
 * DeleteEndpoint and the shared option parser. Errors that a handler does not catch end in the
 * dispatcher's catch, which logs them with any -password: argument left out.
 */
using Microsoft.Win32;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using Ixtevo.Objectif.Components.ServiceComponent.LicenseActivationServices;
using Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.License;
using Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.ViewModels;
using Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.ViewModels.Commands;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.ServiceModel;
using System.ServiceProcess;
using System.Text;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager
{

    internal static class CommandlineService
    {
        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(CommandlineService));

        /// <summary>
        /// Caps the loop that creates the database for a new endpoint at four attempts, counting
        /// the first. The last allowed attempt uses a timestamped name instead of a numbered one.
        /// </summary>
        private const int MAX_COUNT_RETRIES_TO_CREATE_DB = 4;

        /// <summary>
        /// Option prefixes are matched against each argument case-insensitively, and only the first
        /// match counts. The value is the rest of the argument with surrounding double quotes
        /// trimmed. The trailing colon keeps prefixes that share a stem apart:
        /// "-DataBaseTemplate:x" does not match "-DataBase:".
        /// </summary>
        private const string PARAMETER_AUTOSTART = "-Autostart:";
        private const string PARAMETER_CONFIGFILE = "-Config:";
        private const string PARAMETER_PUBLISH_TO_LOCAL_WEB_SERVICE = "-PublishToLocalWebService:";
        private const string PARAMETER_SERVICE_ADDRESS = "-ServiceAddress:";
        private const string PARAMETER_WEB_ADDRESS = "-WebAddress:";
        private const string PARAMETER_DATA_SOURCE = "-DataSource:";
        private const string PARAMETER_DATA_BASE = "-DataBase:";
        private const string PARAMETER_DATA_BASE_TEMPLATE = "-DataBaseTemplate:";

        /// <summary>
        /// Options read only by ImportProject and MoveProjectToDate. "-Project:" does not match
        /// "-ProjectKind:" or "-ProjectExportFile:" because the colon must follow "Project"
        /// directly.
        /// </summary>
        private const string PARAMETER_PROJECT_EXPORT_FILE = "-ProjectExportFile:";
        private const string PARAMETER_NAME = "-Name:";
        private const string PARAMETER_PROJECT = "-Project:";
        private const string PARAMETER_DATE = "-Date:";
        private const string PARAMETER_SHORT_NAME = "-ShortName:";
        private const string PARAMETER_PROJECT_KIND = "-ProjectKind:";
        private const string PARAMETER_MOVE_PROJECT_TO_PRESENT = "-MoveProjectToPresent:";

        /// <summary>
        /// Besides naming the password option, this prefix is used to drop that argument from every
        /// log line the dispatcher writes.
        /// </summary>
        private const string PARAMETER_SERVICE_NAME = "-serviceName:";
        private const string PARAMETER_SERVICE_ACCOUNT = "-serviceAccount:";
        private const string PARAMETER_PASSWORD = "-password:";
        private const string PARAMETER_EDITION = "-Edition:";

        /// <summary>
        /// Entry point for command-line mode. No exception leaves this method: anything a handler
        /// throws is logged here with the password argument removed, so a caller cannot tell
        /// success from failure except through the log.
        /// </summary>
        internal static void RunCommandLineCommand(string[] args)
        {
            try
            {
                // Logs the command line with each argument starting with -password: removed, so a
                // credential given to /changeServiceCredentials never reaches the log.
                _logger.InfoFormat("Run Commandline command: {0}", string.Join(" ", args.Where(arg => !arg.StartsWith(PARAMETER_PASSWORD, StringComparison.InvariantCultureIgnoreCase))));
                // An empty argument array is a no-op, and no "finished" line is logged for it.
                if (args.Length < 1)
                {
                    return;
                }

                // The command is lowercased so "/StartService" and "/startservice" select the same
                // case. The endpoint name taken from the second argument keeps its original
                // casing, and handlers compare it case-insensitively.
                var command = args[0].ToLowerInvariant();
                // Whatever comes second is used as the endpoint name, even for commands that
                // ignore it. Commands that need a name get an empty string when only the command
                // is given.
                string endpointName = args.Length > 1 ? args[1] : string.Empty;
                switch (command)
                {
                    // Prints usage only; nothing is executed.
                    case "/?":
                        Console.WriteLine("/list");
                        Console.WriteLine("/startService");
                        Console.WriteLine("/stopService");
                        Console.WriteLine("/changeServiceCredentials -serviceAccount:\"serviceAccount\" -password:\"password\"");
                        Console.WriteLine("/activateTempLicenses");
                        Console.WriteLine("/activateTrialEdition");
                        Console.WriteLine("/setEdition -Edition:\"edition\"");
                        Console.WriteLine("/start ServiceEndpointName");
                        Console.WriteLine("/restart ServiceEndpointName");
                        Console.WriteLine("/stop ServiceEndpointName");
                        Console.WriteLine("/reconfigure ServiceEndpointName -Autostart:true/false -PublishToLocalWebService:true/false -ServiceAddress:\"http...\" -WebAddress:\"http...\"");
                        Console.WriteLine("/reconfigure ServiceEndpointName -Config:\"ConfigFile\"");
                        Console.WriteLine("/create ServiceEndpointName");
                        Console.WriteLine("/delete ServiceEndpointName");
                        Console.WriteLine("/importProject ServiceEndpointName");
                        Console.WriteLine("/moveProjectToDate ServiceEndpointName -Project:\"ProjectName\" -Date:\"dd.MM.jjjj\"");
                        Console.WriteLine("/createFilePreviews ServiceEndpointName");
                        break;

                    case "/list":
                        // Prints one configured endpoint identifier per line and writes the same
                        // list to the log. The configurations are read once for each output.
                        Console.WriteLine(string.Join(Environment.NewLine, EndpointInformationService.GetWebServiceConfigurations().Select(e => e.ServiceIdentifier)));
                        _logger.Info(string.Join(Environment.NewLine, EndpointInformationService.GetWebServiceConfigurations().Select(e => e.ServiceIdentifier)));
                        break;

                    case "/startservice":
                        // The service helpers return a message for interactive callers;
                        // command-line mode discards it, so a failure here is not reported on the
                        // console or in the log.
                        StartService(out _);
                        break;

                    case "/stopservice":
                        StopService(out _);
                        break;

                    case "/changeservicecredentials":
                        ChangeServiceCredentials(args);
                        break;

                    case "/activatetemplicenses":
                        ActivateTempLicenses();
                        break;

                    case "/activatetrialedition":
                        ActiviteTrialEdition();
                        break;

                    case "/setedition":
                        SetProductEdition(args);
                        break;

                    case "/start":
                        StartServiceEndpoint(endpointName);
                        break;

                    // Restart is a plain stop followed by a start. Both helpers catch their own
                    // exceptions, so the start is attempted even when the stop failed.
                    case "/restart":
                        StopServiceEndpoint(endpointName);
                        StartServiceEndpoint(endpointName);
                        break;

                    case "/stop":
                        StopServiceEndpoint(endpointName);
                        break;

                    case "/reconfigure":
                        ReconfigureEndpoint(endpointName, args);
                        break;

                    case "/create":
                        CreateEndpoint(endpointName, args);
                        break;

                    case "/delete":
                        DeleteEndpoint(endpointName);
                        break;

                    case "/importproject":
                        ImportProject(endpointName, args);
                        break;

                    case "/moveprojecttodate":
                        MoveProjectToDate(endpointName, args);
                        break;

                    case "/createfilepreviews":
                        CreateFilePreviews(endpointName, args);
                        break;

                    // Unknown commands return before the "finished" log line, so only the error
                    // entry appears.
                    default:
                        _logger.ErrorFormat("Run Commandline command failed: Unknown command");
                        return;
                }
                _logger.InfoFormat("Run Commandline command finished: {0}", string.Join(" ", args.Where(arg => !arg.StartsWith(PARAMETER_PASSWORD, StringComparison.InvariantCultureIgnoreCase))));
            }
            catch (Exception ex)
            {
                // Reached for any exception escaping a handler, such as a missing
                // -serviceAccount:, a missing export file or a failed database creation.
                _logger.ErrorFormat("Run Commandline command failed: {0}", string.Join(" ", args.Where(arg => !arg.StartsWith(PARAMETER_PASSWORD, StringComparison.InvariantCultureIgnoreCase))));
                _logger.Error(ex.Message, ex);
            }
        }

        #region Service Credentials

        /// <summary>
        /// Starts the product's Windows service and reports success as a bool, with the reason in
        /// message on failure. A service that is already running counts as success without a start
        /// request.
        /// </summary>
        internal static bool StartService(out string message)
        {
            message = string.Empty;
            // The service name is built from product name and version, for example a product "P"
            // at version 3.2 gives "P Server 3.2". StopService and ChangeServiceCredentials build
            // the same name.
            var serviceName = $"{ProductInfo.ProductName} Server {ProductInfo.ProductVersion.Major}.{ProductInfo.ProductVersion.Minor}";
            try
            {
                using (var serviceController = new ServiceController(serviceName))
                {
                    ServiceControllerStatus? status = null;
                    try
                    {
                        // Reading Status is where ServiceController fails when no service with
                        // that name is installed. The InvalidOperationException is caught
                        // separately so its message is returned as is.
                        status = serviceController.Status;
                    }
                    catch (InvalidOperationException ioex)
                    {
                        message = ioex.Message;
                        return false;
                    }

                    if (status == ServiceControllerStatus.Running)
                    {
                        return true;
                    }

                    serviceController.Start();
                    // Waits at most 15 seconds for Running. If the service does not get there in
                    // time, WaitForStatus throws and the outer catch returns false with that
                    // message.
                    serviceController.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(15));
                    return true;
                }
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Mirror of StartService for stopping: an already stopped service is success, and the stop
        /// is confirmed by waiting up to 15 seconds for Stopped.
        /// </summary>
        internal static bool StopService(out string message)
        {
            message = string.Empty;
            var serviceName = $"{ProductInfo.ProductName} Server {ProductInfo.ProductVersion.Major}.{ProductInfo.ProductVersion.Minor}";
            try
            {
                using (var serviceController = new ServiceController(serviceName))
                {
                    ServiceControllerStatus? status = null;
                    try
                    {
                        status = serviceController.Status;
                    }
                    catch (InvalidOperationException ioex)
                    {
                        message = ioex.Message;
                        return false;
                    }

                    if (status == ServiceControllerStatus.Stopped)
                    {
                        return true;
                    }

                    // A service that refuses stop requests is reported as a failure before Stop is
                    // called.
                    if (!serviceController.CanStop)
                    {
                        message = "Unable to stop service.";
                        return false;
                    }

                    serviceController.Stop();
                    serviceController.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(15));
                    return true;
                }
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Parses -serviceName:, -serviceAccount: and -password: and applies them through WMI. When
        /// WMI returns 2, it starts this executable again with the runas verb and the same
        /// arguments.
        /// </summary>
        private static void ChangeServiceCredentials(string[] args)
        {
            var serviceName = args.FirstOrDefault(arg => arg.StartsWith(PARAMETER_SERVICE_NAME, StringComparison.InvariantCultureIgnoreCase));
            var serviceAccount = args.FirstOrDefault(arg => arg.StartsWith(PARAMETER_SERVICE_ACCOUNT, StringComparison.InvariantCultureIgnoreCase));
            // A missing password becomes an empty string rather than null, so the Substring below
            // is skipped and an empty password is passed on.
            var password = args.FirstOrDefault(arg => arg.StartsWith(PARAMETER_PASSWORD, StringComparison.InvariantCultureIgnoreCase)) ?? string.Empty;
            if (string.IsNullOrEmpty(serviceAccount))
            {
                throw new Exception("service account is not set.");
            }

            var sn = string.IsNullOrEmpty(serviceName) ? string.Empty : serviceName.Substring(PARAMETER_SERVICE_NAME.Length).Trim('"');
            var sa = serviceAccount.Substring(PARAMETER_SERVICE_ACCOUNT.Length).Trim('"');
            var pw = string.IsNullOrEmpty(password) ? string.Empty : password.Substring(PARAMETER_PASSWORD.Length).Trim('"');
            if (string.IsNullOrEmpty(sa))
            {
                throw new Exception("service account is not set.");
            }

            if (string.IsNullOrEmpty(sn))
            {
                // Without -serviceName: the product's own service is targeted, named as in
                // StartService.
                sn = $"{ProductInfo.ProductName} Server {ProductInfo.ProductVersion.Major}.{ProductInfo.ProductVersion.Minor}";
            }

            var result = ChangeServiceCredentials(sn, sa, pw);
            _logger.InfoFormat("result: {0}", result);

            // Only result 2 triggers the relaunch. Every other return value, including -1 from an
            // exception, is only logged.
            if (result == 2)
            {
                try
                {
                    // Each original argument is escaped and wrapped in quotes so that values with
                    // spaces, such as account names, reach the relaunched process as single
                    // arguments.
                    var startInfo = new ProcessStartInfo(System.Reflection.Assembly.GetExecutingAssembly().Location)
                    {
                        Verb = "runas",
                        Arguments = String.Join(" ", args.Select(arg => $"\"{Commands.ChangeServiceCredentialsCommand.EscapeArgument(arg)}\""))
                    };

                    var process = Process.Start(startInfo);
                    // Waits at most 15 seconds for the relaunched process. Its exit code is not
                    // checked, and any failure to launch it is swallowed.
                    process?.WaitForExit(15000);
                }
                catch (Exception)
                {
                    // ignore
                }
            }
        }

        /// <summary>
        /// Calls the Change method of the Win32_Service WMI instance with a new StartName and
        /// StartPassword and returns its ReturnValue. It returns -1 when WMI throws or returns
        /// nothing.
        /// </summary>
        internal static int ChangeServiceCredentials(string serviceName, string serviceAccount, string password)
        {
            try
            {
                // Backslashes and single quotes are escaped because the name is embedded in a
                // single-quoted WMI object path. For example O'Brien becomes O\'Brien, so the
                // quote does not end the key value early.
                var escapedServiceName = (serviceName ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");
                using (ManagementObject managementObject = new ManagementObject(new ManagementPath(
                    string.Format("Win32_Service.Name='{0}'", escapedServiceName))))
                {
                    var inParams = managementObject.GetMethodParameters("Change");
                    inParams["StartName"] = serviceAccount;
                    inParams["StartPassword"] = password;
                    var returnType = managementObject.InvokeMethod("Change", inParams, null);
                    if (returnType == null)
                    {
                        throw new Exception(@"Failed to change service credentials.");
                    }

                    // ReturnValue is converted to int so callers can compare codes directly, as
                    // the string-args overload does with 2.
                    return Convert.ToInt32(returnType.Properties["ReturnValue"].Value);
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message, ex);
                return -1;
            }
        }

        /// <summary>
        /// Reads the installed product's full name and major.minor version and activates trial
        /// licences for them. A failure is logged as a message only and does not reach the
        /// dispatcher.
        /// </summary>
        private static void ActivateTempLicenses()
        {
            try
            {
                LicenseActivation.GetProductInformation(out var productName, out var productFullName, out var major, out var minor);
                LicenseActivation.ActivateTrial(productFullName, major, minor);
                _logger.Info("Trial licenses activated.");
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);
            }
        }

        /// <summary>
        /// Makes the same two licence calls as ActivateTempLicenses; only the log text differs.
        /// </summary>
        private static void ActiviteTrialEdition()
        {
            try
            {
                LicenseActivation.GetProductInformation(out var productName, out var productFullName, out var major, out var minor);
                LicenseActivation.ActivateTrial(productFullName, major, minor);
                _logger.Info("Personal edition licenses activated.");
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);
            }
        }

        /// <summary>
        /// Writes the -Edition: value as the "Edition" string under the product's Server registry
        /// key in HKLM, or deletes it when no value is given. Without write access it reruns the
        /// same command elevated.
        /// </summary>
        private static void SetProductEdition(string[] args)
        {
            try
            {
                LicenseActivation.GetProductInformation(out var productName, out var productFullName, out var major, out var minor);
                var value = string.Empty;
                var edition = args.FirstOrDefault(a => a.StartsWith(PARAMETER_EDITION, StringComparison.InvariantCultureIgnoreCase));
                if (!string.IsNullOrEmpty(edition) )
                {
                    // For example -Edition:"Professional" stores Professional; an argument of just
                    // "-Edition:" yields an empty value and takes the delete path.
                    value = edition.Substring(PARAMETER_EDITION.Length).Trim('"');
                }
                
                _logger.InfoFormat("Edition set to {0}.", value);

                var key = $@"Software\{productName}\{productFullName}\{major}.{minor}\Server";
                var key2 = $@"Software\Wow6432Node\{productName}\{productFullName}\{major}.{minor}\Server";
                // Tries the native key first and then the Wow6432Node copy. If neither exists
                // nothing is written and no error is raised.
                using (var registryKey = Registry.LocalMachine.OpenSubKey(key, true) ?? Registry.LocalMachine.OpenSubKey(key2, true))
                {
                    if (registryKey != null)
                    {
                        // An empty value deletes the Edition entry instead of storing an empty
                        // string.
                        if (string.IsNullOrEmpty(value))
                        {
                            registryKey.DeleteValue("Edition");
                        }
                        else
                        {
                            registryKey.SetValue("Edition", value, RegistryValueKind.String);
                        }
                        registryKey.Close();
                    }
                }
            }
            catch (System.Security.SecurityException)
            {
                // Opening HKLM for writing throws SecurityException without sufficient rights. The
                // command is then started again with runas, its arguments rejoined with spaces,
                // and awaited for up to 15 seconds.
                try
                {
                    var startInfo = new ProcessStartInfo(System.Reflection.Assembly.GetExecutingAssembly().Location)
                    {
                        Verb = "runas",
                        Arguments = String.Join(" ", args)
                    };

                    var process = Process.Start(startInfo);
                    process?.WaitForExit(15000);
                }
                catch (Exception ex)
                {
                    _logger.Error(ex.Message);
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);
            }
        }

        #endregion

        #region Endpoints

        /// <summary>
        /// Creates a new endpoint end to end. It makes sure a licence exists, builds the endpoint
        /// settings, picks a SQL Server with filestream enabled, chooses a free database name,
        /// creates the configuration and database with retries on name clashes, starts the endpoint
        /// and moves its projects to the present. Any failure before the endpoint is started
        /// propagates to the dispatcher.
        /// </summary>
        private static void CreateEndpoint(string serviceEndpointName, string[] args)
        {
            _logger.Info("Checking License...");
            // Without a licence a trial activation runs through the same command the activation
            // view model uses, on a fresh view model. Creation continues whatever that activation
            // does.
            if (!LicenseActivationService.CheckForLicense())
            {
                _logger.Info("No License found. Trying to activate trial license");
                var activationViewModel = new ActivationViewModel();
                var activateTrialCommand = new ActivationViewModelActivateTrialLicenseCommand();
                activateTrialCommand.Execute(activationViewModel);
            }

            // Defaults before options are applied: autostart and web publishing on, Windows
            // authentication endpoint on. The base address is the default address built from 7000
            // with the endpoint name appended, spaces replaced by underscores, so "My Project"
            // ends in "/My_Project".
            var endpointInformation = new EndpointInformation
            {
                ServiceIdentifier = serviceEndpointName,
                AutoStart = true,
                PublishToWebService = true,
                WebServiceUrl = string.Empty,
                BaseAddress = $"{ServiceConfigurationDialogModel.BuildDefaultBaseBaseAddress(7000).TrimEnd('/')}/{serviceEndpointName.Replace(" ", "_")}",
                HasWindowsAuthenticationEndpoint = true
            };

            // -Autostart:, -PublishToLocalWebService:, -ServiceAddress: and -WebAddress: override
            // the defaults; unparsable booleans leave them unchanged.
            UpdateEndpointInformationFromArgs(endpointInformation, args);

            _logger.InfoFormat("Creating new Endpoint <{0}>. Autostart={1}, PublishToWebService={2}, BaseAdress={3}, WebServiceUrl={4}", endpointInformation.ServiceIdentifier, endpointInformation.AutoStart, endpointInformation.PublishToWebService, endpointInformation.BaseAddress, endpointInformation.WebServiceUrl);
            var dataSource = string.Empty;
            var knownDatabases = new List<string>();
            // With an explicit -DataSource: that server is used or the command fails. Without it,
            // local instances found in the registry are probed in order.
            var dataSourceFromArgs = args.FirstOrDefault(arg => arg.StartsWith(PARAMETER_DATA_SOURCE, StringComparison.InvariantCultureIgnoreCase));
            if (!string.IsNullOrEmpty(dataSourceFromArgs))
            {
                dataSource = dataSourceFromArgs.Substring(PARAMETER_DATA_SOURCE.Length).Trim('"');
                var filestreamEffectiveLevel = 0;
                try
                {
                    var connectionInfo = new ConnectionInfo(dataSource);
                    using (var cnn = new SqlConnection(connectionInfo.GetConnectionString("master")))
                    {
                        try
                        {
                            cnn.Open();
                            using (var command = new SqlCommand())
                            {
                                // SERVERPROPERTY returns the filestream level. Anything that does
                                // not parse as an int leaves the level at 0.
                                command.CommandText = "SELECT SERVERPROPERTY ('FilestreamEffectiveLevel');";
                                command.Connection = cnn;
                                var result = command.ExecuteScalar();
                                if (result != null)
                                {
                                    int.TryParse(result.ToString(), out filestreamEffectiveLevel);
                                }
                            }

                            using (var command = new SqlCommand())
                            {
                                command.CommandText = "Select * from Sys.Databases;";
                                command.Connection = cnn;
                                using (var reader = command.ExecuteReader())
                                {
                                    while (reader.Read())
                                    {
                                        // Column 0 of sys.databases is the database name. These
                                        // names seed the search for a free database name below.
                                        knownDatabases.Add(reader.GetString(0));
                                    }
                                    reader.Close();
                                }
                            }
                            cnn.Close();
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                catch (Exception)
                {
                }

                // Any connection or query failure above is swallowed and leaves the level at 0. So
                // an unreachable server and one whose level is not 3 both end with the filestream
                // exception.
                if (filestreamEffectiveLevel != 3)
                {
                    throw new Exception("Filestream must be enabled to create database.");
                }
            }
            else
            {
                dataSource = string.Empty;
                // Find local sql server
                var localSqlServerNames = FindLocalSqlServer();
                foreach (var localSqlServerName in localSqlServerNames)
                {
                    try
                    {
                        var connectionString = new ConnectionInfo(localSqlServerName);
                        using (var cnn = new SqlConnection(connectionString.GetConnectionString("master")))
                        {
                            try
                            {
                                var filestreamEffectiveLevel = 0;
                                cnn.Open();
                                using (var command = new SqlCommand())
                                {
                                    command.CommandText = "SELECT SERVERPROPERTY ('FilestreamEffectiveLevel');";
                                    command.Connection = cnn;
                                    var result = command.ExecuteScalar();
                                    if (result != null)
                                    {
                                        int.TryParse(result.ToString(), out filestreamEffectiveLevel);
                                    }
                                }

                                // Database names are read only from an acceptable instance, so a
                                // rejected instance leaves knownDatabases untouched for the next
                                // one.
                                if (filestreamEffectiveLevel == 3)
                                {
                                    using (var command = new SqlCommand())
                                    {
                                        command.CommandText = "Select * from Sys.Databases;";
                                        command.Connection = cnn;
                                        using (var reader = command.ExecuteReader())
                                        {
                                            while (reader.Read())
                                            {
                                                knownDatabases.Add(reader.GetString(0));
                                            }                                           
                                        }
                                    }
                                }
                                
                                cnn.Close();
                                if (filestreamEffectiveLevel == 3)
                                {
                                    dataSource = localSqlServerName;
                                    break;
                                }                                
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            if (string.IsNullOrEmpty(dataSource))
            {
                // When no instance qualified or none was found, the local default server name is
                // used, and no database names are known, so name clashes surface only through the
                // retry loop.
                dataSource = @"(local)";
            }

            // The template defaults to "*". A -DataBaseTemplate: value without an extension is
            // reduced to its file name, for example "Standard". A value with an extension is
            // resolved to a full path against the current directory, for example "tmpl\base.bak"
            // run from C:\work becomes C:\work\tmpl\base.bak.
            var databaseTemplate = "*";
            var databaseTemplateFromArgs = args.FirstOrDefault(arg => arg.StartsWith(PARAMETER_DATA_BASE_TEMPLATE, StringComparison.InvariantCultureIgnoreCase));
            if (!string.IsNullOrEmpty(databaseTemplateFromArgs))
            {
                databaseTemplate = databaseTemplateFromArgs.Substring(PARAMETER_DATA_BASE_TEMPLATE.Length).Trim('"');
                var fileInfo = new FileInfo(databaseTemplate);
                if(string.IsNullOrEmpty(fileInfo.Extension))
                {
                    databaseTemplate = fileInfo.Name;
                }
                else
                {
                    databaseTemplate = fileInfo.FullName;
                }
            }
            _logger.InfoFormat("using databaseTemplate: {0}", databaseTemplate);

            // Create database
            var databaseName = serviceEndpointName;
            // The database name defaults to the endpoint name unless -DataBase: is given.
            var dataBaseFromArgs = args.FirstOrDefault(arg => arg.StartsWith(PARAMETER_DATA_BASE, StringComparison.InvariantCultureIgnoreCase));
            if (!string.IsNullOrEmpty(dataBaseFromArgs))
            {
                databaseName = dataBaseFromArgs.Substring(PARAMETER_DATA_BASE.Length).Trim('"');
            }
            var i = 0;
            var tryCount = 1; //Number of tries to create a constraint free DB;
            var databaseNameBeforeRename = databaseName;
            // Appends _1, _2 and so on until the name is not among the known databases, compared
            // case-insensitively. For example, with "Proj" and "Proj_1" present, i ends at 2 and
            // the name becomes "Proj_2".
            while (knownDatabases.Any(db => db.Equals(databaseName, StringComparison.InvariantCultureIgnoreCase)))
            {
                i++;
                databaseName = $"{databaseNameBeforeRename}_{i}";
            }            
            // The loop ends only by break after a successful creation or by rethrowing, so code
            // after it runs only when the database was created.
            while (tryCount <= MAX_COUNT_RETRIES_TO_CREATE_DB)
            {
                if (!string.IsNullOrEmpty(dataSource))
                {
                    endpointInformation.ConnectionString = new ConnectionInfo(dataSource).GetConnectionString(databaseName);
                }

                _logger.InfoFormat("Creating new Database: {0}", endpointInformation.ConnectionString);
                try
                {
                    try
                    {
                        // Any configuration left under the same identifier by a previous attempt
                        // or an earlier run is removed first. Errors are ignored so a fresh
                        // endpoint still proceeds.
                        DeleteEndpoint(endpointInformation.ServiceIdentifier);
                    }
                    catch
                    {
                        // ignore
                    }

                    AdministrationService.CreateWindowsIdentificationWebServiceConfiguration(endpointInformation, AdministrationService.DbCreationMode.CreateNewDatabase, databaseTemplate);
                    _logger.Info("Creating database done.");
                    break;
                }
                catch (Exception exception)
                {
                    // Walks the inner exception chain to the first SqlException, since the
                    // creation call may wrap it in other exceptions.
                    var innerException = exception.InnerException;
                    while (innerException != null)
                    {
                        if (innerException is SqlException)
                            break;
                        innerException = innerException.InnerException;
                    }

                    var sqlException = innerException as SqlException;
                    if (sqlException != null)
                    {
                        // Only these two SQL error numbers are retried. Continuing the "Proj_2"
                        // example: the first failure gives tryCount 2 and "Proj_3", the next gives
                        // 3 and "Proj_4", the third gives 4 and a name with a yyyyMMddHHmmss
                        // suffix, and a fourth failure falls through to throw.
                        if (sqlException.Number == 1801 || sqlException.Number == 5170)
                        {
                            tryCount++;
                            i++;
                            if (tryCount < MAX_COUNT_RETRIES_TO_CREATE_DB)
                            {
                                databaseName = $"{databaseNameBeforeRename}_{i}";
                                continue;
                            }
                            else if(tryCount == MAX_COUNT_RETRIES_TO_CREATE_DB)
                            {
                                databaseName = $"{databaseNameBeforeRename}_{DateTime.Now.ToString("yyyyMMddHHmmss")}";
                                continue;
                            }
                        }                       
                    }
                    // Every other exception, and a clash after the last allowed attempt, is
                    // rethrown with its original stack.
                    throw;
                }
            }

            _logger.Info("Starting endpoint.");
            // Starts the endpoint by the name given on the command line, not by the database name,
            // which may carry a suffix.
            StartServiceEndpoint(serviceEndpointName);

            try
            {
                _logger.Info("MoveProjectsToPresent...");
                // Calls the newly started endpoint through a client built from its settings. A
                // failure here is only logged, so the endpoint stays created.
                var moveProjectsToPresentRiaWebServiceClient = new ServiceManagerRiaWebServiceClient(endpointInformation);
                moveProjectsToPresentRiaWebServiceClient.MoveProjectsToPresent();
                _logger.Info("MoveProjectsToPresent done.");
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message, ex);
            }

            _logger.Info("CreateEndpoint done...");
        }

        /// <summary>
        /// Imports a project export file into an existing endpoint. An unknown endpoint name
        /// returns silently. A missing or absent -ProjectExportFile: throws, and -Name:,
        /// -ShortName:, -ProjectKind: and -MoveProjectToPresent: are optional.
        /// </summary>
        private static void ImportProject(string serviceEndpointName, string[] args)
        {
            var endpointInformation = EndpointInformationService.GetWebServiceConfigurations().FirstOrDefault(si => si.ServiceIdentifier.Equals(serviceEndpointName, StringComparison.InvariantCultureIgnoreCase));
            if (endpointInformation == null)
            {
                return;
            }

            FileInfo projectExportFile = null;
            var projectExportFileFromArgs = args.FirstOrDefault(arg => arg.StartsWith(PARAMETER_PROJECT_EXPORT_FILE, StringComparison.InvariantCultureIgnoreCase));
            if (!string.IsNullOrEmpty(projectExportFileFromArgs))
            {
                projectExportFile = new FileInfo(projectExportFileFromArgs.Substring(PARAMETER_PROJECT_EXPORT_FILE.Length).Trim('"'));
            }

            // The file must exist before the import is attempted; its full path is what gets
            // passed on.
            if (projectExportFile == null || !projectExportFile.Exists)
            {
                throw new Exception("ProjectExportFile not found");
            }

            _logger.InfoFormat("using ProjectExportFile: {0}", projectExportFile.FullName);
            var name = string.Empty;
            var nameFromArgs = args.FirstOrDefault(arg => arg.StartsWith(PARAMETER_NAME, StringComparison.InvariantCultureIgnoreCase));
            if (!string.IsNullOrEmpty(nameFromArgs))
            {
                name = nameFromArgs.Substring(PARAMETER_NAME.Length).Trim('"');
            }
            var shortName = string.Empty;

            var shortNameFromArgs = args.FirstOrDefault(arg => arg.StartsWith(PARAMETER_SHORT_NAME, StringComparison.InvariantCultureIgnoreCase));
            if (!string.IsNullOrEmpty(shortNameFromArgs))
            {
                shortName = shortNameFromArgs.Substring(PARAMETER_SHORT_NAME.Length).Trim('"');
            }

            var projectKind = string.Empty;
            var projectKindFromArgs = args.FirstOrDefault(arg => arg.StartsWith(PARAMETER_PROJECT_KIND, StringComparison.InvariantCultureIgnoreCase));
            if (!string.IsNullOrEmpty(projectKindFromArgs))
            {
                projectKind = projectKindFromArgs.Substring(PARAMETER_PROJECT_KIND.Length).Trim('"');
            }

            var moveProjectToPresent = false;
            var moveProjectToPresentFromArgs = args.FirstOrDefault(arg => arg.StartsWith(PARAMETER_MOVE_PROJECT_TO_PRESENT, StringComparison.InvariantCultureIgnoreCase));
            if (!string.IsNullOrEmpty(moveProjectToPresentFromArgs))
            {
                // A value that does not parse as a boolean leaves moveProjectToPresent false.
                bool.TryParse(moveProjectToPresentFromArgs.Substring(PARAMETER_MOVE_PROJECT_TO_PRESENT.Length).Trim('"'), out moveProjectToPresent);
            }

            try
            {
                // Import errors are logged here with their stack and rethrown, so the dispatcher
                // logs the command as failed as well.
                AdministrationService.ImportProjectFromXmi(endpointInformation, projectExportFile.FullName, name, shortName, projectKind, moveProjectToPresent);
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message, ex);
                throw;
            }

            _logger.Info("Import project done...");
        }

        /// <summary>
        /// Moves the named project of an existing endpoint to a date. An unknown endpoint or an
        /// unparsable -Date: value ends the command silently, and without -Project: an empty
        /// project name is passed.
        /// </summary>
        private static void MoveProjectToDate(string serviceEndpointName, string[] args)
        {
            var endpointInformation = EndpointInformationService.GetWebServiceConfigurations().FirstOrDefault(si => si.ServiceIdentifier.Equals(serviceEndpointName, StringComparison.InvariantCultureIgnoreCase));
            if (endpointInformation == null)
            {
                return;
            }
            var project = string.Empty;

            var projectFromArgs = args.FirstOrDefault(arg => arg.StartsWith(PARAMETER_PROJECT, StringComparison.InvariantCultureIgnoreCase));
            if (!string.IsNullOrEmpty(projectFromArgs))
            {
                project = projectFromArgs.Substring(PARAMETER_PROJECT.Length).Trim('"');
            }

            // Without -Date: the target is tomorrow at midnight; run on the 9th, it is the 10th.
            var date = DateTime.Now.Date.AddDays(1);
            var dateFromArgs = args.FirstOrDefault(arg => arg.StartsWith(PARAMETER_DATE, StringComparison.InvariantCultureIgnoreCase));
            // TryParse uses the current culture, so whether a value like 01.02.2024 means January
            // or February depends on the machine's regional settings.
            if (!string.IsNullOrEmpty(dateFromArgs) && !DateTime.TryParse(dateFromArgs.Substring(PARAMETER_DATE.Length).Trim('"'), out date))
            {
                return;
            }

            try
            {
                AdministrationService.MoveProjectToDate(endpointInformation, project, date);
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message, ex);
                throw;
            }

            _logger.Info("Move project to date done...");
        }

        /// <summary>
        /// Asks an existing endpoint's administration service to create file previews. An unknown
        /// name returns silently, and a failure is logged and rethrown.
        /// </summary>
        private static void CreateFilePreviews(string serviceEndpointName, string[] args)
        {  
            var endpointInformation = EndpointInformationService.GetWebServiceConfigurations().FirstOrDefault(si => si.ServiceIdentifier.Equals(serviceEndpointName, StringComparison.InvariantCultureIgnoreCase));
            if (endpointInformation == null)
            {
                return;
            }
            
            try
            {
                AdministrationService.CreateFilePreviews(endpointInformation);
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message, ex);
                throw;
            }

            _logger.Info("Create file previews done...");
        }

        /// <summary>
        /// Stops the endpoint and removes its configuration, ignoring every error so it can also
        /// run for names that do not exist, as CreateEndpoint relies on.
        /// </summary>
        private static void DeleteEndpoint(string serviceEndpointName)
        {
            try
            {
                StopServiceEndpoint(serviceEndpointName);
            }
            catch (Exception)
            {
                // ignore
            }

            try
            {
                AdministrationService.DeleteWebServiceConfiguration(serviceEndpointName);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Lists local SQL Server instances from the 64-bit registry view and falls back to the
        /// 32-bit view only when the first yields none. Any registry error leaves whatever the last
        /// lookup produced.
        /// </summary>
        private static IEnumerable<string> FindLocalSqlServer()
        {
            var result = new List<string>();
            try
            {
                if(TryGetInstalledSqlServerInstancesByRegistry(RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64), out result))
                {
                    return result;
                }

                if (TryGetInstalledSqlServerInstancesByRegistry(RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32), out result))
                {
                    return result;
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// Returns true only when at least one instance name was found; the out list is always
        /// non-null.
        /// </summary>
        private static bool TryGetInstalledSqlServerInstancesByRegistry(RegistryKey localMachineRegistry, out List<string> installedInstances)
        {
            installedInstances = new List<string>();
            var microsoftSqlServerRegistry = localMachineRegistry.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server");
            if (microsoftSqlServerRegistry != null)
            {
                // InstalledInstances is a multi-string value; a missing value yields an empty
                // array instead of null.
                var instances = (string[])microsoftSqlServerRegistry.GetValue("InstalledInstances", new string[0]);
                foreach (var instance in instances)
                {
                    // The default instance MSSQLSERVER is addressed by machine name alone, and a
                    // named instance such as SQLEXPRESS as MACHINE\SQLEXPRESS. Duplicates are
                    // skipped.
                    var serverName = instance == "MSSQLSERVER" ? Environment.MachineName : $@"{Environment.MachineName}\{instance}";
                    if (!installedInstances.Contains(serverName))
                    {
                        installedInstances.Add(serverName);
                    }
                }
            }

            return installedInstances.Any();
        }

        /// <summary>
        /// Applies the four endpoint options in place, leaving each field unchanged when its option
        /// is absent. Boolean options change only on "true" or "false" in any casing, while address
        /// options are taken verbatim after quote trimming.
        /// </summary>
        private static void UpdateEndpointInformationFromArgs(EndpointInformation endpointInformation, string[] args)
        {
            var autostartFromArgs = args.FirstOrDefault(arg => arg.StartsWith(PARAMETER_AUTOSTART, StringComparison.InvariantCultureIgnoreCase));
            if (!string.IsNullOrEmpty(autostartFromArgs))
            {
                var argumentAsString = autostartFromArgs.Substring(PARAMETER_AUTOSTART.Length).Trim('"');
                if (bool.TryParse(argumentAsString, out var autostart))
                {
                    endpointInformation.AutoStart = autostart;
                }
            }

            var publishToLocalWebServiceFromArgs = args.FirstOrDefault(arg => arg.StartsWith(PARAMETER_PUBLISH_TO_LOCAL_WEB_SERVICE, StringComparison.InvariantCultureIgnoreCase));
            if (!string.IsNullOrEmpty(publishToLocalWebServiceFromArgs))
            {
                var argumentAsString = publishToLocalWebServiceFromArgs.Substring(PARAMETER_PUBLISH_TO_LOCAL_WEB_SERVICE.Length).Trim('"');
                if (bool.TryParse(argumentAsString, out var publishToLocalWebService))
                {
                    endpointInformation.PublishToWebService = publishToLocalWebService;
                }
            }

            var serviceAddressFromArgs = args.FirstOrDefault(arg => arg.StartsWith(PARAMETER_SERVICE_ADDRESS, StringComparison.InvariantCultureIgnoreCase));
            if (!string.IsNullOrEmpty(serviceAddressFromArgs))
            {
                var argumentAsString = serviceAddressFromArgs.Substring(PARAMETER_SERVICE_ADDRESS.Length).Trim('"');
                endpointInformation.BaseAddress = argumentAsString;
            }

            var webAddressFromArgs = args.FirstOrDefault(arg => arg.StartsWith(PARAMETER_WEB_ADDRESS, StringComparison.InvariantCultureIgnoreCase));
            if (!string.IsNullOrEmpty(webAddressFromArgs))
            {
                var argumentAsString = webAddressFromArgs.Substring(PARAMETER_WEB_ADDRESS.Length).Trim('"');
                endpointInformation.WebServiceUrl = argumentAsString;
            }

        }

        /// <summary>
        /// Reconfigures an endpoint either from a configuration file or from individual options.
        /// The file path renames the loaded configuration to the given endpoint name and saves it
        /// without stopping or restarting anything.
        /// </summary>
        private static void ReconfigureEndpoint(string serviceEndpointName, string[] args)
        {
            var configFileFromArgs = args.FirstOrDefault(arg => arg.StartsWith(PARAMETER_CONFIGFILE, StringComparison.InvariantCultureIgnoreCase));
            if (!string.IsNullOrEmpty(configFileFromArgs))
            {
                var endpointInformation = EndpointInformationService.GetWebServiceConfiguration(configFileFromArgs.Substring(PARAMETER_CONFIGFILE.Length).Trim('"'));
                endpointInformation.ServiceIdentifier = serviceEndpointName;
                AdministrationService.UpdateWindowsIdentificationWebServiceConfiguration(endpointInformation, AdministrationService.DbCreationMode.None, string.Empty);
                return;
            }

            var endpointInformationFromIdentfier = EndpointInformationService.GetWebServiceConfigurations().FirstOrDefault(si => si.ServiceIdentifier.Equals(serviceEndpointName, StringComparison.InvariantCultureIgnoreCase));
            if (endpointInformationFromIdentfier == null)
            {
                return;
            }

            // The running state is captured before stopping, since afterwards the endpoint is
            // always reported as not running.
            var isRunning = GetRunningWebServices().Any(s => s.Equals(serviceEndpointName, StringComparison.InvariantCultureIgnoreCase));
            StopServiceEndpoint(serviceEndpointName);
            UpdateEndpointInformationFromArgs(endpointInformationFromIdentfier, args);
            AdministrationService.UpdateWindowsIdentificationWebServiceConfiguration(endpointInformationFromIdentfier, AdministrationService.DbCreationMode.None, string.Empty);
            // Restarts when it was running before or when autostart is now on. An endpoint that
            // was stopped with autostart off stays stopped.
            if (isRunning || endpointInformationFromIdentfier.AutoStart)
            {
                StartServiceEndpoint(serviceEndpointName);
            }
        }

        /// <summary>
        /// Asks the starter service to start the endpoint. Failures are logged and a localized
        /// message is printed to the console instead of being thrown, so callers such as restart
        /// and create continue.
        /// </summary>
        internal static void StartServiceEndpoint(string identifier)
        {
            try
            {
                ServiceStarterServiceClient.StartService(identifier);
            }
            catch (Exception exception)
            {
                _logger.Error(exception.Message, exception);
                // The localized "failed to start" text is combined with details taken from the
                // exception.
                var errorMessageFromLocalizationManager = (string)LocalizationManager.Instance.Localize("SM_FailedToStartService", true, false, false);
                if (exception is FaultException<ExceptionDetail>)
                {
                    errorMessageFromLocalizationManager = ServiceManagerWindowStartServiceCommand.BuildExceptionMessage(errorMessageFromLocalizationManager, exception);
                }
                else
                {
                    errorMessageFromLocalizationManager = ServiceManagerWindowStartServiceCommand.BuildExceptionMessage(errorMessageFromLocalizationManager, exception);
                }

                Console.WriteLine(errorMessageFromLocalizationManager);
            }
        }

        /// <summary>
        /// Failures are logged and swallowed, which lets restart and reconfigure go on to start the
        /// endpoint regardless.
        /// </summary>
        internal static void StopServiceEndpoint(string identifier)
        {
            try
            {
                ServiceStarterServiceClient.StopService(identifier);
            }
            catch (Exception exception)
            {
                _logger.Error(exception.Message, exception);
            }
        }


        /// <summary>
        /// Names of endpoints currently running according to the starter service. Any failure
        /// yields an empty sequence, which ReconfigureEndpoint then treats as not running.
        /// </summary>
        internal static IEnumerable<string> GetRunningWebServices()
        {
            try
            {
                return ServiceStarterServiceClient.GetRunningWebServices();
            }
            catch (Exception exception)
            {
                _logger.Error(exception.Message, exception);
                return Enumerable.Empty<string>();
            }
        }

        #endregion
    }
}
