/*
 * Detects whether the machine's hardware identity changed by keeping the WMI product UUID in an
 * XML file under the machine-wide application data folder, together with the machine name, a web
 * service URL and an update flag. HasSystemChanged reads the file, compares the stored UUID with
 * the live one, and on a difference rewrites the file with the old entry moved to
 * PreviousComputerSystem. UpdateComputerSystemSettings reads the same file, changes the flag and
 * optionally the URL, and writes it back with the previous entry kept. Every save rebuilds the
 * whole file. Read, WMI and write failures are logged and swallowed, so an unreadable file behaves
 * like a missing one.
 */
using log4net;
using Microsoft.Win32;
using System;
using System.IO;
using System.Management;
using System.Xml;
using Ixtevo.Objectif.Components.UtilsComponent.Constants;
using MSBuild = Ixtevo.Objectif.Components.UtilsComponent.Constants.MSBuild;

namespace Ixtevo.Objectif.Components.ServiceComponent.SystemUtils
{
    /// <summary>
    /// Stateless apart from the logger; all persistent state is the XML file.
    /// </summary>
    public static class SystemInitializingService
    {
        private readonly static ILog _logger =
            LogManager.GetLogger(typeof(SystemInitializingService));

        #region Konstanten

        private const string SYSTEM_INFO_FOLDER_NAME =
            "Common";

        private const string SYSTEM_INFO_FILE_NAME =
            "SystemInfo.xml";

        #endregion

        #region private Eigenschaften

        /// <summary>
        /// Ermittelt den Pfad des CommonApplicationData-Ordners.
        /// </summary>
        private static string CommonApplicationDataPath
        {
            // CommonApplicationData is shared by all users of the machine, so every account reads
            // and writes the same file.
            get
            {
                return Environment.GetFolderPath(
                    Environment.SpecialFolder.CommonApplicationData);
            }
        }

        /// <summary>
        /// Ermittelt den Pfad des Ordners des SystemInfos.
        /// </summary>
        private static string SystemInfoDocumentDirectoryPath
        {
            get
            {
                // Path.Combine builds <common data>\<company name>\Common.
                return Path.Combine(
                    CommonApplicationDataPath,
                    MSBuild.SETTINGS.COMPANY_NAME,
                    SYSTEM_INFO_FOLDER_NAME);
            }
        }

        /// <summary>
        /// Ermittelt den Pfad der SystemInfos.
        /// </summary>
        private static string SystemInfoDocumentFilePath
        {
            get
            {
                return Path.Combine(
                    SystemInfoDocumentDirectoryPath,
                    SYSTEM_INFO_FILE_NAME);
            }
        }

        #endregion

        #region public Methoden

        /// <summary>
        /// Overload that discards both settings; the file is still written on a first run or a UUID
        /// change.
        /// </summary>
        public static bool HasSystemChanged()
        {
            ComputerSystemSetting currentComputerSystemSetting;
            ComputerSystemSetting previousComputerSystemSetting;
            return HasSystemChanged(
                out currentComputerSystemSetting,
                out previousComputerSystemSetting);
        }

        /// <summary>
        /// Prüft, ob sich die UUID des Computers geändert hat.
        /// </summary>
        public static bool HasSystemChanged(
            out ComputerSystemSetting currentSetting,
            out ComputerSystemSetting previousSetting)
        {
            // Empty when the WMI query fails or returns nothing.
            string systemUuid = GetCurrentComputerSystemUuid();

            GetComputerSystemSettings(
                out currentSetting,
                out previousSetting);

            // No stored current entry means a first run or an unreadable file. A first run is
            // never reported as a change. The file is saved only when the UUID is known, so with
            // an empty UUID the next call again finds nothing stored.
            if (currentSetting == null)
            {
                _logger.Info("CurrentComputerSystemSetting is null.");
                currentSetting = new ComputerSystemSetting();
                currentSetting.SystemUuid = systemUuid;
                currentSetting.MachineName = Environment.MachineName;
                currentSetting.TimeStamp = DateTime.Now;
                if (!string.IsNullOrEmpty(systemUuid))
                {
                    SaveCurrentComputerSystemSettings(
                        currentSetting,
                        null);
                }
                return false;
            }
            else if (!string.IsNullOrEmpty(systemUuid) &&
                (systemUuid != currentSetting.SystemUuid))
            {
                // An empty live UUID never counts as a change, so a failed query does not
                // overwrite the stored identity. On a real difference, e.g. stored A and live B,
                // previous becomes A and current becomes B, and the method returns true; the next
                // call sees B against B and returns false. Any earlier previous entry is replaced,
                // and the new previous object does not copy WebServiceUrl.
                previousSetting = new ComputerSystemSetting
                {
                    MachineName =
                        currentSetting.MachineName,
                    SystemUuid =
                        currentSetting.SystemUuid,
                    TimeStamp =
                        currentSetting.TimeStamp
                };
                // The loaded object is reused, so its WebServiceUrl and ServiceConfigUpdatesNeeded
                // carry over into the saved file.
                currentSetting.MachineName = Environment.MachineName;
                currentSetting.SystemUuid = systemUuid;
                currentSetting.TimeStamp = DateTime.Now;
                SaveCurrentComputerSystemSettings(
                    currentSetting,
                    previousSetting);
                _logger.Info("ComputerSystemUuid has changed");
                return true;
            }

            // A matching UUID leaves the file untouched; a changed machine name alone is not
            // detected.
            return false;
        }

