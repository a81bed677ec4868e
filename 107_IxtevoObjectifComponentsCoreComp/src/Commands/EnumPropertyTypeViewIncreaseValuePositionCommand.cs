using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
  /// <summary>
  /// Position 300 places this command before the decrease command, which is at 400.
  /// </summary>
  [CommandPosition(300)]
  [CommandRequiredAccessRight(AccessKind.NotDefined)]
  public class EnumPropertyTypeViewIncreaseValuePositionCommand : ViewModelCommand<EnumPropertyTypeViewModel>
  {
    public override void Execute(EnumPropertyTypeViewModel contextViewModel, object contextView)
    {
      contextViewModel.MoveSelectedValue(true);
    }

    public override bool CanExecute(EnumPropertyTypeViewModel contextViewModel)
    {
      return contextViewModel.CanMoveSelectedValue(true);
    }
  }
}
