/*
 * Stores the server product version once through the static Init and reports it from
 * TryGetServerVersion. The fields are static and shared by every instance, so the method returns
 * false until Init has run.
 */
using System;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.RiaFramework.RiaWebService
{
  public class RiaMetaDataExchangeService : IRiaMetaDataExchangeService
  {
    public static void Init(string serverProductName, Version serverProductVersion)
    {
      // A null version or an empty name throws before anything is stored, which keeps any earlier
      // values.
      if(serverProductVersion == null)
        throw new ArgumentNullException("serverProductVersion");
      if(String.IsNullOrEmpty(serverProductName))
        throw new ArgumentException("serverProductName must not be null or empty.");

      _serverProductVersion = serverProductVersion;
      _serverProductName = serverProductName;
    }

    public bool TryGetServerVersion(out Version serverVersion)
    {
      serverVersion = _serverProductVersion;
      return serverVersion != null;
    }

    private static Version _serverProductVersion = null;
    private static string _serverProductName = null;
  }
}