        private static void GetComputerSystemSettings(
            out ComputerSystemSetting currentSetting,
            out ComputerSystemSetting previousSetting)
        {
            // Both outputs start as null so that any early return or exception leaves a defined
            // result.
            currentSetting = null;
            previousSetting = null;
            try
            {
                if (!File.Exists(SystemInfoDocumentFilePath))
                {
                    return;
                }

                XmlDocument xmlDocument = new XmlDocument();
                // FileShare.Read lets other readers open the file at the same time.
                using (var fileStream = new FileStream(
                    SystemInfoDocumentFilePath,
                    FileMode.Open,
                    FileAccess.Read,
                    FileShare.Read))
                {
                    xmlDocument.Load(fileStream);
                    fileStream.Close();
                }

                // The path is relative to the document, so it matches only a root element of that
                // name; any other root yields null for both outputs.
                XmlElement systemInfoElement =
                    xmlDocument.SelectSingleNode("SystemInfoElement")
                    as XmlElement;
                if (systemInfoElement == null)
                {
                    return;
                }

                XmlElement currentComputerSystemElement =
                    systemInfoElement.SelectSingleNode("CurrentComputerSystem")
                    as XmlElement;
                if (currentComputerSystemElement != null)
                {
                    currentSetting = new ComputerSystemSetting();
                    // GetAttribute returns an empty string for a missing attribute, so an absent
                    // UUID reads as "".
                    currentSetting.SystemUuid =
                        currentComputerSystemElement.GetAttribute("UUID");
                    currentSetting.MachineName =
                        currentComputerSystemElement.GetAttribute("MachineName");
                    currentSetting.WebServiceUrl =
                        currentComputerSystemElement.GetAttribute("WebServiceUrl");
                    // The exact text "True" matches bool.ToString() as written on save; a missing
                    // or different value reads as false.
                    currentSetting.ServiceConfigUpdatesNeeded =
                        currentComputerSystemElement.GetAttribute("ServiceConfigUpdatesNeeded") == "True";

                    DateTime timeStamp;
                    // Parsing uses the current culture, as ToString() did on write. If parsing
                    // fails, TimeStamp keeps whatever a new ComputerSystemSetting holds.
                    if (DateTime.TryParse(
                        currentComputerSystemElement.GetAttribute("TimeStamp"),
                        out timeStamp))
                    {
                        currentSetting.TimeStamp = timeStamp;
                    }
                }

                XmlElement previousComputerSystemElement =
                    systemInfoElement.SelectSingleNode("PreviousComputerSystem")
                    as XmlElement;
                if (previousComputerSystemElement != null)
                {
                    // The previous entry does not read ServiceConfigUpdatesNeeded.
                    previousSetting = new ComputerSystemSetting();
                    previousSetting.SystemUuid =
                        previousComputerSystemElement.GetAttribute("UUID");
                    previousSetting.MachineName =
                        previousComputerSystemElement.GetAttribute("MachineName");
                    previousSetting.WebServiceUrl =
                        previousComputerSystemElement.GetAttribute("WebServiceUrl");

                    DateTime timeStamp;
                    if (DateTime.TryParse(
                        previousComputerSystemElement.GetAttribute("TimeStamp"),
                        out timeStamp))
                    {
                        previousSetting.TimeStamp = timeStamp;
                    }
                }
            }
            catch (Exception ex)
            {
                // If the failure happens after the current entry is parsed, current is returned
                // filled while previous stays null.
                _logger.Error(ex.Message, ex);
            }
        }

