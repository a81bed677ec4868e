namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas {
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// Holds data for the select org pattern dialog
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/PatternComponent/PatternViewDatas")]
	public class SelectOrgPatternDialogData : ViewData {

		#region DataMembers
		
		/// <summary>
		/// A list of available packages
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<PackageViewData> Packages { get; set; }
		#endregion
	}
}
