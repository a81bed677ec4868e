/*
 * Adds guideline reference items to a guideline chapter for organization elements picked in a
 * selection dialog. ModelServiceId and OperationId name the browser service operation handed to
 * the base dialog command. ProcessSelection creates one child reference item per selected element,
 * copying its entity id and a name read by reflection. It then stores the first selected element
 * under a fixed settings key.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewModels.Commands
{
    [CommandPosition(1000)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class GuidelineChapterViewAddOrganizationGuidelineReferencesCommand : SelectFromDialogAndProcessCmd<GuidelineChapterViewModel, SelectOrganizationElementsDialogModel>
    {
        private const string SETTING_KEY = "GuidelineChapterViewAddOrganizationGuidelineReferencesSetting";

        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryOrganizationBrowserForSelectElements"; }
        }

        public override IEnumerable<ViewModel> ProcessSelection(GuidelineChapterViewModel contextViewModel, SelectOrganizationElementsDialogModel dialogModel)
        {
            // With nothing selected, it returns before any item is created or any setting saved.
            if (dialogModel.SelectedElements.Any() == false)
            {
                return null;
            }

            // The selection is copied into a list once, so the loop and FirstOrDefault read the
            // same elements.
            IEnumerable<ViewModel> selectedElements = dialogModel.SelectedElements.ToList();

            foreach (ViewModel selectedElement in selectedElements)
            {
                GuidelineReferenceItemViewModel itemViewModel = contextViewModel.CreateItemInChildReferenceItems(true);
                itemViewModel.ElementId = selectedElement.EntityId;
                itemViewModel.ElementName = GetName(selectedElement);
            }

            // Only the first selected element is saved, and only after all items exist.
            SaveSettings(selectedElements.FirstOrDefault());

            return null;
        }

        private string GetName(ViewModel viewModel)
        {
            try
            {
                // The name comes from a public Name property on the element's runtime type. A
                // missing property, or any exception from the getter or the string cast, yields
                // the localized empty-name text instead.
                var nameProperty = viewModel.GetType().GetProperty("Name");
                if (nameProperty != null)
                {
                    return (string)nameProperty.GetValue(viewModel, null);
                }

                return LocalizationService.Localize("GuidelineChapterViewAddGuidelineReferencesCommand_EmptyName");
            }
            catch
            {
                return LocalizationService.Localize("GuidelineChapterViewAddGuidelineReferencesCommand_EmptyName");
            }
        }

        private void SaveSettings(ViewModel selectedViewModel)
        {
            // Saving is skipped for an element that has no parent view model.
            if (selectedViewModel != null && selectedViewModel.ParentViewModel != null)
            {
                SelectElementSettingsService.SaveAsync(selectedViewModel, SETTING_KEY);
            }
        }
    }
}
