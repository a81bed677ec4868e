/*
 * Builds form-designer controls in pairs: each builder creates a form control view model, calls
 * InitNew, attaches designer properties, then asks ControlFactory for the matching WPF element and
 * returns both together. CreateControl checks the requested type and sends group boxes and tab
 * controls to their own builders. Root panels are refused there and come only from CreateGrid.
 * AddDialogButtons fills a layout's button list with any missing standard buttons. The shared
 * AttachDesignerProperties helper runs in every builder before ControlFactory is called.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Designer;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Helpers
{
	public static class DesignerLayoutBuilder
	{
		// Purpose: to create a grid used as root container for a form.
		public static DesignerAndWpfControlPair CreateGrid(OrientationKind orientation)
		{
			var designerControl = new FormControlPanelViewModel
			{
				Orientation = orientation,
				HorizontalSizing = CellSizingKind.Auto,
				VerticalSizing = CellSizingKind.Auto
			};
			designerControl.InitNew(null);

			AttachDesignerProperties(designerControl);

			FrameworkElement wpfControl = ControlFactory.CreateGrid(designerControl);

			return new DesignerAndWpfControlPair(designerControl, wpfControl);
		}

		public static void AddDialogButtons(FormUsageKind formUsageKind, FormLayoutViewModel layout)
		{
			// Each standard button is added only when no button of that type exists, so repeated
			// calls add no duplicates. For example, an EditQueryFilter layout holding only OK
			// gains Help, Save, ResetQueryFilter and Close, and keeps its OK.
			if (layout.Buttons.All(button => button.Type != FormLayoutButtonType.Help))
			{
				// Help and Close use their own view model classes, added through AddButton. The
				// other types come from CreateItemInButtons and only have their Type set.
				var buttonViewModel = new FormLayoutHelpButtonViewModel();
				buttonViewModel.InitNew(null);
				buttonViewModel.Type = FormLayoutButtonType.Help;
				layout.AddButton(buttonViewModel);
			}

			// Query filter editing gets Save instead of OK. Every other usage gets OK, so at most
			// one of these two blocks runs per call.
			if (formUsageKind == FormUsageKind.EditQueryFilter && layout.Buttons.All(button => button.Type != FormLayoutButtonType.Save))
			{
				layout.CreateItemInButtons(true).Type = FormLayoutButtonType.Save;
			}

			if (formUsageKind != FormUsageKind.EditQueryFilter && layout.Buttons.All(button => button.Type != FormLayoutButtonType.OK))
			{
				layout.CreateItemInButtons(true).Type = FormLayoutButtonType.OK;
			}

			if (layout.Buttons.All(button => button.Type != FormLayoutButtonType.ResetQueryFilter))
			{
				layout.CreateItemInButtons(true).Type = FormLayoutButtonType.ResetQueryFilter;
			}

			if (layout.Buttons.All(button => button.Type != FormLayoutButtonType.Close))
			{
				var buttonViewModel = new FormLayoutCloseButtonViewModel();
				buttonViewModel.InitNew(null);
				buttonViewModel.Type = FormLayoutButtonType.Close;
				layout.AddButton(buttonViewModel);
			}
		}

		public static DesignerAndWpfControlPair CreateControl(ViewModel formWindowModel, Type formControlType)
		{
			// Validation order is null, then the root panel type, then anything not derived from
			// FormControlViewModel. Each failure throws before any object is created.
			if (formControlType == null)
			{
				throw new ArgumentNullException("formControlType");
			}
			if (formControlType == typeof(FormControlPanelViewModel))
			{
				throw new ArgumentException("Cannot create a FormControlPanel here. Use CreateGrid instead.", "formControlType");
			}
			if (!formControlType.IsSubclassOf(typeof(FormControlViewModel)))
			{
				throw new ArgumentException("The control to create must inherit from FormControlViewModel.", "formControlType");
			}
			if (formControlType == typeof(FormControlPanelViewModel) && !formControlType.IsSubclassOf(typeof(FormControlPanelViewModel)))
			{
				throw new ArgumentException("Cannot create a grid here. Use CreateControl with an existing panel instead.", "formControlType");
			}
			// Group boxes and tab controls skip InitDefaults below and use their dedicated
			// builders.
			if (formControlType == typeof(FormControlGroupBoxViewModel))
			{
				return CreateGroupBox(formWindowModel);
			}
			if (formControlType == typeof(FormControlTabControlViewModel))
			{
				return CreateTabControl(formWindowModel);
			}

			// Activator.CreateInstance needs a public parameterless constructor on the requested
			// type. InitDefaults receives the usage kind derived from the window model.
			var designerControl = (FormControlViewModel)Activator.CreateInstance(formControlType);
			designerControl.InitNew(null);
			designerControl.InitDefaults(ControlFactory.GetFormUsageKind(formWindowModel));

			return CreateControl(formWindowModel, designerControl);
		}

		/// <summary>
		/// Accepts an already built view model. Designer properties it already carries are kept,
		/// because AttachDesignerProperties returns early when they are set.
		/// </summary>
		public static DesignerAndWpfControlPair CreateControl(ViewModel formWindowModel, FormControlViewModel existingDesignerControl)
		{
			if (existingDesignerControl == null)
			{
				throw new ArgumentNullException("existingDesignerControl");
			}

			AttachDesignerProperties(existingDesignerControl);

			bool bindings;
			// The bindings flag from ControlFactory is not used by this method.
			var wpfControl = ControlFactory.CreateControl(null, formWindowModel, existingDesignerControl, true, out bindings);

			// Since it's a preview control, make sure that it is not hit test visible.
			wpfControl.IsHitTestVisible = false;

			return new DesignerAndWpfControlPair(existingDesignerControl, wpfControl);
		}

		public static DesignerAndWpfControlPair CreateGroupBox(ViewModel formWindowModel)
		{
			var designerControl = new FormControlGroupBoxViewModel();
			designerControl.InitNew(null);

			AttachDesignerProperties(designerControl);

			bool bindings;
			var wpfControl = ControlFactory.CreateGroupBox(null, out bindings, formWindowModel, designerControl, true);

			return new DesignerAndWpfControlPair(designerControl, wpfControl);
		}

		public static DesignerAndWpfControlPair CreateTabControl(ViewModel formWindowModel)
		{
			var designerControl = new FormControlTabControlViewModel();
			designerControl.InitNew(null);

			AttachDesignerProperties(designerControl);

			bool bindings;
			// The tab control is created empty, and one default page is added afterwards.
			var wpfControl = ControlFactory.CreateTabControl(null, out bindings, formWindowModel, designerControl, true);

			// Add the default tab page.
			var tabPage = CreateTabPage();
			// The page joins the view model tree (added, parented, notified) and its TabItem joins
			// the WPF control's Items, so both sides show the same single page.
			designerControl.AddTabPage(tabPage.Item1);
			tabPage.Item1.SetParentViewModel(designerControl);
			tabPage.Item1.FireTopMostViewModelChanged();
			wpfControl.Items.Add(tabPage.Item2);

			return new DesignerAndWpfControlPair(designerControl, wpfControl);
		}

		public static Tuple<FormControlTabPageViewModel, TabItem> CreateTabPage()
		{
			var designerControl = new FormControlTabPageViewModel();
			designerControl.InitNew(null);

			AttachDesignerProperties(designerControl);

			var designerTabItem = ControlFactory.CreateTabItem(designerControl, true);

			// The tab item's content is a grid built from the page's view model, which gives the
			// page its own container for child controls.
			var componentContainerGrid = ControlFactory.CreateGrid(designerControl);
			designerTabItem.Content = componentContainerGrid;

			// Assign an uuid so that the XAML serialization down the line need to create a proper x:Name for the TabItem to be able to use an EventSetter.
			designerControl.AttachedDesignerProperties.Uuid = Guid.NewGuid();

			return new Tuple<FormControlTabPageViewModel, TabItem>(designerControl, designerTabItem);
		}

		private static void AttachDesignerProperties(FormControlViewModel designerControl)
		{
			// Returning early keeps existing designer properties, such as a Uuid set earlier, from
			// being replaced on a second call.
			if (designerControl.AttachedDesignerProperties != null) return;

			var attachedProperties = new AttachedDesignerPropertiesViewModel();
			attachedProperties.InitNew(null, designerControl);
			designerControl.AttachedDesignerProperties = attachedProperties;
		}
	}
}
