/*
 * Specializes ReRouteNodeLinksCommand for requirement nodes. Both overrides return or run the base
 * behaviour unchanged, so all of the logic is in that base class.
 */
using Ixtevo.RiaFramework.RiaDiagram.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
   public class RequirementNodeViewReRouteNodeLinksCommand : ReRouteNodeLinksCommand<RequirementNodeViewModel>
   {
      protected override bool GetExecuteAsync(RequirementNodeViewModel contextViewModel)
      {
         return base.GetExecuteAsync(contextViewModel);
      }

      public override void Execute(RequirementNodeViewModel contextViewModel, object contextView)
      {
         base.Execute(contextViewModel, contextView);
      }
   }
}
