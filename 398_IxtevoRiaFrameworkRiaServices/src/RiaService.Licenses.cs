namespace Ixtevo.RiaFramework.RiaServices
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Linq;

    using CodeMeter;

    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// One point of the licence usage report: the client licences allocated and available at a
    /// time.
    /// </summary>
    public class LicenseUsageDatepoint
    {
        public DateTime DateTime { get; set; }

        public long AllocatedFloating { get; set; }

        public long AllocatedNamedUser { get; set; }

        public long AvailableFloating { get; set; }

        public long AvailableNamedUser { get; set; }
    }

    /// <summary>
    /// Client licences: a client that logs on takes a licence of its session's kind, floating
    /// (one per connected client) or named user (one per user, whatever the number of its
    /// clients), and gives it back when it logs off or times out. The licences the server has
    /// are those the licence runtime (CodeMeter) grants for the product codes of the two kinds
    /// (app settings "ixteVoFloatingClientProductCode" and "ixteVoNamedUserClientProductCode" under
    /// the firm code "ixteVoFirmCode"); the limits AllowedNumberOfAllocated...ClientLicenses, which
    /// the service host sets from its endpoint, may only lower what may be allocated.
    /// </summary>
    public partial class RiaService
    {
        private const string CONFIG_FIRM_CODE = "ixteVoFirmCode";

        private const string CONFIG_FLOATING_PRODUCT_CODE = "ixteVoFloatingClientProductCode";

        private const string CONFIG_NAMED_USER_PRODUCT_CODE = "ixteVoNamedUserClientProductCode";

        private const int MAX_COUNTED_LICENSES = 10000;

        private const int MAX_REPORT_POINTS = 10000;

        private static readonly TimeSpan LicenseCountValidity = TimeSpan.FromMinutes(1);

        private static readonly object _licenseLock = new object();

        private static readonly List<LicenseUsageDatepoint> _licenseUsage = new List<LicenseUsageDatepoint>();

        private static DateTime _licensesCountedAt = DateTime.MinValue;

        private static long _countOfLocalFloatingLicenses;

        private static long _countOfLocalNamedUserLicenses;

        #region counts

        public static long CountOfLocalFloatingLicenses
        {
            get
            {
                CountLocalLicenses();
                return _countOfLocalFloatingLicenses;
            }
        }

        public static long CountOfLocalNamedUserLicenses
        {
            get
            {
                CountLocalLicenses();
                return _countOfLocalNamedUserLicenses;
            }
        }

        public static long? AllowedNumberOfAllocatedTotalClientLicenses { get; set; }

        public static long? AllowedNumberOfAllocatedFloatingClientLicenses { get; set; }

        public static long? AllowedNumberOfAllocatedNamedUserClientLicenses { get; set; }

        /// <summary>The connected clients holding a floating licence.</summary>
        public static long AllocatedFloatingClientLicenses
        {
            get { return ConnectedClients().Count(c => !IsNamedUser(c.SessionInfo)); }
        }

        /// <summary>The users holding a named user licence.</summary>
        public static long AllocatedNamedUserClientLicenses
        {
            get { return ConnectedClients().Where(c => IsNamedUser(c.SessionInfo)).Select(c => c.SessionInfo.UserGuid).Distinct().Count(); }
        }

        public static long AllocatedClientLicenses
        {
            get { return AllocatedFloatingClientLicenses + AllocatedNamedUserClientLicenses; }
        }

        /// <summary>
        /// The licence usage recorded since the server started, oldest first.
        /// </summary>
        public static IEnumerable<LicenseUsageDatepoint> ReadLicenseUsageReport()
        {
            lock (_licenseUsage)
            {
                return _licenseUsage.ToList();
            }
        }

        private static bool IsNamedUser(SessionInfo sessionInfo)
        {
            return sessionInfo.LicenseKind == LicenseKind.NamedUserClient;
        }

        /// <summary>
        /// Counts the licences of both kinds at most once a minute.
        /// </summary>
        private static void CountLocalLicenses()
        {
            lock (_licenseLock)
            {
                if (DateTime.UtcNow - _licensesCountedAt < LicenseCountValidity)
                {
                    return;
                }
                uint firmCode;
                uint.TryParse(ConfigurationManager.AppSettings[CONFIG_FIRM_CODE], out firmCode);
                _countOfLocalFloatingLicenses = CountLicenses(firmCode, CONFIG_FLOATING_PRODUCT_CODE);
                _countOfLocalNamedUserLicenses = CountLicenses(firmCode, CONFIG_NAMED_USER_PRODUCT_CODE);
                _licensesCountedAt = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// The number of accesses the licence runtime grants at once for the product: each access
        /// holds one licence of the product's quantity; all are released again.
        /// </summary>
        private static int CountLicenses(uint firmCode, string productCodeKey)
        {
            uint productCode;
            if (!uint.TryParse(ConfigurationManager.AppSettings[productCodeKey], out productCode))
            {
                return 0;
            }
            var api = new Api();
            var entries = new List<HCMSysEntry>();
            try
            {
                while (entries.Count < MAX_COUNTED_LICENSES)
                {
                    HCMSysEntry entry = api.CmAccess2(CmAccessOption.None, new CmAccess2 { Ctrl = CmAccess.Option.None, FirmCode = firmCode, ProductCode = productCode });
                    if (entry == null)
                    {
                        break;
                    }
                    entries.Add(entry);
                }
                if (entries.Count == 0)
                {
                    _logger.WarnFormat("No client licence for product {0}: {1}", productCode, api.CmGetLastErrorText());
                }
                return entries.Count;
            }
            finally
            {
                foreach (var entry in entries)
                {
                    api.CmRelease(entry);
                }
            }
        }

        #endregion

        #region allocation

        /// <summary>
        /// Throws a LicenseException when no licence of the session's kind is free.
        /// </summary>
        private static void CheckFreeLicense(SessionInfo sessionInfo, IEnumerable<ConnectedClient> otherClients)
        {
            var others = otherClients.ToList();
            long allocatedFloating = others.Count(c => !IsNamedUser(c.SessionInfo));
            long allocatedNamedUser = others.Where(c => IsNamedUser(c.SessionInfo)).Select(c => c.SessionInfo.UserGuid).Distinct().Count();

            if (IsNamedUser(sessionInfo))
            {
                if (others.Any(c => IsNamedUser(c.SessionInfo) && c.SessionInfo.UserGuid == sessionInfo.UserGuid))
                {
                    // The user's licence is allocated already.
                    return;
                }
                CheckLimit(allocatedNamedUser, CountOfLocalNamedUserLicenses, AllowedNumberOfAllocatedNamedUserClientLicenses, "named user");
            }
            else
            {
                CheckLimit(allocatedFloating, CountOfLocalFloatingLicenses, AllowedNumberOfAllocatedFloatingClientLicenses, "floating");
            }
            long? totalLimit = AllowedNumberOfAllocatedTotalClientLicenses;
            if (totalLimit.HasValue && allocatedFloating + allocatedNamedUser >= totalLimit.Value)
            {
                throw new LicenseException(string.Format("All {0} client licences allowed on this server are allocated.", totalLimit.Value));
            }
        }

        private static void CheckLimit(long allocated, long available, long? allowed, string kind)
        {
            long limit = allowed.HasValue ? Math.Min(allowed.Value, available) : available;
            if (allocated >= limit)
            {
                throw new LicenseException(limit == 0
                    ? string.Format("No {0} client licence is available on this server.", kind)
                    : string.Format("All {0} {1} client licences are allocated.", limit, kind));
            }
        }

        private static void RecordLicenseUsage()
        {
            var point = new LicenseUsageDatepoint
            {
                DateTime = DateTime.Now,
                AllocatedFloating = AllocatedFloatingClientLicenses,
                AllocatedNamedUser = AllocatedNamedUserClientLicenses,
                AvailableFloating = CountOfLocalFloatingLicenses,
                AvailableNamedUser = CountOfLocalNamedUserLicenses,
            };
            lock (_licenseUsage)
            {
                _licenseUsage.Add(point);
                if (_licenseUsage.Count > MAX_REPORT_POINTS)
                {
                    _licenseUsage.RemoveAt(0);
                }
            }
        }

        #endregion
    }
}
