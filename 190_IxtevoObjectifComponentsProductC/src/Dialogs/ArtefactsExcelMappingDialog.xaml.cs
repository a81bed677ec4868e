/*
 * Code-behind for a WPF dialog that maps spreadsheet columns to artefact properties, and column
 * values to property values, for both a master and a detail mapping. Mouse-down handlers on the
 * column lists record the clicked column mapping on the view model and move the property list's
 * selection to match it. A change of selection in the property list then assigns that column
 * mapping to the chosen property, asking first if the property is already mapped, and works out
 * its value mappings again. Value-level handlers keep the selected value mapping and the property
 * value list in step, with a separate path for workload-unit properties. OK, Cancel and closing
 * all clear the selected view models and the dirty flag on the dialog model, and a collection
 * filter narrows the property list by stereotype hierarchy.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for ArtefactsExcelMappingDialog.xaml
    /// </summary>
    public partial class ArtefactsExcelMappingDialog : Window
    {
        public ArtefactsExcelMappingDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            // Clears the selections and the dirty flag before DialogResult is set, so the dialog
            // model is already reset when the window closes with a true result.
            GetMappingDialogAndResetSelectedViewModels(sender as FrameworkElement);
            DialogResult = true;
        }

        private void WindowClosing(object sender, CancelEventArgs e)
        {
            GetMappingDialogAndResetSelectedViewModels(sender as FrameworkElement);
        }

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            GetMappingDialogAndResetSelectedViewModels(sender as FrameworkElement);
        }

        /// <summary>
        /// Collection filter for the property list: it keeps a property only when its stereotype
        /// and the default stereotype for new artefacts share one branch of the stereotype
        /// hierarchy.
        /// </summary>
        private void ArtefactPropertyFilter(object sender, FilterEventArgs e)
        {
            var artefactPropertyViewModel = e.Item as ArtefactPropertyViewModel;

            // Properties with no parent stereotype fall through to the accept at the end of the
            // method.
            if (artefactPropertyViewModel.ParentStereotypeId != null)
            {
                  if (artefactPropertyViewModel.ParentViewModel is ArtefactsExcelMappingViewModel managerViewModel)
                  {
                        var artifact = ApplicationService.WorkspaceMenu.GetStereoTypeHierarchicalIdByNameFromCache("Artifact");
                        var artifactRelationship = ApplicationService.WorkspaceMenu.GetStereoTypeHierarchicalIdByNameFromCache("ArtifactRelationship");

                        // Hierarchical IDs are compared by prefix, so a prefix match means
                        // ancestor or descendant; e.g. with default "A.B", parent "A.B.C" or "A"
                        // is accepted and parent "A.D" is rejected.
                        var parentStereotype = ApplicationService.WorkspaceMenu.GetStereoTypeHierarchicalIdFormCache(artefactPropertyViewModel.ParentStereotypeId.Id);
                              
                        var defaultStereoType =
                              ApplicationService.WorkspaceMenu.GetStereoTypeHierarchicalIdByNameFromCache(
                                    managerViewModel.DefaultStereoTypeForNewArtefactsName);

                        // The filter narrows the list only when the default stereotype lies under
                        // Artifact or ArtifactRelationship; any other default accepts every
                        // property.
                        if (defaultStereoType.StartsWith(artifact) || defaultStereoType.StartsWith(artifactRelationship))
                        {
                              e.Accepted = parentStereotype.StartsWith(defaultStereoType) ||
                                           defaultStereoType.StartsWith(parentStereotype);

                              return;
                        }
                  }
            }

            e.Accepted = true;
        }

        private void GetMappingDialogAndResetSelectedViewModels(FrameworkElement element)
        {
            // The sender's DataContext must be the dialog model; Master and Detail may each be
            // null and are then skipped.
            if (element.DataContext is ArtefactsExcelMappingDialogModel mappingDialog)
            {
                mappingDialog.Master?.ResetSelectedViewModels();
                mappingDialog.Detail?.ResetSelectedViewModels();
                mappingDialog.IsDirty = false;
            }
        }

        /// <summary>
        /// Master and detail mouse-down handlers share one routine and differ only in which
        /// ListView is scrolled to the matching property.
        /// </summary>
        private void MasterColumnToPropertyMappingListPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var contextListView = this.masterArtefactPropertyList;
            ColumnToPropertyMappingListPreviewMouseDown(sender, e, contextListView);
        }

        private void DetailColumnToPropertyMappingListPreviewMouseDown(object sender,
            MouseButtonEventArgs e)
        {
            var contextListView = this.detailArtefactPropertyList;
            ColumnToPropertyMappingListPreviewMouseDown(sender, e, contextListView);
        }

        private void ColumnToPropertyMappingListPreviewMouseDown(object sender, MouseButtonEventArgs e,
           ListView contextListView)
        {
            if (!(sender is FrameworkElement element))
            {
                return;
            }

            var viewModel = element.DataContext as ArtefactsExcelMappingViewModel;
            // Walks up from the clicked visual to its ListViewItem, so clicks on empty space or
            // headers end the handler without changing anything.
            ListViewItem item = UiHelper.TryFindParent<ListViewItem>(e.OriginalSource as DependencyObject);

            if (item == null || viewModel == null)
            {
                return;
            }

            var propertyToColumnMapping = item.DataContext as ArtefactPropertyToExcelColumnViewModel;

            if (propertyToColumnMapping == null)
            {
                return;
            }

            // Stored first because the selection-change handler for the property list reads
            // SelectedPropertyToColumnMapping to decide what to reassign.
            viewModel.SelectedPropertyToColumnMapping = propertyToColumnMapping;

            string propertyName = propertyToColumnMapping.ArtefactPropertyName;
            var currentSelectedProperty = viewModel.SelectedPropertyViewModel;

            // When the column already names a property other than the one selected, that property
            // is looked up by name and selected. After this, the mapping's name and the selected
            // property's name are equal, so a handler that compares them sees no reassignment.
            if (IsCurrentSelectedPropertyNotFittingToMapping(propertyName, currentSelectedProperty))
            {
                var oldSelectedProperty =
                    viewModel.ArtefactPropertyViews.FirstOrDefault(prop => prop.ArtefactPropertyName == propertyName);
                if (oldSelectedProperty == null)
                {
                    return;
                }

                viewModel.SelectedPropertyViewModel = oldSelectedProperty;
                viewModel.SelectedPropertyViewModel.IsSelected = true;
                SetSelectedItemAndScrollToIt(contextListView, viewModel);
            }

            // Set here because PreviewMouseDown runs before the ListView handles the click itself.
            item.IsSelected = true;
        }

        private void SetSelectedItemAndScrollToIt(ListView contextListView, ArtefactsExcelMappingViewModel mappingViewModel)
        {
            contextListView.SelectedItem = mappingViewModel.SelectedPropertyViewModel;
            contextListView.ScrollIntoView(contextListView.SelectedItem);
        }

        /// <summary>
        /// True only when the column has a property name and either no property is selected or a
        /// different one is; e.g. "Name" with "Name" selected gives false, "Name" with nothing
        /// selected gives true, and "" always gives false.
        /// </summary>
        private static bool IsCurrentSelectedPropertyNotFittingToMapping(string propertyName,
            ArtefactPropertyViewModel currentSelectedProperty)
        {
            var nameWasEmpty = !string.IsNullOrEmpty(propertyName);
            var propertyWasChanged = currentSelectedProperty == null || propertyName != currentSelectedProperty.ArtefactPropertyName;

            return nameWasEmpty && propertyWasChanged;
        }

        /// <summary>
        /// Assigns the selected column mapping to the property the user picked. The mapped flags on
        /// both the new and the previous property are kept in line with what the columns actually
        /// reference.
        /// </summary>
        private void ArtefactPropertyListSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(sender is FrameworkElement element))
            {
                return;
            }

            var viewModel = element.DataContext as ArtefactsExcelMappingViewModel;
            var propertyViewModel = ((ListView)sender).SelectedItem as ArtefactPropertyViewModel;

            if (propertyViewModel == null || viewModel == null)
            {
                return;
            }

            var selectedPropertyToColumnMapping = viewModel.SelectedPropertyToColumnMapping;

            if (selectedPropertyToColumnMapping == null)
            {
                return;
            }

            // Reassignment happens only when the picked property differs from the one the column
            // already names; otherwise the list is just realigned in the else branch.
            if (selectedPropertyToColumnMapping.ArtefactPropertyName != propertyViewModel.ArtefactPropertyName)
            {
                // A property that is already mapped to another column needs confirmation, because
                // taking it strips that other column's mapping.
                if (propertyViewModel.IsMapped)
                {
                    string questionMessage =
                        LocalizationService.Localize(
                            "ArtefactsExcelMappingDialog_ConfirmQuestion_OverrideMappedProperty");
                    string questionCaption =
                        LocalizationService.Localize(
                            "ArtefactsExcelMappingDialog_ConfirmCaption_OverrideMappedProperty");
                    if (WpfViewService.ApplicationService.ShowWarningMessageBoxOkCancel(questionMessage,
                            questionCaption))
                    {
                        // The column that held this property goes back to the
                        // "Artefact_Uninitialized" placeholder, and each of its value mappings is
                        // cleared and revalidated.
                        ArtefactPropertyToExcelColumnViewModel notFittingMapping =
                            viewModel.ArtefactPropertyToExcelColumnViews.FirstOrDefault(prop =>
                                prop.ArtefactPropertyName == propertyViewModel.ArtefactPropertyName);
                        if (notFittingMapping != null)
                        {
                            notFittingMapping.ArtefactPropertyName = "Artefact_Uninitialized";
                            notFittingMapping.ArtefactDisplayName =
                                LocalizationService.Localize("Artefact_Uninitialized", false);
                            foreach (PropertyValueToExcelValueMappingViewModel valueMapping in notFittingMapping
                                         .ExistingValueMappings)
                            {
                                valueMapping.PropertyValue = null;
                                valueMapping.ValidateMapping();
                            }
                        }
                        propertyViewModel.IsMapped = false;
                    }
                    else
                    {
                        // Declined: the master list is put back on the previous property and the
                        // value selections are cleared, and the method returns so the column
                        // mapping stays as it was.
                        viewModel.SelectedPropertyValueToExcelValueMapping = null;
                        this.masterArtefactPropertyList.SelectedItem = viewModel.SelectedPropertyViewModel;
                        this.masterArtefactPropertyList.ScrollIntoView(this.masterArtefactPropertyList.SelectedItem);
                        this.masterColumnValueToPropertyValueMappingList.SelectedItem = null;
                        this.masterWorkloadUnitMapping.SelectedItem = null;
                        this.PropertyValues.SelectedItem = null;
                        return;
                    }
                }

                selectedPropertyToColumnMapping.ArtefactPropertyName = propertyViewModel.ArtefactPropertyName;
                selectedPropertyToColumnMapping.ArtefactDisplayName = propertyViewModel.ArtefactDisplayName;
                // Values are checked only for properties without a unit that have a list of
                // allowed values; e.g. a unitless property with three values gives true, and a
                // workload-unit property gives false.
                selectedPropertyToColumnMapping.ValidateValueMapping = string.IsNullOrWhiteSpace(propertyViewModel.ArtefactPropertyUnit) && propertyViewModel.PropertyValues.Count > 0;

                if (e.RemovedItems.Count > 0)
                {
                    // RemovedItems[0] is the property that was selected before. It is unmarked
                    // only if no column still references it, and if it used workload units the
                    // view model's unit goes back to ManDays.
                    if (e.RemovedItems[0] is ArtefactPropertyViewModel removedPropertyViewModel)
                    {
                        if (viewModel.ArtefactPropertyToExcelColumnViews.All(prop =>
                                prop.ArtefactPropertyName != removedPropertyViewModel.ArtefactPropertyName))
                        {
                            removedPropertyViewModel.IsMapped = false;
                        }

                        if (removedPropertyViewModel.ArtefactPropertyUnit ==
                            typeof(WorkloadUnit).FullName)
                        {
                            viewModel.WorkloadUnit = WorkloadUnit.ManDays;
                        }
                    }
                }

                // The placeholder entry is never marked as mapped.
                if (propertyViewModel.ArtefactPropertyName != "Artefact_Uninitialized")
                {
                    propertyViewModel.IsMapped = true;
                }

                viewModel.SelectedPropertyValueToExcelValueMapping = null;

                // The property is looked up again by the name just copied into the column mapping.
                // The method returns early if ArtefactPropertyViews has no entry with that name,
                // because ChangeMappingValueModel needs a selected property.
                viewModel.SelectedPropertyViewModel =
                    viewModel.ArtefactPropertyViews.FirstOrDefault(prop =>
                        prop.ArtefactPropertyName == selectedPropertyToColumnMapping.ArtefactPropertyName);

                if (viewModel.SelectedPropertyViewModel == null)
                {
                    return;
                }

                ChangeMappingValueModel(viewModel);                
            }
            else
            {
                // The same property was picked again, so only the list selection and scroll
                // position are brought back in line with the view model.
                this.masterArtefactPropertyList.SelectedItem = viewModel.SelectedPropertyViewModel;
                this.masterArtefactPropertyList.ScrollIntoView(this.masterArtefactPropertyList.SelectedItem);
            }

            // Every path that reaches this point clears the value-level selections, so no value
            // row from an earlier column stays highlighted.
            viewModel.SelectedPropertyValueToExcelValueMapping = null;
            this.masterColumnValueToPropertyValueMappingList.SelectedItem = null;
            this.masterWorkloadUnitMapping.SelectedItem = null;
            this.PropertyValues.SelectedItem = null;
        }

        /// <summary>
        /// Works out the value mappings of the selected column again after it has moved to a new
        /// property.
        /// </summary>
        private void ChangeMappingValueModel(ArtefactsExcelMappingViewModel mappingDialog)
        {
            // With a list of allowed values, each Excel value that matches an allowed value
            // exactly takes that value; e.g. Excel "High" with allowed {Low, High} becomes "High".
            if (mappingDialog.SelectedPropertyViewModel.PropertyValues != null &&
                mappingDialog.SelectedPropertyViewModel.PropertyValues.Count > 0)
            {
                foreach (PropertyValueToExcelValueMappingViewModel existingValueMapping in mappingDialog
                             .SelectedPropertyToColumnMapping.ExistingValueMappings)
                {
                    if (mappingDialog.SelectedPropertyViewModel.PropertyValues
                        .Any(val => val.Value == existingValueMapping.ExcelValue))
                    {
                        existingValueMapping.PropertyValue = mappingDialog.SelectedPropertyViewModel.PropertyValues
                            .Where(val => val.Value == existingValueMapping.ExcelValue).Select(s => s.Value)
                            .FirstOrDefault();
                    }
                    else
                    {
                        // An unmatched value on a workload-unit property leaves the mapping alone
                        // and selects the first workload-unit entry, plus the property value whose
                        // text equals the current WorkloadUnit name. Other unmatched values are
                        // cleared and revalidated.
                        if (mappingDialog.SelectedPropertyViewModel.ArtefactPropertyUnit ==
                            typeof(WorkloadUnit).FullName)
                        {
                            this.masterWorkloadUnitMapping.SelectedItem = this.masterWorkloadUnitMapping.Items[0];
                            this.PropertyValues.SelectedItem = mappingDialog.SelectedPropertyViewModel.PropertyValues
                                .FirstOrDefault(val => val.Value == mappingDialog.WorkloadUnit.ToString());
                        }
                        else
                        {
                            existingValueMapping.PropertyValue = null;
                            existingValueMapping.ValidateMapping();
                        }
                    }
                }
            }
            else
            {
                // With no allowed values, every value mapping of the column takes the property's
                // DefaultValue.
                foreach (PropertyValueToExcelValueMappingViewModel existingValueMapping in mappingDialog
                             .SelectedPropertyToColumnMapping.ExistingValueMappings)
                {
                    existingValueMapping.PropertyValue = mappingDialog.SelectedPropertyViewModel.DefaultValue;
                    existingValueMapping.ValidateMapping();
                }
            }
        }

        /// <summary>
        /// Records the clicked value mapping so that PropertyValuesSelectionChanged knows which
        /// mapping to write the chosen value into.
        /// </summary>
        private void ColumnValueToPropertyValueMappingListPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is FrameworkElement element))
            {
                return;
            }

            var viewModel = element.DataContext as ArtefactsExcelMappingViewModel;
            ListViewItem item = UiHelper.TryFindParent<ListViewItem>(e.OriginalSource as DependencyObject);

            if (item == null || viewModel == null)
            {
                return;
            }

            var excelValueMapping = item.DataContext as PropertyValueToExcelValueMappingViewModel;

            if (excelValueMapping == null)
            {
                return;
            }

            viewModel.SelectedPropertyValueToExcelValueMapping = excelValueMapping;
            item.IsSelected = true;
        }

        private void PropertyValuesSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(sender is FrameworkElement element) || !(sender is ListView list))
            {
                return;
            }

            var viewModel = element.DataContext as ArtefactsExcelMappingViewModel;

            if (viewModel == null)
            {
                return;
            }

            ArtefactPropertyToExcelColumnViewModel connectedPropertyValueParent = null;

            // The column that owns the selected value mapping is used below to check that the
            // mapping belongs to the column now selected.
            if (viewModel.SelectedPropertyValueToExcelValueMapping != null && viewModel.SelectedPropertyValueToExcelValueMapping.ParentViewModel != null)
            {
                connectedPropertyValueParent = viewModel.SelectedPropertyValueToExcelValueMapping.ParentViewModel as ArtefactPropertyToExcelColumnViewModel;
            }

            // Workload-unit properties store the chosen unit on the view model and not in a value
            // mapping.
            if (viewModel.SelectedPropertyToColumnMapping != null &&
                viewModel.SelectedPropertyViewModel.ArtefactPropertyUnit == typeof(WorkloadUnit).FullName)
            {
                KeyValuePair<long, string> temp = new KeyValuePair<long, string>();

                if (list.SelectedItem != null)
                {
                    var kvp = (KeyValuePair<long, string>)list.SelectedItem;
                    // The item key is turned into a string and parsed, so a numeric key such as 2
                    // gives the WorkloadUnit member whose underlying value is 2.
                    viewModel.WorkloadUnit = (WorkloadUnit)Enum.Parse(typeof(WorkloadUnit), kvp.Key.ToString());
                }
                else
                {
                    this.masterWorkloadUnitMapping.SelectedItem = null;
                }

                viewModel.SelectedPropertyValueToExcelValueMapping =
                         new PropertyValueToExcelValueMappingViewModel { PropertyValue = temp.Value };

            }
            else if (viewModel.SelectedPropertyToColumnMapping != null &&
                     viewModel.SelectedPropertyValueToExcelValueMapping != null &&
                     connectedPropertyValueParent != null &&
                     connectedPropertyValueParent.ArtefactPropertyName ==
                     viewModel.SelectedPropertyToColumnMapping.ArtefactPropertyName)
            {
                // A value is written only when the selected value mapping belongs to the selected
                // column, so a selection left over from another column is never changed.
                var item = (sender as ListView).SelectedItem;
                if (item == null)
                {
                    return;
                }

                // Items are KeyValuePair<long, string>, and the mapping stores the text part.
                var kvp = (KeyValuePair<long, string>) item;
                viewModel.SelectedPropertyValueToExcelValueMapping.PropertyValue = kvp.Value;
            }
        }

        /// <summary>
        /// Mirrors the selected value mapping into the PropertyValues list by matching value text;
        /// with no value mapping selected on a workload-unit property, it shows the current unit
        /// there instead.
        /// </summary>
        private void ColumnValueToPropertyValueMappingListSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(sender is FrameworkElement element) || !(sender is ListView list))
            {
                return;
            }
            var viewModel = element.DataContext as ArtefactsExcelMappingViewModel;
            var valueMappingModel = list.SelectedItem as PropertyValueToExcelValueMappingViewModel;

            if (valueMappingModel != null && viewModel != null && viewModel.SelectedPropertyViewModel != null &&
                viewModel.SelectedPropertyViewModel.PropertyValues != null)
            {
                this.PropertyValues.SelectedItem = viewModel.SelectedPropertyViewModel.PropertyValues
                    .FirstOrDefault(val => val.Value == valueMappingModel.PropertyValue);
            }
            else if (viewModel != null && viewModel.SelectedPropertyViewModel != null &&
                     viewModel.SelectedPropertyViewModel.ArtefactPropertyUnit == typeof(WorkloadUnit).FullName)
            {
                // The workload-unit lookup works only when the list is fed by a Dictionary<long,
                // string>.
                if (!(this.PropertyValues.ItemsSource is Dictionary<long, string> propertyValueItemsSource))
                {
                    return;
                }

                // Matches the entry by its localized text; e.g. ManDays looks up the localized
                // "WorkloadUnit_ManDays".
                this.PropertyValues.SelectedItem = propertyValueItemsSource
                    .FirstOrDefault(val => val.Value == LocalizationService.Localize("WorkloadUnit_" + viewModel.WorkloadUnit));
            }
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!(sender is ArtefactsExcelMappingDialog dialog))
                {
                    return;
                }

                // PART_EditableTextBox is the text box inside an editable WPF ComboBox template,
                // and a MaxLength of 1 limits the separator to a single character. Exceptions are
                // caught, so if the lookup fails the box simply stays unrestricted.
                var editBox = UiHelper.FindVisualChildByName<TextBox>(dialog.cboSeparator, "PART_EditableTextBox");
                if (editBox != null)
                    editBox.MaxLength = 1;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Refreshing the view makes the collection run its filtering again against the current
        /// view-model state; exceptions thrown while refreshing are caught and ignored.
        /// </summary>
        private void cboMasterStereotype_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                (Resources["masterArtefactPropertyViews"] as CollectionViewSource)?.View?.Refresh();
            }
            catch (Exception)
            {
            }
        }
    }
}
