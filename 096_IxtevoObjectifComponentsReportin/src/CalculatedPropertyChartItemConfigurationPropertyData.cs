using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas
{

    /// <summary>
	/// Represents a calculated property chart item configuration property data.
	/// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReportingComponent/ReportingViewDatas")]

    public class CalculatedPropertyChartItemConfigurationPropertyData : ViewData
    {

        #region Constructors ----------------------------------------------

		/// <summary>
		/// This is the default constructor.
        /// </summary>
        public CalculatedPropertyChartItemConfigurationPropertyData()
            : base()
        {
        }

        #endregion

        #region Public Properties -----------------------------------------

		/// <summary>
		/// Provides access to data member .
        /// </summary>
        [DataMember]
        public string Name { get; set; }

		/// <summary>
		/// Provides access to data member .
        /// </summary>
        [DataMember]
        public long Color { get; set; }
        #endregion
    }
}