        private static string GetCurrentComputerSystemUuid()
        {
            try
            {
                // Local WMI namespace root\CIMV2 with default credentials.
                string scopePath = string.Format(
                    @"\\{0}\root\CIMV2",
                    "localhost");

                ManagementScope managementScope = new ManagementScope(
                    scopePath,
                    null);

                // A connection failure throws and is caught below, which gives an empty result.
                managementScope.Connect();

                ObjectQuery oQuery = new ObjectQuery(
                    "SELECT UUID FROM Win32_ComputerSystemProduct");

                ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher(
                    managementScope,
                    oQuery);

                // Returns the UUID of the first instance only. If there is no instance the result
                // is empty, and a null UUID makes ToString throw, which the catch also turns into
                // an empty string.
                foreach (ManagementObject mo in managementObjectSearcher.Get())
                {
                    _logger.InfoFormat(
                        "Current Uuid : {0}",
                        mo["UUID"]);
                    return mo["UUID"].ToString();
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message, ex);
            }
            return string.Empty;
        }

        #endregion

        #region private Methoden

        /// <summary>
        /// Speichert die Computer Informationen in einer XML Datei.
        /// </summary>
        /// <param name="currentSetting">Die aktuellen System Informationen, die gespeichert werden sollen.</param>
        /// <param name="previousSetting">Die vorherigen System Informationen.</param>
        private static void SaveCurrentComputerSystemSettings(
            ComputerSystemSetting currentSetting,
            ComputerSystemSetting previousSetting)
        {
            // The document is built fresh, so anything in the old file that is not written here is
            // dropped; the previous element is written only when a previous setting is passed.
            try
            {
                XmlDocument xmlDocument = new XmlDocument();
                XmlDeclaration xmlDeclaration = xmlDocument.CreateXmlDeclaration(
                    "1.0",
                    "utf-8",
                    null);
                xmlDocument.AppendChild(xmlDeclaration);

                XmlElement systemInfoElement = (XmlElement)
                    xmlDocument.AppendChild(
                        xmlDocument.CreateElement("SystemInfoElement"));

                XmlElement currentComputerSystemElement = (XmlElement)
                    systemInfoElement.AppendChild(
                        xmlDocument.CreateElement("CurrentComputerSystem"));
                currentComputerSystemElement.SetAttribute(
                    "UUID",
                    currentSetting.SystemUuid);
                currentComputerSystemElement.SetAttribute(
                    "MachineName",
                    currentSetting.MachineName);
                currentComputerSystemElement.SetAttribute(
                    "WebServiceUrl",
                    currentSetting.WebServiceUrl ?? string.Empty);
                // The stored time is the time of saving, not currentSetting.TimeStamp.
                currentComputerSystemElement.SetAttribute(
                    "TimeStamp",
                    DateTime.Now.ToString());
                currentComputerSystemElement.SetAttribute(
                    "ServiceConfigUpdatesNeeded",
                    currentSetting.ServiceConfigUpdatesNeeded.ToString());

                if (previousSetting != null)
                {
                    XmlElement previousComputerSystemElement = (XmlElement)
                        systemInfoElement.AppendChild(
                            xmlDocument.CreateElement("PreviousComputerSystem"));
                    previousComputerSystemElement.SetAttribute(
                        "UUID",
                        previousSetting.SystemUuid);
                    previousComputerSystemElement.SetAttribute(
                        "MachineName",
                        previousSetting.MachineName);
                    previousComputerSystemElement.SetAttribute(
                        "WebServiceUrl",
                        currentSetting.WebServiceUrl ?? string.Empty);
                    previousComputerSystemElement.SetAttribute(
                        "TimeStamp",
                        previousSetting.TimeStamp.ToString());
                }

                // FileStream does not create missing folders; CreateDirectory creates the whole
                // chain.
                if (!Directory.Exists(SystemInfoDocumentDirectoryPath))
                {
                    Directory.CreateDirectory(SystemInfoDocumentDirectoryPath);
                }

                // FileMode.Create truncates an existing file, replacing its whole contents.
                using (var fileStream = new FileStream(
                    SystemInfoDocumentFilePath,
                    FileMode.Create))
                {
                    xmlDocument.Save(fileStream);
                    fileStream.Close();
                }
            }
            catch (Exception ex)
            {
                // A failed save is only logged, so HasSystemChanged can still return true with
                // nothing persisted.
                _logger.Error(ex.Message, ex);
            }
        }

