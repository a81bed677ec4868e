using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas
{

    /// <summary>
	/// Represents a dash board calculation view data.
	/// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReportingComponent/ReportingViewDatas")]

    public class DashBoardCalculationViewData : ViewData
    {

        #region Constructors ----------------------------------------------

		/// <summary>
		/// This is the default constructor.
        /// </summary>
        public DashBoardCalculationViewData()
            : base()
        {
        }

        #endregion

        #region Public Properties -----------------------------------------

		/// <summary>
		/// Provides access to data member .
        /// </summary>
        [DataMember]
        public string CalculationFullTypeName { get; set; }

		/// <summary>
		/// Provides access to data member .
        /// </summary>
        [DataMember]
        public long CalculationHeaviness { get; set; }
        #endregion
    }
}
