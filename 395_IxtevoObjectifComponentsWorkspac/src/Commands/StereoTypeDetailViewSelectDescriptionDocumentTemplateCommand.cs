/*
 * Lets a user with write access pick an element through the browser service's
 * select-element-or-activity query and stores it as the description template in the stereotype
 * detail view's settings. The filter below limits the offered elements with the predicate
 * AnyElementInHierarchyHasStereotype and the parameter DocumentTemplate. ProcessSelection then
 * passes the chosen element to the settings.
 */
using RiaAccessScopes = Ixtevo.RiaFramework.RiaAccessScopes;
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using System.Collections.Generic;

    [CommandPosition(3900)]
    [CommandRequiredAccessRight(RiaAccessScopes.AccessKind.Write)]
    public class StereoTypeDetailViewSelectDescriptionDocumentTemplateCommand : SelectFromDialogAndProcessCmd<StereoTypeDetailViewModel, SelectElementOrActivityDialogModel>
    {
        protected override string ModelServiceId =>
            "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
        protected override string OperationId =>
            "QueryBrowserForSelectElementOrActivity";

        public override IEnumerable<ViewModel> ProcessSelection(StereoTypeDetailViewModel contextViewModel,
                                                                SelectElementOrActivityDialogModel dialogModel)
        {
            // With no settings the selection is dropped without notice. Both paths return null, so
            // the command never hands back any view models.
            if (contextViewModel.StereotypeSettings != null)
            {
                contextViewModel.StereotypeSettings.AddOrUpdateDescriptionTemplate(dialogModel.SelectedElement);
            }

            return null;
        }

        protected override IEnumerable<Filter> GetFilters(StereoTypeDetailViewModel contextViewModel)
        {
            // This is the only filter. It applies to IElement in any collection ("*"), so only
            // elements that match the stereotype predicate stay selectable.
            yield return new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = new PredicateCondition
                {
                    PredicateType = "AnyElementInHierarchyHasStereotype",
                    Param = "DocumentTemplate"
                }
            };
        }
    }
}
