/*
 * Wraps a WCF RiaWebServiceClient proxy so that application code can reach the view-data,
 * conversation, operation and large-data services through IRiaService and IRiaConversationService.
 * A constructor builds and opens one shared channel for the instance, authenticating as the
 * current Windows user or with given LoginCredentials. It also starts a one-minute timer that
 * probes the service while no calls are in flight and drops the channel when the probe fails. Each
 * remote call is bracketed by BeginWebServiceCall, which reopens the channel when needed and
 * counts the call, and EndWebServiceCall, which uncounts it; most calls run inside an
 * OperationContextScope carrying four client-identifying headers. Server faults become framework
 * exceptions through GetRiaException, and the explicitly implemented interface methods retry once
 * after Reconnect and ReAuthenticate when the failure is an authentication, message-security or
 * communication error.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.DirectoryServices.AccountManagement;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Security;
using System.Threading;
using log4net;
using Ixtevo.RiaFramework.RiaServiceFaults;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaWebServiceClient.RiaWebServiceReference;
using AggregateFault = Ixtevo.RiaFramework.RiaServiceFaults.AggregateFault;
using AuthenticationFault = Ixtevo.RiaFramework.RiaServiceFaults.AuthenticationFault;
using ClientVersionConflictFault = Ixtevo.RiaFramework.RiaServiceFaults.ClientVersionConflictFault;
using DatabaseVersionConflictFault = Ixtevo.RiaFramework.RiaServiceFaults.DatabaseVersionConflictFault;
using Fault = Ixtevo.RiaFramework.RiaServiceFaults.Fault;
using GeneralFault = Ixtevo.RiaFramework.RiaServiceFaults.GeneralFault;
using InsufficientAccessRightsFault = Ixtevo.RiaFramework.RiaServiceFaults.InsufficientAccessRightsFault;
using LicenseFault = Ixtevo.RiaFramework.RiaServiceFaults.LicenseFault;
using LoginFault = Ixtevo.RiaFramework.RiaServiceFaults.LoginFault;
using MultiUserFault = Ixtevo.RiaFramework.RiaServiceFaults.MultiUserFault;
using MultiUserFaultType = Ixtevo.RiaFramework.RiaServiceFaults.MultiUserFaultType;
using SemanticFault = Ixtevo.RiaFramework.RiaServiceFaults.SemanticFault;
using ValidationFault = Ixtevo.RiaFramework.RiaServiceFaults.ValidationFault;

namespace Ixtevo.RiaFramework.RiaWebServiceClient
{
    public sealed class RiaService : IRiaService, IRiaConversationService
    {
        /// <summary>
        /// Static, so every instance and the static constructor write to the same log.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(RiaService));

        /// <summary>
        /// Sent to the server in the ClientVersion header of every scoped call, so it must be
        /// non-null before such a call is made.
        /// </summary>
        private readonly Version _clientProductVersion;
        /// <summary>
        /// Sent to the server in the ClientProductName header of every scoped call.
        /// </summary>
        private readonly string _clientProductName;

        /// <summary>
        /// The one proxy shared by all calls of this instance. Connect and BeginWebServiceCall
        /// replace it, and it is set to null when the timer probe fails or the client logs off.
        /// </summary>
        private RiaWebServiceReference.RiaWebServiceClient _riaServiceClient;
        /// <summary>
        /// Drives OnCheckForServiceTimer; stopped with Change(-1, -1) and restarted whenever
        /// BeginWebServiceCall opens a fresh channel.
        /// </summary>
        private readonly Timer _checkForServiceTimer;
        /// <summary>
        /// Probe interval in milliseconds, used as both due time and period: 60000 gives a first
        /// probe one minute after start and one each minute after.
        /// </summary>
        private const long CHECK_FOR_SERVICE_TIMER = 60000;
        /// <summary>
        /// Number of calls between BeginWebServiceCall and EndWebServiceCall; it is read and
        /// written only under _lockObject, and the timer probes only while it is zero.
        /// </summary>
        private int _outstandingCalls = 0;
        /// <summary>
        /// Static, so one lock covers channel setup in all instances and also the background
        /// ViewData loading thread started by the static constructor.
        /// </summary>
        private static readonly object _lockObject = new object();
        /// <summary>
        /// Chooses both the endpoint identity in BuildEndpointAddress and the credential kind in
        /// SetClientCredentials.
        /// </summary>
        private readonly AuthenticationType _authenticationType;
        /// <summary>
        /// True only when the credentials constructor was used; tells BeginWebServiceCall which
        /// credential setup to repeat on a new channel.
        /// </summary>
        private readonly bool _usingCustomCredentials;
        /// <summary>
        /// Kept for the life of the instance so every recreated channel can be given the same user
        /// name and password.
        /// </summary>
        private LoginCredentials _loginCredentials;

        /// <summary>
        /// Remembered so that Connect and BeginWebServiceCall can rebuild an equivalent channel
        /// from the same configuration.
        /// </summary>
        private readonly string _endpointConfigurationName;
        /// <summary>
        /// Remembered so each rebuilt channel gets the same address and endpoint identity.
        /// </summary>
        private readonly string _endpointUri;
        /// <summary>
        /// Read once from the ClientCredentialsSupportInteractive app setting in the static
        /// constructor; false when the key is missing or its value does not convert to bool.
        /// </summary>
        private static readonly bool _clientCredentialsSupportInteractive;
        /// <summary>
        /// Default kept when the X509CertificateValidationMode app setting is missing or does not
        /// parse. Field initializers run before the static constructor body, so this value is
        /// already in place then.
        /// </summary>
        private static readonly X509CertificateValidationMode _x509CertificateValidationMode = X509CertificateValidationMode.PeerOrChainTrust;
        /// <summary>
        /// Default kept when the X509RevocationMode app setting is missing or does not parse.
        /// </summary>
        private static readonly X509RevocationMode _x509RevocationMode = X509RevocationMode.Online;
        /// <summary>
        /// Read from app settings at type load. When null or empty, BuildEndpointAddress uses the
        /// plain URI and sets no endpoint identity, whatever the authentication type.
        /// </summary>
        private static readonly string _serviceSpnClass = ConfigurationManager.AppSettings["ServiceSpnClass"];

        // constructor for authentication as the current Windows user
        public RiaService(string clientProductName, Version clientProductVersion, string endpointConfigurationName, string endpointUri, AuthenticationType authenticationType)
        {
            if (endpointConfigurationName == null)
                throw new ArgumentNullException("endpointConfigurationName");

            if (endpointUri == null)
                throw new ArgumentNullException("endpointUri");

            _clientProductVersion = clientProductVersion;
            _clientProductName = clientProductName;
            _authenticationType = authenticationType;

            // A Timer made with only a callback does not fire until Change gives it a due time, so
            // the probe starts only after Connect below has succeeded.
            _checkForServiceTimer = new Timer(OnCheckForServiceTimer);

            _logger.InfoFormat("RiaService(): Client = {0}, Version = {1}, endpointConfigurationName = {2}, endpointUri = {3}, authenticationType = {4}, with logged in windows user", clientProductName, clientProductVersion,
                endpointConfigurationName, endpointUri, authenticationType);
            // Identity logging is diagnostic only; failures of either lookup are swallowed so they
            // cannot stop construction.
            try
            {
                _logger.InfoFormat("WindowsIdentity.GetCurrent(): {0}", WindowsIdentity.GetCurrent().Name);
            }
            catch
            {
                // ignored
            }

            try
            {
                _logger.InfoFormat("UserPrincipal.Current: {0}", UserPrincipal.Current);
            }
            catch
            {
                // ignored
            }

            // The lock is the static one shared with the ViewData loading thread, so construction
            // can wait until that thread has finished.
            lock (_lockObject)
            {
                if (_riaServiceClient != null)
                    throw new Exception("RIA service already connected.");

                _endpointConfigurationName = endpointConfigurationName;
                _endpointUri = endpointUri;

                // Opens the channel synchronously. Any configuration, address or Open failure
                // propagates out of the constructor, and the timer below is then never started.
                Connect();
            }

            // Starts the periodic probe only once a channel is open.
            _checkForServiceTimer.Change(CHECK_FOR_SERVICE_TIMER, CHECK_FOR_SERVICE_TIMER);
        }

        // constructor for setting given user credentials
        public RiaService(string clientProductName, Version clientProductVersion, string endpointConfigurationName, string endpointUri, AuthenticationType authenticationType,
            LoginCredentials loginCredentials)
        {
            if (endpointConfigurationName == null)
                throw new ArgumentNullException("endpointConfigurationName");

            if (endpointUri == null)
                throw new ArgumentNullException("endpointUri");

            // Unlike the Windows-user constructor, credentials are mandatory here; they are kept
            // for reapplying to every reopened channel.
            if (loginCredentials == null)
                throw new ArgumentNullException("loginCredentials");

            _clientProductVersion = clientProductVersion;
            _clientProductName = clientProductName;
            _authenticationType = authenticationType;
            // Set before Connect runs, because Connect picks the credential path by whether this
            // field is null.
            _loginCredentials = loginCredentials;

            _checkForServiceTimer = new Timer(OnCheckForServiceTimer);

            _logger.InfoFormat("RiaService(): Client = {0}, Version = {1}, endpointConfigurationName = {2}, endpointUri = {3}, authenticationType = {4}, loginCredentials = {5}", clientProductName, clientProductVersion,
                endpointConfigurationName, endpointUri, authenticationType, loginCredentials.UserName);
            try
            {
                _logger.InfoFormat("WindowsIdentity.GetCurrent(): {0}", WindowsIdentity.GetCurrent().Name);
            }
            catch
            {
                // ignored
            }

            try
            {
                _logger.InfoFormat("UserPrincipal.Current: {0}", UserPrincipal.Current);
            }
            catch
            {
                // ignored
            }

            lock (_lockObject)
            {
                if (_riaServiceClient != null)
                    throw new Exception("RIA service already connected.");

                _endpointConfigurationName = endpointConfigurationName;
                _endpointUri = endpointUri;

                // Makes BeginWebServiceCall reapply the stored credentials whenever it has to
                // recreate the channel.
                _usingCustomCredentials = true;
                Connect();
            }

            _checkForServiceTimer.Change(CHECK_FOR_SERVICE_TIMER, CHECK_FOR_SERVICE_TIMER);
        }

        /// <summary>
        /// Builds the proxy from the named endpoint configuration, raises its fault size limit,
        /// points it at the address from BuildEndpointAddress and opens it. It opens either with
        /// the stored credentials or while impersonating the current Windows identity. The
        /// constructors and Reconnect call it, always under the shared lock; the lock here is
        /// re-entered on the same thread.
        /// </summary>
        private void Connect()
        {
            lock (_lockObject)
            {
                _logger.Info("creating new RiaWebServiceReference.RiaWebServiceClient");
                // The configuration name selects binding and behaviours from the application
                // config; the address is overwritten below.
                _riaServiceClient = new RiaWebServiceReference.RiaWebServiceClient(_endpointConfigurationName);
                _logger.Info("creating new RiaWebServiceReference.RiaWebServiceClient done");
                //Bugfix #5576 SvcFaultException throws CommunicationException
                _riaServiceClient.Endpoint.EndpointBehaviors.Add(new MaxFaultSizeBehavior(1024000));

                _logger.Info("BuildEndpointAddress(endpointUri, authenticationType)");
                // The address carries an SPN or DNS identity when ServiceSpnClass is configured,
                // which WCF checks against the service during authentication.
                EndpointAddress endpointAddress = BuildEndpointAddress(_endpointUri, _authenticationType);
                _logger.InfoFormat("EndpointAddress: {0}", endpointAddress);
                _riaServiceClient.Endpoint.Address = endpointAddress;

                // Only the credentials constructor sets _loginCredentials, so this test separates
                // the two constructors' paths.
                if (_loginCredentials != null)
                {
                    _logger.Info("Set Client Credentials");
                    SetClientCredentials(_authenticationType, _loginCredentials);
                    _logger.Info("Set Client Credentials done");
                    _logger.Info("Open Connection ...");
                    _riaServiceClient.Open();
                    _logger.Info("RIAServices connection opened.");
                }
                else
                {
                    // Opens the channel under the process's own current identity. Undo restores
                    // the previous context, and disposing the context at the end of the using
                    // block also reverts it if Open throws.
                    using (WindowsImpersonationContext winUser = WindowsIdentity.GetCurrent().Impersonate())
                    {
                        _logger.Info("Open Connection ...");
                        // Lets the service impersonate the calling Windows user.
                        _riaServiceClient.ClientCredentials.Windows.AllowedImpersonationLevel = System.Security.Principal.TokenImpersonationLevel.Impersonation;
                        _riaServiceClient.Open();
                        _logger.Info("RIAServices connection opened.");
                        winUser.Undo();
                    }
                }
            }
        }

        /// <summary>
        /// Called by the retry wrappers after an authentication or communication failure. The old
        /// client reference is dropped and Connect builds and opens a new one; an exception from
        /// Connect propagates to the wrapper, whose inner catch logs it.
        /// </summary>
        private void Reconnect()
        {
            _logger.Info("Reconnect to server ...");
            lock (_lockObject)
            {
                _riaServiceClient = null;
                Connect();
            }
        }

        /// <summary>
        /// Produces the endpoint address with an identity matching the authentication type: an SPN
        /// for Windows, or the host's DNS name for user name/password. Each failure is logged and
        /// rethrown, so a bad URI or an unknown type stops Connect or BeginWebServiceCall.
        /// </summary>
        private static EndpointAddress BuildEndpointAddress(string endpointUri, AuthenticationType authenticationType)
        {
            try
            {
                // With no SPN class configured, the URI is used without an identity and
                // authenticationType is not checked.
                if (string.IsNullOrEmpty(_serviceSpnClass))
                    return new EndpointAddress(endpointUri);

                Uri uri = new Uri(endpointUri);
                EndpointIdentity endpointIdentity;

                switch (authenticationType)
                {
                    case AuthenticationType.Windows:
                        // The port is appended only when it is not the scheme's default. For
                        // example, with class HOST, host server1 and port 8080 this gives
                        // HOST/server1:8080; on the default port it gives HOST/server1.
                        string spn = uri.IsDefaultPort ? $"{_serviceSpnClass}/{uri.DnsSafeHost}" : $"{_serviceSpnClass}/{uri.DnsSafeHost}:{uri.Port}";
                        endpointIdentity = new SpnEndpointIdentity(spn);
                        break;
                    case AuthenticationType.UserNamePassword:
                        // User name/password security checks the service certificate, so the
                        // identity is the DNS host name.
                        endpointIdentity = new DnsEndpointIdentity(uri.DnsSafeHost);
                        break;
                    default:
                        throw new Exception(string.Format("Unknown AuthenticationType {0}.", authenticationType));
                }

                return new EndpointAddress(uri, endpointIdentity);
            }
            catch (Exception ex)
            {
                // A bare throw keeps the original stack trace; the message is logged with the
                // exception.
                _logger.Error("BuildEndpointAddress failed." + Environment.NewLine + ex.Message, ex);
                throw;
            }
        }

        //SetClientCredentials via WSHttpBinding / WCF
        private void SetClientCredentials(AuthenticationType authenticationType, LoginCredentials loginCredentials)
        {
            // The credential settings below all go through ClientCredentials, so the method stops
            // before any of them when it is null.
            if (_riaServiceClient.ClientCredentials == null)
                throw new Exception("Unable to Set client credentials.");

            // With the default false, WCF does not prompt the user interactively for credentials.
            _riaServiceClient.ClientCredentials.SupportInteractive = _clientCredentialsSupportInteractive;
            _loginCredentials = loginCredentials;

            switch (authenticationType)
            {
                // Windows authentication takes the password as the stored SecureString.
                case AuthenticationType.Windows:
                    _riaServiceClient.ClientCredentials.Windows.ClientCredential.UserName = loginCredentials.UserName;
                    _riaServiceClient.ClientCredentials.Windows.ClientCredential.SecurePassword = loginCredentials.Password;
                    break;
                // Message security with user name/password checks the service certificate with the
                // configured validation and revocation modes. The credential needs a plain-string
                // password, hence GetUnsecurePassword.
                case AuthenticationType.UserNamePassword:
                    _riaServiceClient.ClientCredentials.ServiceCertificate.Authentication.CertificateValidationMode = _x509CertificateValidationMode;
                    _riaServiceClient.ClientCredentials.ServiceCertificate.Authentication.RevocationMode = _x509RevocationMode;
                    _riaServiceClient.ClientCredentials.UserName.UserName = loginCredentials.UserName;
                    _riaServiceClient.ClientCredentials.UserName.Password = loginCredentials.GetUnsecurePassword();
                    break;
                default:
                    throw new Exception("Unknown authentication type.");
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread every CHECK_FOR_SERVICE_TIMER milliseconds. It holds the
        /// shared lock for the whole probe, so other calls wait out the probe's round trip.
        /// CheckForService can still take that lock inside because Monitor locks are reentrant.
        /// </summary>
        private void OnCheckForServiceTimer(object state)
        {
            lock (_lockObject)
            {
                // The probe runs only when no call is in flight, so an active call never has its
                // channel closed under it.
                if (_outstandingCalls == 0)
                    if (!CheckForService())
                    {
                        try
                        {
                            // Close can throw on a faulted channel; the error is ignored because
                            // the reference is dropped anyway.
                            _riaServiceClient.Close();
                        }
                        catch
                        {
                            // ignored
                        }

                        _riaServiceClient = null;
                        Trace.TraceInformation("RIAServices connection closed.");
                        // Stops probing; the next BeginWebServiceCall finds a null client, opens a
                        // new channel and restarts the timer.
                        _checkForServiceTimer.Change(-1, -1);
                    }
            }
        }
        /// <summary>
        /// Runs once before the type is first used. It starts the ViewData loading thread, reads
        /// three app settings that shape every channel's client credentials, and logs the values in
        /// effect.
        /// </summary>
        static RiaService()
        {
            // Started first so type loading overlaps with settings reading and with constructing
            // the first instance.
            BeginReadViewDataTypes();
            AppSettingsReader settingsReader = new AppSettingsReader();
            try
            {
                // AppSettingsReader.GetValue throws when the key is missing or cannot convert to
                // bool, which leads to the catch.
                _clientCredentialsSupportInteractive = (bool)settingsReader.GetValue("ClientCredentialsSupportInteractive", typeof(bool));
            }
            catch
            {
                _clientCredentialsSupportInteractive = false;
            }

            try
            {
                string strValue = (string)settingsReader.GetValue("X509CertificateValidationMode", typeof(string));
                // Enum.TryParse does not throw and is case-sensitive here, so "ChainTrust" is
                // accepted while "chaintrust" leaves the default in place. The catch covers a
                // missing key, for which GetValue throws.
                if (Enum.TryParse<X509CertificateValidationMode>(strValue, out X509CertificateValidationMode validationMode))
                {
                    _x509CertificateValidationMode = validationMode;
                }
            }
            catch
            {
                _x509CertificateValidationMode = X509CertificateValidationMode.PeerOrChainTrust;
            }

            try
            {
                string strValue = (string)settingsReader.GetValue("X509RevocationMode", typeof(string));
                // Same handling as the validation mode: an unparseable value keeps the initializer
                // default, and a missing key is caught below.
                if (Enum.TryParse<X509RevocationMode>(strValue, out X509RevocationMode revocationMode))
                {
                    _x509RevocationMode = revocationMode;
                }
            }
            catch
            {
                _x509RevocationMode = X509RevocationMode.Online;
            }

            _logger.InfoFormat("RiaService.ClientCredentialsSupportInteractive = {0}", _clientCredentialsSupportInteractive);
            _logger.InfoFormat("RiaService.X509CertificateValidationMode = {0}", _x509CertificateValidationMode);
            _logger.InfoFormat("RiaService.X509RevocationMode = {0}", _x509RevocationMode);
        }
        /// <summary>
        /// Supports asynchroneous loading of avalaible component registries
        /// </summary>
        private static void BeginReadViewDataTypes()
        {
            // A dedicated thread runs ViewData.ForceInitialize without blocking the static
            // constructor.
            Thread thread = new Thread(ReadViewDataTypes);
            thread.Name = "LoadViewDataTypeThread";
            // A background thread does not keep the process alive if the application exits during
            // loading.
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Executed as thread.
        /// </summary>
        private static void ReadViewDataTypes()
        {
            try
            {
                // Holds the shared static lock for the whole initialisation. A RiaService
                // constructor or call that needs the lock in the meantime waits until ViewData
                // types are loaded.
                lock (_lockObject)
                {
                    ViewData.ForceInitialize();
                }
            }
            catch (ThreadAbortException)
            {
                // application is shutting down, so do nothing
            }
        }

        /// <summary>
        /// Opens a new connection and establishes an authenticated user session if none exists. Must be paired with EndWebServiceCall.
        /// </summary>
        private RiaWebServiceReference.RiaWebServiceClient BeginWebServiceCall()
        {
            // Passing a null session means a reopened channel is not followed by ReAuthenticate.
            SessionInfo sessionInfo = null;
            return BeginWebServiceCall(ref sessionInfo);
        }

        /// <summary>
        /// Under the shared lock, replaces a missing or non-opened channel with a fresh one
        /// configured like Connect's and then counts the call. Exceptions from Open or
        /// ReAuthenticate escape before the count is taken; callers therefore call
        /// EndWebServiceCall only when a client came back, which the client != null checks in their
        /// finally blocks enforce.
        /// </summary>
        private RiaWebServiceReference.RiaWebServiceClient BeginWebServiceCall(ref SessionInfo sessionInfo)
        {
            lock (_lockObject)
            {
                // Any state other than Opened, for example Faulted after a transport error, or
                // null after the timer or log-off dropped the channel, leads to a new proxy.
                if (_riaServiceClient == null || _riaServiceClient.State != CommunicationState.Opened)
                {
                    _logger.InfoFormat("Creating new RiaWebServiceClient with authenticationType {0}", _authenticationType);

                    if (_endpointConfigurationName != null)
                        _riaServiceClient = new RiaWebServiceReference.RiaWebServiceClient(_endpointConfigurationName);
                    else
                        _riaServiceClient = new RiaWebServiceReference.RiaWebServiceClient();
                    _riaServiceClient.Endpoint.EndpointBehaviors.Add(new MaxFaultSizeBehavior(1024000));

                    if (_endpointUri != null)
                    {
                        // This rebuild uses the same endpoint identity and fault size as Connect,
                        // so a channel recreated here is configured the same as one made there.
                        EndpointAddress endpointAddress = BuildEndpointAddress(_endpointUri, _authenticationType);
                        _riaServiceClient.Endpoint.Address = endpointAddress;
                    }

                    // Custom credentials belong to the proxy instance being replaced, so they are
                    // set again; Windows-user channels only set the allowed impersonation level.
                    if (_usingCustomCredentials)
                        SetClientCredentials(_authenticationType, _loginCredentials);
                    else
                        _riaServiceClient.ClientCredentials.Windows.AllowedImpersonationLevel = System.Security.Principal.TokenImpersonationLevel.Impersonation;

                    _riaServiceClient.Open();
                    _logger.Info("RIAServices connection opened.");

                    // A held session is renewed on the new channel through ReAuthenticate. That
                    // call re-enters this method under the same lock, finds the channel open, and
                    // counts and uncounts its own call; the renewed SessionInfo replaces the
                    // caller's through the ref parameter.
                    if (sessionInfo != null)
                        sessionInfo = ReAuthenticate(sessionInfo);

                    // Restarts the probe that OnCheckForServiceTimer stops when it drops a
                    // channel.
                    _checkForServiceTimer.Change(CHECK_FOR_SERVICE_TIMER, CHECK_FOR_SERVICE_TIMER);
                }

                // Counted under the lock, so the timer, which reads the count under the same lock,
                // skips probing while this call is in flight.
                _outstandingCalls++;
            }

            // The count taken above keeps the timer probe from closing this channel until
            // EndWebServiceCall.
            return _riaServiceClient;
        }

        /// <summary>
        /// Pairs with each BeginWebServiceCall that returned a client; once the count is back to
        /// zero the next timer tick may probe and possibly drop the channel.
        /// </summary>
        private void EndWebServiceCall()
        {
            lock (_lockObject)
            {
                _outstandingCalls--;
            }
        }

        #region IRiaService Members

        /// <summary>
        /// Check, if the RiaService has a connection.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                lock (_lockObject)
                {
                    // Looks only at the local channel state and sends nothing, so Opened does not
                    // prove the server still answers.
                    return _riaServiceClient != null && _riaServiceClient.State == CommunicationState.Opened;
                }
            }
        }

        /// <summary>
        /// Direct call with no OperationContextScope, so none of the client headers are sent, and
        /// with no retry; a failure is mapped by GetRiaException.
        /// </summary>
        public ComponentRegistries QueryServerComponents()
        {
            RiaWebServiceReference.RiaWebServiceClient client = null;
            try
            {
                client = BeginWebServiceCall();
                return client.QueryServerComponents();
            }
            catch (Exception ex)
            {
                throw GetRiaException(ex);
            }
            finally
            {
                if (client != null)
                    EndWebServiceCall();
            }
        }

        /// <summary>
        /// Must run inside an OperationContextScope created on the client's InnerChannel.
        /// OperationContext.Current is that scope's context, and headers added to it go out with
        /// the next message sent in the scope. The server receives client version, product name,
        /// app id and domain id with each call.
        /// </summary>
        private void AppendExtendedMetaInfoToOperationContext()
        {
            // All four headers share the client namespace string and differ only by name.
            MessageHeader clientVersionHeader = MessageHeader.CreateHeader("ClientVersion", "Ixtevo.RiaFramework.RiaWebServiceClient", _clientProductVersion.ToString());
            OperationContext.Current.OutgoingMessageHeaders.Add(clientVersionHeader);

            MessageHeader clientProductNameHeader = MessageHeader.CreateHeader("ClientProductName", "Ixtevo.RiaFramework.RiaWebServiceClient", _clientProductName);
            OperationContext.Current.OutgoingMessageHeaders.Add(clientProductNameHeader);

            // Uses the host's .appId AppDomain data when present, otherwise the application name
            // from the AppDomain setup.
            object clientAppId = AppDomain.CurrentDomain.GetData(".appId") ?? AppDomain.CurrentDomain.SetupInformation.ApplicationName;
            MessageHeader clientAppIdHeader = MessageHeader.CreateHeader("ClientAppId", "Ixtevo.RiaFramework.RiaWebServiceClient", clientAppId);
            OperationContext.Current.OutgoingMessageHeaders.Add(clientAppIdHeader);

            // Uses the host's .domainId AppDomain data when present, otherwise the numeric id of
            // the current AppDomain.
            object clientDomainId = AppDomain.CurrentDomain.GetData(".domainId") ?? (object)AppDomain.CurrentDomain.Id;
            MessageHeader clientDomainIdHeader = MessageHeader.CreateHeader("ClientDomainId", "Ixtevo.RiaFramework.RiaWebServiceClient", clientDomainId);
            OperationContext.Current.OutgoingMessageHeaders.Add(clientDomainIdHeader);
        }

        /// <summary>
        /// Returns the server's answer, or false on any failure, including failure to open a
        /// channel. Because it goes through BeginWebServiceCall, calling it when no channel is open
        /// first opens one.
        /// </summary>
        public bool CheckForService()
        {
            RiaWebServiceReference.RiaWebServiceClient client = null;
            try
            {
                client = BeginWebServiceCall();

                using (new OperationContextScope(client.InnerChannel))
                {
                    AppendExtendedMetaInfoToOperationContext();

                    return client.CheckForService();
                }
            }
            catch (Exception ex)
            {
                // The failure is only traced, never rethrown, so the timer sees a plain false.
                Trace.TraceError(ex.Message);
                return false;
            }
            finally
            {
                if (client != null)
                    EndWebServiceCall();
            }
        }

        /// <summary>
        /// Runs the call once. If that fails with an AuthenticationException,
        /// MessageSecurityException or CommunicationException, it logs the channel state, rebuilds
        /// the channel with Reconnect, renews the session with ReAuthenticate and calls again with
        /// the new SessionInfo. The private method used for the second attempt has no retry of its
        /// own, so there is one retry at most. Any other exception type, and any failure during the
        /// retry, ends at the bare throw, which rethrows the first exception; a retry failure is
        /// only logged.
        /// </summary>
        ConversationData IRiaConversationService.StartConversation(SessionInfo sessionInfo, ConversationMode conversationMode)
        {
            try
            {
                return StartConversation(sessionInfo, conversationMode);
            }
            catch (Exception ex)
            {
                try
                {
                    _logger.Error(ex.Message, ex);
                    // GetRiaException turns FaultException<AuthenticationFault> into
                    // AuthenticationException, so a server-reported authentication fault qualifies
                    // here too. FaultException derives from CommunicationException, so fault types
                    // that GetRiaException leaves unmapped also take this path.
                    if (ex is System.Security.Authentication.AuthenticationException || ex is MessageSecurityException || ex is CommunicationException)
                    {
                        // Logged before Reconnect replaces the channel, so the entry records the
                        // state of the one that failed.
                        if (_riaServiceClient != null)
                            _logger.InfoFormat("RiaServiceClient CommunicationState: {0}", _riaServiceClient.State);

                        Reconnect();

                        // The renewed session is used for the retry; the caller's own SessionInfo
                        // object is not updated.
                        sessionInfo = ReAuthenticate(sessionInfo);
                        return StartConversation(sessionInfo, conversationMode);
                    }
                }
                catch (Exception exe)
                {
                    _logger.Error(exe.Message, exe);
                }
                // A bare throw rethrows the original exception with its stack trace, even after a
                // failed retry.
                throw;
            }
        }
        /// <summary>
        /// Single attempt: counts the call, sends the request inside a header scope, and maps any
        /// failure through GetRiaException.
        /// </summary>
        private ConversationData StartConversation(SessionInfo sessionInfo, ConversationMode conversationMode)
        {
            RiaWebServiceReference.RiaWebServiceClient client = null;
            try
            {
                // By ref, so if the channel had to be reopened the renewed session is the one sent
                // below.
                client = BeginWebServiceCall(ref sessionInfo);
                using (new OperationContextScope(client.InnerChannel))
                {
                    AppendExtendedMetaInfoToOperationContext();

                    // The asynchronous proxy pair is used synchronously. EndStartConversation
                    // blocks until the reply arrives, and both calls stay inside the scope so the
                    // headers travel with this request.
                    IAsyncResult result = client.BeginStartConversation(sessionInfo, conversationMode, null, null);
                    return client.EndStartConversation(result);
                }
            }
            catch (Exception ex)
            {
                throw GetRiaException(ex);
            }
            finally
            {
                if (client != null)
                    EndWebServiceCall();
            }
        }

        /// <summary>
        /// Same single retry after Reconnect and ReAuthenticate as the StartConversation wrapper;
        /// the out list comes from whichever attempt returns normally.
        /// </summary>
        void IRiaConversationService.CommitConversation(SessionInfo sessionInfo, ConversationData conversationData, out IList<EntityId> modifiedEntities)
        {
            try
            {
                CommitConversation(sessionInfo, conversationData, out modifiedEntities);
            }
            catch (Exception ex)
            {
                try
                {
                    _logger.Error(ex.Message, ex);
                    if (ex is System.Security.Authentication.AuthenticationException || ex is MessageSecurityException || ex is CommunicationException)
                    {
                        if (_riaServiceClient != null)
                            _logger.InfoFormat("RiaServiceClient CommunicationState: {0}", _riaServiceClient.State);

                        Reconnect();
                        sessionInfo = ReAuthenticate(sessionInfo);

                        CommitConversation(sessionInfo, conversationData, out modifiedEntities);
                        return;
                    }
                }
                catch (Exception exe)
                {
                    _logger.Error(exe.Message, exe);
                }
                throw;
            }
        }
        /// <summary>
        /// Single attempt at committing the conversation; the modified entity ids come back through
        /// the out parameter.
        /// </summary>
        private void CommitConversation(SessionInfo sessionInfo, ConversationData conversationData, out IList<EntityId> modifiedEntities)
        {
            RiaWebServiceReference.RiaWebServiceClient client = null;
            try
            {
                client = BeginWebServiceCall(ref sessionInfo);
                using (new OperationContextScope(client.InnerChannel))
                {
                    AppendExtendedMetaInfoToOperationContext();

                    IAsyncResult result = client.BeginCommitConversation(sessionInfo, conversationData, null, null);
                    modifiedEntities = client.EndCommitConversation(result);
                }
            }
            catch (Exception ex)
            {
                throw GetRiaException(ex);
            }
            finally
            {
                if (client != null)
                    EndWebServiceCall();
            }
        }

        /// <summary>
        /// Same single retry as the other conversation wrappers, repeating the rollback with the
        /// renewed session.
        /// </summary>
        void IRiaConversationService.RollbackConversation(SessionInfo sessionInfo, ConversationData conversationData)
        {
            try
            {
                RollbackConversation(sessionInfo, conversationData);
            }
            catch (Exception ex)
            {
                try
                {
                    _logger.Error(ex.Message, ex);
                    if (ex is System.Security.Authentication.AuthenticationException || ex is MessageSecurityException || ex is CommunicationException)
                    {
                        if (_riaServiceClient != null)
                            _logger.InfoFormat("RiaServiceClient CommunicationState: {0}", _riaServiceClient.State);

                        Reconnect();
                        sessionInfo = ReAuthenticate(sessionInfo);

                        RollbackConversation(sessionInfo, conversationData);
                        return;
                    }
                }
                catch (Exception exe)
                {
                    _logger.Error(exe.Message, exe);
                }
                throw;
            }
        }
        /// <summary>
        /// Single attempt at rolling back the conversation; the End call returns nothing and only
        /// surfaces faults.
        /// </summary>
        private void RollbackConversation(SessionInfo sessionInfo, ConversationData conversationData)
        {
            RiaWebServiceReference.RiaWebServiceClient client = null;
            try
            {
                client = BeginWebServiceCall(ref sessionInfo);
                using (new OperationContextScope(client.InnerChannel))
                {
                    AppendExtendedMetaInfoToOperationContext();

                    IAsyncResult result = client.BeginRollbackConversation(sessionInfo, conversationData, null, null);
                    client.EndRollbackConversation(result);
                }
            }
            catch (Exception ex)
            {
                throw GetRiaException(ex);
            }
            finally
            {
                if (client != null)
                    EndWebServiceCall();
            }
        }

        /// <summary>
        /// Same single retry pattern; on a retry the state and the out exception come from the
        /// second attempt.
        /// </summary>
        RiaConversationState IRiaConversationService.CheckConversationState(SessionInfo sessionInfo, ConversationData conversationData, out Exception riaConversationException)
        {
            try
            {
                return CheckConversationState(sessionInfo, conversationData, out riaConversationException);
            }
            catch (Exception ex)
            {
                try
                {
                    _logger.Error(ex.Message, ex);
                    if (ex is System.Security.Authentication.AuthenticationException || ex is MessageSecurityException || ex is CommunicationException)
                    {
                        if (_riaServiceClient != null)
                            _logger.InfoFormat("RiaServiceClient CommunicationState: {0}", _riaServiceClient.State);

                        Reconnect();
                        sessionInfo = ReAuthenticate(sessionInfo);

                        return CheckConversationState(sessionInfo, conversationData, out riaConversationException);
                    }
                }
                catch (Exception exe)
                {
                    _logger.Error(exe.Message, exe);
                }
                throw;
            }
        }
        /// <summary>
        /// Single attempt. A thrown fault is mapped by GetRiaException, while a fault the server
        /// reports as data comes back as riaConversationException.
        /// </summary>
        private RiaConversationState CheckConversationState(SessionInfo sessionInfo, ConversationData conversationData, out Exception riaConversationException)
        {
            RiaWebServiceReference.RiaWebServiceClient client = null;
            try
            {
                client = BeginWebServiceCall(ref sessionInfo);
                using (new OperationContextScope(client.InnerChannel))
                {
                    AppendExtendedMetaInfoToOperationContext();

                    IAsyncResult result = client.BeginCheckConversationState(sessionInfo, conversationData, null, null);
                    // The call can succeed and still report a problem: the conversation fault
                    // arrives as an out value instead of a thrown FaultException.
                    RiaConversationState conversationState = client.EndCheckConversationState(out Fault conversationFault, result);

                    // BuildExceptionFromFault returns null for a null fault, so
                    // riaConversationException is null when the server reported none.
                    riaConversationException = BuildExceptionFromFault(conversationFault);
                    return conversationState;
                }
            }
            catch (Exception ex)
            {
                throw GetRiaException(ex);
            }
            finally
            {
                if (client != null)
                    EndWebServiceCall();
            }
        }

        /// <summary>
        /// Same single retry pattern. Argument errors from the private method are not among the
        /// retried types, so they are logged and rethrown unchanged.
        /// </summary>
        IList<QueryRequestResult> IRiaService.QueryViewDatas(SessionInfo sessionInfo, ConversationData conversationData, IEnumerable<QueryRequest> queryRequests, bool refreshViews, out IList<ServerMessageInfo> serverMessages)
        {
            try
            {
                return QueryViewDatas(sessionInfo, conversationData, queryRequests, refreshViews, out serverMessages);
            }
            catch (Exception ex)
            {
                try
                {
                    _logger.Error(ex.Message, ex);
                    if (ex is System.Security.Authentication.AuthenticationException || ex is MessageSecurityException || ex is CommunicationException)
                    {
                        if (_riaServiceClient != null)
                            _logger.InfoFormat("RiaServiceClient CommunicationState: {0}", _riaServiceClient.State);

                        Reconnect();
                        sessionInfo = ReAuthenticate(sessionInfo);

                        return QueryViewDatas(sessionInfo, conversationData, queryRequests, refreshViews, out serverMessages);
                    }
                }
                catch (Exception exe)
                {
                    _logger.Error(exe.Message, exe);
                }
                throw;
            }
        }
        /// <summary>
        /// Validates the requests and then sends them as one batch, returning one result list and
        /// the server messages.
        /// </summary>
        private IList<QueryRequestResult> QueryViewDatas(SessionInfo sessionInfo, ConversationData conversationData, IEnumerable<QueryRequest> queryRequests, bool refreshViews, out IList<ServerMessageInfo> serverMessages)
        {
            if (queryRequests == null)
                throw new ArgumentNullException("queryRequests");

            // Only items that are ViewDataServiceRequest carry a depth; other QueryRequest kinds
            // pass this check untouched. The checks run before BeginWebServiceCall, so a rejected
            // argument never counts a call or touches the channel.
            if (queryRequests.Any(queryRequest => queryRequest is ViewDataServiceRequest && ((ViewDataServiceRequest)queryRequest).ResultViewDataDepth < 0))
                throw new ArgumentException("Depth must be >= 0.", "queryRequests");

            RiaWebServiceReference.RiaWebServiceClient client = null;
            try
            {
                client = BeginWebServiceCall(ref sessionInfo);
                using (new OperationContextScope(client.InnerChannel))
                {
                    AppendExtendedMetaInfoToOperationContext();

                    // ToArray enumerates the sequence again after the Any check above, so a lazily
                    // computed sequence is evaluated twice.
                    IAsyncResult result = client.BeginQueryViewDatas(sessionInfo, conversationData, queryRequests.ToArray(), refreshViews, null, null);
                    // The messages come back as an array and are exposed through the IList out
                    // parameter.
                    QueryRequestResult[] requestResults = client.EndQueryViewDatas(out ServerMessageInfo[] endMessages, result);
                    serverMessages = endMessages;

                    return requestResults;
                }
            }
            catch (Exception ex)
            {
                throw GetRiaException(ex);
            }
            finally
            {
                if (client != null)
                    EndWebServiceCall();
            }
        }

        /// <summary>
        /// Same single retry pattern; all three out lists come from the attempt that returns
        /// normally.
        /// </summary>
        IList<ViewData> IRiaService.UpdateViewDatasAndQueryResult(SessionInfo sessionInfo, ConversationData conversationData, IEnumerable<ViewData> viewDatasToUpdate, IEnumerable<QueryRequest> resultQueryRequests, out IList<EntityId> modifiedEntities, out IList<ServerMessageInfo> serverMessages, out IList<QualityAssessmentInfo> qualityAssessmentInfos)
        {
            try
            {
                return UpdateViewDatasAndQueryResult(sessionInfo, conversationData, viewDatasToUpdate, resultQueryRequests, out modifiedEntities, out serverMessages, out qualityAssessmentInfos);
            }
            catch (Exception ex)
            {
                try
                {
                    _logger.Error(ex.Message, ex);
                    if (ex is System.Security.Authentication.AuthenticationException || ex is MessageSecurityException || ex is CommunicationException)
                    {
                        if (_riaServiceClient != null)
                            _logger.InfoFormat("RiaServiceClient CommunicationState: {0}", _riaServiceClient.State);

                        Reconnect();
                        sessionInfo = ReAuthenticate(sessionInfo);

                        return UpdateViewDatasAndQueryResult(sessionInfo, conversationData, viewDatasToUpdate, resultQueryRequests, out modifiedEntities, out serverMessages, out qualityAssessmentInfos);
                    }
                }
                catch (Exception exe)
                {
                    _logger.Error(exe.Message, exe);
                }
                throw;
            }
        }

        /// <summary>
        /// Sends existing view data for update and, in the same round trip, the queries whose
        /// results the caller wants back.
        /// </summary>
        private IList<ViewData> UpdateViewDatasAndQueryResult(SessionInfo sessionInfo, ConversationData conversationData, IEnumerable<ViewData> viewDatasToUpdate, IEnumerable<QueryRequest> resultQueryRequests, out IList<EntityId> modifiedEntities, out IList<ServerMessageInfo> serverMessages, out IList<QualityAssessmentInfo> qualityAssessmentInfos)
        {
            if (viewDatasToUpdate == null)
                throw new ArgumentNullException("viewDatasToUpdate");

            if (resultQueryRequests == null)
                throw new ArgumentNullException("resultQueryRequests");

            // A null EntityId marks a view data as new; such items must go through
            // InsertViewDatasAndQueryResult, which applies the opposite check.
            if (viewDatasToUpdate.Any(viewDataToUpdate => viewDataToUpdate.EntityId == null))
                throw new InvalidOperationException("A view data without entity is considered new and can not be updated. Use Insert instead.");

            RiaWebServiceReference.RiaWebServiceClient client = null;
            try
            {
                client = BeginWebServiceCall(ref sessionInfo);
                using (new OperationContextScope(client.InnerChannel))
                {
                    AppendExtendedMetaInfoToOperationContext();

                    // Both sequences are materialised as arrays for the proxy; the view data list
                    // was already enumerated once by the check above.
                    IAsyncResult result = client.BeginUpdateAndQueryViewDatas(sessionInfo, conversationData, viewDatasToUpdate.ToArray(), resultQueryRequests.ToArray(), null, null);
                    IList<ViewData> viewDatas = client.EndUpdateAndQueryViewDatas(out EntityId[] endModifiedEntities, out ServerMessageInfo[] endMessages, out QualityAssessmentInfo[] endQualityAssessmentInfos, result);
                    modifiedEntities = endModifiedEntities;
                    serverMessages = endMessages;
                    qualityAssessmentInfos = endQualityAssessmentInfos;

                    return viewDatas;
                }
            }
            catch (Exception ex)
            {
                throw GetRiaException(ex);
            }
            finally
            {
                if (client != null)
                    EndWebServiceCall();
            }
        }

        /// <summary>
        /// Same single retry pattern, repeating the delete with the renewed session.
        /// </summary>
        void IRiaService.DeleteViewDatas(SessionInfo sessionInfo, ConversationData conversationData, IEnumerable<ViewDataId> viewDataIdsToDelete, out IList<EntityId> modifiedEntities, out IList<ServerMessageInfo> serverMessages, out IList<QualityAssessmentInfo> qualityAssessmentInfos)
        {
            try
            {
                DeleteViewDatas(sessionInfo, conversationData, viewDataIdsToDelete, out modifiedEntities, out serverMessages, out qualityAssessmentInfos);
            }
            catch (Exception ex)
            {
                try
                {
                    _logger.Error(ex.Message, ex);
                    if (ex is System.Security.Authentication.AuthenticationException || ex is MessageSecurityException || ex is CommunicationException)
                    {
                        if (_riaServiceClient != null)
                            _logger.InfoFormat("RiaServiceClient CommunicationState: {0}", _riaServiceClient.State);

                        Reconnect();
                        sessionInfo = ReAuthenticate(sessionInfo);

                        DeleteViewDatas(sessionInfo, conversationData, viewDataIdsToDelete, out modifiedEntities, out serverMessages, out qualityAssessmentInfos);
                        return;
                    }
                }
                catch (Exception exe)
                {
                    _logger.Error(exe.Message, exe);
                }
                throw;
            }
        }
        /// <summary>
        /// Deletes the view data identified by the given ids and reports the entities the server
        /// changed as a result.
        /// </summary>
        private void DeleteViewDatas(SessionInfo sessionInfo, ConversationData conversationData, IEnumerable<ViewDataId> viewDataIdsToDelete, out IList<EntityId> modifiedEntities, out IList<ServerMessageInfo> serverMessages, out IList<QualityAssessmentInfo> qualityAssessmentInfos)
        {
            if (viewDataIdsToDelete == null)
                throw new ArgumentNullException("viewDataIdsToDelete");

            // Every id must carry a non-empty Id string; one empty id rejects the whole batch
            // before anything is sent.
            if (viewDataIdsToDelete.Any(viewDataIdToDelete => string.IsNullOrEmpty(viewDataIdToDelete.Id)))
                throw new InvalidOperationException("Can't delete view data without id.");

            RiaWebServiceReference.RiaWebServiceClient client = null;
            try
            {
                client = BeginWebServiceCall(ref sessionInfo);
                using (new OperationContextScope(client.InnerChannel))
                {
                    AppendExtendedMetaInfoToOperationContext();

                    IAsyncResult result = client.BeginDeleteViewDatas(sessionInfo, conversationData, viewDataIdsToDelete.ToArray(), null, null);
                    // The End call returns the modified entity ids directly and the messages and
                    // assessments through its out arrays.
                    modifiedEntities = client.EndDeleteViewDatas(out ServerMessageInfo[] endMessages, out QualityAssessmentInfo[] endQualityAssessmentInfos, result);
                    serverMessages = endMessages;
                    qualityAssessmentInfos = endQualityAssessmentInfos;
                }
            }
            catch (Exception ex)
            {
                throw GetRiaException(ex);
            }
            finally
            {
                if (client != null)
                    EndWebServiceCall();
            }
        }

        /// <summary>
        /// Same single retry pattern, repeating the initialisation with the renewed session.
        /// </summary>
        IList<ViewData> IRiaService.InitViewDatas(SessionInfo sessionInfo, ConversationData conversationData, IEnumerable<InitRequest> initRequests, out IList<ServerMessageInfo> serverMessages)
        {
            try
            {
                return InitViewDatas(sessionInfo, conversationData, initRequests, out serverMessages);
            }
            catch (Exception ex)
            {
                try
                {
                    _logger.Error(ex.Message, ex);
                    if (ex is System.Security.Authentication.AuthenticationException || ex is MessageSecurityException || ex is CommunicationException)
                    {
                        if (_riaServiceClient != null)
                            _logger.InfoFormat("RiaServiceClient CommunicationState: {0}", _riaServiceClient.State);

                        Reconnect();
                        sessionInfo = ReAuthenticate(sessionInfo);

                        return InitViewDatas(sessionInfo, conversationData, initRequests, out serverMessages);
                    }
                }
                catch (Exception exe)
                {
                    _logger.Error(exe.Message, exe);
                }
                throw;
            }
        }
        /// <summary>
        /// Asks the server to create initial view data for each request, without storing anything
        /// through this call's own arguments.
        /// </summary>
        private IList<ViewData> InitViewDatas(SessionInfo sessionInfo, ConversationData conversationData, IEnumerable<InitRequest> initRequests, out IList<ServerMessageInfo> serverMessages)
        {
            if (initRequests == null)
                throw new ArgumentNullException("initRequests");

            // The three checks each cover every request before any is sent, so one bad InitRequest
            // rejects the whole batch.
            if (initRequests.Any(initRequest => string.IsNullOrEmpty(initRequest.ResultViewDataTypeId)))
                throw new ArgumentException("Can't initialize view data without resultViewDataTypeId.");

            if (initRequests.Any(initRequest => initRequest.OwnerEntityId == null))
                throw new ArgumentException("Can't initialize view data without ownerEntityId.");

            // A depth of zero is allowed; only negative depths are rejected.
            if (initRequests.Any(initRequest => initRequest.ResultViewDataDepth < 0))
                throw new ArgumentException("ResultViewDataDepth must be >= 0.");

            RiaWebServiceReference.RiaWebServiceClient client = null;
            try
            {
                client = BeginWebServiceCall(ref sessionInfo);
                using (new OperationContextScope(client.InnerChannel))
                {
                    AppendExtendedMetaInfoToOperationContext();

                    // Sent as one batch; the End call blocks until all view data come back.
                    IAsyncResult result = client.BeginInitViewDatas(sessionInfo, conversationData, initRequests.ToArray(), null, null);
                    IList<ViewData> viewDatas = client.EndInitViewDatas(out ServerMessageInfo[] endMessages, result);
                    serverMessages = endMessages;

                    return viewDatas;
                }
            }
            catch (Exception ex)
            {
                throw GetRiaException(ex);
            }
            finally
            {
                if (client != null)
                    EndWebServiceCall();
            }
        }

        /// <summary>
        /// Same single retry pattern, repeating the insert with the renewed session.
        /// </summary>
        IList<ViewData> IRiaService.InsertViewDatasAndQueryResult(SessionInfo sessionInfo, ConversationData conversationData, IEnumerable<InsertRequest> insertRequests, out IList<ViewData> additionalSubTreeRequestResults, out IList<EntityId> modifiedEntities, out IList<ServerMessageInfo> serverMessages, out IList<QualityAssessmentInfo> qualityAssessmentInfos)
        {
            // Set to null up front; each call below assigns it again when it returns normally.
            additionalSubTreeRequestResults = null;
            try
            {
                return InsertViewDatasAndQueryResult(sessionInfo, conversationData, insertRequests, out additionalSubTreeRequestResults, out modifiedEntities, out serverMessages, out qualityAssessmentInfos);
            }
            catch (Exception ex)
            {
                try
                {
                    _logger.Error(ex.Message, ex);
                    if (ex is System.Security.Authentication.AuthenticationException || ex is MessageSecurityException || ex is CommunicationException)
                    {
                        if (_riaServiceClient != null)
                            _logger.InfoFormat("RiaServiceClient CommunicationState: {0}", _riaServiceClient.State);

                        Reconnect();
                        sessionInfo = ReAuthenticate(sessionInfo);

                        return InsertViewDatasAndQueryResult(sessionInfo, conversationData, insertRequests, out additionalSubTreeRequestResults, out modifiedEntities, out serverMessages, out qualityAssessmentInfos);
                    }
                }
                catch (Exception exe)
                {
                    _logger.Error(exe.Message, exe);
                }
                throw;
            }
        }
        /// <summary>
        /// Inserts new view data and returns the resulting view data together with extra sub-trees,
        /// modified entities, messages and assessments.
        /// </summary>
        private IList<ViewData> InsertViewDatasAndQueryResult(SessionInfo sessionInfo, ConversationData conversationData, IEnumerable<InsertRequest> insertRequests, out IList<ViewData> additionalSubTreeRequestResults, out IList<EntityId> modifiedEntities, out IList<ServerMessageInfo> serverMessages, out IList<QualityAssessmentInfo> qualityAssessmentInfos)
        {
            if (insertRequests == null)
                throw new ArgumentNullException("insertRequests");

            // A ViewData that already has an EntityId exists on the server and belongs to
            // UpdateViewDatasAndQueryResult; this mirrors the check there.
            if (insertRequests.Any(insertRequest => insertRequest.ViewDataToInsert.EntityId != null))
                throw new InvalidOperationException("A view data with an entity id assigned can not be inserted. Use UpdateViewData instead.");

            if (insertRequests.Any(insertRequest => insertRequest.ResultViewDataDepth < 0))
                throw new ArgumentException("ResultViewDataDepth must be >= 0.");

            RiaWebServiceReference.RiaWebServiceClient client = null;
            try
            {
                client = BeginWebServiceCall(ref sessionInfo);
                using (new OperationContextScope(client.InnerChannel))
                {
                    AppendExtendedMetaInfoToOperationContext();

                    IAsyncResult result = client.BeginInsertViewDatasAndQueryResult(sessionInfo, conversationData, insertRequests.ToArray(), null, null);
                    // Each out array from the proxy is copied to its matching IList out parameter.
                    IList<ViewData> viewDatas = client.EndInsertViewDatasAndQueryResult(out ViewData[] endAdditionalSubTreeRequestResults, out EntityId[] endModifiedEntities, out ServerMessageInfo[] endMessages, out QualityAssessmentInfo[] endQualityAssessmentInfos, result);
                    modifiedEntities = endModifiedEntities;
                    additionalSubTreeRequestResults = endAdditionalSubTreeRequestResults;
                    serverMessages = endMessages;
                    qualityAssessmentInfos = endQualityAssessmentInfos;

                    return viewDatas;
                }
            }
            catch (Exception ex)
            {
                throw GetRiaException(ex);
            }
            finally
            {
                if (client != null)
                    EndWebServiceCall();
            }
        }

        /// <summary>
        /// Same single retry pattern after Reconnect and ReAuthenticate; all five out lists come
        /// from the attempt that returns normally.
        /// </summary>
        ViewData IRiaService.ExecuteOperation(SessionInfo sessionInfo, ConversationData conversationData, string modelServiceId, string operationId, ViewDataId contextViewDataId, IEnumerable<ViewData> inputViewDatas, IEnumerable<string> filter, IEnumerable<SubTreeRequest> resultSubTreeRequests, out IList<ViewData> resultViewDataSubTrees, out IList<EntityId> modifiedEntities, out IList<ViewDataInstanceId> movedAndRemovedViewDataIds, out IList<ServerMessageInfo> serverMessages, out IList<QualityAssessmentInfo> qualityAssessmentInfos)
        {
            try
            {
                return ExecuteOperation(sessionInfo, conversationData, modelServiceId, operationId, contextViewDataId, inputViewDatas, filter, resultSubTreeRequests, out resultViewDataSubTrees, out modifiedEntities, out movedAndRemovedViewDataIds, out serverMessages, out qualityAssessmentInfos);
            }
            catch (Exception ex)
            {
                try
                {
                    _logger.Error(ex.Message, ex);
                    if (ex is System.Security.Authentication.AuthenticationException || ex is MessageSecurityException || ex is CommunicationException)
                    {
                        //Retry mit Reauth
                        if (_riaServiceClient != null)
                            _logger.InfoFormat("RiaServiceClient CommunicationState: {0}", _riaServiceClient.State);

                        Reconnect();
                        sessionInfo = ReAuthenticate(sessionInfo);

                        return ExecuteOperation(sessionInfo, conversationData, modelServiceId, operationId, contextViewDataId, inputViewDatas, filter, resultSubTreeRequests, out resultViewDataSubTrees, out modifiedEntities, out movedAndRemovedViewDataIds, out serverMessages, out qualityAssessmentInfos);
                    }
                }
                catch (Exception exe)
                {
                    _logger.Error(exe.Message, exe);
                }
                throw;
            }
        }
        /// <summary>
        /// Runs a model service operation on the server and returns its result view data together
        /// with sub-trees, changed and moved ids, messages and assessments.
        /// </summary>
        private ViewData ExecuteOperation(SessionInfo sessionInfo, ConversationData conversationData, string modelServiceId, string operationId, ViewDataId contextViewDataId, IEnumerable<ViewData> inputViewDatas, IEnumerable<string> filter, IEnumerable<SubTreeRequest> resultSubTreeRequests, out IList<ViewData> resultViewDataSubTrees, out IList<EntityId> modifiedEntities, out IList<ViewDataInstanceId> movedAndRemovedViewDataIds, out IList<ServerMessageInfo> serverMessages, out IList<QualityAssessmentInfo> qualityAssessmentInfos)
        {
            RiaWebServiceReference.RiaWebServiceClient client = null;
            try
            {
                client = BeginWebServiceCall(ref sessionInfo);
                // A null resultSubTreeRequests is sent as an empty array; inputViewDatas and
                // filter are converted with ToArray directly.
                SubTreeRequest[] subTreesToDelete = resultSubTreeRequests == null ? new SubTreeRequest[0] : resultSubTreeRequests.ToArray();

                using (new OperationContextScope(client.InnerChannel))
                {
                    AppendExtendedMetaInfoToOperationContext();

                    // The operation is named by modelServiceId and operationId and applied in the
                    // context of contextViewDataId.
                    IAsyncResult result = client.BeginExecuteOperation(sessionInfo, conversationData, modelServiceId, operationId, contextViewDataId, inputViewDatas.ToArray(), filter.ToArray(), subTreesToDelete, null, null);
                    ViewData viewData = client.EndExecuteOperation(out ViewData[] endResultViewDataSubTrees, out EntityId[] endModifiedEntities, out ViewDataInstanceId[] endMovedAndRemovedViewDataIds, out ServerMessageInfo[] endMessages, out QualityAssessmentInfo[] endQualityAssessmentInfos, result);
                    modifiedEntities = endModifiedEntities;
                    movedAndRemovedViewDataIds = endMovedAndRemovedViewDataIds;
                    resultViewDataSubTrees = endResultViewDataSubTrees;
                    serverMessages = endMessages;
                    qualityAssessmentInfos = endQualityAssessmentInfos;

                    return viewData;
                }
            }
            catch (Exception ex)
            {
                throw GetRiaException(ex);
            }
            finally
            {
                if (client != null)
                    EndWebServiceCall();
            }
        }

        /// <summary>
        /// Same single retry pattern, repeating the start of the operation with the renewed
        /// session.
        /// </summary>
        void IRiaService.BeginExecuteOperation(SessionInfo sessionInfo, ConversationData conversationData, string modelServiceId, string operationId, ViewDataId contextViewDataId, IEnumerable<ViewData> inputViewDatas, out IList<ServerMessageInfo> serverMessages, out IList<QualityAssessmentInfo> qualityAssessmentInfos)
        {
            try
            {
                BeginExecuteOperation(sessionInfo, conversationData, modelServiceId, operationId, contextViewDataId, inputViewDatas, out serverMessages, out qualityAssessmentInfos);
            }
            catch (Exception ex)
            {
                try
                {
                    _logger.Error(ex.Message, ex);
                    if (ex is System.Security.Authentication.AuthenticationException || ex is MessageSecurityException || ex is CommunicationException)
                    {
                        if (_riaServiceClient != null)
                            _logger.InfoFormat("RiaServiceClient CommunicationState: {0}", _riaServiceClient.State);

                        Reconnect();
                        sessionInfo = ReAuthenticate(sessionInfo);

                        BeginExecuteOperation(sessionInfo, conversationData, modelServiceId, operationId, contextViewDataId, inputViewDatas, out serverMessages, out qualityAssessmentInfos);
                        return;
                    }
                }
                catch (Exception exe)
                {
                    _logger.Error(exe.Message, exe);
                }
                throw;
            }
        }
        /// <summary>
        /// Starts a model service operation and returns only the server messages and
        /// quality-assessment infos, with no view data or modified entities.
        /// </summary>
        private void BeginExecuteOperation(SessionInfo sessionInfo, ConversationData conversationData, string modelServiceId, string operationId, ViewDataId contextViewDataId, IEnumerable<ViewData> inputViewDatas, out IList<ServerMessageInfo> serverMessages, out IList<QualityAssessmentInfo> qualityAssessmentInfos)
        {
            RiaWebServiceReference.RiaWebServiceClient client = null;
            try
            {
                client = BeginWebServiceCall(ref sessionInfo);
                using (new OperationContextScope(client.InnerChannel))
                {
                    AppendExtendedMetaInfoToOperationContext();

                    // The proxy pair is named BeginBeginExecuteOperation and
                    // EndBeginExecuteOperation; it is used synchronously like the other calls.
                    IAsyncResult result = client.BeginBeginExecuteOperation(sessionInfo, conversationData, modelServiceId, operationId, contextViewDataId, inputViewDatas.ToArray(), null, null);
                    ServerMessageInfo[] endServerMessages = client.EndBeginExecuteOperation(out QualityAssessmentInfo[] endQualityAssessmentInfos, result);
                    serverMessages = endServerMessages;
                    qualityAssessmentInfos = endQualityAssessmentInfos;
                }
            }
            catch (Exception ex)
            {
                throw GetRiaException(ex);
            }
            finally
            {
                if (client != null)
                    EndWebServiceCall();
            }
        }

        /// <summary>
        /// Logs on through a server model operation and returns the new SessionInfo through the out
        /// parameter. It uses the parameterless BeginWebServiceCall since no session exists yet to
        /// renew, and it has no retry wrapper.
        /// </summary>
        public ViewData ExecuteLogOnClientOperation(string modelServiceId, string operationId, ViewData inputViewData, IEnumerable<string> filter, out SessionInfo sessionInfo, out IList<ServerMessageInfo> serverMessages)
        {
            RiaWebServiceReference.RiaWebServiceClient client = null;
            try
            {
                client = BeginWebServiceCall();
                using (new OperationContextScope(client.InnerChannel))
                {
                    AppendExtendedMetaInfoToOperationContext();

                    // filter.ToArray runs inside the try, so a null filter also leads to the
                    // log-off attempt below.
                    IAsyncResult result = client.BeginExecuteLogOnClientOperation(modelServiceId, operationId, inputViewData, filter.ToArray(), null, null);
                    ServerMessageInfo[] endServerMessages;
                    ViewData viewData = client.EndExecuteLogOnClientOperation(out sessionInfo, out endServerMessages, result);
                    serverMessages = endServerMessages;
                    // Subscribers learn the new session before the result returns. Handler
                    // exceptions are traced and swallowed in RaiseAuthenticatedEvent, so they
                    // cannot fail the logon.
                    RaiseAuthenticatedEvent(sessionInfo);

                    return viewData;
                }
            }
            catch (Exception ex)
            {
                // When a client was obtained, a log-off with null session and ids is sent in a
                // fresh header scope after any failure. Its own failure is ignored, so the caller
                // sees the mapped original exception.
                try
                {
                    if (client != null)
                    {
                        using (new OperationContextScope(client.InnerChannel))
                        {
                            AppendExtendedMetaInfoToOperationContext();

                            client.ExecuteLogOffClientOperation(null, null, null);
                        }
                    }
                }
                catch (Exception)
                {
                    // ignore by design
                }
                // GetRiaException maps login-related faults, for example LoginFault to
                // LoginException.
                throw GetRiaException(ex);
            }
            finally
            {
                if (client != null)
                    EndWebServiceCall();
            }
        }

        /// <summary>
        /// Is called, if the user who have used the riaClient use a dummy user who have no rights to use the RiaService
        /// </summary>
        /// <param name="sessionInfo"></param>
        /// <returns></returns>
        public SessionInfo ReAuthenticate(SessionInfo sessionInfo)
        {
            // Uses the parameterless BeginWebServiceCall, so when it is called from
            // BeginWebServiceCall itself or after Reconnect it never tries to renew the session a
            // second time.
            RiaWebServiceReference.RiaWebServiceClient client = null;
            try
            {
                client = BeginWebServiceCall();
                using (new OperationContextScope(client.InnerChannel))
                {
                    AppendExtendedMetaInfoToOperationContext();

                    IAsyncResult result = client.BeginReAuthenticate(sessionInfo, null, null);
                    SessionInfo newSessionInfo = client.EndReAuthenticate(result);
                    // Subscribers receive the renewed session, as after a log-on.
                    RaiseAuthenticatedEvent(newSessionInfo);

                    return newSessionInfo;
                }
            }
            catch (Exception ex)
            {
                throw GetRiaException(ex);
            }
            finally
            {
                if (client != null)
                    EndWebServiceCall();
            }
        }

        /// <summary>
        /// Raised with the new SessionInfo after a successful log-on or reauthentication, including
        /// the silent ones inside BeginWebServiceCall and the retry wrappers.
        /// </summary>
        public event AuthenticatedEventHandler AuthenticatedEvent;

        /// <summary>
        /// Delivers the new session to each subscriber in turn; a null delegate means there are no
        /// subscribers and nothing is done.
        /// </summary>
        private void RaiseAuthenticatedEvent(SessionInfo newSessionInfo)
        {
            // Copying the delegate first means a concurrent unsubscription cannot turn the field
            // null between the check and the loop.
            AuthenticatedEventHandler authenticatedAuthenticatedEventHandler = AuthenticatedEvent;

            if (authenticatedAuthenticatedEventHandler == null)
                return;

            // Invoking each subscriber separately means one throwing handler does not keep the
            // rest from receiving the new session.
            foreach (AuthenticatedEventHandler invocationHandler in authenticatedAuthenticatedEventHandler.GetInvocationList().Cast<AuthenticatedEventHandler>())
            {
                try
                {
                    invocationHandler(this, new AuthenticatedEventArgs(newSessionInfo));
                }
                catch (Exception ex)
                {
                    Trace.TraceError(ex.Message);
                }
            }
        }

        /// <summary>
        /// Ends the session on the server and then closes and drops the channel, so the next call
        /// made through this instance opens a new one.
        /// </summary>
        public void ExecuteLogOffClientOperation(SessionInfo sessionInfo, string modelServiceId, string operationId)
        {
            // Stops the probe before the log-off call. If BeginWebServiceCall below has to reopen
            // the channel, it restarts the timer.
            _checkForServiceTimer.Change(-1, -1);
            RiaWebServiceReference.RiaWebServiceClient client = null;
            try
            {
                // Passed by ref, so a reopened channel renews the session before the log-off is
                // sent, and the renewed session is what the server receives.
                client = BeginWebServiceCall(ref sessionInfo);
                using (new OperationContextScope(client.InnerChannel))
                {
                    AppendExtendedMetaInfoToOperationContext();

                    client.ExecuteLogOffClientOperation(sessionInfo, modelServiceId, operationId);
                }
            }
            catch (Exception ex)
            {
                throw GetRiaException(ex);
            }
            finally
            {
                if (client != null)
                    EndWebServiceCall();

                // Runs whether or not the log-off call failed, so the channel is closed and
                // dropped either way.
                try
                {
                    _riaServiceClient.Close();
                    // Cleared only after Close returns. If Close throws, the old proxy stays in
                    // the field, and the next BeginWebServiceCall replaces it unless its state is
                    // still Opened.
                    _riaServiceClient = null;
                    Trace.TraceInformation("RIAServices connection closed.");
                }
                catch (Exception)
                {
                    // ignored
                }
            }
        }

        /// <summary>
        /// Turns a typed WCF FaultException into the matching framework exception, building inner
        /// exceptions from the fault's InnerError chain. An exception that matches none of the
        /// branches, including communication errors and timeouts, is returned unchanged so the
        /// retry wrappers can still test its type.
        /// </summary>
        private Exception GetRiaException(Exception exception)
        {
            Exception ex = exception;
            // Exactly one branch applies, chosen by the fault detail type carried in the
            // FaultException.
            if (exception is FaultException<MultiUserFault>)
            {
                MultiUserFault fault = ((FaultException<MultiUserFault>)exception).Detail;
                Exception innerEx = BuildException(fault.InnerError);

                // A FaultType outside these four cases leaves ex as the original FaultException.
                switch (fault.FaultType)
                {
                    case MultiUserFaultType.ElementLockByAnotherUser:
                        ex = new MultiUserException(MultiUserExceptionKind.ElementLockByAnotherUser, fault.Message, innerEx);
                        break;
                    case MultiUserFaultType.ParentDeleted:
                        ex = new MultiUserException(MultiUserExceptionKind.ParentEntityDeleted, fault.Message, innerEx);
                        break;
                    case MultiUserFaultType.EntityVersionConflict:
                        ex = new MultiUserException(MultiUserExceptionKind.EntityVersionConflict, fault.Message, innerEx);
                        break;
                    case MultiUserFaultType.EntityDeleted:
                        ex = new MultiUserException(MultiUserExceptionKind.EntityDeleted, fault.Message, innerEx);
                        break;
                }
            }
            else if (exception is FaultException<SemanticFault>)
            {
                SemanticFault fault = ((FaultException<SemanticFault>)exception).Detail;
                // The semantic fault's key and its Details list, copied to an array, are carried
                // into the SemanticException.
                ex = new SemanticException(fault.Key, fault.Message, BuildException(fault.InnerError), fault.Details.ToArray());
            }
            else if (exception is FaultException<ValidationFault>)
            {
                ValidationFault fault = ((FaultException<ValidationFault>)exception).Detail;
                ex = new ValidationException(fault.Key, fault.Message, BuildException(fault.InnerError));
            }
            else if (exception is FaultException<GeneralFault>)
            {
                GeneralFault fault = ((FaultException<GeneralFault>)exception).Detail;
                // A GeneralFault becomes a plain Exception with its message and inner chain, built
                // by BuildException.
                ex = BuildException(fault);
            }
            else if (exception is FaultException<LicenseFault>)
            {
                LicenseFault fault = ((FaultException<LicenseFault>)exception).Detail;
                ex = new LicenseException(fault.Message, BuildException(fault.InnerError));
            }
            else if (exception is FaultException<AuthenticationFault>)
            {
                AuthenticationFault fault = ((FaultException<AuthenticationFault>)exception).Detail;
                // Becomes an AuthenticationException, so the retry wrappers treat a
                // server-reported authentication fault like a failed authentication on the
                // channel.
                ex = new System.Security.Authentication.AuthenticationException(fault.Message, BuildException(fault.InnerError));
            }
            else if (exception is FaultException<InsufficientAccessRightsFault>)
            {
                InsufficientAccessRightsFault fault = ((FaultException<InsufficientAccessRightsFault>)exception).Detail;
                // Both the required and the existing access kind are kept, so the caller can tell
                // what was missing.
                ex = new InsufficientAccessRightsException(fault.RequiredAccessKind, fault.ExistingAccessKind, fault.Message, BuildException(fault.InnerError));
            }
            else if (exception is FaultException<DatabaseVersionConflictFault>)
            {
                DatabaseVersionConflictFault fault = ((FaultException<DatabaseVersionConflictFault>)exception).Detail;
                ex = new DatabaseVersionConflictException(fault.Message, BuildException(fault.InnerError));
            }
            else if (exception is FaultException<ClientVersionConflictFault>)
            {
                ClientVersionConflictFault fault = ((FaultException<ClientVersionConflictFault>)exception).Detail;
                // The server's product version is passed on, so the caller can report which
                // version the server expects.
                ex = new ClientVersionConflictException(fault.Message, BuildException(fault.InnerError), fault.ServerProductVersion);
            }
            else if (exception is FaultException<LoginFault>)
            {
                LoginFault fault = ((FaultException<LoginFault>)exception).Detail;
                ex = new LoginException(fault.Message, BuildException(fault.InnerError));
            }
            else if (exception is FaultException<AggregateFault>)
            {
                AggregateFault fault = ((FaultException<AggregateFault>)exception).Detail;
                // Each inner fault is mapped by BuildExceptionFromFault, so nested faults become
                // nested exceptions inside the AggregateException.
                ex = new AggregateException(fault.Message, fault.InnerFaults.Select(BuildExceptionFromFault));
            }

            // Either the mapped exception or the original exception unchanged.
            return ex;
        }

        /// <summary>
        /// Same mapping as GetRiaException, but for Fault objects received as data: the out fault
        /// of EndCheckConversationState and the inner faults of an AggregateFault.
        /// </summary>
        private Exception BuildExceptionFromFault(Fault fault)
        {
            // No fault means no exception; CheckConversationState relies on this to report
            // success.
            if (fault == null)
                return null;

            // Stays null when the fault matches none of the branches below, or is a MultiUserFault
            // with an unlisted FaultType.
            Exception ex = null;
            if (fault is MultiUserFault)
            {
                MultiUserFault multiUserFault = fault as MultiUserFault;
                Exception innerEx = BuildException(multiUserFault.InnerError);

                switch (multiUserFault.FaultType)
                {
                    case MultiUserFaultType.ElementLockByAnotherUser:
                        ex = new MultiUserException(MultiUserExceptionKind.ElementLockByAnotherUser, multiUserFault.Message, innerEx);
                        break;
                    case MultiUserFaultType.ParentDeleted:
                        ex = new MultiUserException(MultiUserExceptionKind.ParentEntityDeleted, multiUserFault.Message, innerEx);
                        break;
                    case MultiUserFaultType.EntityVersionConflict:
                        ex = new MultiUserException(MultiUserExceptionKind.EntityVersionConflict, multiUserFault.Message, innerEx);
                        break;
                    case MultiUserFaultType.EntityDeleted:
                        ex = new MultiUserException(MultiUserExceptionKind.EntityDeleted, multiUserFault.Message, innerEx);
                        break;
                }
            }
            else if (fault is SemanticFault)
            {
                SemanticFault semanticFault = fault as SemanticFault;
                ex = new SemanticException(semanticFault.Key, semanticFault.Message, BuildException(semanticFault.InnerError), semanticFault.Details.ToArray());
            }
            else if (fault is ValidationFault)
            {
                ValidationFault validationFault = fault as ValidationFault;
                ex = new ValidationException(validationFault.Key, validationFault.Message, BuildException(validationFault.InnerError));
            }
            else if (fault is GeneralFault)
            {
                GeneralFault generalFault = fault as GeneralFault;
                ex = BuildException(generalFault);
            }
            else if (fault is LicenseFault)
            {
                LicenseFault licenseFault = fault as LicenseFault;
                ex = new LicenseException(licenseFault.Message, BuildException(licenseFault.InnerError));
            }
            else if (fault is AuthenticationFault)
            {
                AuthenticationFault authenticationFault = fault as AuthenticationFault;
                ex = new System.Security.Authentication.AuthenticationException(authenticationFault.Message, BuildException(authenticationFault.InnerError));
            }
            else if (fault is InsufficientAccessRightsFault)
            {
                InsufficientAccessRightsFault insufficientAccessRightsFault = fault as InsufficientAccessRightsFault;
                ex = new InsufficientAccessRightsException(insufficientAccessRightsFault.RequiredAccessKind, insufficientAccessRightsFault.ExistingAccessKind, insufficientAccessRightsFault.Message, BuildException(insufficientAccessRightsFault.InnerError));
            }
            else if (fault is DatabaseVersionConflictFault)
            {
                DatabaseVersionConflictFault databaseVersionConflictFault = fault as DatabaseVersionConflictFault;
                ex = new DatabaseVersionConflictException(databaseVersionConflictFault.Message, BuildException(databaseVersionConflictFault.InnerError));
            }
            else if (fault is ClientVersionConflictFault)
            {
                ClientVersionConflictFault clientVersionConflictFault = fault as ClientVersionConflictFault;
                ex = new ClientVersionConflictException(clientVersionConflictFault.Message, BuildException(clientVersionConflictFault.InnerError), clientVersionConflictFault.ServerProductVersion);
            }
            else if (fault is LoginFault)
            {
                LoginFault loginFault = fault as LoginFault;
                // This LoginException also receives the fault's LoginAttemptId.
                ex = new LoginException(loginFault.Message, BuildException(loginFault.InnerError), loginFault.LoginAttemptId);
            }
            else if (fault is AggregateFault)
            {
                AggregateFault aggregateFault = fault as AggregateFault;
                // Recurses into this method for each inner fault, so an aggregate of aggregates
                // maps level by level.
                ex = new AggregateException(aggregateFault.Message, aggregateFault.InnerFaults.Select(BuildExceptionFromFault));
            }

            return ex;
        }

        /// <summary>
        /// Turns a GeneralFault and its InnerError chain into nested plain exceptions, returning
        /// null for a null fault, which ends the recursion.
        /// </summary>
        private Exception BuildException(GeneralFault fault)
        {
            if (fault == null)
                return null;
            // For example, a fault with message A whose InnerError has message B and no InnerError
            // becomes Exception("A") wrapping Exception("B") wrapping null.
            return new Exception(fault.Message, BuildException(fault.InnerError));
        }

        /// <summary>
        /// Sends one chunk of a large payload together with its ChunkSequenceKind. There are no
        /// argument checks and no retry; failures are mapped by GetRiaException.
        /// </summary>
        public void PutLargeData(SessionInfo sessionInfo, ConversationData conversationData, StreamIdentificator streamIdentificator, byte[] chunkToRead, ChunkSequenceKind chunkSequenceKind)
        {
            RiaWebServiceReference.RiaWebServiceClient client = null;
            try
            {
                client = BeginWebServiceCall(ref sessionInfo);
                using (new OperationContextScope(client.InnerChannel))
                {
                    AppendExtendedMetaInfoToOperationContext();

                    IAsyncResult result = client.BeginPutLargeData(sessionInfo, conversationData, streamIdentificator, chunkToRead, chunkSequenceKind, null, null);
                    client.EndPutLargeData(result);
                }
            }
            catch (Exception ex)
            {
                throw GetRiaException(ex);
            }
            finally
            {
                if (client != null)
                    EndWebServiceCall();
            }
        }

        /// <summary>
        /// Fetches one chunk of the large payload named by streamIdentificator, with no retry and
        /// with failures mapped by GetRiaException.
        /// </summary>
        public byte[] GetLargeData(SessionInfo sessionInfo, ConversationData conversationData, StreamIdentificator streamIdentificator, out ChunkSequenceKind chunkSequenceKind)
        {
            RiaWebServiceReference.RiaWebServiceClient client = null;
            try
            {
                client = BeginWebServiceCall(ref sessionInfo);
                using (new OperationContextScope(client.InnerChannel))
                {
                    AppendExtendedMetaInfoToOperationContext();

                    IAsyncResult result = client.BeginGetLargeData(sessionInfo, conversationData, streamIdentificator, null, null);
                    // The kind of the returned chunk comes back through the out parameter
                    // alongside its bytes.
                    return client.EndGetLargeData(out chunkSequenceKind, result);
                }
            }
            catch (Exception ex)
            {
                throw GetRiaException(ex);
            }
            finally
            {
                if (client != null)
                    EndWebServiceCall();
            }
        }

        /// <summary>
        /// Same local state check as IsConnected; it sends nothing to the server.
        /// </summary>
        public bool IsServiceConnected()
        {
            return IsConnected;
        }

        #endregion

        /// <summary>
        /// Runs on the finalizer thread. It drops all AuthenticatedEvent subscribers and closes the
        /// channel if one is still held, and swallows every error, since an exception escaping a
        /// finalizer ends the process.
        /// </summary>
        ~RiaService()
        {
            try
            {
                if (_riaServiceClient != null)
                {
                    AuthenticatedEvent = null;
                    _riaServiceClient.Close();
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

    }
}
