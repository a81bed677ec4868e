/*
 * Lets a use case diagram be dropped in the tree view, using the base class's behaviour and naming
 * the entity type created for the resulting link.
 */
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Extensions
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;

    public class TreeViewUseCaseDiagramDroppable : TreeViewDiagramDroppable<UseCaseDiagramViewModel, ViewModel>
    {
        /// <summary>
        /// The wrapper type name given to the link created when the diagram is dropped.
        /// </summary>
        public override string CreatedLinkViewModelType
        {
            get { return "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagramReference"; }
        }
    }
}
