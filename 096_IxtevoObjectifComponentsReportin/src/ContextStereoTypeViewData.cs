using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas
{

    /// <summary>
	/// Represents a context stereo type view data.
	/// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReportingComponent/ReportingViewDatas")]

    public class ContextStereoTypeViewData : ViewData
    {

        #region Constructors ----------------------------------------------

		/// <summary>
		/// This is the default constructor.
        /// </summary>
        public ContextStereoTypeViewData()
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
        #endregion
    }
}
