/*
 * Code-behind for the Gantt section of a view-type dialog, mapping check boxes and label-setting
 * combo boxes onto string entries in the dialog model's AdditionalSettingsDeserialized.Extensions
 * dictionary. GanttSettingsGrid_OnLoaded reads those entries into the controls and binds a
 * GanttActivityLabelSettings object to the label group box. The change handlers then write edits
 * back and mark the model dirty. The shared _onLoadedFinished flag is false while loading runs,
 * and every change handler ignores events until it becomes true.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Settings;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas.Settings;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Dialogs
{
    public partial class CustomizedViewTypeDialogExt
    {
        /// <summary>
        /// False while the Loaded handler fills the controls, so Checked or SelectionChanged events
        /// raised by that filling don't mark the model dirty or rewrite Extensions.
        /// </summary>
        private bool _onLoadedFinished;

        private static readonly string ganttSettingsGridName = "GanttSettingsGrid";

        private static readonly string showCriticalPathCheckBoxName = "cbxShowCriticalPath";
        private static readonly string inlineCreateOfActivitiesEnabledCheckBoxName = "cbxInlineCreationOfActivitiesEnabled";
        private static readonly string inlineCreateOfActivitiesEnabledCheckBoxGridName = "cbxInlineCreationOfActivitiesEnabledGrid";

        private static readonly string hideExpanderButtonCheckBoxName = "cbxHideExpanderButton";
        private static readonly string hideExpanderButtonCheckBoxGridName = "cbxHideExpanderButtonGrid";

        private void GanttSettingsGrid_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Cleared before any IsChecked assignment below, because setting IsChecked to true
            // raises Checked and would otherwise flow into UpdateCheckBoxSettings.
            _onLoadedFinished = false;
            if (!(sender is Grid ganttSettingsGrid)) return;
            var ganttBatSettingsGroubBox = UiHelper.FindVisualChildByName<GroupBox>(ganttSettingsGrid, "GanttActivityLabelSettingsGroupBox");
            // A missing group box, or one already holding label settings, ends setup at once, so a
            // repeated Loaded event doesn't replace the object the combo boxes are editing.
            if (ganttBatSettingsGroubBox == null || ganttBatSettingsGroubBox.DataContext is GanttActivityLabelSettings)
            {
                _onLoadedFinished = true;
                return;
            }
            // If the grid's DataContext is the wrong type, this returns with the flag still false,
            // and every later change handler then ignores input.
            if (!(ganttSettingsGrid.DataContext is CustomizedViewTypeDialogModel viewTypeDialogModel)) return;
            var additionalSettings = viewTypeDialogModel.AdditionalSettingsDeserialized;
            ganttSettingsGrid.Tag = viewTypeDialogModel;
            SetUpGanttBoolSetting(ganttSettingsGrid, additionalSettings, "GanttShowCriticalPath", showCriticalPathCheckBoxName);
            SetUpGanttBoolSetting(ganttSettingsGrid, additionalSettings, "GanttInlineCreationOfActivitiesEnabled", inlineCreateOfActivitiesEnabledCheckBoxName);
            SetControlVisibility<Grid>(ganttSettingsGrid, inlineCreateOfActivitiesEnabledCheckBoxGridName);
            SetUpGanttBoolSetting(ganttSettingsGrid, additionalSettings, "GanttHideExpanderButton", hideExpanderButtonCheckBoxName);
            GanttActivityLabelSettings activityLabelSettingsTemp = null;
            // A missing key, or a Deserialize call that returns null, falls through to a new
            // default GanttActivityLabelSettings instance on the next line.
            if (additionalSettings.Extensions.TryGetValue("GanttActivityLabelSettings", out var settingsString))
                activityLabelSettingsTemp = GanttActivityLabelSettings.Deserialize(settingsString);
            activityLabelSettingsTemp = activityLabelSettingsTemp ?? new GanttActivityLabelSettings();
            ganttBatSettingsGroubBox.DataContext = activityLabelSettingsTemp;
            UiHelper.TryFindParent<TabItem>(ganttSettingsGrid);
            _onLoadedFinished = true;
        }

        private void SetControlVisibility<TControlType>(Grid ganttSettingsGrid, string controlName, Visibility visibility = Visibility.Visible) where TControlType : FrameworkElement
        {
            var control = UiHelper.FindVisualChildByName<TControlType>(ganttSettingsGrid, controlName);
            if (control != null) control.Visibility = visibility;
        }

        /// <summary>
        /// A check box is ticked only when its key exists and holds exactly bool.TrueString; the
        /// comparison is case-sensitive, so "true" or a missing key both give an unticked box.
        /// </summary>
        private void SetUpGanttBoolSetting(Grid ganttSettingsGrid, CvtAdditionalSettings additionalSettings, string settingName, string controlName)
        {
            var checkboxSetting = false;
            if (additionalSettings.Extensions.ContainsKey(settingName))
                checkboxSetting = additionalSettings.Extensions[settingName] == bool.TrueString;
            var checkboxSettingControl = UiHelper.FindVisualChildByName<CheckBox>(ganttSettingsGrid, controlName);
            if (checkboxSettingControl != null) checkboxSettingControl.IsChecked = checkboxSetting;
        }

        private void cbxInlineCreationOfActivitiesEnabled_Checked(object sender, RoutedEventArgs e)
        {
            UpdateCheckBoxSettings(sender, ganttSettingsGridName, "GanttInlineCreationOfActivitiesEnabled");
        }

        private void cbxShowCriticalPath_Checked(object sender, RoutedEventArgs e)
        {
            UpdateCheckBoxSettings(sender, ganttSettingsGridName, "GanttShowCriticalPath");
        }

        private void cbxHideExpanderButton_Checked(object sender, RoutedEventArgs e)
        {
            UpdateCheckBoxSettings(sender, ganttSettingsGridName, "GanttHideExpanderButton");
        }

        /// <summary>
        /// Extensions keeps only true flags: a ticked box stores "True" and an unticked one removes
        /// the key, so a missing key means false, matching SetUpGanttBoolSetting. A null IsChecked
        /// counts as false. The model is marked dirty before the value is checked, even when
        /// nothing in the dictionary changes.
        /// </summary>
        private void UpdateCheckBoxSettings(object sender, string settingsGridControlName, string additionalSettingName)
        {
            if (!_onLoadedFinished || !(sender is CheckBox)) return;
            var checkBox = sender as CheckBox;
            // Walks up from the check box to the grid named by settingsGridControlName, whose
            // DataContext holds the dialog model.
            var ganttSettingsGrid = UiHelper.TryFindParent<Grid>(checkBox, settingsGridControlName);
            if (ganttSettingsGrid == null) return;
            var viewTypeDialogModel = ganttSettingsGrid.DataContext as CustomizedViewTypeDialogModel;
            if (viewTypeDialogModel == null) return;
            viewTypeDialogModel.IsDirty = true;
            var showCriticalPathCheckBox = checkBox.IsChecked.GetValueOrDefault();
            if (viewTypeDialogModel.AdditionalSettingsDeserialized.Extensions.ContainsKey(additionalSettingName))
            {
                if (showCriticalPathCheckBox) viewTypeDialogModel.AdditionalSettingsDeserialized.Extensions[additionalSettingName] = bool.TrueString;
                else viewTypeDialogModel.AdditionalSettingsDeserialized.Extensions.Remove(additionalSettingName);
            }
            else
            {
                if (showCriticalPathCheckBox) viewTypeDialogModel.AdditionalSettingsDeserialized.Extensions.Add(additionalSettingName, bool.TrueString);
            }            
        }

        /// <summary>
        /// Restores the label settings bound to the enclosing group box to their defaults, then
        /// makes the combo boxes re-read SelectedItem from that model.
        /// </summary>
        private void ResetLabelSettings_OnClick(object sender, RoutedEventArgs e)
        {
            if (!(sender is TransparentButton transparentButton)) return;
            var ganttActivityLabelSettingsGroupBox = UiHelper.TryFindParent<GroupBox>(transparentButton, "GanttActivityLabelSettingsGroupBox");
            if (ganttActivityLabelSettingsGroupBox == null) return;
            if (!(ganttActivityLabelSettingsGroupBox.DataContext is GanttActivityLabelSettings labelSettingsGroupboxModel)) return;
            labelSettingsGroupboxModel.ResetToDefault();
            UpdateComboBoxBindings(ganttActivityLabelSettingsGroupBox);
        }

        /// <summary>
        /// UpdateTarget copies each bound source value into the ComboBox's SelectedItem. A null
        /// entry or a combo box without that binding ends the whole loop, not just that item.
        /// </summary>
        private static void UpdateComboBoxBindings(FrameworkElement parentOfComboBoxes)
        {
            var comboBoxes = UiHelper.FindAllChildren<ComboBox>(parentOfComboBoxes);
            foreach (var comboBox in comboBoxes)
            {
                if (comboBox == null) return;
                var bindingExpression = System.Windows.Data.BindingOperations.GetBindingExpression(comboBox, Selector.SelectedItemProperty);
                if (bindingExpression == null) return;
                bindingExpression.UpdateTarget();
            }
        }

        /// <summary>
        /// After loading, any combo change re-serializes the whole label settings object into the
        /// "GanttActivityLabelSettings" entry, the same key that GanttSettingsGrid_OnLoaded
        /// deserializes. The dialog is marked dirty before the entry is written.
        /// </summary>
        private void ComboBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!_onLoadedFinished) return;
            if (!(sender is ComboBox comboBox)) return;
            if (!(comboBox.DataContext is GanttActivityLabelSettings labelSettingsModel)) return;
            var ganttSettingsGrid = UiHelper.TryFindParent<Grid>(comboBox, "GanttSettingsGrid");
            if (ganttSettingsGrid == null) return;
            if (!(ganttSettingsGrid.DataContext is CustomizedViewTypeDialogModel viewTypeDialogModel)) return;
            viewTypeDialogModel.IsDirty = true;
            if (viewTypeDialogModel.AdditionalSettingsDeserialized.Extensions.ContainsKey("GanttActivityLabelSettings"))
                viewTypeDialogModel.AdditionalSettingsDeserialized.Extensions["GanttActivityLabelSettings"] = labelSettingsModel.Serialize();
            else viewTypeDialogModel.AdditionalSettingsDeserialized.Extensions.Add("GanttActivityLabelSettings", labelSettingsModel.Serialize());

            // Re-evaluates the reset button's IsEnabled binding so its enabled state follows the
            // changed label settings.
            var transparentButton = UiHelper.FindVisualChildByName<TransparentButton>(ganttSettingsGrid, "ResetLabelSettings");
            if (transparentButton != null)
            {
                var bindingExpression = System.Windows.Data.BindingOperations.GetBindingExpression(transparentButton, UIElement.IsEnabledProperty);
                if (bindingExpression == null) return;
                bindingExpression.UpdateTarget();
            }
        }
    }
}
