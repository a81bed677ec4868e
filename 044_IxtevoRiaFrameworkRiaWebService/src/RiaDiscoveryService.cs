/*
 * Keeps endpoint details for the whole process: a host stores them once through the static Init,
 * and every instance hands them back from TryGetEndpointInformation. All state lives in static
 * fields, so instances share it. Until Init has run, the method returns false and fills its out
 * values with null and false.
 */
using System;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.RiaFramework.RiaWebService
{
  public class RiaDiscoveryService : IRiaDiscoveryService
  {
    public static void Init(string serverProductName, Version serverProductVersion, string serviceIdentifier, string baseAddress,
      bool windowsAuthentication, bool userNameAuthentication)
    {
      // Only the version and name are validated; the identifier, base address and both flags are
      // stored as given, even when null or empty.
      if(serverProductVersion == null)
        throw new ArgumentNullException("serverProductVersion");
      if(String.IsNullOrEmpty(serverProductName))
        throw new ArgumentException("serverProductName must not be null or empty.");

      _serverProductVersion = serverProductVersion;
      _serverProductName = serverProductName;
      _serviceIdentifier = serviceIdentifier;
      _baseAddress = baseAddress;
      _windowsAuthentication = windowsAuthentication;
      _userNameAuthentication = userNameAuthentication;
    }

    public bool TryGetEndpointInformation(out Version serverVersion, out string serviceIdentifier, out string baseAddress,
      out bool windowsAuthentication, out bool userNameAuthentication)
    {
      serverVersion = _serverProductVersion;
      serviceIdentifier = _serviceIdentifier;
      baseAddress = _baseAddress;
      windowsAuthentication = _windowsAuthentication;
      userNameAuthentication = _userNameAuthentication;

      // The out values are filled even when the result is false. For example, with a set version
      // and identifier but a null base address, the result is false while both flags still carry
      // their stored values.
      return (serverVersion != null) && !string.IsNullOrEmpty(serviceIdentifier) && !string.IsNullOrEmpty(baseAddress);
    }

    /// <summary>
    /// All start unset, so a discovery call made before Init reports false.
    /// </summary>
    private static Version _serverProductVersion = null;
    private static string _serverProductName = null;
    private static string _serviceIdentifier = null;
    private static string _baseAddress = null;
    private static bool _windowsAuthentication = false;
    private static bool _userNameAuthentication = false;
  }
}
