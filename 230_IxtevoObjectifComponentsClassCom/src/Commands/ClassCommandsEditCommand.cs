/*
 * Opens the class edit dialog as the default command for class entities, using the generic
 * update-with-dialog command typed to ClassDialogModel. Redirection is delegated to a view-model
 * extension keyed by the context entity id. Dialog setup adds a read-only switch based on write
 * access.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
  using Ixtevo.RiaFramework.RiaAccessScopes;
  using Ixtevo.RiaFramework.RiaViewModel;

  [CommandPosition(1200)]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IClass")]
  [DefaultCommand]
  [CommandRequiredAccessRight(AccessKind.Write | AccessKind.Read)]
  public class ClassCommandsEditCommand : GenericUpdateViewWithDialogCmd<ClassDialogModel>
  {
    #region Public Methods
    public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
    {
      // The context view model decides, from the entity id and whether modifier keys are held, if
      // another command should run instead. Its result and redirectionCommand are returned as
      // given.
      return contextViewModel.IsViewModelCommandRedirected(DevianceContextEntityId, areModifierKeysPressed, out redirectionCommand);
    }
    
    protected override bool GetExecuteAsync(ViewModel contextViewModel, ClassDialogModel inputViewModel)
    {
      return base.GetExecuteAsync(contextViewModel, inputViewModel);
    }
    
    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      base.Execute(contextViewModel, contextView);
    }

    protected override void SetupDialog(ViewModel contextViewModel, ClassDialogModel dialogModel)
    {
      base.SetupDialog(contextViewModel, dialogModel);

      // This is set after the base setup, so the final value comes from write access: without
      // write access the dialog opens read-only.
      dialogModel.IsReadOnly = !dialogModel.HasWriteAccessKind;
    }
    #endregion Public Methods
  }
}
