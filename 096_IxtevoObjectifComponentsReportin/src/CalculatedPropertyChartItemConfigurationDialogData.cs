using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas
{

    /// <summary>
	/// Represents a calculated property chart item configuration dialog data.
	/// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReportingComponent/ReportingViewDatas")]

    public class CalculatedPropertyChartItemConfigurationDialogData : ViewData
    {

        #region Constructors ----------------------------------------------

		/// <summary>
		/// This is the default constructor.
        /// </summary>
        public CalculatedPropertyChartItemConfigurationDialogData()
            : base()
        {
        }

        #endregion

        #region Public Properties -----------------------------------------

		/// <summary>
		/// Provides access to data member .
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<CalculatedPropertyChartItemConfigurationPropertyData> SelectedProperties { get; set; }

		/// <summary>
		/// Provides access to data member .
        /// </summary>
        [DataMember]
        public EntityId ContextElementId { get; set; }
        #endregion
    }
}
