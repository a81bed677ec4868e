/*
 * Code-behind for a resource dictionary that fills the pop-out edit menu of each similarity item
 * in the quality assessment output and runs the chosen menu entry. When a similarity item's button
 * loads, the code walks up to the enclosing ListBox to find the assessed item. If both entities
 * carry the requirement type id, it builds two lists of drop operations: one dropping the assessed
 * item onto the similar one, and one in the opposite direction. Each entry carries the service id,
 * operation name, source, target and success message. Clicking an entry sends these to the view
 * model service and reports the outcome in the output window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesXaml.Resources
{
    /// <summary>
    /// Interaktionslogik für AssessmentOutputViewResource.xaml
    /// </summary>
    public partial class AssessmentOutputViewResource : ResourceDictionary
    {
        /// <summary>
        /// Entity type id compared against both view models; command lists are built only when both
        /// carry exactly this value.
        /// </summary>
        private const string RequirementTypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
        /// <summary>
        /// Service id used for every operation built here.
        /// </summary>
        private const string RequirementModelServiceId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementDragDropService";
        /// <summary>
        /// Operation names are passed unchanged to ViewModelService.ExecuteOperation; each is
        /// paired with the display key below for the same relation.
        /// </summary>
        private const string RequirementContainOperationName = "DropRequirementsOnRequirementForContainRelationship";
        private const string RequirementDeriveOperationName = "DropRequirementsOnRequirementForDeriveRelationship";
        private const string RequirementDependsOperationName = "DropRequirementsOnRequirementForDependsRelationship";
        /// <summary>
        /// Localization keys, resolved through LocalizationService when the menu entries are
        /// created.
        /// </summary>
        private const string RequirementContainOperationDisplayName = "SelectDropOperation_ContainsReqRship";
        private const string RequirementDeriveOperationDisplayName = "SelectDropOperation_DerivedReqRship";
        private const string RequirementDependsOperationDisplayName = "SelectDropOperation_DependsReqRship";

        /// <summary>
        /// Data item bound to each menu button; the click handler reads it back from the button's
        /// DataContext, and an entry does nothing unless ServiceId and ServiceOperationName are
        /// non-empty.
        /// </summary>
        public class SimilarityItemEditPopupCommandItem
        {
            public string DisplayName { get; set; }
            public string ServiceOperationName { get; set; }
            public string ServiceId { get; set; }
            public ViewModel TargetViewModel { get; set; }
            public ViewModel SourceViewModel { get; set; }
            public string SuccessMessage { get; set; }
        }

        /// <summary>
        /// Runs when the edit button inside a similarity item's template loads. It needs the
        /// button's own view model, the assessed item from the nearest ListBox ancestor, and two
        /// named ItemsControls inside the pop-out Grid. If any of these is missing, the method
        /// returns and leaves the pop-out as the markup defines it.
        /// </summary>
        private void EditSimilarityItemButton_Loaded(object sender, RoutedEventArgs e)
        {
            var button = sender as PopOutButton;
            if (button == null) return;
            var similarityItemViewModel = button.DataContext as QualityAssessmentSimilarityItemViewModel;
            if (similarityItemViewModel == null) return;

            var changedItemsListBox = UiHelper.FindVisualAncestor<System.Windows.Controls.ListBox>(button);
            if (changedItemsListBox == null) return;

            var qualityAssessmentItemViewModel = changedItemsListBox.DataContext as QualityAssessmentItemViewModel;

            // If the ListBox's DataContext is not an assessed item, the button is hidden entirely;
            // the other early exits leave it visible.
            if (qualityAssessmentItemViewModel == null)
            {
                button.Visibility = Visibility.Collapsed;
                return;
            }

            var popOutGrid = button.PopOutContent as System.Windows.Controls.Grid;
            if (popOutGrid == null) return;

            // Both controls are found by name inside the pop-out content, so renaming them in XAML
            // stops the menu from being filled.
            var changedCommandsItemsControl =
                UiHelper.FindVisualChildByName<ItemsControl>(popOutGrid, "ChangedElementCommands");
            var similarityItemCommandsItemsControl =
                UiHelper.FindVisualChildByName<ItemsControl>(popOutGrid, "SimilarityItemCommands");

            if (changedCommandsItemsControl == null || similarityItemCommandsItemsControl == null) return;

            // Without both entity ids, the type comparison below cannot run.
            if (qualityAssessmentItemViewModel.EntityId == null ||
                similarityItemViewModel.EntityId == null)
            {
                return;
            }

            var changedItemCommandsList = new List<SimilarityItemEditPopupCommandItem>();
            var similarityItemCommandsList = new List<SimilarityItemEditPopupCommandItem>();

            // For any pairing other than two requirement-typed entities, both lists stay empty and
            // no commands are offered.
            if (qualityAssessmentItemViewModel.EntityId.EntityTypeId == RequirementTypeName &&
                qualityAssessmentItemViewModel.EntityId.EntityTypeId == similarityItemViewModel.EntityId.EntityTypeId)
            {
                // Changed-item menu: the assessed item is the source, dropped onto the similar
                // item as target, once each for contain, derive and depends.
                changedItemCommandsList.Add(new SimilarityItemEditPopupCommandItem()
                {
                    DisplayName = LocalizationService.Localize(RequirementContainOperationDisplayName),
                    ServiceId = RequirementModelServiceId,
                    ServiceOperationName = RequirementContainOperationName,
                    TargetViewModel = similarityItemViewModel,
                    SourceViewModel = qualityAssessmentItemViewModel,
                    SuccessMessage = "Requirement_To_Requirement_Added_For_ContainRship"
                });
                
                changedItemCommandsList.Add(new SimilarityItemEditPopupCommandItem()
                {
                    DisplayName = LocalizationService.Localize(RequirementDeriveOperationDisplayName),
                    ServiceId = RequirementModelServiceId,
                    ServiceOperationName = RequirementDeriveOperationName,
                    TargetViewModel = similarityItemViewModel,
                    SourceViewModel = qualityAssessmentItemViewModel,
                    SuccessMessage = "Requirement_To_Requirement_Added_For_DeriveRship"
                });

                changedItemCommandsList.Add(new SimilarityItemEditPopupCommandItem()
                {
                    DisplayName = LocalizationService.Localize(RequirementDependsOperationDisplayName),
                    ServiceId = RequirementModelServiceId,
                    ServiceOperationName = RequirementDependsOperationName,
                    TargetViewModel = similarityItemViewModel,
                    SourceViewModel = qualityAssessmentItemViewModel,
                    SuccessMessage = "Requirement_To_Requirement_Added_For_DependsRship"
                });

                // This menu mirrors the one above with source and target swapped, so the similar
                // item is dropped onto the assessed item.
                similarityItemCommandsList.Add(new SimilarityItemEditPopupCommandItem()
                {
                    DisplayName = LocalizationService.Localize(RequirementContainOperationDisplayName),
                    ServiceId = RequirementModelServiceId,
                    ServiceOperationName = RequirementContainOperationName,
                    SourceViewModel = similarityItemViewModel,
                    TargetViewModel = qualityAssessmentItemViewModel,
                    SuccessMessage = "Requirement_To_Requirement_Added_For_ContainRship"
                });
                
                similarityItemCommandsList.Add(new SimilarityItemEditPopupCommandItem()
                {
                    DisplayName = LocalizationService.Localize(RequirementDeriveOperationDisplayName),
                    ServiceId = RequirementModelServiceId,
                    ServiceOperationName = RequirementDeriveOperationName,
                    SourceViewModel = similarityItemViewModel,
                    TargetViewModel = qualityAssessmentItemViewModel,
                    SuccessMessage = "Requirement_To_Requirement_Added_For_DeriveRship"
                });

                similarityItemCommandsList.Add(new SimilarityItemEditPopupCommandItem()
                {
                    DisplayName = LocalizationService.Localize(RequirementDependsOperationDisplayName),
                    ServiceId = RequirementModelServiceId,
                    ServiceOperationName = RequirementDependsOperationName,
                    SourceViewModel = similarityItemViewModel,
                    TargetViewModel = qualityAssessmentItemViewModel,
                    SuccessMessage = "Requirement_To_Requirement_Added_For_DependsRship"
                });
            }

            // ItemsSource is set only for a non-empty list, so an empty result leaves the
            // control's existing items untouched.
            if (changedItemCommandsList.Any())
            {
                changedCommandsItemsControl.ItemsSource = changedItemCommandsList;
            }

            if (similarityItemCommandsList.Any())
            {
                similarityItemCommandsItemsControl.ItemsSource = similarityItemCommandsList;
            }
        }

        /// <summary>
        /// Click handler for a menu entry; the button's DataContext is the
        /// SimilarityItemEditPopupCommandItem built when the pop-out loaded.
        /// </summary>
        private void SimilarityItemEditPopupButton_Click(object sender, RoutedEventArgs e)
        {
            var commandItem = (sender as Button).DataContext as SimilarityItemEditPopupCommandItem;
            if (commandItem == null)
            {
                return;
            }

            // Entries lacking a service id or operation name are ignored without any message.
            if (String.IsNullOrEmpty(commandItem.ServiceOperationName) ||
                String.IsNullOrEmpty(commandItem.ServiceId))
            {
                return;
            }

            try
            {
                // Calls the named operation with the target as the drop target and a one-element
                // list holding the source; the remaining arguments are passed as null and false.
                ViewModelService.ExecuteOperation(
                    commandItem.ServiceId,
                    commandItem.ServiceOperationName,
                    commandItem.TargetViewModel,
                    new List<ViewModel>()
                    {
                        commandItem.SourceViewModel
                    },
                    null,
                    false);
                
                // The success message is a localization key, translated only at display time, and
                // is shown only if the call returned without throwing.
                if (!String.IsNullOrEmpty(commandItem.SuccessMessage))
                {
                    OutputProvider.Instance.AddMessage(LocalizationService.Localize(commandItem.SuccessMessage));
                }
            }
            catch (Exception ex)
            {
                // Any exception from the operation is reported as an error line in the output
                // window instead of reaching the UI.
                OutputProvider.Instance.AddMessage(MessageType.Error, ex.Message);
            }
        }
    }
}
