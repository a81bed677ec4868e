/*
 * Registers a read-access command for IPackage entities that asks LinkCreatorService to save the
 * selected artefact as a hyperlink. It passes the context view model, the command's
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
   [CommandPositionAttribute(1200)]
   [GenericeCommandForEntityTypeAttribute("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")]
   [CommandRequiredAccessRightAttribute(AccessKind.Read)]
   public class PackageCommandsCreateHyperlinkCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.GenericViewModelCommand {
      public override void Execute(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView) {
         // Any value the call returns is not used, so the command reports nothing on its own. The
         // region argument is left at its type's default rather than being chosen here.
         LinkCreatorService.TrySaveArtefactAsHyperlink(contextViewModel, this.DevianceContextEntityId, default(IGeographicalRegion));
      }
   }
}
