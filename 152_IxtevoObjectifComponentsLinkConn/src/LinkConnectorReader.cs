/*
 * Takes a link file path from the command line, works out which installed client version should
 * open it, and passes the link on. Init must run first: it configures logging and fills the static
 * product name, company and version fields that later registry lookups, exe paths and version
 * checks read. ReadLinkFileAndOpenClient then reads the link and asks the server for its version.
 * It then opens the link in a local desktop client, relaunches another installed connector through
 * an XML temp file, or offers a browser link. All state sits in static fields that later steps
 * read from earlier ones.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Windows;
using System.Xml.Linq;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnector.Dialogs;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnector.ViewModels;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorBase;
using log4net;
using log4net.Config;
using Microsoft.Win32;

namespace Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnector
{
    public static class LinkConnectorReader
    {
        private static string _productName;
        private static Version _currentProductVersion;
        private static Version _currentServerVersion;
        /// <summary>
        /// Connector list carried between connector processes. It is read from a .tmp file when
        /// another connector launched this process. Otherwise TryFindValidLinkConnector builds it
        /// lazily from the registry, and it is written to the temp file before a relaunch.
        /// </summary>
        private static LinkConnectorParams _linkConnectorParams;
        /// <summary>
        /// The link file being opened. After a .tmp argument is resolved it points at the link path
        /// stored inside the temp file, and that path is what a newly started client receives.
        /// </summary>
        private static FileInfo _fileInfo;
        /// <summary>
        /// Temp file that carries the connector list to the next connector process. It is the .tmp
        /// argument itself when one was given, otherwise a fresh empty file from
        /// Path.GetTempFileName.
        /// </summary>
        private static FileInfo _tmpFileInfo;
        private static string _companyName;
        private static readonly ILog _logger = LogManager.GetLogger(typeof(LinkConnectorReader));

        public static bool Init()
        {
            XmlConfigurator.Configure(); 
            _logger.Info("LinkConnector started");

            // ReadLinkFileAndOpenClient compares against _currentProductVersion and builds paths
            // from _productName and _companyName, so it depends on this call having filled them
            // first.
            return GetProductInfo(out _productName, out _companyName, out _currentProductVersion);
        }

        /// <summary>
        /// Builds the running product's version. Major and minor come from the product file
        /// version. The build part comes from the BuildVersion value in the product's Client key
        /// under HKLM, so file version 5.2 with BuildVersion "1234.5" gives 5.2.1234.5. Without
        /// that key, the file's own build and private parts are used instead.
        /// </summary>
        private static bool GetProductInfo(out string productName, out string companyName, out Version productVersion)
        {
            var fileVersionInfo = LinkFileInfo.GetProductFileVersionInfo();
            var majorVersion = fileVersionInfo.ProductMajorPart;
            var minorVersion = fileVersionInfo.ProductMinorPart;
            companyName = fileVersionInfo.CompanyName;
            productName = fileVersionInfo.ProductName;
            var registryPath = $@"Software\{companyName}\{productName}\{majorVersion}.{minorVersion}\Client";
            var registryPathWow6432Node = $@"Software\Wow6432Node\{companyName}\{productName}\{majorVersion}.{minorVersion}\Client";

            // Tries the native registry path first and falls back to the Wow6432Node path; the key
            // is null only when neither exists.
            var key = Registry.LocalMachine.OpenSubKey(registryPath) ?? Registry.LocalMachine.OpenSubKey(registryPathWow6432Node);
            if (key != null)
            {
                // BuildVersion is inserted as text, so it must form one or two more dot-separated
                // numbers. A missing or malformed value leaves a string such as "5.2." that makes
                // the Version constructor throw.
                productVersion = new Version($"{majorVersion}.{minorVersion}.{key.GetValue("BuildVersion")}");
            }
            else
            {
                productVersion = new Version($"{majorVersion}.{minorVersion}.{fileVersionInfo.ProductBuildPart}.{fileVersionInfo.ProductPrivatePart}");
            }

            if (productVersion != null)
            {
                _logger.InfoFormat("LinkConnector Version={0}", productVersion);
                return true;
            }

            productName = null;
            companyName = null;
            productVersion = null;
            _logger.WarnFormat("LinkConnector Version={0}", productVersion);

            return false;
        }

        /// <summary>
        /// Entry point for the link-file argument; each failure shows a localized error box and
        /// returns without opening anything. If the server's major.minor differs from this
        /// product's, the link is handed to a matching installed connector or falls back to the
        /// browser. If it matches, the link opens in a desktop client. Products other than the
        /// special-cased name additionally need the full four-part version to match.
        /// </summary>
        public static void ReadLinkFileAndOpenClient(string[] args)
        {
            // Short-circuit order matters: args[0] is read only when present, and Exists is read
            // only when the FileInfo could be constructed.
            if (args.Length == 0 || !TryGetFileInfo(args[0], out _fileInfo) || !_fileInfo.Exists)
            {
                _logger.WarnFormat("args.Length={0}, _fileInfo={1}", args.Length, _fileInfo);

                var message = LinkConnectorLocalizationService.Instance.GetLocalizedString("LinkConnector_Error_General_FileNotExistOrInvalid");
                var caption = LinkConnectorLocalizationService.Instance.GetLocalizedString("LinkConnector_Caption_LinkConnector");
                #pragma warning disable CA1416
                MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
                #pragma warning restore CA1416

                return;
            }

            // A .tmp argument means another connector process wrote its connector list here and
            // relaunched this one. The list and the real link path are read back from it.
            if (_fileInfo.Extension == ".tmp")
            {
                if (!TryGetLinkFileInfoFromTmpFile(_fileInfo, out _linkConnectorParams, out _fileInfo, out _tmpFileInfo) || !_fileInfo.Exists)
                {
                    _logger.WarnFormat("_fileInfo={0}, _tmpFileInfo={1}", _fileInfo, _tmpFileInfo);

                    var message = LinkConnectorLocalizationService.Instance.GetLocalizedString("LinkConnector_Error_ReadTempFileFailed");
                    var caption = LinkConnectorLocalizationService.Instance.GetLocalizedString("LinkConnector_Caption_LinkConnector");
                    #pragma warning disable CA1416
                    MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
                    #pragma warning restore CA1416

                    return;
                }
            }
            else
            {
                // Path.GetTempFileName creates the empty file on disk, and it stays empty unless a
                // hand-off writes the connector list into it. Its .tmp extension is what sends the
                // relaunched connector into the branch above.
                _tmpFileInfo = new FileInfo(Path.GetTempFileName());
            }

            // The extension comparison ignores case, and the link file must parse before the
            // server is contacted.
            if (_fileInfo.Extension.Equals(LinkFileInfo.GetFileExtension(), StringComparison.InvariantCultureIgnoreCase)
                && LinkFileReader.TryReadProductlineLinkFile(_fileInfo, out var productlineLink))
            {
                // The failure path does not read _currentServerVersion.
                if (!ServerMetaDataExchangeClient.TryGetServerVersion(productlineLink.ServiceEndpointAddress, out _currentServerVersion))
                {
                    _logger.Warn("TryGetServerVersion failed. Try to open Link with WindowsClient anyway.");
                    OpenProductlineLinkInWindowsClient(productlineLink);

                    return;
                }

                // Only major and minor decide whether a hand-off is needed. For example, server
                // 5.3.x against product 5.2.y always takes this branch, whatever the build parts
                // are.
                if (_currentServerVersion.Major != _currentProductVersion.Major
                    || _currentServerVersion.Minor != _currentProductVersion.Minor)
                {
                    _logger.InfoFormat("LinkConnector-Version is different. Server-Version={0}, CurrentLinkConnectorVersion={1}. Try to find compatible LinkConnector...", _currentServerVersion, _currentProductVersion);

                    // A hand-off target must match the server version exactly in all four parts,
                    // not just in major.minor.
                    if (TryFindValidLinkConnector(_fileInfo.FullName, _currentProductVersion, _currentServerVersion, out var validLinkConnectorParam))
                    {
                        // The connector list, now carrying its Blocked and Entered flags, is saved
                        // before launch. The next connector then reads it from the temp file
                        // instead of rebuilding it from the registry.
                        if (!TryCreateOrUpdateTmpFile(_tmpFileInfo, _linkConnectorParams))
                        {
                            _logger.WarnFormat("_tmpFileInfo={0}", _tmpFileInfo);

                            var message = LinkConnectorLocalizationService.Instance.GetLocalizedString("LinkConnector_Error_CreateTempFileFailed");
                            var caption = LinkConnectorLocalizationService.Instance.GetLocalizedString("LinkConnector_Caption_LinkConnector");
                            #pragma warning disable CA1416
                            MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
                            #pragma warning restore CA1416

                            return;
                        }

                        // InstallDir is joined directly to the exe name, so the registry value
                        // must end with a path separator. The temp file path is quoted so a path
                        // with spaces arrives as one argument.
                        Process.Start(new ProcessStartInfo($"{validLinkConnectorParam.InstallDir}LinkConnector.exe", $"\"{_tmpFileInfo.FullName}\""));
                    }
                    else
                    {
                        _logger.Info("No compatible LinkConnector found. Open Link in WebClient.");

                        OpenProductlineLinkInWebClient(productlineLink);
                    }
                }
                else
                {
                    // For this one product name a major.minor match is enough; for any other name
                    // the build and revision parts must match too.
                    if (_productName == "Productline")
                    {
                        OpenProductlineLinkInWindowsClient(productlineLink);
                    }
                    else
                    {
                        // Version.Equals compares all four parts, including undefined ones. So
                        // 5.2.1234 and 5.2.1234.5 differ, because the first has revision -1, and
                        // such a link goes to the browser prompt.
                        if (_currentServerVersion.Equals(_currentProductVersion))
                        {
                           OpenProductlineLinkInWindowsClient(productlineLink);
                        }
                        else
                        {
                           OpenProductlineLinkInWebClient(productlineLink);
                        }
                    }
                }
            }
            else
            {
                // Reached when the extension does not match or the link file could not be read;
                // the version fields are logged as they currently stand.
                _logger.WarnFormat("_fileInfo.Extension={0}, LinkFileInfo.GetFileExtension()={1}, _currentServerVersion={2}, _currentProductVersion={3}", _fileInfo.Extension, LinkFileInfo.GetFileExtension(), _currentServerVersion, _currentProductVersion);

                var message = LinkConnectorLocalizationService.Instance.GetLocalizedString("LinkConnector_Error_General_FileNotExistOrInvalid");
                var caption = LinkConnectorLocalizationService.Instance.GetLocalizedString("LinkConnector_Caption_LinkConnector");
                #pragma warning disable CA1416
                MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
                #pragma warning restore CA1416
            }
        }
        
        /// <summary>
        /// Fallback when no suitable desktop client opens the link. It builds a browser hyperlink
        /// from the link, asks the user, and on Yes starts a browser process with it. A failed
        /// hyperlink build shows the read-failure error instead of the question.
        /// </summary>
        private static void OpenProductlineLinkInWebClient(ProductlineLink productlineLink)
        {
            if(!HyperlinkCreator.TryCreateHyperlink(productlineLink, out var hyperlink))
            {
                _logger.WarnFormat("Could not open WebClient, hyperlink was not created");

                var message = LinkConnectorLocalizationService.Instance.GetLocalizedString("LinkConnector_Error_General_ReadFileFailed");
                var caption = LinkConnectorLocalizationService.Instance.GetLocalizedString("LinkConnector_Caption_LinkConnector");
                #pragma warning disable CA1416
                MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
                #pragma warning restore CA1416

                return;
            }

            var message2 = LinkConnectorLocalizationService.Instance.GetLocalizedString("LinkConnector_Question_OpenInWebClient");
            var caption2 = LinkConnectorLocalizationService.Instance.GetLocalizedString("LinkConnector_Caption_WindowsClientError");
            var result = MessageBox.Show(message2, caption2, MessageBoxButton.YesNo, MessageBoxImage.Information);

            if (result == MessageBoxResult.Yes)
            {
                #pragma warning disable CA1416
                // The hyperlink is passed as the command-line argument of the browser executable
                // named in the call.
                Process.Start("chrome", hyperlink);
                #pragma warning restore CA1416
            }
        }

        /// <summary>
        /// Opens the link in a desktop client of this product, first finding running clients by
        /// probing their local service pipes. With none running, a new client process is started on
        /// the link file. A single running client already bound to the link's endpoint is reused
        /// without asking. Otherwise the user chooses between the running clients and a new one in
        /// a dialog, and cancelling does nothing.
        /// </summary>
        private static void OpenProductlineLinkInWindowsClient(ProductlineLink productlineLink)
        {
            var linkConnectorServiceClient = new LinkConnectorServiceClient();

            // False here means the probing setup threw, not that no clients were found; an empty
            // list is the normal no-client case handled below.
            if (!linkConnectorServiceClient.TryConnectToAllReachableLinkConnectorServices(productlineLink.ServiceEndpointAddress, out var clientItemViewModels))
            {
                var message = LinkConnectorLocalizationService.Instance.GetLocalizedString("LinkConnector_Error_General_ServiceUnavailable");
                var caption = LinkConnectorLocalizationService.Instance.GetLocalizedString("LinkConnector_Caption_ServerError");
                #pragma warning disable CA1416
                MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
                #pragma warning restore CA1416

                return;
            }

            if (clientItemViewModels.Count == 0)
            {
                // The link file path is quoted so a path with spaces reaches the client as one
                // argument.
                Process.Start(GetClientExeFullPath(), "\"" + _fileInfo.FullName + "\"");
            }
            else
            {
                // Placeholder entry for starting a new client. It has no endpoint and no channel,
                // so the endpoint filter below never picks it. If it is chosen in the dialog, its
                // null channel leads to the new-process branch.
                clientItemViewModels.Insert(0, new ClientItemViewModel(null, LinkConnectorLocalizationService.Instance.GetLocalizedString("LinkConnector_NewEndpoint"), "", null));

                var message = LinkConnectorLocalizationService.Instance.GetLocalizedString("LinkConnector_Question_OpenInOneOpendClient");
                var caption = LinkConnectorLocalizationService.Instance.GetLocalizedString("LinkConnector_Caption_MultiWindowsClientsFound");

                // Matching ignores case and skips entries without an endpoint. Exactly one match
                // allows reuse without a dialog; zero or several matches go to the dialog.
                var clientItemViewModelsWhereEndpointAddressAreEqual = clientItemViewModels.Where(
                    item => !string.IsNullOrEmpty(item.EndpointBaseAdress) 
                            && item.EndpointBaseAdress.Equals(productlineLink.ServiceEndpointAddress, StringComparison.InvariantCultureIgnoreCase)).ToList();
                var openInOpendClient = false;
                ILinkConnectorService linkConnectorService = null;

                if (clientItemViewModelsWhereEndpointAddressAreEqual.Count == 1)
                {
                    openInOpendClient = true;
                    linkConnectorService = clientItemViewModelsWhereEndpointAddressAreEqual.First().LinkConnectorChannel;
                }
                else
                {
                    var model = new ClientSelectionDialogModel(caption, message, clientItemViewModels, _productName);

                    if (!ClientSelectionDialog.Show(model))
                    {
                        return;
                    }

                    openInOpendClient = model.OpenInOpendClient;
                    if (openInOpendClient)
                    {
                        linkConnectorService = model.SelectedClientItemViewModel.LinkConnectorChannel;
                    }
                }

                // Whenever no channel was chosen, control falls through to starting a new client
                // process on the link file.
                if (openInOpendClient && linkConnectorService != null)
                {
                    linkConnectorServiceClient.SetLinkConnectorChannel(linkConnectorService);
                    // The window is brought forward before the link is sent; if activation fails
                    // the link is not sent at all.
                    if (linkConnectorServiceClient.TryActivateClientWindow())
                    {
                        try
                        {
                            // Throws if the chosen client is not connected to the link's endpoint
                            // address or the pipe call fails; both cases show the same error.
                            linkConnectorServiceClient.OpenProductlineLink(productlineLink);
                        }
                        catch (Exception e)
                        {
                            _logger.Error(e.Message, e);

                            var message2 = LinkConnectorLocalizationService.Instance.GetLocalizedString("LinkConnector_Error_OpenInOpendClientFailed");
                            var caption2 = LinkConnectorLocalizationService.Instance.GetLocalizedString("LinkConnector_Caption_LinkConnector");
                            #pragma warning disable CA1416
                            MessageBox.Show(message2, caption2, MessageBoxButton.OK, MessageBoxImage.Error);
                            #pragma warning restore CA1416
                        }
                    }
                    else
                    {
                        var error = LinkConnectorLocalizationService.Instance.GetLocalizedString("LinkConnector_Error_FocusOpendClientFailed");
                        var caption2 = LinkConnectorLocalizationService.Instance.GetLocalizedString("LinkConnector_Caption_LinkConnector");
                        #pragma warning disable CA1416
                        MessageBox.Show(error, caption2, MessageBoxButton.OK, MessageBoxImage.Error);
                        #pragma warning restore CA1416
                    }
                }
                else
                {
                    Process.Start(GetClientExeFullPath(), "\"" + _fileInfo.FullName + "\"");
                }
            }
        }

        /// <summary>
        /// Wraps the FileInfo constructor, which throws on empty or malformed paths. On failure
        /// fileInfo is null, and the caller's short-circuit keeps it from reading Exists.
        /// </summary>
        private static bool TryGetFileInfo(string filePathAsString, out FileInfo fileInfo)
        {
            try
            {
                fileInfo = new FileInfo(filePathAsString);
                return true;
            }
            catch (Exception e)
            {
                fileInfo = null;
                _logger.Error(e.Message, e);

                return false;
            }
        }

        /// <summary>
        /// Reads the XML temp file that TryCreateOrUpdateTmpFile wrote in the previous connector
        /// process, decoding it as UTF-8. The stored FilePath becomes the link file to open. The
        /// same temp file is returned so it is rewritten if this process hands off again. Any read
        /// or parse exception yields false with all outputs null.
        /// </summary>
        private static bool TryGetLinkFileInfoFromTmpFile(FileInfo inputTmpFileInfo, out LinkConnectorParams linkConnectorParams, out FileInfo fileInfo, out FileInfo outputTmpFileInfo)
        {
            try
            {
                XElement document;
                using (var s = new StreamReader(inputTmpFileInfo.FullName, Encoding.UTF8))
                {
                    document = XElement.Load(s);
                }

                LinkConnectorParams.TryReadXmlDocument(document, out linkConnectorParams);

                fileInfo = new FileInfo(linkConnectorParams.FilePath);
                outputTmpFileInfo = inputTmpFileInfo;

                return true;
            }
            catch (Exception e)
            {
                fileInfo = null;
                outputTmpFileInfo = null;
                linkConnectorParams = null;
                _logger.Error(e.Message, e);

                return false;
            }
        }

        /// <summary>
        /// The client exe must sit in this application's base directory and be named after the
        /// product name with .exe appended.
        /// </summary>
        private static string GetClientExeFullPath()
        {
            return Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, $"{_productName}.exe");
        }

        private static void GetInstalledLinkConnectorInfos(out List<LinkConnectorParam> linkConnectorParamsList)
        {
            linkConnectorParamsList = new List<LinkConnectorParam>();

            if (_productName == "Productline")
            {
                return;
            }

            var registryPath = $@"Software\{_companyName}\{_productName}";
            var registryPathWow6432Node = $@"Software\Wow6432Node\{_companyName}\{_productName}";

            var key = Registry.LocalMachine.OpenSubKey(registryPath) ?? Registry.LocalMachine.OpenSubKey(registryPathWow6432Node);
            var subKeyNames = key?.GetSubKeyNames();
            if(subKeyNames != null)
                foreach (var subKey in subKeyNames)
                {
                    var registryPath2 = $@"Software\{_companyName}\{_productName}\{subKey}\Client";
                    var registryPathWow6432Node2 = $@"Software\Wow6432Node\{_companyName}\{_productName}\{subKey}\Client";

                    var key2 = Registry.LocalMachine.OpenSubKey(registryPath2) ?? Registry.LocalMachine.OpenSubKey(registryPathWow6432Node2);
                    if (key2 != null)
                    {
                        // A subkey name or BuildVersion that does not form a valid version throws
                        // here. That exception is not caught in this method and ends in
                        // TryFindValidLinkConnector's catch, which reports no match.
                        var linkConnectorParam = new LinkConnectorParam(
                            new Version($"{subKey}.{key2.GetValue("BuildVersion")}").ToString(),
                            key2.GetValue("InstallDir") as string,
                            false,
                            false);


                        linkConnectorParamsList.Add(linkConnectorParam);
                        _logger.InfoFormat("LinkConnector found: {0}; Version={1}", linkConnectorParam.InstallDir, linkConnectorParam.Version);
                    }
                }
        }

        /// <summary>
        /// Finds an installed connector whose full version equals the server version. The list
        /// comes from the temp file if one was read, otherwise from the registry, and it is kept in
        /// _linkConnectorParams for writing out later. It also marks the entry whose version equals
        /// the running product as Entered, so the list written later records it.
        /// </summary>
        private static bool TryFindValidLinkConnector(string filePath, Version currentProductVersion, Version currentServerVersion, out LinkConnectorParam validLinkConnectorParam)
        {
            try
            {
                // Non-null only when this process started with a .tmp file; the inherited list and
                // its flags are then kept and the registry is not read again.
                if (_linkConnectorParams == null)
                {
                    _linkConnectorParams = GetLinkConnectorParams(filePath, currentServerVersion);
                }

                _logger.InfoFormat("TryFindValidLinkConnector: _linkConnectorParams.FilePath: {0}", _linkConnectorParams.FilePath);
                foreach (var linkConnectorParam in _linkConnectorParams.LinkConnectorParamsList)
                {
                    _logger.InfoFormat("TryFindValidLinkConnector: _linkConnectorParams.LinkConnectorParamsList: InstallDir={0}, Version={1}, Blocked={2}, Entered={3}", linkConnectorParam.InstallDir, linkConnectorParam.Version, linkConnectorParam.Blocked, linkConnectorParam.Entered);
                }

                // Version's == compares values, so a version string parsed here matches the
                // product version when all four parts are equal.
                var enteredConnector = _linkConnectorParams.LinkConnectorParamsList.FirstOrDefault(connectorParam => new Version(connectorParam.Version) == currentProductVersion);
                if (enteredConnector != null)
                {
                    enteredConnector.Entered = true;
                }                

                validLinkConnectorParam = _linkConnectorParams.LinkConnectorParamsList
                    .FirstOrDefault(connectorParam => new Version(connectorParam.Version) == currentServerVersion);

                if (validLinkConnectorParam == null)
                {
                    _logger.Warn("TryFindValidLinkConnector: No compatible LinkConnector found");
                }
                else
                {
                    _logger.InfoFormat("TryFindValidLinkConnector: compatible LinkConnector found: InstallDir={0}, Version={1}, Blocked={2}, Entered={3}", validLinkConnectorParam.InstallDir, validLinkConnectorParam.Version, validLinkConnectorParam.Blocked, validLinkConnectorParam.Entered);
                }

                return validLinkConnectorParam != null;
            }
            catch (Exception e)
            {
                _logger.Error(e.Message, e);
                validLinkConnectorParam = null;
                return false;
            }
        }

        /// <summary>
        /// Builds the connector list from the registry and marks every entry older than the
        /// server's major.minor as Blocked. With server 5.2, entries 4.9 and 5.1 are blocked while
        /// 5.2 and 6.0 are not; build parts play no part here.
        /// </summary>
        private static LinkConnectorParams GetLinkConnectorParams(string filePath, Version currentServerVersion)
        {
            GetInstalledLinkConnectorInfos(out var linkConnectorParamsList);
            var linkConnectorParams = new LinkConnectorParams
            {
                LinkConnectorParamsList = linkConnectorParamsList,
                FilePath = filePath
            };


            // All is used only for its side effect. The assignment yields true, so All visits
            // every element and sets Blocked on each. The copied list holds references, so the
            // flags land on the entries in LinkConnectorParamsList.
            linkConnectorParams.LinkConnectorParamsList.FindAll(connector =>
                    new Version(connector.Version).Major < currentServerVersion.Major
                    || (new Version(connector.Version).Major == currentServerVersion.Major && new Version(connector.Version).Minor < currentServerVersion.Minor)).ToList()
                .All(connector => connector.Blocked = true);


            return linkConnectorParams;
        }

        /// <summary>
        /// Serializes the connector list and saves it over the temp file, replacing any earlier
        /// content. Returns false when serialization reports failure or writing throws.
        /// </summary>
        private static bool TryCreateOrUpdateTmpFile(FileInfo tmpFileInfo, LinkConnectorParams linkConnectorParams)
        {
            try
            {
                if (!linkConnectorParams.TryCreateXmlDocument(out var xElement))
                {
                    _logger.WarnFormat("xElement could not be created.");
                    return false;
                }

                xElement.Save(tmpFileInfo.FullName);

                return true;
            }
            catch (Exception e)
            {
                _logger.Error(e.Message, e);
                return false;
            }
        }
    }
}
