/*
 * Validates an endpoint entry and connects the client to the service at its address, using either
 * custom credentials or windows credentials. Execute runs the checks first. It refuses while a
 * different entry of the parent selection is still connecting, selects this entry, rejects custom
 * credentials with an empty password, and trims and rejects an empty address; each refusal sets
 * the generic logon message and disconnects. InternalExecute then connects, runs the logon actions
 * and saves the endpoint entries, turning each failure into a message that also reports license
 * problems found in the exception or its inner chain. The IsConnecting flag is set during an
 * attempt, cleared in finally, and read by other entries to block a parallel attempt.
 */
using System;
using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Configuration.ServiceConfigurationManager;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    /// <summary>
    /// Command that connects the client with an endpoint.
    /// </summary>
    [CommandPosition(600)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class EndpointEntryViewConnectCommand : ViewModelCommand<EndpointEntryViewModel>
    {
        /// <summary>
        /// One static logger for all instances; each refusal and connection failure below is logged
        /// through it before the message shown to the user is set.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(EndpointEntryViewConnectCommand));

        /// <summary>
        /// Is called when the command is executed e.g. the button with the command has been pressed. 
        /// </summary>
        public override void Execute(EndpointEntryViewModel contextViewModel, object contextView)
        {
            // select entry when it is the first connected selected (f.e. double clicking on an entry)
            EndpointSelectionViewModel model = contextViewModel.ParentViewModel as EndpointSelectionViewModel;
            // When the parent is not an EndpointSelectionViewModel, the selection, concurrency and
            // password checks are skipped and only the address check below applies.
            if (model != null)
            {
                if (model.SelectedEndpoint != contextViewModel)
                {
                    // Refuses only when a different entry is selected and still has IsConnecting
                    // set by its own InternalExecute; this entry then gets the generic logon
                    // message and any open connection is dropped.
                    if (model.SelectedEndpoint != null && model.SelectedEndpoint.IsConnecting)
                    {
                        _logger.Warn("Client is already connecting to another endpoint.");
                        // avoid to authenticate and to start connecting to another database 
                        contextViewModel.ErrorMessage = LocalizationService.Localize("Server_Exceptions_CommonLogon");
                        CancelConnection();
                        return;
                    }
                }
                // The selection moves to this entry before the password check, so an entry
                // rejected for an empty password still stays selected.
                model.SelectedEndpoint = contextViewModel;

                // don't allow connection with empty password if custom credentials are used 
                if (contextViewModel.UseCustomCredentials)
                {
                    // With custom credentials, a null or zero-length SecurePassword is rejected
                    // before any server call; windows credentials skip this check.
                    if (contextViewModel.SecurePassword == null || contextViewModel.SecurePassword.Length == 0)
                    {
                        _logger.Warn("Connection failed. Password must not be empty if user login is used.");
                        // avoid to authenticate and to start connecting to another database 
                        contextViewModel.ErrorMessage = LocalizationService.Localize("Server_Exceptions_CommonLogon");
                        CancelConnection();
                        return;
                    }
                }
            }

            // Clears any earlier error; the version-conflict handlers below append to
            // ErrorMessage, so they start from this cleared value.
            contextViewModel.ErrorMessage = null;
            // The trimmed address is written back into the view model, so it is what gets
            // connected to and saved; an address made only of spaces becomes empty and is rejected
            // below.
            contextViewModel.Address = contextViewModel.Address?.Trim();
            if (string.IsNullOrEmpty(contextViewModel.Address))
            {
                _logger.Warn("Connection failed. service address must not be empty.");
                // avoid to authenticate and to start connecting to another database 
                contextViewModel.ErrorMessage = LocalizationService.Localize("Server_Exceptions_CommonLogon");
                CancelConnection();
                return;
            }

            InternalExecute(contextViewModel);
        }

        /// <summary>
        /// Every exit from the connection attempt, including the early returns, passes through the
        /// finally block that clears IsConnecting.
        /// </summary>
        private void InternalExecute(EndpointEntryViewModel contextViewModel)
        {
            // Marks the attempt as running; another entry's Execute checks this flag and refuses
            // to start a second connection meanwhile.
            contextViewModel.IsConnecting = true;
            try
            {
                string errorMessage;

                try
                {
                    // Custom credentials send the address, user name and secure password, and
                    // otherwise only the address is sent. On a false result the service's own
                    // error text is shown, and neither logon nor the configuration write happens.
                    if (contextViewModel.UseCustomCredentials)
                    {
                        if (!RiaServiceConnection.Instance.TryConnectWithCustomCredentials(contextViewModel.Address, contextViewModel.UserName, contextViewModel.SecurePassword, out errorMessage))
                        {
                            _logger.Error("Failed to connect with custom credentials. " + errorMessage);

                            contextViewModel.ErrorMessage = errorMessage;
                            contextViewModel.IsConnecting = false;
                            return;
                        }
                    }
                    else
                    {
                        if (!RiaServiceConnection.Instance.TryConnect(contextViewModel.Address, out errorMessage))
                        {
                            _logger.Error("Failed to connect with windows credentials. " + errorMessage);
                            contextViewModel.ErrorMessage = errorMessage;
                            contextViewModel.IsConnecting = false;
                            return;
                        }
                    }

                    // performs some logon actions on after the connection is established   
                    ApplicationService.ExecuteLogon();

                    // successfully connected – write endpoint entries and backstage settings 
                    try
                    {
                        // Saves all endpoint entries of the parent together with the entry just
                        // connected; any exception while writing is swallowed, so a failed write
                        // does not turn a successful connection into a failure.
                        EndpointSelectionViewModel endpointSelectionViewModel = contextViewModel.ParentViewModel as EndpointSelectionViewModel;
                        if (endpointSelectionViewModel != null)
                        {
                            // save current entry first
                            ServiceConfigurationWriter.WriteConfigOutOfEndpointEntryViewModels(endpointSelectionViewModel.EndpointEntries, contextViewModel);
                        }
                    }
                    catch (Exception) { }
                }
                catch (ClientVersionConflictException ex)
                {
                    // Disconnects first, then appends the localized conflict text, with the
                    // server's product version filled in, to the current error message after a
                    // line break.
                    CancelConnection();
                    string errorMsg = string.Format(LocalizationService.Localize("Server_Exceptions_ClientVersionConflict"), ex.ServerProductVersion);
                    _logger.Error($"{errorMsg} {ex.Message}", ex); 
                    contextViewModel.ErrorMessage = contextViewModel.ErrorMessage + Environment.NewLine + errorMsg;
                }
                catch (DatabaseVersionConflictException ex)
                {
                    // Handled like the client conflict, except that the localized text takes no
                    // server version.
                    CancelConnection();
                    string errorMsg = string.Format(LocalizationService.Localize("Server_Exceptions_DatabaseVersionConflict"));
                    _logger.Error($"{errorMsg} {ex.Message}", ex); 
                    contextViewModel.ErrorMessage = contextViewModel.ErrorMessage + Environment.NewLine + errorMsg;
                }
                catch (LicenseException ex)
                {
                    // A license failure gets a fixed two-line message, and a third line is added
                    // when the exception message contains UsagePeriodOverrun in any letter case.
                    errorMessage = string.Format(LocalizationService.Localize("Server_Exceptions_SecurityNegotiation"));
                    errorMessage = errorMessage + Environment.NewLine + string.Format(LocalizationService.Localize("Server_Exceptions_FailedToAllocateLicense"));
                    if (ex.Message.IndexOf("UsagePeriodOverrun", StringComparison.InvariantCultureIgnoreCase) >= 0)
                    {
                        errorMessage = errorMessage + Environment.NewLine + string.Format(LocalizationService.Localize("Server_Exceptions_UsagePeriodOverrun"));
                    }
                    _logger.Error(errorMessage, ex); 
                    contextViewModel.ErrorMessage = errorMessage;
                    CancelConnection();
                }
                catch (Exception ex)
                {
                    // Any other exception shows the security negotiation intro, while the
                    // localized text from ExceptionToMessage goes only into the log.
                    string errorIntro = string.Format(LocalizationService.Localize("Server_Exceptions_SecurityNegotiation"));
                    errorMessage = errorIntro;
                    string specificMessage = Environment.NewLine + LocalizationService.Localize(RiaServiceConnection.ExceptionToMessage(ex));

                    string licenseExceptionInnerMessage = string.Empty;
                    try
                    {
                        // Walks the whole inner-exception chain and adds a license line for each
                        // LicenseException or each message starting with "Failed to allocate
                        // license". Example: one such inner exception whose message mentions
                        // UsagePeriodOverrun adds two lines, and two matching inner exceptions add
                        // the license line twice.
                        Exception innerException = ex.InnerException;
                        while (innerException != null)
                        {
                            if (innerException is LicenseException || innerException.Message.StartsWith("Failed to allocate license", StringComparison.InvariantCultureIgnoreCase))
                            {
                                licenseExceptionInnerMessage += Environment.NewLine + string.Format(LocalizationService.Localize("Server_Exceptions_FailedToAllocateLicense"));
                                // also parse for UsagePeriodOverrun exception
                                if (innerException.Message.IndexOf("UsagePeriodOverrun", StringComparison.InvariantCultureIgnoreCase) >= 0)
                                {
                                    licenseExceptionInnerMessage += Environment.NewLine + string.Format(LocalizationService.Localize("Server_Exceptions_UsagePeriodOverrun"));
                                }
                            }
                            innerException = innerException.InnerException;
                        }
                    }
                    catch (Exception) { licenseExceptionInnerMessage = string.Empty; }

                    _logger.Error($"{errorIntro} {Environment.NewLine} {ex.Message} {Environment.NewLine} {specificMessage}", ex); 

                    if (!string.IsNullOrEmpty(licenseExceptionInnerMessage))
                    {
                        errorMessage = errorMessage + Environment.NewLine + licenseExceptionInnerMessage;
                    }

                    contextViewModel.ErrorMessage = errorMessage;
                    CancelConnection();
                }
            }
            finally
            {
                // Resets the flag on every path, including the early returns that already cleared
                // it.
                contextViewModel.IsConnecting = false;
            }
        }

        /// <summary>
        /// Disconnects and ignores any exception, so the error path that calls it can still set its
        /// message and return normally; Execute also calls it when no connection was opened.
        /// </summary>
        private static void CancelConnection()
        {
            try
            {
                RiaServiceConnection.Disconnect(); 
            }
            catch (Exception){}
        }
    }
}
