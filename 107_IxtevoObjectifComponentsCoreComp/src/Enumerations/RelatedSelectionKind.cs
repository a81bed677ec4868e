namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Enumerations
{
	/// <summary>
	/// Enum für die verschiedenen verbundenen Auswahlen (Bezug/Abhängigkeit/Referenz).
	/// </summary>
	public enum RelatedSelectionKind
	{
		/// <summary>
		/// Default. Erhalten je nach ausgewählter Richtung einen "activityDependencyStereotypeType" oder "relationshipStereotypeType" von TopElements.
		/// </summary>
		Default,
		/// <summary>
		/// Einläuftigen Bezügen auf PackageViewModels anwenden, Root und Workingview.
		/// </summary>
		Relationship,
		/// <summary>
		/// Schedulingbeziehungen.
		/// </summary>
		Scheduling,
		/// <summary>
		/// Referenzierte EntitiesIds.
		/// </summary>
		Reference
	}
}
