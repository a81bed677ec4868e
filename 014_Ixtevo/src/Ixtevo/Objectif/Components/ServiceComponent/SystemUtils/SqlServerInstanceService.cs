/*
 * Turns on FILESTREAM access for a SQL Server instance and restarts that instance's Windows
 * service. ActivateFileStream connects to master, reads the current effective level, runs
 * sp_configure and RECONFIGURE, and asks the server for its service name. It then stops and starts
 * the matching service on the local machine. Progress goes to the console and the log4net logger,
 * and any exception is caught at the end and logged, so callers never see a failure.
 */
using System;
using System.Data;
using System.ServiceProcess;
using Microsoft.Win32.SafeHandles;
using System.Data.SqlClient;
using log4net;

namespace Ixtevo.Objectif.Components.ServiceComponent.SystemUtils
{
    public static class SqlServerInstanceService
    {
        public static void ActivateFileStream(string datasource)
        {
            try
            {
                // Integrated security connects as the account the process runs under.
                SqlConnectionStringBuilder sqlConnectionStringBuilder = new SqlConnectionStringBuilder
                {
                    DataSource = datasource,
                    InitialCatalog = "master",
                    IntegratedSecurity = true
                };
                string text = string.Empty;
                InfoFormat("Connect to master db: {0}.", new object[]
                {
                    sqlConnectionStringBuilder,
                });
                using (SqlConnection sqlConnection2 = new SqlConnection(sqlConnectionStringBuilder.ToString()))
                {
                    bool flag3 = sqlConnection2.State != ConnectionState.Open;
                    if (flag3)
                    {
                        sqlConnection2.Open();
                    }
                    InfoFormat("Query FilestreamEffectiveLevel.", new object[0]);
                    // A NULL result from SERVERPROPERTY arrives as DBNull, whose ToString gives an
                    // empty string, and the check below turns that into an exception.
                    string text3 = new SqlCommand("SELECT  SERVERPROPERTY ('FilestreamEffectiveLevel')", sqlConnection2).ExecuteScalar().ToString();
                    short num;
                    if (string.IsNullOrEmpty(text3) || !short.TryParse(text3, out num))
                    {
                        throw new Exception("Can't determine FileStreamEffectiveLevel of the sql-server instance.");
                    }
                    InfoFormat("Current FilestreamEffectiveLevel is {0}.", new object[]
                    {
                        num,
                    });
                    // Sets the access level to 2, and RECONFIGURE WITH OVERRIDE then applies the
                    // new sp_configure value.
                    InfoFormat("EXEC sp_configure filestream_access_level, 2", new object[0]);
                    using (SqlCommand sqlCommand3 = new SqlCommand("EXEC sp_configure filestream_access_level, 2", sqlConnection2))
                    {
                        sqlCommand3.ExecuteNonQuery();
                    }
                    InfoFormat("RECONFIGURE WITH OVERRIDE", new object[0]);
                    using (SqlCommand sqlCommand4 = new SqlCommand("RECONFIGURE WITH OVERRIDE", sqlConnection2))
                    {
                        sqlCommand4.ExecuteNonQuery();
                    }
                    // The service name is read before the connection closes and is used to locate
                    // the Windows service.
                    text = new SqlCommand("SELECT @@SERVICENAME AS 'SERVICENAME';", sqlConnection2).ExecuteScalar().ToString();
                    InfoFormat("SERVICENAME = {0}.", new object[]
                    {
                        text,
                    });
                }
                // An empty service name skips the restart altogether.
                bool flag5 = !string.IsNullOrEmpty(text);
                if (flag5)
                {
                    using (ServiceController serviceController = new ServiceController())
                    {
                        // "." targets the local machine, so the restart acts on the local service
                        // even when datasource names another server.
                        serviceController.MachineName = ".";
                        // The default instance maps to service MSSQLSERVER and a named instance to
                        // MSSQL$name. For example, instance "INST1" becomes "MSSQL$INST1".
                        serviceController.ServiceName = (text.Equals("MSSQLSERVER", StringComparison.InvariantCultureIgnoreCase) ? text : string.Format("MSSQL${0}", text));
                        ServiceControllerStatus? serviceControllerStatus = null;
                        // Reading Status throws when the service is absent or cannot be queried.
                        // The status then stays null, and GetValueOrDefault yields 0, which is not
                        // Running, so no stop is attempted.
                        try
                        {
                            serviceControllerStatus = new ServiceControllerStatus?(serviceController.Status);
                        }
                        catch
                        {
                        }
                        bool flag6 = serviceControllerStatus.GetValueOrDefault() == ServiceControllerStatus.Running;
                        if (flag6)
                        {
                            InfoFormat("Stopping service '{0}'.", new object[]
                            {
                                serviceController.ServiceName,
                            });
                            serviceController.Stop();
                            serviceController.Refresh();
                            // Errors while waiting are ignored, and the refresh after this block
                            // decides whether a start follows.
                            try
                            {
                                serviceController.WaitForStatus(ServiceControllerStatus.Stopped);
                            }
                            catch
                            {
                            }
                        }
                        // A service that was already Stopped before this method ran is started as
                        // well. If Status throws here, the outer catch logs it.
                        serviceController.Refresh();
                        bool flag7 = serviceController.Status == ServiceControllerStatus.Stopped;
                        if (flag7)
                        {
                            InfoFormat("Starting service {0}.", new object[]
                            {
                                serviceController.ServiceName,
                            });
                            serviceController.Start();
                            try
                            {
                                serviceController.Refresh();
                                // Polls every 250 ms with no time limit until the service reaches
                                // Running or Stopped. A service that fails during startup ends the
                                // loop at Stopped.
                                while (serviceController.Status != ServiceControllerStatus.Running && serviceController.Status != ServiceControllerStatus.Stopped)
                                {
                                    System.Threading.Thread.Sleep(250);
                                    serviceController.Refresh();
                                }
                            }
                            catch
                            {
                            }
                            InfoFormat("Activating filestream done.", new object[0]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, and the exception message is passed as the
                // format text.
                ErrorFormat(ex.Message, ex, new object[0]);
            }
        }

        /// <summary>
        /// The format text goes through both Console.WriteLine and string.Format with args, so any
        /// literal braces in it must be escaped.
        /// </summary>
        private static void ErrorFormat(string format, Exception exception, params object[] args)
        {
            Console.WriteLine(format, args);
            Console.WriteLine(exception.Message);
            SqlServerInstanceService._logger.Error(string.Format(format, args), exception);
        }

        private static void InfoFormat(string format, params object[] args)
        {
            Console.WriteLine(format, args);
            SqlServerInstanceService._logger.InfoFormat(format, args);
        }

        /// <summary>
        /// One logger, named after this type, is shared by every call.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(SqlServerInstanceService));
    }
}
