/*
 * Code-behind for a WPF window that edits hierarchical query configurations. It blocks keystrokes
 * and closing while the save command is running, and re-sizes a list view's columns when the
 * execution kind changes. It also rebuilds a filter condition from a property picked in a nested
 * dialog, keeps a custom-color flag in step with two radio buttons, and loads an icon image.
 * Editing a condition works in stages: a hyperlink's XmlElement is parsed into a condition, a
 * picker dialog model is obtained from a named service operation, and the confirmed choice is
 * copied into the condition. The condition is then written back to the XML, and the selected tree
 * item is notified. The selected tree item may be a configuration view model or a navigation-info
 * view model, and the color and notify logic branch on these two types.
 */
using Infragistics.Controls.Editors;
using Microsoft.Win32;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas.Enums;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas.Utils;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.FilterEditor;
using static Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Behaviors.GridViewColumnResize;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Behaviors;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaXamlView;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Xml;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for HierarchicalQueryDialog.xaml
    /// </summary>
    public partial class HierarchicalQueryDialog : Window
    {
        public HierarchicalQueryDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Swallows every key event raised inside the dock panel while the save command reports
        /// IsWorking, so no input reaches the controls during a save. When the button or its
        /// command is not yet set, keys pass through unchanged.
        /// </summary>
        private void DockPanel_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (SaveButton == null || SaveButton.Command == null) return;

            if (((ViewCommand)SaveButton.Command).IsWorking)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Cancels closing the window for as long as the save command is still working, so the save
        /// cannot be cut off by closing. This uses the same IsWorking check as the key handler.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (SaveButton == null || SaveButton.Command == null) return;

            if (((ViewCommand)SaveButton.Command).IsWorking)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Re-runs the column resize behavior attached to ListViewContextElements, because changing
        /// the execution kind can change which columns the list shows. Any exception is swallowed
        /// so that a resize problem never interrupts the selection change.
        /// </summary>
        private void ExecutionKind_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                ListViewResizeBehavior resizeBehavior =
                    ListViewContextElements.GetValue(GridViewColumnResize.ListViewResizeBehaviorProperty) as
                        ListViewResizeBehavior;

                if (resizeBehavior != null)
                {
                    resizeBehavior.Resize();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns the flag for either of the two supported tree item types. Any other type, and
        /// null (for which the is-checks are false), yields false.
        /// </summary>
        private bool GetIsCustomColorSet(ViewModel selectedItemViewModel)
        {
            if (selectedItemViewModel is HierarchicalQueryConfigurationViewModel)
            {
                return ((HierarchicalQueryConfigurationViewModel)selectedItemViewModel).IsCustomColorSet;
            }
            if (selectedItemViewModel is HierarchicalQueryNavigationInfoViewModel)
            {
                return ((HierarchicalQueryNavigationInfoViewModel)selectedItemViewModel).IsCustomColorSet;
            }
            return false;
        }

        /// <summary>
        /// Writes the flag only on the two supported tree item types; for any other value,
        /// including null, it does nothing.
        /// </summary>
        private void SetIsCustomColorSet(ViewModel selectedItemViewModel, bool isSet)
        {
            if (selectedItemViewModel is HierarchicalQueryConfigurationViewModel)
            {
                ((HierarchicalQueryConfigurationViewModel)selectedItemViewModel).IsCustomColorSet = isSet;
            }
            else if (selectedItemViewModel is HierarchicalQueryNavigationInfoViewModel)
            {
                ((HierarchicalQueryNavigationInfoViewModel)selectedItemViewModel).IsCustomColorSet = isSet;
            }
        }

        /// <summary>
        /// Lets the user pick a new property for the condition behind a hyperlink, then rewrites
        /// the condition in place. It returns early when the sender, the XML data context or the
        /// condition cannot be resolved, and when the dialog model is read-only or has no selected
        /// query.
        /// </summary>
        private void PropertyName_Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Hyperlink hyperlink = sender as Hyperlink;
                if (hyperlink == null) return;

                XmlElement xmlElement = hyperlink.DataContext as XmlElement;
                if (xmlElement == null) return;

                ConditionBase conditionBase;
                // TryGetCondition must succeed and yield a HierarchicalQueryCondition; other
                // condition kinds are left untouched.
                if (!ConditionBase.TryGetCondition(xmlElement, out conditionBase) ||
                    !(conditionBase is HierarchicalQueryCondition)) return;

                HierarchicalQueryCondition hierarchicalQueryCondition = (HierarchicalQueryCondition)conditionBase;

                HierarchicalQueryDialogModel queryDialogModel = this.DataContext as HierarchicalQueryDialogModel;
                if (queryDialogModel == null || queryDialogModel.IsReadOnly ||
                    queryDialogModel.SelectedHierarchicalQuery == null) return;

                SelectQueryHierarchyPropertiesDialogModel selectQueryHierarchyPropertiesDialogModel =
                    QuerySelectFilterPropertyDialog(queryDialogModel, queryDialogModel.SelectedHierarchicalQuery,
                        hierarchicalQueryCondition);

                // Nothing changes unless the picker dialog is confirmed; cancelling leaves both
                // the condition and the XML as they were.
                if (ViewModelService.ViewService.ShowDialog(selectQueryHierarchyPropertiesDialogModel, this))
                {
                    // Clears the navigation path, enum values and parameter before filling them
                    // again, so nothing from the old property survives. The Param check further
                    // down therefore always sees an empty string.
                    hierarchicalQueryCondition.ConditionNavigationPath = null;
                    hierarchicalQueryCondition.ConditionEnumValues.Clear();
                    hierarchicalQueryCondition.Param = string.Empty;

                    // Takes the first entity, in the order WithChildren yields over SubEntities,
                    // that has any checked property. Within it, only the first checked property is
                    // used, so any further checked properties are ignored.
                    SelectQueryHierarchyEntityViewModel selectedEntity =
                        selectQueryHierarchyPropertiesDialogModel.TopMostEntity.WithChildren(et => et.SubEntities)
                        .Where(et =>
                            et.Properties.Any(p => p.IsChecked))
                        .FirstOrDefault();

                    SelectQueryHierarchyPropertyViewModel selectedProperty = null;
                    if (selectedEntity != null)
                    {
                        selectedProperty = selectedEntity.Properties.Where(p => p.IsChecked).FirstOrDefault();
                    }

                    // With nothing checked, every property descriptor and the condition kind are
                    // blanked, leaving an empty condition.
                    if (selectedProperty == null)
                    {
                        hierarchicalQueryCondition.PropertyName = string.Empty;
                        hierarchicalQueryCondition.PropertyKind = string.Empty;
                        hierarchicalQueryCondition.PropertyTypeKind = string.Empty;
                        hierarchicalQueryCondition.CalculatedPropertyFullTypeName = string.Empty;
                        hierarchicalQueryCondition.CalculatedPropertyGenericPropertyTargetTypeFullTypeName =
                            string.Empty;
                        hierarchicalQueryCondition.LocalizationKey = string.Empty;
                        hierarchicalQueryCondition.EnumTypeName = string.Empty;
                        hierarchicalQueryCondition.ContextEntityFullTypeName = string.Empty;
                        hierarchicalQueryCondition.ConditionKind = string.Empty;
                    }
                    else
                    {
                        hierarchicalQueryCondition.PropertyName = selectedProperty.PropertyName;
                        hierarchicalQueryCondition.PropertyKind = selectedProperty.PropertyKind.ToString();
                        hierarchicalQueryCondition.PropertyTypeKind = selectedProperty.PropertyTypeKind.ToString();
                        hierarchicalQueryCondition.CalculatedPropertyFullTypeName =
                            selectedProperty.CalculatedPropertyFullTypeName;
                        hierarchicalQueryCondition.CalculatedPropertyGenericPropertyTargetTypeFullTypeName =
                            selectedProperty.CalculatedPropertyGenericPropertyTargetTypeFullTypeName;
                        hierarchicalQueryCondition.LocalizationKey = selectedProperty.LocalizationKey;
                        hierarchicalQueryCondition.EnumTypeName = selectedProperty.EnumTypeName;
                        // The context entity is the selected query's entity or derived type, not
                        // the entity that owns the property.
                        hierarchicalQueryCondition.ContextEntityFullTypeName =
                            queryDialogModel.SelectedHierarchicalQuery.EntityOrDerivedTypeFullName;
                        // Copies each key/value pair of the property's enum values into a
                        // condition enum value, with the key as the id and the value as the
                        // display name.
                        foreach (KeyValuePair<string, string> keyValuePair in selectedProperty.EnumValues)
                        {
                            hierarchicalQueryCondition.ConditionEnumValues.Add(
                                new HierarchicalQueryConditionEnumValue()
                                {
                                    ValueId = keyValuePair.Key.ToString(),
                                    ValueName = keyValuePair.Value
                                });
                        }

                        // Walks up ParentViewModel from the property and collects each enclosing
                        // entity, nearest first. For the tree Top → Customer → Address → property,
                        // this gives [Address, Customer, Top].
                        var parents = new List<SelectQueryHierarchyEntityViewModel>();
                        SelectQueryHierarchyEntityViewModel parentEntity =
                            selectedProperty.ParentViewModel as SelectQueryHierarchyEntityViewModel;
                        while (parentEntity != null)
                        {
                            parents.Add(parentEntity);
                            parentEntity = parentEntity.ParentViewModel as SelectQueryHierarchyEntityViewModel;
                        }

                        var localizationKeys = new List<LocalizationKeyInfo>();
                        localizationKeys.Add(new LocalizationKeyInfo(
                            queryDialogModel.SelectedHierarchicalQuery.EntityOrDerivedTypeFullName, null,
                            queryDialogModel.SelectedHierarchicalQuery.EntityOrDerivedStereoTypeName));

                        // The top-most entity is the query root itself, so it is removed and is
                        // not a navigation step. In the example, [Address, Customer] remains.
                        parents.Remove(selectQueryHierarchyPropertiesDialogModel.TopMostEntity);
                        HierarchicalQueryConditionNavigationPath lastConditionPath = null;
                        // Iterates from the far end so that the path runs from the root outward.
                        // Customer becomes the condition's ConditionNavigationPath, and Address is
                        // then hung under Customer's ConditionNavigationPath. The result is a
                        // singly linked chain ending at the property's entity.
                        for (int i = parents.Count - 1; i >= 0; i--)
                        {
                            SelectQueryHierarchyEntityViewModel parent = parents[i];

                            localizationKeys.Add(new LocalizationKeyInfo(parent.LocalizationKey,
                                parent.NavigationPath, null));

                            HierarchicalQueryConditionNavigationPath conditionPath =
                                new HierarchicalQueryConditionNavigationPath();
                            conditionPath.NavigationProperty = parent.NavigationPath;
                            conditionPath.EntityOrWrapperTypeFullName = parent.EntityOrWrapperTypeFullName;
                            conditionPath.SourceArtifactPropertyName = parent.SourceArtifactPropertyName;
                            conditionPath.ContextStereoTypeName = parent.StereoTypeName;
                            conditionPath.LocalizationKey = parent.LocalizationKey;
                            conditionPath.DerivedEntityOrWrapperTypeFullName = parent.DerivedEntityOrWrapperTypeFullName;
                            conditionPath.DerivedContextStereoTypeName = parent.DerivedStereoTypeName;

                            // The first step attaches directly to the condition; every later step
                            // attaches to the step created just before it.
                            if (lastConditionPath == null)
                            {
                                hierarchicalQueryCondition.ConditionNavigationPath = conditionPath;
                            }
                            else
                            {
                                lastConditionPath.ConditionNavigationPath = conditionPath;
                            }

                            lastConditionPath = conditionPath;
                        }

                        // Booleans start at "false". Enums start with the first enum value's name
                        // when values exist; otherwise Param stays empty.
                        if (selectedProperty.PropertyTypeKind == PropertyTypeKind.Boolean)
                        {
                            hierarchicalQueryCondition.Param = "false";
                        }
                        else if (selectedProperty.PropertyTypeKind == PropertyTypeKind.Enum
                                 && string.IsNullOrWhiteSpace(hierarchicalQueryCondition.Param)
                                 && hierarchicalQueryCondition.ConditionEnumValues.Any())
                        {
                            hierarchicalQueryCondition.Param = hierarchicalQueryCondition.ConditionEnumValues.First().ValueName;
                        }

                        IEnumerable<HierarchicalQueryFilterConditionType> filterConditionTypes =
                            hierarchicalQueryCondition.AvailableFilterConditionTypes();

                        // The existing ConditionKind is kept if it is still valid for the new
                        // property's available filter types. Otherwise the first available type is
                        // used, or an empty string when there is none. For example, a kind valid
                        // only for text is replaced once a Boolean property is picked.
                        if (string.IsNullOrWhiteSpace(hierarchicalQueryCondition.ConditionKind)
                            || !filterConditionTypes.Any(c => c.ToString() == hierarchicalQueryCondition.ConditionKind))
                        {
                            hierarchicalQueryCondition.ConditionKind = filterConditionTypes.Any()
                                ? filterConditionTypes.First().ToString()
                                : string.Empty;
                        }
                    }

                    // Pushes the rebuilt condition back into the XmlElement so the filter XML
                    // matches the new state. This happens on both the empty and the filled path.
                    hierarchicalQueryCondition.UpdateXmlNode(xmlElement);

                    // Only the two known tree item types are told that the filter changed; for any
                    // other selection, no notification is sent.
                    if (queryDialogModel.SelectedTreeViewItem is HierarchicalQueryConfigurationViewModel)
                    {
                        ((HierarchicalQueryConfigurationViewModel)queryDialogModel.SelectedTreeViewItem).NotifyFilterChanged();
                    }
                    else if (queryDialogModel.SelectedTreeViewItem is HierarchicalQueryNavigationInfoViewModel)
                    {
                        ((HierarchicalQueryNavigationInfoViewModel)queryDialogModel.SelectedTreeViewItem).NotifyFilterChanged();
                    }


                }
            }
            catch (Exception exception)
            {
                // Any failure while resolving, showing or applying the dialog is reported to the
                // error provider instead of propagating out of the click handler.
                ErrorProvider.Instance.AddError(exception);
            }
        }

        /// <summary>
        /// Wraps the condition in a new Filter and calls the hierarchical query service operation
        /// by name, passing the configuration, owner entity id and that filter, to build the
        /// picker's dialog model. It then sets the dialog model's parent to the query dialog model.
        /// </summary>
        private SelectQueryHierarchyPropertiesDialogModel QuerySelectFilterPropertyDialog(
            HierarchicalQueryDialogModel queryDialogModel, HierarchicalQueryConfigurationViewModel queryConfiguration,
            HierarchicalQueryCondition hierarchicalQueryCondition)
        {
            Filter filter = new Filter();
            filter.Condition = hierarchicalQueryCondition;
            SelectQueryHierarchyPropertiesDialogModel context = ViewModelService.ExecuteOperation(
                    "Ixtevo.Objectif.Components.QueryComponent.QueryServices.HierarchicalQueryService",
                    "QuerySelectFilterPropertiesDialog",
                    queryConfiguration, queryDialogModel.OwnerEntityId, new ViewModel[] { queryConfiguration },
                    new Filter[] { filter }, new ViewModel[0], false, null) as
                SelectQueryHierarchyPropertiesDialogModel;
            context.SetParentViewModel(queryDialogModel);
            return context;
        }
        private void CustomColorRadioButton_Click(object sender, RoutedEventArgs e)
        {
            UpdateIsCustomColorSet(sender);
        }

        private void DefaultColorRadioButton_Click(object sender, RoutedEventArgs e)
        {
            UpdateIsCustomColorSet(sender);
        }

        /// <summary>
        /// Shared by both radio buttons. The new value is always read from CustomColorRadioButton,
        /// whichever button was clicked, so clicking the default button normally gives false. The
        /// flag is written only when it differs from the current value. Nothing happens without a
        /// dialog model or a selected tree item.
        /// </summary>
        private void UpdateIsCustomColorSet(object sender)
        {
            RadioButton radioButton = sender as RadioButton;
            if (radioButton == null) return;
            HierarchicalQueryDialogModel hierarchicalQueryDialogModel = radioButton.DataContext as HierarchicalQueryDialogModel;
            if (hierarchicalQueryDialogModel == null || hierarchicalQueryDialogModel.SelectedTreeViewItem == null) return;

            bool newValue = CustomColorRadioButton.IsChecked.GetValueOrDefault();
            ViewModel selectedItem = hierarchicalQueryDialogModel.SelectedTreeViewItem;
            if (GetIsCustomColorSet(selectedItem) != newValue)
            {
                SetIsCustomColorSet(selectedItem, newValue);
            }
        }

        /// <summary>
        /// The file picker opens in the command-icons folder and restores the working directory
        /// afterwards. The dialog model is checked only after a file is chosen, so a missing
        /// configuration makes the choice a no-op.
        /// </summary>
        private void IconClick(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.InitialDirectory = ApplicationService.GetComamndIconsPath();
            openFileDialog.RestoreDirectory = true;
            openFileDialog.Filter = "Image Files | *.jpg; *.jpeg; *.png; *.gif";
            if (openFileDialog.ShowDialog() != true) return;

            HierarchicalQueryDialogModel hierarchicalQueryDialogModel = this.DataContext as HierarchicalQueryDialogModel;
            if(hierarchicalQueryDialogModel == null || hierarchicalQueryDialogModel.QueryConfiguration == null) return;

            // The image is read and resized through ImageService with 100 and 100 as the size
            // arguments. A null result leaves the current icon in place.
            byte[] iconData = ImageService.ReadAndResizeImage(openFileDialog.FileName, 100, 100);

            if (iconData != null)
            {
                hierarchicalQueryDialogModel.QueryConfiguration.Icon = iconData;
            }
        }
    }
}
