/*
 * Copies a requirements diagram to the clipboard by handing the whole window model to the diagram
 * export service. The attribute asks for read access only, since nothing is changed.
 */
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
   [CommandPosition(800)]
   [CommandRequiredAccessRight(AccessKind.Read)]
   public class RequirementsDiagramWindowCopyAsPictureCommand : ViewModelCommand<RequirementsDiagramWindowModel>
   {
      public override void Execute(RequirementsDiagramWindowModel contextViewModel, object contextView)
      {
         DiagramService.Export.RenderDiagramToClipboard(contextViewModel);
      }
   }
}
