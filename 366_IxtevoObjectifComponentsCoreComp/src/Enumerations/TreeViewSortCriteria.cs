namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations
{
	/// <summary>
	/// Specifies how items should be sorted.
	/// </summary>
	public enum TreeViewSortCriteria
	{
		/// <summary>
		/// Unknown is the default value of the enum.
		/// </summary>
		Unknown,
		Stereotype,
		Name,
		Position,
		PositionAndName,
		PositionAndStereotype,
		/// <summary>
		/// Sort by position which is defined on package hierarchy with stereotype.
		/// </summary>
		PackageChildPositionAndStereotype,
		TypeAndPositionAndStereotype,
		ViewModelTypeAndName,
		Combined,
		DateAndTime,
		ActivitiesByDisplayNumber,
		Custom,
		ElementsFirstThenTypesViaYellowPages,
		Display,
		Separators,
		ChangeTime,
	}
}