        #endregion

        /// <summary>
        /// Leaves the stored web service URL as it is.
        /// </summary>
        public static void UpdateComputerSystemSettings(
            bool serviceConfigUpdatesNeeded)
        {
            UpdateComputerSystemSettings(serviceConfigUpdatesNeeded, null);
        }

        /// <summary>
        /// Read-modify-write of the file. A null URL keeps the stored one, while an empty string
        /// clears it because only null is skipped.
        /// </summary>
        public static void UpdateComputerSystemSettings(
            bool serviceConfigUpdatesNeeded,
            string newWebServiceUrl)
        {
            try
            {
                ComputerSystemSetting currentSetting;
                ComputerSystemSetting previousSetting;
                GetComputerSystemSettings(
                    out currentSetting,
                    out previousSetting);

                if (currentSetting == null)
                {
                    // Unlike HasSystemChanged, this path writes the entry even when the WMI UUID
                    // is empty.
                    currentSetting = new ComputerSystemSetting();
                    currentSetting.SystemUuid = GetCurrentComputerSystemUuid();
                    currentSetting.MachineName = Environment.MachineName;
                    currentSetting.TimeStamp = DateTime.Now;
                }

                if (newWebServiceUrl != null)
                {
                    currentSetting.WebServiceUrl = newWebServiceUrl;
                }

                // The flag is always overwritten with the argument.
                currentSetting.ServiceConfigUpdatesNeeded =
                    serviceConfigUpdatesNeeded;

                // The layout here must stay identical to SaveCurrentComputerSystemSettings,
                // because GetComputerSystemSettings reads files written by both.
                XmlDocument xmlDocument = new XmlDocument();

                XmlDeclaration xmlDeclaration = xmlDocument.CreateXmlDeclaration(
                    "1.0",
                    "utf-8",
                    null);
                xmlDocument.AppendChild(xmlDeclaration);

                XmlElement systemInfoElement = (XmlElement)
                    xmlDocument.AppendChild(
                        xmlDocument.CreateElement("SystemInfoElement"));

                XmlElement currentComputerSystemElement = (XmlElement)
                    systemInfoElement.AppendChild(
                        xmlDocument.CreateElement("CurrentComputerSystem"));

                currentComputerSystemElement.SetAttribute(
                    "UUID",
                    currentSetting.SystemUuid);
                currentComputerSystemElement.SetAttribute(
                    "MachineName",
                    currentSetting.MachineName);
                currentComputerSystemElement.SetAttribute(
                    "WebServiceUrl",
                    currentSetting.WebServiceUrl ?? string.Empty);
                currentComputerSystemElement.SetAttribute(
                    "TimeStamp",
                    DateTime.Now.ToString());
                currentComputerSystemElement.SetAttribute(
                    "ServiceConfigUpdatesNeeded",
                    currentSetting.ServiceConfigUpdatesNeeded.ToString());

                // The previous entry is copied from the file so that an update does not erase the
                // recorded identity change.
                if (previousSetting != null)
                {
                    XmlElement previousComputerSystemElement = (XmlElement)
                        systemInfoElement.AppendChild(
                            xmlDocument.CreateElement("PreviousComputerSystem"));
                    previousComputerSystemElement.SetAttribute(
                        "UUID",
                        previousSetting.SystemUuid);
                    previousComputerSystemElement.SetAttribute(
                        "MachineName",
                        previousSetting.MachineName);
                    previousComputerSystemElement.SetAttribute(
                        "WebServiceUrl",
                        currentSetting.WebServiceUrl ?? string.Empty);
                    previousComputerSystemElement.SetAttribute(
                        "TimeStamp",
                        previousSetting.TimeStamp.ToString());
                }

                if (!Directory.Exists(SystemInfoDocumentDirectoryPath))
                {
                    Directory.CreateDirectory(SystemInfoDocumentDirectoryPath);
                }

                using (var fileStream = new FileStream(
                    SystemInfoDocumentFilePath,
                    FileMode.Create))
                {
                    xmlDocument.Save(fileStream);
                    fileStream.Flush();
                    fileStream.Close();
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one in reading, leaves the file as it was or partly
                // written and is only logged.
                _logger.Error(ex.Message, ex);
            }
        }
    }
}
