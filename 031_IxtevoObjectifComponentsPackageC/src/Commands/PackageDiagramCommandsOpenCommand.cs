/*
 * Opens a package diagram or a package diagram revision in a document pane; it needs only read
 * access and is a default command with priority 100. Execute shows a wait cursor while the base
 * helper QueryViewModelToProceed builds the window model, hands that model to the pane service,
 * and then restores the cursor.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
    /// <summary>
    /// Command <see cref="PackageDiagramCommandsOpenCommand"/> to open an existing <see cref="IPackageDiagram"/>.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Read)]
    [DefaultCommand(Priority=100)]
    [CommandPosition(200)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageDiagramRevision")]
    public class PackageDiagramCommandsOpenCommand : GenericProceedToNextViewCmd<PackageDiagramWindowModel>
    {
        ///<inheritdoc cref="GenericProceedToNextViewCmd{TNextViewModel}.Execute"/>  
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The wait cursor is forced for the whole query and pane opening, which both run on
            // the calling thread.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
            try
            {
                PackageDiagramWindowModel diagramViewModel = QueryViewModelToProceed(contextViewModel);
                WpfViewService.PaneService.OpenInDocumentContentHost(diagramViewModel);
            }
            finally
            {
                // Inside finally, so the cursor is restored even when querying or opening throws;
                // otherwise the wait cursor would stay in place.
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
