using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas
{

    /// <summary>
	/// Represents a dash board dialog data.
	/// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReportingComponent/ReportingViewDatas")]

    public class DashBoardDialogData : ViewData
    {

        #region Constructors ----------------------------------------------

		/// <summary>
		/// This is the default constructor.
        /// </summary>
        public DashBoardDialogData()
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
        [ViewDataChildView]
        public ElementViewData ElementView { get; set; }

		/// <summary>
		/// Provides access to data member .
        /// </summary>
        [DataMember]
        public string Description { get; set; }
        #endregion
    }
}
