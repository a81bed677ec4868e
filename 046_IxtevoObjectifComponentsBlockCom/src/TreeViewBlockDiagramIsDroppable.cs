/*
 * Supplies the full type name returned as CreatedLinkViewModelType; all other drop behaviour comes
 * from TreeViewDiagramDroppable.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
	public class TreeViewBlockDiagramIsDroppable : TreeViewDiagramDroppable<BlockDiagramViewModel, ViewModel>
	{
		public override string CreatedLinkViewModelType { get { return "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramReference"; } }

    }
}
