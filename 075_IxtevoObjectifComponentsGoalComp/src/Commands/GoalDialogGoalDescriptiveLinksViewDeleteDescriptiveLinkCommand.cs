/*
 * Deletes the selected descriptive link from the goal dialog's link list without asking for
 * confirmation. The link is first removed from the ChildGoalDescriptiveLinks collection and then
 * dropped from the view-model factory; nothing happens when no link is selected.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;



using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;


namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands { 
	[CommandPosition(300)]
public class GoalDialogGoalDescriptiveLinksViewDeleteDescriptiveLinkCommand : DeleteViewCmd<GoalDialogGoalDescriptiveLinksViewModel>
{




    public override  bool IsConfirmEnabled { get { return false; } }

public override void DeleteViewModel(GoalDialogGoalDescriptiveLinksViewModel contextViewModel, bool executeAsync) {
	
	GoalDescriptiveLinkViewModel deletedItem = contextViewModel.SelectedDescriptiveUrl;
	if(deletedItem != null)
       {
       contextViewModel.RemoveItemFromChildGoalDescriptiveLinks(deletedItem);
		ViewModelFactory.RemoveViewModelInstanceFromFactory(deletedItem, true);
    }
}





}
}
