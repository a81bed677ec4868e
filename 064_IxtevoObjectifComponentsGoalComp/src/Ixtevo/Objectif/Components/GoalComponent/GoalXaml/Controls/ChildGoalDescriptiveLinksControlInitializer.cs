/*
 * Builds the form control that shows a child goal's descriptive links. A shared DataTemplate
 * renders the links view model inside a size-restricted decorator, which ControlFactory then wraps
 * in a labelled grid. The links view model is bound one-way through
 * FormDataExtensionChildGoalDescriptiveLinksView, so it can arrive or change after creation. The
 * grid stays disabled while that view model is absent, except in designer context.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsXaml;
using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Controls;
using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Helpers;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalXaml.Controls
{
    public class ChildGoalDescriptiveLinksControlInitializer : IFormCustomControlInitializer
    {
        /// <summary>
        /// Fixed type returned by FormControlViewModelType, naming the view model this initializer
        /// handles.
        /// </summary>
        static readonly Type _formControlViewModelType;
        static readonly DataTemplate dataTemplate;

        /// <summary>
        /// Runs once per process, so the template is looked up in application resources only on
        /// first use. If the template is absent then, dataTemplate stays null and every InitControl
        /// call returns a dummy control.
        /// </summary>
        static ChildGoalDescriptiveLinksControlInitializer()
        {
            _formControlViewModelType = typeof(FormControlChildGoalDescriptiveLinksViewModel);

            dataTemplate = null;
            dataTemplate = Application.Current.TryFindResource("GoalDialogGoalDescriptiveLinksTemplate") as DataTemplate;
        }

        public Type FormControlViewModelType
        {
            get { return _formControlViewModelType; }
        }

        public FrameworkElement InitControl(Grid parentGrid, out bool addedToParentGrid, ViewModel formWindowModel, FormControlViewModel controlViewModel,
            bool isReadOnly)
        {
            // The pattern match checks the type and gives a typed variable in one step. Any other
            // view model, or a missing template, yields a dummy control.
            if (dataTemplate == null || !(controlViewModel is FormControlChildGoalDescriptiveLinksViewModel formControlViewModel))
            {
                return ControlFactory.CreateDummy(parentGrid, out addedToParentGrid, formWindowModel, controlViewModel);
            }

            // Read here to decide below whether the grid is enabled; a links view model that
            // arrives later enables it through the content control's DataContextChanged.
            GoalDialogGoalDescriptiveLinksViewModel _goalDialogGoalDescriptiveLinksViewModel = formControlViewModel.FormDataExtensionChildGoalDescriptiveLinksView?.
                GoalDialogGoalDescriptiveLinksView;

            ContentControl contentControl = new ContentControl()
            {
                ContentTemplate = dataTemplate,
            };
            // DataContext and Content both follow the links view model. The Content binding feeds
            // the template, while DataContext changes drive the enablement handler below.
            BindingHelper.SetBinding(contentControl, FrameworkElement.DataContextProperty, "FormDataExtensionChildGoalDescriptiveLinksView.GoalDialogGoalDescriptiveLinksView", BindingMode.OneWay,
                formControlViewModel);
            BindingHelper.SetBinding(contentControl, ContentControl.ContentProperty, "FormDataExtensionChildGoalDescriptiveLinksView.GoalDialogGoalDescriptiveLinksView", BindingMode.OneWay,
                formControlViewModel);

            RestrictedDesiredSizeDecorator restrictedDesiredSizeDecorator = new RestrictedDesiredSizeDecorator()
            {
                DataContext = formControlViewModel,
                Child = contentControl,
                MinHeight = 55,
            };

            Grid grid = ControlFactory.CreateLabeledControlWithCustomWatermark(parentGrid, out addedToParentGrid, formWindowModel, formControlViewModel, restrictedDesiredSizeDecorator, 
                isReadOnly, padding: new Thickness(0,22,0,0), verticalAlignment: VerticalAlignment.Center, horizontalAlignment: HorizontalAlignment.Center);

            // Sets the initial state: disabled when the links are missing, unless in the designer,
            // where the grid stays enabled.
            if (_goalDialogGoalDescriptiveLinksViewModel == null && !formControlViewModel.IsDesignerContext)
            {
                grid.IsEnabled = false;
            }

            // Re-evaluated on every DataContext change, so links that arrive later enable the grid
            // and links that disappear disable it again.
            contentControl.DataContextChanged += (s, e) => grid.IsEnabled = formControlViewModel.FormDataExtensionChildGoalDescriptiveLinksView?.GoalDialogGoalDescriptiveLinksView != null || formControlViewModel.IsDesignerContext;

            return grid;
        }
    }
}
