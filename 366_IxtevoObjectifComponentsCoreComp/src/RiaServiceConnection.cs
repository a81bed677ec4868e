/*
 * Connects the client to a RIA web service endpoint and exposes product details read from the
 * entry assembly's file version info. Each Connect method builds a RiaService for an endpoint
 * derived from the base address, hands it to ViewModelService.SetRiaService and records the base
 * address on the application; Disconnect clears both. TryConnect and
 * TryConnectWithCustomCredentials wrap these methods, turning exceptions into localized error
 * messages and a false result. ClientKind is static state that selects both the reported client
 * type and the registry key that ApplicationVersion reads the build number from.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Security;
using System.ServiceModel;
using System.ServiceModel.Security;
using log4net;
using Microsoft.Win32;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaWebServiceClient;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices
{
  public class RiaServiceConnection
  {
    #region Attributes

    private static readonly ILog _logger = LogManager.GetLogger(typeof(RiaServiceConnection));

    #endregion Attributes

    public static RiaServiceConnection Instance { get; set; }

    /// <summary>
    /// Static state shared by every caller; it decides both ConnectedApplicationClientType and
    /// whether ApplicationVersion reads the Client or the WebService registry key.
    /// </summary>
    public static ClientKind ClientKind { get; set; }

    /// <summary>
    /// Any ClientKind not listed maps to Undefined.
    /// </summary>
    public static ConnectedApplicationClientType ConnectedApplicationClientType
    {
      get
      {
        switch (ClientKind)
        {
          case ClientKind.Client:
            return ConnectedApplicationClientType.DesktopClient;
          case ClientKind.WebClient:
            return ConnectedApplicationClientType.WebClient;
          case ClientKind.TabletClient:
            return ConnectedApplicationClientType.MobileClient;
        }

        return ConnectedApplicationClientType.Undefined;
      }
    }

    public static string ProductName
    {
      get
      {
        var fileVersionInfo = GetProductFileVersionInfo();

        // Uses FileDescription when ProductName is null or empty, the same fallback
        // ApplicationVersion applies when it builds its registry path.
        return string.IsNullOrEmpty(fileVersionInfo.ProductName) ? fileVersionInfo.FileDescription : fileVersionInfo.ProductName;
      }
    }

    public static Version ApplicationVersion
    {
      get
      {
        var fileVersionInfo = GetProductFileVersionInfo();

        // Major and minor come from the product version in the file version info; only the build
        // part can come from the registry.
        var productMajorPart = fileVersionInfo.ProductMajorPart;
        var productMinorPart = fileVersionInfo.ProductMinorPart;
        var companyName = fileVersionInfo.CompanyName;
        var productName = !string.IsNullOrEmpty(fileVersionInfo.ProductName) ? fileVersionInfo.ProductName : fileVersionInfo.FileDescription;

        // Every kind other than Client reads the WebService key. Example: company X,
        // product P, version 3.2 for a UI client gives Software\X\P\3.2\Client.
        var registryPath = $@"Software\{companyName}\{productName}\{productMajorPart}.{productMinorPart}\{(ClientKind == ClientKind.Client ? "Client" : "WebService")}";
        var registryPathWow64 = $@"Software\Wow6432Node\{companyName}\{productName}\{productMajorPart}.{productMinorPart}\{(ClientKind == ClientKind.Client ? "Client" : "WebService")}";

        // The native key is tried first and then the Wow6432Node key, where 32-bit registry
        // entries sit on 64-bit Windows; if neither opens, or BuildVersion is missing or not an
        // integer, only major and minor are returned, so 3.2 with BuildVersion "1450" gives
        // 3.2.1450 but a missing value gives 3.2.
        using (var key = Registry.LocalMachine.OpenSubKey(registryPath) ?? Registry.LocalMachine.OpenSubKey(registryPathWow64))
        {
          if (key != null)
          {
            var buildVersion = key.GetValue("BuildVersion") as string;
            if (int.TryParse(buildVersion, out int build))
            {
              return new Version(productMajorPart, productMinorPart, build);
            }
          }
        }

        return new Version(productMajorPart, productMinorPart);
      }
    }

    public static string Copyright
    {
      get
      {
        var fileVersionInfo = GetProductFileVersionInfo();

        return string.IsNullOrEmpty(fileVersionInfo.LegalCopyright) ? "Copyright © ixteVo GmbH" : fileVersionInfo.LegalCopyright;
      }
    }

    private static FileVersionInfo GetProductFileVersionInfo()
    {
      // GetEntryAssembly returns null when no managed entry point started the process, so the
      // assembly holding this class is used instead; every property call reads the version info
      // again.
      var assembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();

      return FileVersionInfo.GetVersionInfo(assembly.Location);
    }

    /// <summary>
    /// Tries the Windows authentication endpoint with the given credentials first, and falls back
    /// to user name and password authentication when that endpoint is not found or security
    /// negotiation fails. Success returns true with a null errorMessage; failure returns false with
    /// a localized message.
    /// </summary>
    public bool TryConnectWithCustomCredentials(string endpointBaseAddress, string userName, SecureString password, out string errorMessage)
    {
      // Stays empty unless the first attempt failed security negotiation; once set, it becomes the
      // error message for any later failure of the fallback, so the user sees the negotiation
      // problem rather than the fallback's error.
      var serverExceptionsSecurityNegotiation = string.Empty;

      try
      {
        // Only the two exception types caught below trigger the fallback; any other exception from
        // the first attempt, and any exception thrown by the fallback itself, reaches the outer
        // catches.
        try
        {
          _logger.Info("Trying to connect with windows authentication...");
          ConnectWithWindowsAuthenticationAndCustomCredentials(endpointBaseAddress, userName, password);
          _logger.InfoFormat("ConnectWithWindowsAuthenticationAndCustomCredentials: {0}, User={1}", endpointBaseAddress, userName);
        }
        catch (EndpointNotFoundException)
        {
          _logger.Info("Trying to connect with username and password authentication...");
          ConnectWithUserNamePasswordAuthentication(endpointBaseAddress, userName, password);
          _logger.InfoFormat("ConnectWithUserNamePasswordAuthentication: {0}, User={1} (ConnectWithWindowsAuthenticationAndCustomCredentials failed with EndpointNotFoundException)", endpointBaseAddress, userName);
        }
        catch (SecurityNegotiationException e)
        {
          serverExceptionsSecurityNegotiation = string.Format(LocalizationService.Localize("Server_Exceptions_SecurityNegotiation"));
          _logger.Error(serverExceptionsSecurityNegotiation, e);

          _logger.Info("Trying to connect with username and password authentication...");
          ConnectWithUserNamePasswordAuthentication(endpointBaseAddress, userName, password);
          _logger.InfoFormat("ConnectWithUserNamePasswordAuthentication: {0}, User={1} (ConnectWithWindowsAuthenticationAndCustomCredentials failed with SecurityNegotiationException)", endpointBaseAddress, userName);
        }
      }
      catch (SecurityNegotiationException securityNegotiationException)
      {
        // SecurityNegotiationException derives from CommunicationException, so this catch must
        // stay ahead of the CommunicationException catch or it would never run.
        if (serverExceptionsSecurityNegotiation.Length == 0)
        {
          var message = string.Format(LocalizationService.Localize("Server_Exceptions_SecurityNegotiation"));
          _logger.Error(message + Environment.NewLine + ExceptionToMessage(securityNegotiationException), securityNegotiationException);
          errorMessage = message;
        }
        else
        {
          errorMessage = serverExceptionsSecurityNegotiation;
        }
        return false;
      }

      catch (CommunicationException communicationException)
      {
        if (serverExceptionsSecurityNegotiation.Length == 0)
        {
          var message = string.Format(LocalizationService.Localize("Server_Exceptions_Communication"));
          _logger.Error(message + Environment.NewLine + ExceptionToMessage(communicationException), communicationException);
          errorMessage = message;
        }
        else
        {
          errorMessage = serverExceptionsSecurityNegotiation;
        }

        // When the server fault's code name parses as a number, for example "3", that number is
        // reported with the user name and client info as a failed login attempt; errors from this
        // report are swallowed so the false result and the message are kept.
        if (communicationException.InnerException is FaultException faultException)
        {
          errorMessage = errorMessage + Environment.NewLine + faultException.Message;
          if (faultException.Code != null && long.TryParse(faultException.Code.Name, out var result))
          {
            try
            {
              var authenticationClient = new RiaUserCredentialService(endpointBaseAddress);
              authenticationClient.LogFailedLoginAttempt(userName, ViewModelService.ConnectedApplicationClientInfo, result);
            }
            catch
            {
              // Do NOTHING!!! - Make sure this doesn't disturb in normal workflow!!!
            }
          }
        }

        return false;
      }
      catch (Exception exception)
      {
        if (serverExceptionsSecurityNegotiation.Length == 0)
        {
          var message = string.Format(LocalizationService.Localize("Server_Exceptions_CommonLogon"));
          _logger.Error(message + Environment.NewLine + ExceptionToMessage(exception), exception);
          errorMessage = message;
        }
        else
        {
          errorMessage = serverExceptionsSecurityNegotiation;
        }
        return false;
      }
      _logger.InfoFormat("Connected to {0}", endpointBaseAddress);
      errorMessage = null;
      return true;
    }

    /// <summary>
    /// Joins the message of the exception and of each inner exception in turn, separated by a blank
    /// line: an outer "A" wrapping "B" gives A, an empty line, then B.
    /// </summary>
    public static string ExceptionToMessage(Exception e)
    {
      var result = e.Message;
      var exception = e.InnerException;
      while (exception != null)
      {
        result = result + Environment.NewLine + Environment.NewLine + exception.Message;
        exception = exception.InnerException;
      }
      return result;
    }

    /// <summary>
    /// Connects with Windows authentication under the current identity, with no fallback endpoint,
    /// and maps each exception type to its own localized message; TimeoutException is not a
    /// CommunicationException, so it needs a catch of its own.
    /// </summary>
    public bool TryConnect(string endpointBaseAddress, out string errorMessage)
    {
      try
      {
        _logger.InfoFormat("ConnectWithWindowsAuthentication: {0}", endpointBaseAddress);
        ConnectWithWindowsAuthentication(endpointBaseAddress);
      }
      catch (SecurityNegotiationException securityNegotiationException)
      {
        var message = string.Format(LocalizationService.Localize("Server_Exceptions_SecurityNegotiation"));
        _logger.Error(message + Environment.NewLine + ExceptionToMessage(securityNegotiationException), securityNegotiationException);
        errorMessage = message;
        return false;
      }
      catch (CommunicationException communicationException)
      {
        var message = string.Format(LocalizationService.Localize("Server_Exceptions_Communication"));
        _logger.Error(message + Environment.NewLine + ExceptionToMessage(communicationException), communicationException);
        errorMessage = message;
        return false;
      }
      catch (TimeoutException timeoutException)
      {
        var message = string.Format(LocalizationService.Localize("Server_Exceptions_Timeout"));
        _logger.Error(message + Environment.NewLine + ExceptionToMessage(timeoutException), timeoutException);
        errorMessage = message;
        return false;
      }
      catch (Exception exception)
      {
        var message = string.Format(LocalizationService.Localize("Server_Exceptions_CommonLogon"));
        _logger.Error(message + Environment.NewLine + ExceptionToMessage(exception), exception);
        errorMessage = message;
        return false;
      }
      _logger.InfoFormat("Connected to {0}", endpointBaseAddress);
      errorMessage = null;
      return true;
    }

    #region UserNamePasswordAuthentication

    /// <summary>
    /// Builds the user name endpoint by appending /userNameAuthentication to the base address;
    /// errors are logged and rethrown so TryConnectWithCustomCredentials can turn them into
    /// messages.
    /// </summary>
    public virtual void ConnectWithUserNamePasswordAuthentication(string endpointBaseAddress, string userName, SecureString securePassword)
    {
      var endpointAddress = $"{endpointBaseAddress}/userNameAuthentication";

      _logger.InfoFormat("UserNamePasswordAuthentication-Endpoint: {0}", endpointAddress);

      try
      {
        var loginCredentials = new LoginCredentials(userName, securePassword);

        _logger.InfoFormat("Initialize RiaService ...");
        // ProductName and ApplicationVersion each read the file version info again on every
        // connect, and ApplicationVersion also reads the registry.
        var riaService = new RiaService(ProductName,
                                        ApplicationVersion,
                                        "RiaWebServiceWsHttpWithUserNameAuthenticationEndpoint",
                                        endpointAddress,
                                        AuthenticationType.UserNamePassword,
                                        loginCredentials);
        _logger.InfoFormat("Initialize RiaService done.");

        // The service and the base address are set only after construction succeeds, so a failed
        // connect leaves the previous service and address unchanged.
        ViewModelService.SetRiaService(riaService);
        ApplicationService.Application.ConnectedEndpointBaseAddress = endpointBaseAddress;
      }
      catch (Exception exception)
      {
        _logger.ErrorFormat("Initialize RiaService failed." + Environment.NewLine + exception.Message, exception);
        throw;
      }
    }

    #endregion UserNamePasswordAuthentication

    #region WindowsAuthentication

    /// <summary>
    /// Same steps as the user name method, but against the /windowsAuthentication endpoint with
    /// Windows authentication and the given credentials.
    /// </summary>
    public virtual void ConnectWithWindowsAuthenticationAndCustomCredentials(string endpointBaseAddress, string userName, SecureString securePassword)
    {
      var endpointAddress = $"{endpointBaseAddress}/windowsAuthentication";

      _logger.InfoFormat("WindowsAuthentication-Endpoint: {0}", endpointAddress);

      try
      {
        var loginCredentials = new LoginCredentials(userName, securePassword);

        _logger.InfoFormat("Initialize RiaService ...");
        var riaService = new RiaService(ProductName,
                                         ApplicationVersion,
                                         "RiaWebServiceWsHttpWithWindowsAuthenticationEndpoint",
                                         endpointAddress,
                                         AuthenticationType.Windows,
                                         loginCredentials);
        _logger.InfoFormat("Initialize RiaService done.");

        ViewModelService.SetRiaService(riaService);
        ApplicationService.Application.ConnectedEndpointBaseAddress = endpointBaseAddress;
      }
      catch (Exception exception)
      {
        _logger.ErrorFormat("Initialize RiaService failed." + Environment.NewLine + exception.Message, exception);
        throw;
      }
    }

    /// <summary>
    /// Uses the /windowsAuthentication endpoint with Windows authentication and no explicit
    /// credentials; TryConnect calls it.
    /// </summary>
    public virtual void ConnectWithWindowsAuthentication(string endpointBaseAddress)
    {
      var endpointAddress = $"{endpointBaseAddress}/windowsAuthentication";

      _logger.InfoFormat("WindowsAuthentication-Endpoint: {0}", endpointAddress);

      try
      {
        _logger.InfoFormat("Initialize RiaService ...");
        var riaService = new RiaService(ProductName,
                                         ApplicationVersion,
                                         "RiaWebServiceWsHttpWithWindowsAuthenticationEndpoint",
                                         endpointAddress,
                                         AuthenticationType.Windows);
        _logger.InfoFormat("Initialize RiaService done.");

        ViewModelService.SetRiaService(riaService);
        ApplicationService.Application.ConnectedEndpointBaseAddress = endpointBaseAddress;
      }
      catch (Exception exception)
      {
        _logger.ErrorFormat("Initialize RiaService failed." + Environment.NewLine + exception.Message, exception);
        throw;
      }
    }

    #endregion WindowsAuthentication

    /// <summary>
    /// Clears the service and the stored base address; ClientKind and Instance are left unchanged.
    /// </summary>
    public static void Disconnect()
    {
      ViewModelService.SetRiaService(null);
      ApplicationService.Application.ConnectedEndpointBaseAddress = null;
    }
  }
}
