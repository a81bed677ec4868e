/*
 * Tree view drop support for system context diagrams comes from TreeViewDiagramDroppable; this
 * class only supplies SystemContextDiagramReference as the type name of the link view model a drop
 * creates.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Extensions
{
    public class TreeViewSystemContextDiagramIsDroppable : TreeViewDiagramDroppable<SystemContextDiagramViewModel, ViewModel>
    {
        public override string CreatedLinkViewModelType
        {
            get
            {
                return "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramReference";
            }
        }
    }
}
