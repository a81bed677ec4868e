/*
 * Registers a read-access command for package diagrams that asks LinkCreatorService to save the
 * selected artefact as a link file. It passes the context view model, the command's
 * DevianceContextEntityId and the default value of IGeographicalRegion.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;


namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands {
   [CommandPositionAttribute(800)]
   [GenericeCommandForEntityTypeAttribute("Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")]
   [CommandRequiredAccessRightAttribute(AccessKind.Read)]
   public class PackageDiagramCommandsCreateLinkFileCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.GenericViewModelCommand {
      public override void Execute(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView) {
         // Any value the call returns is not used, so the command reports nothing on its own. The
         // region argument is left at its type's default rather than chosen here.
         LinkCreatorService.TrySaveArtefactAsLinkFile(contextViewModel, this.DevianceContextEntityId, default(IGeographicalRegion));
      }
   }
}
