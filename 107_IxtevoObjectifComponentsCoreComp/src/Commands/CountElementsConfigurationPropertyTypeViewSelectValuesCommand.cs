/*
 * Lets the user choose which of a property type's available values are counted, through a
 * checklist dialog. QueryDialog builds the list, the view service shows it, and ProcessSelection
 * copies the ticked names back to the view model.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.NotDefined)]
    public class CountElementsConfigurationPropertyTypeViewSelectValuesCommand : ViewModelCommand<CountElementsConfigurationPropertyTypeViewModel>
    {
        public override void Execute(CountElementsConfigurationPropertyTypeViewModel contextViewModel, object contextView)
        {
            SelectEntityNamesDialogModel selectEntityNamesDialogModel = QueryDialog(contextViewModel);
            if (selectEntityNamesDialogModel == null) return;

            // The selection is applied only when ShowDialog returns true; otherwise SelectedValues
            // stays as it was.
            if (ViewModelService.ViewService.ShowDialog(selectEntityNamesDialogModel, contextView))
            {
                ProcessSelection(contextViewModel, selectEntityNamesDialogModel);
            }
        }

        private SelectEntityNamesDialogModel QueryDialog(CountElementsConfigurationPropertyTypeViewModel contextViewModel)
        {
            SelectEntityNamesDialogModel selectEntityNamesDialogModel = new SelectEntityNamesDialogModel();

            selectEntityNamesDialogModel.InitNew(contextViewModel.EntityId);

            selectEntityNamesDialogModel.DialogTitleLocalizationKey = "CountElementsFormulaDialog_SelectPropertyValues";

            // The dialog gets one item per available value, pre-ticked when the value is already
            // in SelectedValues. For example, available A, B and C with B selected opens with only
            // B ticked. Repeated values give repeated items.
            foreach (var value in contextViewModel.AvailableValues)
            {
                var entityNameViewModel = selectEntityNamesDialogModel.CreateItemInEntityNames(true);
                entityNameViewModel.Name = value;
                entityNameViewModel.IsSelected = contextViewModel.SelectedValues.Contains(value);
            }

            return selectEntityNamesDialogModel;
        }

        private void ProcessSelection(CountElementsConfigurationPropertyTypeViewModel contextViewModel,
            SelectEntityNamesDialogModel dialogModel)
        {
            List<string> selectedValues = new List<string>();

            // Only children of type EntityNameViewModel contribute; OfType skips any other
            // selected children.
            var selectedNames =
                dialogModel.GetSelectedChildren().OfType<EntityNameViewModel>();

            foreach (var name in selectedNames)
            {
                selectedValues.Add(name.Name);
            }

            // The list is replaced, not merged, so unticking everything stores an empty list
            // rather than null.
            contextViewModel.SelectedValues = selectedValues;
        }
    }
}
