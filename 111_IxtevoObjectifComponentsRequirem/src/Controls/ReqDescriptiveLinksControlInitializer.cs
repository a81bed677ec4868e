/*
 * Builds the form control for a requirement's descriptive links field. A static constructor looks
 * up the data template in application resources once, and InitControl falls back to a dummy
 * control when that template is missing or the view model has another type. Otherwise it wraps a
 * ContentControl bound to the links view in a decorator and passes it to the labeled-control
 * factory. Outside the designer, the labeled grid stays disabled until a links view exists, and
 * this is rechecked each time the edit control's data context changes.
 */
using System;
using System.Windows;

using Ixtevo.Objectif.Components.FormsComponent.FormsXaml;
using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Controls;
using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Helpers;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Windows.Controls;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementXaml.Controls
{
   public class ReqDescriptiveLinksControlInitializer : IFormCustomControlInitializer
   {
      private static readonly Type _formControlViewModelType;
      /// <summary>
      /// Stays null when the resource is missing or is not a DataTemplate, which sends every
      /// InitControl call to the dummy path.
      /// </summary>
      private static readonly DataTemplate dataTemplate = null;

      static ReqDescriptiveLinksControlInitializer()
      {
         _formControlViewModelType = typeof(FormControlReqDescriptiveLinksViewModel);

         // Runs once, on first use of the type, so Application.Current must already exist then and
         // resources added later are never seen.
         object resource = Application.Current.TryFindResource("RequirementDialogReqDescriptiveLinksTemplate");
         dataTemplate = resource as DataTemplate;
      }

      public Type FormControlViewModelType
      {
         get { return _formControlViewModelType; }
      }

      public FrameworkElement InitControl(Grid     parentGrid, out bool addedToParentGrid, ViewModel formWindowModel,
                                          FormControlViewModel controlViewModel,       bool isReadOnly)
      {
         // The dummy keeps the form layout filled without the missing template or a foreign view
         // model.
         if ((dataTemplate == null) || (controlViewModel is FormControlReqDescriptiveLinksViewModel == false))
         {
            return ControlFactory.CreateDummy(parentGrid, out addedToParentGrid, formWindowModel, controlViewModel);
         }

         FormControlReqDescriptiveLinksViewModel reqDescriptiveLinksControlViewModel = (FormControlReqDescriptiveLinksViewModel)controlViewModel;

         // Read here to decide the enabled state; a links view that arrives later enables the
         // field through the edit control's DataContextChanged.
         RequirementDialogReqDescriptiveLinksViewModel reqDescriptiveLinksView = reqDescriptiveLinksControlViewModel.ReqDescriptiveLinksDataExtension?.RequirementDialogReqDescriptiveLinksView;

         ContentControl editControl = new ContentControl()
         {
            ContentTemplate = dataTemplate
         };

         // The DataContext binding is what raises the DataContextChanged handler below; the
         // Content binding gives the template the same links view to render.
         BindingHelper.SetBinding(editControl, ContentControl.DataContextProperty, "ReqDescriptiveLinksDataExtension.RequirementDialogReqDescriptiveLinksView", BindingMode.OneWay, reqDescriptiveLinksControlViewModel);
         BindingHelper.SetBinding(editControl, ContentControl.ContentProperty, "ReqDescriptiveLinksDataExtension.RequirementDialogReqDescriptiveLinksView", BindingMode.OneWay, reqDescriptiveLinksControlViewModel);

         RestrictedDesiredSizeDecorator control = new RestrictedDesiredSizeDecorator
         {
            DataContext = reqDescriptiveLinksControlViewModel,
            Child = editControl,
            MinHeight = 55.0
         };
         Grid returnControl = ControlFactory.CreateLabeledControlWithCustomWatermark(parentGrid, out addedToParentGrid,
         formWindowModel, reqDescriptiveLinksControlViewModel, control, isReadOnly,
         mainPropertyName: null,
         padding: new Thickness(0, 22, 0, 0));

         // In the designer the field stays enabled even with no links view.
         if ((reqDescriptiveLinksView == null) && (controlViewModel.IsDesignerContext == false))
         {
            returnControl.IsEnabled = false;
         }

         // Recomputes the same rule as the check above, so a links view that is later removed
         // disables the field again.
         editControl.DataContextChanged += (s, e) => returnControl.IsEnabled = reqDescriptiveLinksControlViewModel.ReqDescriptiveLinksDataExtension?.RequirementDialogReqDescriptiveLinksView != null || reqDescriptiveLinksControlViewModel.IsDesignerContext;

         return returnControl;
      }
   }
}
