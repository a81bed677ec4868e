/*
 * Tree view drop support for goal diagrams comes entirely from TreeViewDiagramDroppable; this
 * class only supplies the entity type name for the link view model a drop creates.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Extensions
{
    public class TreeViewGoalDiagramIsDroppable : TreeViewDiagramDroppable<GoalDiagramViewModel, ViewModel>
    {
        public override string CreatedLinkViewModelType
        {
            get
            {
                return "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagramReference";
            }
        }
    }
}
