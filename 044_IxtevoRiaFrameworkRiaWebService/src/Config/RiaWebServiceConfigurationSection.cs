/*
 * Exposes the optional riaServiceType setting of the riaWebService configuration section, which
 * RiaWebService reads to pick its service type.
 */
using System.Configuration;

namespace Ixtevo.RiaFramework.RiaWebService.Config
{
  public sealed class RiaWebServiceConfigurationSection : ConfigurationSection
  {
    #region Properties

    [ConfigurationProperty("riaServiceType", IsRequired = false)]
    public string RiaServiceType
    {
      get { return (string) this["riaServiceType"]; }
    }

    #endregion
  }
}
