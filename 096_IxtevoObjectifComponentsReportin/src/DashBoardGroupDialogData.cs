using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas
{

    /// <summary>
	/// Represents a dash board group dialog data.
	/// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReportingComponent/ReportingViewDatas")]

    public class DashBoardGroupDialogData : ViewData
    {

        #region Constructors ----------------------------------------------

		/// <summary>
		/// This is the default constructor.
        /// </summary>
        public DashBoardGroupDialogData()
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
        public string GroupId { get; set; }

		/// <summary>
		/// Provides access to data member .
        /// </summary>
        [DataMember]
        public long GroupSize { get; set; }
        #endregion
    }
}
