namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas {
	using System.Runtime.Serialization;
	using Ixtevo.RiaFramework.RiaViewData;

	/// <summary>
	/// This contains information about all placeholders within the pattern dialog
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/PatternComponent/PatternViewDatas")]
	public class PatternDialogPlaceholderViewData : ViewData {

		/// <summary>
		/// Gets or sets the name of the placeholder, e.g. $processName
		/// </summary>
		[DataMember]
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets the replacements for that dialog, unique per identifier
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<PatternDialogPlaceholderValueViewData> PlaceholderValues { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the parent pattern element is already invalid,
		/// if so we don't want to show the placeholder name
		/// </summary>
		[DataMember]
		public bool IsObsolete { get; set; }
	}
}
