/*
 * Builds the form control that shows an activity's resources inside a form window, using a data
 * template that is looked up once from application resources. InitControl falls back to a dummy
 * control when that template is missing or the control view model has the wrong type. Otherwise it
 * binds a templated ContentControl to the view model's resources view, wraps it in a
 * size-restricted decorator and passes that to the labeled-control factory. The result is enabled
 * only while the resources view exists, or always in a designer context.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Controls;
    using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
    using Ixtevo.Objectif.Components.FormsComponent.FormsXaml;
    using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Controls;
    using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Helpers;
    using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
    using Ixtevo.RiaFramework.RiaViewModel;

    public class ActivityResourcesFormControlInitializer : IFormCustomControlInitializer
    {
        /// <summary>
        /// Returned by FormControlViewModelType and fixed to FormControlActivityResourcesViewModel.
        /// </summary>
        private static readonly Type _formControlViewModelType;

        private static readonly DataTemplate dataTemplate;

        static ActivityResourcesFormControlInitializer()
        {
            _formControlViewModelType = typeof(FormControlActivityResourcesViewModel);

            dataTemplate = null;
            // Runs once, on first use of the type. If the resource is absent then, or is not a
            // DataTemplate, the null stays for the process and every InitControl call returns a
            // dummy.
            dataTemplate = Application.Current.TryFindResource("ActivityDialogActivityResourcesTemplate") as DataTemplate;
        }

        public Type FormControlViewModelType
        {
            get
            {
                return _formControlViewModelType;
            }
        }

        public FrameworkElement InitControl(Grid parentGrid, out bool addedToParentGrid, ViewModel formWindowModel, FormControlViewModel controlViewModel, bool isReadOnly)
        {
            if (dataTemplate == null)
            {
                return ControlFactory.CreateDummy(parentGrid, out addedToParentGrid, formWindowModel, controlViewModel);
            }

            var viewModel = controlViewModel as FormControlActivityResourcesViewModel;
            if (viewModel == null)
            {
                return ControlFactory.CreateDummy(parentGrid, out addedToParentGrid, formWindowModel, controlViewModel);
            }

            // Read before binding, only to set the initial enabled state below; null when either
            // the extension or its view is missing.
            var activityResourcesSubModel = viewModel.ActivityResourcesDataExtension?.ActivityDialogActivityResourcesView;
            var view = new ContentControl
            {
                ContentTemplate = dataTemplate
            };

            // DataContext and Content use the same one-way path, so the template's inner bindings
            // resolve against the resources view. A change along that path raises
            // DataContextChanged, which re-evaluates the enabled state.
            BindingHelper.SetBinding(view, FrameworkElement.DataContextProperty, "ActivityResourcesDataExtension.ActivityDialogActivityResourcesView", BindingMode.OneWay, viewModel);
            BindingHelper.SetBinding(view, ContentControl.ContentProperty, "ActivityResourcesDataExtension.ActivityDialogActivityResourcesView", BindingMode.OneWay, viewModel);
            var resultElement = new RestrictedDesiredSizeDecorator
            {
                DataContext = viewModel,
                Child = view,
                MinHeight = 55
            };

            var result = ControlFactory.CreateLabeledControlWithCustomWatermark(
                parentGrid,
                out addedToParentGrid,
                formWindowModel,
                viewModel,
                resultElement,
                isReadOnly,
                mainPropertyName: null,
                padding: new Thickness(0, 22, 0, 0),
                verticalAlignment: VerticalAlignment.Center,
                horizontalAlignment: HorizontalAlignment.Center);

            if (activityResourcesSubModel == null && !viewModel.IsDesignerContext)
            {
                result.IsEnabled = false;
            }

            // The handler ignores the event arguments and re-reads the path from viewModel. It is
            // the only handler that keeps the enabled state current after creation.
            view.DataContextChanged += (s, e) => result.IsEnabled = viewModel.ActivityResourcesDataExtension?.ActivityDialogActivityResourcesView != null || viewModel.IsDesignerContext;

            return result;
        }
    }
}
