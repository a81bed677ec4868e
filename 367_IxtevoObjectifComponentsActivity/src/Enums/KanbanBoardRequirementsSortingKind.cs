namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Enums
{
	/// <summary>
	/// Enum for Kanban board requirements sorting settings
	/// </summary>
	public enum KanbanBoardRequirementsSortingKind
	{
		/// <summary>
		/// Sort requirements by stereotype
		/// </summary>
		Stereotype,

		/// <summary>
		/// Sort requirements by name
		/// </summary>
		Name,

		/// <summary>
		/// Sort requirements by state
		/// </summary>
		State
	}
}
