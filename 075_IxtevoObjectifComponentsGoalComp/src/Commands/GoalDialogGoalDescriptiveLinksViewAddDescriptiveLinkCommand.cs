/*
 * Adds a descriptive link to the goal dialog's link list. InitDialog creates a fresh
 * CreateGoalUrlDialogModel by calling InitNew with a null first argument and the links view.
 * InsertDialogModel then creates an item in the ChildGoalDescriptiveLinks collection and copies
 * the entered name into it.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;




namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands { 
   [CommandPosition(200)]
   public class GoalDialogGoalDescriptiveLinksViewAddDescriptiveLinkCommand : CreateViewWithDialogCmd<GoalViewModels.GoalDialogGoalDescriptiveLinksViewModel, GoalViewModels.CreateGoalUrlDialogModel, GoalViewModels.GoalDescriptiveLinkViewModel>
{




    /// <summary>
    /// The string names the child collection that InsertDialogModel fills through
    /// CreateItemInChildGoalDescriptiveLinks.
    /// </summary>
    public GoalDialogGoalDescriptiveLinksViewAddDescriptiveLinkCommand(): base("ChildGoalDescriptiveLinks") {

}

protected override bool GetExecuteAsync(GoalDialogGoalDescriptiveLinksViewModel contextViewModel, CreateGoalUrlDialogModel inputViewModel) {
	return base.GetExecuteAsync(contextViewModel, inputViewModel);
}
public override CreateGoalUrlDialogModel InitDialog(GoalDialogGoalDescriptiveLinksViewModel contextViewModel) {
	
        CreateGoalUrlDialogModel dialogModel = new CreateGoalUrlDialogModel();
        dialogModel.InitNew(null, contextViewModel);
	return dialogModel;
}
public override GoalDescriptiveLinkViewModel InsertDialogModel(GoalDialogGoalDescriptiveLinksViewModel contextViewModel, CreateGoalUrlDialogModel dialogModel, bool executeAsync) {
	
	GoalDescriptiveLinkViewModel createdItem = contextViewModel.CreateItemInChildGoalDescriptiveLinks(true);
	// Name is the only value copied from the dialog into the created link.
	createdItem.Name = dialogModel.Name;
    return createdItem;
}





}
}
