namespace Ixtevo.RiaFramework.RiaServices
{
    using System;
    using System.Configuration;

    using CodeMeter;

    using log4net;

    /// <summary>
    /// The licence state of the server: the service hosts start only while the licence runtime
    /// (CodeMeter) grants access to a licence of the product's firm code (app setting
    /// "ixteVoFirmCode", the one licence activation uses).
    /// </summary>
    public static class RiaServiceState
    {
        private const string CONFIG_IXTEVO_FIRM_CODE = "ixteVoFirmCode";

        private static readonly ILog _logger = LogManager.GetLogger(typeof(RiaServiceState));

        /// <summary>
        /// Asks the licence runtime for an access to the licence; true only when it hands one out.
        /// </summary>
        public static bool CheckLicense()
        {
            uint firmCode;
            uint.TryParse(ConfigurationManager.AppSettings[CONFIG_IXTEVO_FIRM_CODE], out firmCode);

            var api = new Api();
            HCMSysEntry entry = api.CmAccess2(CmAccessOption.None, new CmAccess2 { Ctrl = CmAccess.Option.None, FirmCode = firmCode });
            if (entry == null)
            {
                _logger.WarnFormat("No licence for firm code {0}: {1} ({2})", firmCode, api.CmGetLastErrorText(), api.CmGetLastErrorCode());
                return false;
            }
            api.CmRelease(entry);
            return true;
        }
    }
}
