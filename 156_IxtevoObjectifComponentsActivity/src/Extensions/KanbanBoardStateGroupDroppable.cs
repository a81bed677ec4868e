/*
 * Lets Kanban dialog state groups be reordered by dropping above or below another group, but never
 * onto one. Both above and below return true for any pair, with no parent check here.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Extensions
{
    public class KanbanBoardStateGroupDroppable : ViewModelDroppable<KanbanBoardDialogStateGroupViewModel, KanbanBoardDialogStateGroupViewModel>
    {
       
         public override bool IsDroppableOn(KanbanBoardDialogStateGroupViewModel dragViewModel, KanbanBoardDialogStateGroupViewModel targetViewModel, DragDropType dropType)
        {
            return false;
        }
        
      
       
       public override bool IsDroppableAbove(KanbanBoardDialogStateGroupViewModel dragViewModel, KanbanBoardDialogStateGroupViewModel targetViewModel, DragDropType dropType)
        {
            return true;
        }

        public override bool IsDroppableBelow(KanbanBoardDialogStateGroupViewModel dragViewModel, KanbanBoardDialogStateGroupViewModel targetViewModel, DragDropType dropType)
        {
            return true;
        }
    }
}
