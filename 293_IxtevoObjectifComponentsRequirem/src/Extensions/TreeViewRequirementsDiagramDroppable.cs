using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions
{
	/// <summary>
	/// See inherited method documentation for more informations.
	/// <see cref="RequirementsDiagramViewModel"/> is the current target for <see cref="TreeViewRequirementsDiagramDroppable"/>
	/// </summary>
	public class TreeViewRequirementsDiagramDroppable : TreeViewDiagramDroppable<RequirementsDiagramViewModel, ViewModel>
	{
		/// <inheritdoc />
		public override string CreatedLinkViewModelType
			=> "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramReference";
	}
}
