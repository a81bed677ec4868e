using System.Data;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Constants
{
    /// <summary>
    /// Static tuning shared by every import run; changing a value affects all runs in the process.
    /// </summary>
    internal class ImportSettings
    {
        /// <summary>
        /// Parallels options used for multi threading
        /// </summary>
        internal static readonly ParallelOptions ParallelOptions = new ParallelOptions() { MaxDegreeOfParallelism = 8 };

        /// <summary>
        /// The default ioslation level used for sql server transactions
        /// </summary>
        internal static readonly IsolationLevel DefaultIsolationLevel = IsolationLevel.ReadCommitted;

        /// <summary>
        /// The maximum number of retries when reading oracle database fails.
        /// </summary>
        internal static readonly int MaxOracleReadRetryCount = 5;

        /// <summary>
        /// The maximum number of retries when db context saving for sql server transaction fails.
        /// </summary>
        internal static readonly int MaxSqlServerTransRetryCount = 5;

        /// <summary>
        /// The minimum time in miliseconds before retrying to read from Oracle database on failure.
        /// </summary>
        internal static readonly int MinOracleRetrySleep = 10000;

        /// <summary>
        /// The maximum time in miliseconds before retrying to read from Oracle database on failure.
        /// </summary>
        internal static readonly int MaxOracleRetrySleep = 20000;
    }
}
