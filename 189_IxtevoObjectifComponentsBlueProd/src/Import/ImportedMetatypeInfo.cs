namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Import
{
	using System.Collections.Generic;

	using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Oracle;

	/// <summary>
	/// Represents some details about a metatype, which was imported from a BLUE repository.
	/// </summary>
	public class ImportedMetatypeInfo
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ImportedMetatypeInfo"/> class.
		/// </summary>
		public ImportedMetatypeInfo()
		{
			// Starts empty so callers can add property type ids without a null check.
			this.MetatypePropertyTypes = new List<long>();
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// Gets or sets the id of the metatype in blue
		/// </summary>
		public long MetatypeId { get; set; }

		/// <summary>
		/// Gets or sets the id of the parent metatype in blue
		/// </summary>
		public long? ParentId { get; set; }

		/// <summary>
		/// Gets or sets the id of the identifier of the metatype in blue
		/// </summary>
		public long? IdentifierPropertyType { get; set; }

		/// <summary>
		/// Keeps the whole property type info rather than only an id, unlike the public id
		/// properties.
		/// </summary>
		internal PropertyTypeInfo ContentPropertyType { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the content property type is formatted
		/// </summary>
		public bool IsContentPropertyTypeFormatted { get; set; }

		/// <summary>
		/// Gets or sets the id of the planned workload of the metatype in blue
		/// </summary>
		public long? PlannedWorkloadPropertyType { get; set; }

		internal PropertyTypeInfo SourceOtherPropertyType { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the source other property type is formatted
		/// </summary>
		public bool IsSourceOtherPropertyTypeFormatted { get; set; }

		internal PropertyTypeInfo RemarksToAcceptancePropertyType { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the remarks to acceptance property type is formatted
		/// </summary>
		public bool IsRemarksToAcceptancePropertyTypeFormatted { get; set; }

		internal PropertyTypeInfo ApproachAndReasonPropertyType { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the approach and reason property type is formatted
		/// </summary>
		public bool IsApproachAndReasonPropertyTypeFormatted { get; set; }

		/// <summary>
		/// Gets or sets the id of the file property type in blue
		/// </summary>
		public long? FilesPropertyType { get; set; }

		/// <summary>
		/// Gets or sets the id of the verified requirement property type in blue
		/// </summary>
		public long? BasicRequirementsPropertyType { get; set; }

		/// <summary>
		/// Gets or sets the id of the contains requirement relationship property type in blue
		/// </summary>
		public long? ContainsReqRshipPropertyType { get; set; }

		/// <summary>
		/// Gets or sets the metatype property types of the metatype in blue
		/// </summary>
		internal IList<long> MetatypePropertyTypes { get; set; }

		/// <summary>
		/// Gets or sets the infos of the sterotype of the metatype in blue
		/// </summary>
		internal StereoTypeInfo StereoTypeInfo { get; set; }
		#endregion Properties

		/// <summary>
		/// True when at least one of the four text property types is formatted; all four flags
		/// default to false, so a metatype with none set has no formatted text.
		/// </summary>
		internal bool HasFormattedTextProperties => this.IsApproachAndReasonPropertyTypeFormatted
														 || this.IsContentPropertyTypeFormatted
														 || this.IsRemarksToAcceptancePropertyTypeFormatted
														 || this.IsSourceOtherPropertyTypeFormatted;
	}
}
