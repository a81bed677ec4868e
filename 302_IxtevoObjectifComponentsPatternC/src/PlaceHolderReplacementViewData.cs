namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas {
	using System.Runtime.Serialization;
	using Ixtevo.RiaFramework.RiaViewData;

	/// <summary>
	/// Contains a value that should be used as replacement for a placeholder
	/// which will be used while copying the pattern
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/PatternComponent/PatternViewDatas")]
	public class PlaceholderReplacementViewData : ViewData {
		#region Datamembers

		/// <summary>
		/// This contains the replacement value which can be used
		/// for a placeholder while copying the pattern
		/// </summary>
		[DataMember]
		public string Value { get; set; }
		#endregion
	}
}
