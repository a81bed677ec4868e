namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas {
	/// <summary>
	/// The kind of value a tree-query grid column shows: the data services derive it from the
	/// stored property type or the .NET type, the grid picks the cell control, filter and
	/// comparison by it. Unknown is what nothing else matched.
	/// </summary>
	public enum TreeQueryPropertyTypeKind {
		Unknown,
		Text,
		Integer,
		Decimal,
		Boolean,
		Date,
		DateTime,
		Enum,
		Base64Object,
		BinaryObject,
		Initials,
		CoInitials,
		AssignedResources,
		Hyperlink,
		Long,
		Double,
		Special,
		SuccorsOrFollowers,
		FormattedText,
		Image,
		Icon,
		DurationFloored,
		UniqueIdentifier,
		IdList,
		Reference,
		FreeTextList,
		Scalar,
		LocalizableString,
		BlobSizeKiloBytes,
		Percentage,
		List,
		MultilingualStringDescription
	}
}
