namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas {
	using System.Runtime.Serialization;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
	using Ixtevo.RiaFramework.RiaViewData;

	/// <summary>
	/// This contains information about a placeholder of one property on one entity within the pattern dialog
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/PatternComponent/PatternViewDatas")]
	public class PatternDialogEntityPropertyPlaceholderViewData : ViewData {

		/// <summary>
		/// Gets or sets the name of the placeholder under which it will be
		/// available
		/// </summary>
		[DataMember]
		public string PlaceholderName { get; set; }

		/// <summary>
		/// Gets or sets the data type of values that can be assigned to the placeholder
		/// </summary>
		[DataMember]
		public PropertyTypeKind PropertyTypeKind { get; set; }

		/// <summary>
		/// Gets or sets the localization key from the affected entity for the situation that
		/// the placeholder should be renamed by the user
		/// </summary>
		[DataMember]
		public string LocalizationKey { get; set; }


		/// <summary>
		/// Gets or sets the PropertyName for that placeholder as it is configured in the metamodel
		/// </summary>
		[DataMember]
		public string PropertyName { get; set; }
	}
}
