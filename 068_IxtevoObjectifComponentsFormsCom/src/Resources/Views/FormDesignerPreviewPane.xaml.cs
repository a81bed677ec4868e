/*
 * Hosts the form designer's editable preview: on first load it takes the window model's layout, or
 * builds a default one, turns it into a Grid through LayoutBuilder and puts it in the content
 * control. The same layout instance is held in _layout, in the window model's Layout and in
 * FormMainGrid's DataContext, and ReplaceLayout keeps all three in step. The undo helper records a
 * snapshot of the window model on initial setup and on each layout replacement, and its
 * ItemsChanged event drives the undo and redo flags. Edits made in the properties pane re-apply
 * control layouts and mark the model dirty. SaveLayoutToXml writes the current layout back to the
 * model as XML.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Helpers;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using System.Collections;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using System.ComponentModel;
using Infragistics.Controls.Layouts;
using Infragistics.Windows.Ribbon;
using Infragistics.Windows.Controls;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Controls;
using Infragistics.Windows.Controls.Events;
using Infragistics.Windows.Editors;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Extensions;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Resources.Views
{
	public partial class FormDesignerPreviewPane : UserControl
	{
		/// <summary>
		/// Internal const values are inlined at compile time into every expression that reads them.
		/// </summary>
		internal const bool IsVerticalWrappingEnabled = true;
		internal const bool IsDropOrientationDependantOnSource = false;
		internal const bool IsAutoLayoutGeneratorEnabled = true;

		/// <summary>
		/// These three helpers are created in the constructor, and each is given this pane.
		/// </summary>
		private readonly DesignerDragDropHelper _dragDropHelper;
		private readonly DesignerHoveringHelper _hoveringHelper;
		private readonly DesignerContextMenuHelper _contextMenuHelper;

		/// <summary>
		/// Set to true once edits from the properties pane have been applied to the grid.
		/// </summary>
		private bool _areControlPropertyChangesPending;

		private bool _isBothResizing;
		private bool _isHorizontalResizing;
		/// <summary>
		/// Set to true only while SetupFormDesignerFromLayout generates the new grid; the finally
		/// block clears it even if generation throws.
		/// </summary>
		private volatile bool _isLayoutChanging;
		private bool _isLayoutSelected;
		private bool _isVeticalResizing;
		/// <summary>
		/// The current layout; once InitFormDesigner has assigned it, later calls to
		/// InitFormDesigner return at once.
		/// </summary>
		private FormLayoutViewModel _layout;
		private Canvas _layoutSelectionCanvas;
		private Canvas _selectionCanvas;

		/// <summary>
		/// When <c>true</c>, a <b>Undo</b> action is in progress. Used to avoid that a new
		/// undo-stap will be created when a layout rebuild would occur during the undo-process.
		/// </summary>
		private bool _isUndoInProgress;

		private Border _layoutSelectionBorder;

		/// <summary>
		/// Determines whether the layout will be generated automatically (if a possible and sensible
		/// layout exists).   
		/// </summary>
		public bool IsLayoutGenerationEnabled
		{
			// Backed by a read-only dependency property key, so only this class can change the
			// value.
			get => (bool)GetValue(IsLayoutGenerationEnabledPropertyKey.DependencyProperty);
			private set => SetValue(IsLayoutGenerationEnabledPropertyKey, value);
		}

		/// <summary>
		/// Turning experimental features on also enables layout generation; turning them off leaves
		/// that flag as it was.
		/// </summary>
		private static void ExperimentalFeaturesEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if ((bool)e.NewValue)
			{
				d.SetValue(IsLayoutGenerationEnabledPropertyKey, true);
			}
		}

		internal bool IsLayoutSelected => _isLayoutSelected;

		/// <summary>
		/// Returns the live list, so callers see and affect the same selection instance.
		/// </summary>
		internal List<FormControlViewModel> SelectedFormControls => _selectedFormControls;
		private readonly List<FormControlViewModel> _selectedFormControls = new List<FormControlViewModel>();

		/// <summary>
		/// Its ItemsChanged event refreshes IsUndoPossible and IsRedoPossible.
		/// </summary>
		private readonly DesignerUndoHelper _undoHelper = new DesignerUndoHelper();

		public FormDesignerPreviewPane()
		{
			// The helpers are built after InitializeComponent, so the named XAML parts already
			// exist when each helper receives this pane.
			InitializeComponent();

			_hoveringHelper = new DesignerHoveringHelper(this);
			_dragDropHelper = new DesignerDragDropHelper(this);
			_contextMenuHelper = new DesignerContextMenuHelper(this);
		}

		/// <summary>
		/// Falls back to pink when the resource is missing or is not a Brush.
		/// </summary>
		private static Brush DefaultFocusColorBrush => Application.Current.TryFindResource(UserInterfaceComponent.UiCore.Brushes.DefaultFocusColorBrush) as Brush ?? System.Windows.Media.Brushes.Pink;

		internal bool TunneledKeyDownHandled { get; set; }

		internal bool TunneledKeyUpHandled { get; set; }

		/// <summary>
		/// Cleared only at the end of a complete first load, so later Loaded events skip setup.
		/// </summary>
		private bool _contentFirstTimeLoading = true;

		/// <summary>
		/// Guards against attaching the culture handler more than once.
		/// </summary>
		private bool _isCultureChangedAttached;

		private readonly List<Border> _controlSelectionBorders = new List<Border>();

		public bool IsExperimentalFeaturesEnabled
		{
			get => (bool)GetValue(IsExperimentalFeaturesEnabledProperty);
			set => SetValue(IsExperimentalFeaturesEnabledProperty, value);
		}

		public bool IsGroupingPossible
		{
			get => (bool)GetValue(IsGroupingPossibleProperty);
			set => SetValue(IsGroupingPossibleProperty, value);
		}

		public bool IsUndoPossible
		{
			get => (bool)GetValue(IsUndoPossibleProperty);
			set => SetValue(IsUndoPossibleProperty, value);
		}

		public bool IsRedoPossible
		{
			get => (bool)GetValue(IsRedoPossibleProperty);
			set => SetValue(IsRedoPossibleProperty, value);
		}

		public bool IsEmpty
		{
			get => (bool)GetValue(IsEmptyProperty);
			set => SetValue(IsEmptyProperty, value);
		}

		public bool IsFormElementSelected
		{
			get => (bool)GetValue(IsFormElementSelectedProperty);
			set => SetValue(IsFormElementSelectedProperty, value);
		}

		public bool IsVerticalWrappingToggled
		{
			get => (bool)GetValue(IsVerticalWrappingToggledProperty);
			set => SetValue(IsVerticalWrappingToggledProperty, value);
		}

		public bool IsGenerateControlsPossible
		{
			get => (bool)GetValue(IsGenerateControlsPossibleProperty);
			set => SetValue(IsGenerateControlsPossibleProperty, value);
		}

		/// <summary>
		/// Loaded can fire again when the control re-enters the visual tree. If DataContext is not
		/// a FormDesignerWindowModel, the method returns before clearing _contentFirstTimeLoading,
		/// so the next Loaded event tries again.
		/// </summary>
		private void ClosableContentControl_Loaded(object sender, RoutedEventArgs e)
		{
			if (!_contentFirstTimeLoading)
			{
				return;
			}

			InitFormDesigner();

			// Removing the handler before adding it keeps it attached only once across repeated
			// loads.
			_undoHelper.ItemsChanged -= _undoHelper_ItemAddedEvent;
			_undoHelper.ItemsChanged += _undoHelper_ItemAddedEvent;

			if (DataContext is FormDesignerWindowModel designerWindowModel)
			{
				// The panes are created lazily. The null check is repeated below because
				// initialization may still leave PropertiesPane null.
				if (designerWindowModel.PropertiesPane == null)
				{
					designerWindowModel.InitToolboxAndPropertiesPane();
				}

				if (designerWindowModel.PropertiesPane != null)
				{
					// Both presenters report edits to the same handler, so changes from either one
					// rebuild the grid.
					designerWindowModel.PropertiesPane.PrimaryPresenter.SelectedElementsPropertiesChanged -=
						FormDesignerPropertiesPane_SelectedElementsPropertiesChanged;
					designerWindowModel.PropertiesPane.PrimaryPresenter.SelectedElementsPropertiesChanged +=
						FormDesignerPropertiesPane_SelectedElementsPropertiesChanged;
					designerWindowModel.PropertiesPane.SecondaryPresenter.SelectedElementsPropertiesChanged -=
						FormDesignerPropertiesPane_SelectedElementsPropertiesChanged;
					designerWindowModel.PropertiesPane.SecondaryPresenter.SelectedElementsPropertiesChanged +=
						FormDesignerPropertiesPane_SelectedElementsPropertiesChanged;

					if (designerWindowModel.FormSelectPropertyDialog != null)
					{
						// The list is cleared before it is refilled, so entries are not
						// duplicated.
						designerWindowModel.PropertiesPane.AvailableProperties.Clear();
						foreach (var additionalPropertyCandidate in GetAvailableStereotypeProperties(designerWindowModel.FormSelectPropertyDialog))
						{
							designerWindowModel.PropertiesPane.AvailableProperties.Add(additionalPropertyCandidate);
						}
					}
				}
			}
			else
			{
				return;
			}

			// NOTE: Workaround to ensure that the dynamic bindings will have an effect (necessary when opening a new screen)
			ForceUpdateWpfDesigner();

			// When fitting is limited horizontally, the left splitter is toggled and the layout
			// re-measured, then fitting is retried. If it is still limited, the right splitter is
			// toggled too. UpdateLayout makes the next FitToScreen see the new width.
			if (ZoomControl.FitToScreen(true) == ZoomControls.RestrictedBorderKind.Horizontal &&
				UiHelper.TryFindParent<FormDesignerContentPane>(this) is { } parentContentPane)
			{
				parentContentPane.ToggleLeftGridSplitter();
				parentContentPane.UpdateLayout();
				if (ZoomControl.FitToScreen(true) == ZoomControls.RestrictedBorderKind.Horizontal)
				{
					parentContentPane.ToggleRightGridSplitter();
					parentContentPane.UpdateLayout();
					ZoomControl.FitToScreen(true);
				}
			}

			_contentFirstTimeLoading = false;
		}

		/// <summary>
		/// Flattens the dialog's properties and joins into one list sorted ordinally by
		/// PropertyName, so uppercase names come before lowercase ones. Each join adds its own
		/// entry and then, through the overload, entries for its nested properties and joins.
		/// </summary>
		private IEnumerable<FormDesignerAvailableProperty> GetAvailableStereotypeProperties(FormSelectPropertyDialogModel dialogModel)

		{
			List<FormDesignerAvailableProperty> availableStereotypeProperties = new List<FormDesignerAvailableProperty>();

			foreach (var item in dialogModel.FormProperties)
			{
				// Artifact relationships get no localization key, only the property name.
				LocalizationKeyInfo localizationKeyInfo = new LocalizationKeyInfo(item.IsArtifactRelationship ? null : item.LocalizationKey, item.PropertyName, null);
				availableStereotypeProperties.Add(new FormDesignerAvailableProperty(item.PropertyName,
					item.PropertyType, item.IsCollectionProperty,
					item.ByteArrayFormat, item.LargeTextFormat, false, false, item.ContextIsSource,
					item.PropertyName == "ArtifactParent" ? item.PropertyType : null,
					new List<LocalizationKeyInfo> { localizationKeyInfo }, item.CanRelationshipBeSourceOrTarget));

			}

			foreach (var item in dialogModel.FormJoins)
			{
				// The semantic target name is only supplied for navigation paths that start with
				// ArtifactParent.
				LocalizationKeyInfo localizationKeyInfo = new LocalizationKeyInfo(item.LocalizationKey, item.NavigationProperty, item.NavigationProperty.StartsWith("ArtifactParent") ? item.TargetElementSemanticName : null);
				List<LocalizationKeyInfo> parentLocalizationKeyInfos = new List<LocalizationKeyInfo> { localizationKeyInfo };

				availableStereotypeProperties.Add(new FormDesignerAvailableProperty(item.NavigationProperty, item.TargetElementName, false, ByteArrayFormat.Undefined,
					LargeTextFormat.PlainText, item.IsSubsetsProperty, item.IsElementProperty, null,
					item.NavigationProperty.StartsWith("ArtifactParent") ? item.TargetElementSemanticName : null,
					parentLocalizationKeyInfos, false));

				// The recursion starts with an empty path. For example, join Customer with
				// property Name yields "Customer.Name".
				availableStereotypeProperties.AddRange(GetAvailableStereotypeProperties(item, string.Empty, parentLocalizationKeyInfos));
			}

			availableStereotypeProperties.Sort((item1, item2) => string.Compare(item1.PropertyName, item2.PropertyName, StringComparison.Ordinal));

			return availableStereotypeProperties;
		}

		/// <summary>
		/// Prefixes every nested property with the accumulated path plus this join's navigation
		/// property. For example, path "Customer." and join Address with property City yield
		/// "Customer.Address.City".
		/// </summary>
		private IEnumerable<FormDesignerAvailableProperty> GetAvailableStereotypeProperties(FormJoinViewModel joinViewModel, string navigationPath, IList<LocalizationKeyInfo> parentLocalizationKeyInfos)

		{
			List<FormDesignerAvailableProperty> availableStereotypeProperties = new List<FormDesignerAvailableProperty>();

			foreach (var item in joinViewModel.FormProperties)
			{
				// Each entry gets its own copy of the parent keys, so siblings do not collect each
				// other's keys. For example, parents [Customer] become [Customer, City] for City
				// only.
				List<LocalizationKeyInfo> myParentLocalizationKeyInfos = new(parentLocalizationKeyInfos);
				LocalizationKeyInfo localizationKeyInfo = new LocalizationKeyInfo(item.IsArtifactRelationship ? null : item.LocalizationKey, item.PropertyName, null);
				myParentLocalizationKeyInfos.Add(localizationKeyInfo);

				availableStereotypeProperties.Add(new FormDesignerAvailableProperty(navigationPath + joinViewModel.NavigationProperty + "." + item.PropertyName,
					item.PropertyType, item.IsCollectionProperty, item.ByteArrayFormat, item.LargeTextFormat,
					false, false, item.ContextIsSource, joinViewModel.NavigationProperty.StartsWith("ArtifactParent") ? joinViewModel.TargetElementSemanticName : null,
					myParentLocalizationKeyInfos, false));
			}

			foreach (var item in joinViewModel.FormJoins)
			{
				List<LocalizationKeyInfo> myParentLocalizationKeyInfos = new(parentLocalizationKeyInfos);
				LocalizationKeyInfo localizationKeyInfo = new LocalizationKeyInfo(item.LocalizationKey, item.NavigationProperty, joinViewModel.NavigationProperty.StartsWith("ArtifactParent") ? joinViewModel.TargetElementSemanticName : null);
				myParentLocalizationKeyInfos.Add(localizationKeyInfo);

				availableStereotypeProperties.Add(new FormDesignerAvailableProperty(item.NavigationProperty, item.TargetElementName, false, ByteArrayFormat.Undefined,
					LargeTextFormat.PlainText, item.IsSubsetsProperty, item.IsElementProperty, null,
					joinViewModel.NavigationProperty.StartsWith("ArtifactParent") ? joinViewModel.TargetElementSemanticName : null,
					null, false));

				// The recursion extends the path with this join and a dot.
				availableStereotypeProperties.AddRange(GetAvailableStereotypeProperties(item, navigationPath + joinViewModel.NavigationProperty + ".", myParentLocalizationKeyInfos));
			}

			return availableStereotypeProperties;
		}

		private void FormDesignerPropertiesPane_SelectedElementsPropertiesChanged(object sender, EventArgs e)
		{
			if (DataContext is not FormDesignerWindowModel designerWindowModel)
			{
				return;
			}

			// Only runs once the content has been built as a Grid.
			if (FormMainContentControl.Content is Grid grid)
			{
				LayoutBuilder.UpdateAllControlLayouts(grid, _layout);
				ForceUpdateWpfDesigner();
				// Selection visuals are refreshed after the layouts are rebuilt, because the
				// control geometry may have changed.
				UpdateFormElementSelection();
				designerWindowModel.IsDirty = true;
				_areControlPropertyChangesPending = true;
			}
		}

		/// <summary>
		/// Updates the undo and redo button states.
		/// </summary>
		private void _undoHelper_ItemAddedEvent(object sender, EventArgs e)
		{
			// The undo helper is the single source for both button states.
			IsUndoPossible = _undoHelper.IsUndoPossible;
			IsRedoPossible = _undoHelper.IsRedoPossible;
		}

		/// <summary>
		/// Performs the init process of the adorner layers:
		/// <para>
		/// -Resets selection mode
		/// </para>
		/// <para>
		/// -Activates the FormDesigner layer
		/// </para>
		/// </summary>
		private void InitFormDesigner()
		{
			if (_layout != null)
			{
				return;
			}

			if (DataContext is not FormDesignerWindowModel designerWindowModel)
			{
				return;
			}

			// The flag is remembered so that the auto-generator dialog is offered only when a
			// default layout was just created.
			bool generateNewLayout = designerWindowModel.Layout == null;
			if (generateNewLayout)
			{
				designerWindowModel.Layout = LayoutAutoGenerator.CreateDefaultLayout(designerWindowModel);
			}

			_layout = designerWindowModel.Layout;
			FormMainGrid.DataContext = _layout;

			// Records the starting layout as the first undo step.
			SetupFormDesignerFromLayout(true);

			// Creating the default layout is not treated as a user change, so the model starts
			// clean.
			designerWindowModel.IsDirty = false;
			IsEmpty = _layout.IsEmpty;

			// NOTE: Open existing forms with XML Layout Info, but without layout info  with auto-generator
			if (designerWindowModel.OpenWithAutoGenerator && generateNewLayout)
			{
				var newLayout = LayoutAutoGenerator.CreateLayoutWithDialog(designerWindowModel);
				if (newLayout != null)
				{
					// No extra undo step is recorded here. ReplaceLayout still marks the model
					// dirty.
					ReplaceLayout(newLayout, false);
				}
			}
		}

		/// <summary>
		/// Replaces the current layout with a new layout and resets the undo helper.
		/// </summary>
		/// <param name="newLayout">New layout of the form.</param>
		internal void ReplaceLayout(FormLayoutViewModel newLayout, bool createUndoStep = true)
		{
			// A null layout, a missing window model or a read-only model leaves the current layout
			// untouched.
			if (newLayout == null)
			{
				return;
			}

			if (DataContext is not FormDesignerWindowModel designerWindowModel)
			{
				return;
			}

			if (designerWindowModel.IsReadOnly)
			{
				return;
			}

			_layout = newLayout;
			designerWindowModel.Layout = _layout;
			// The old grid is removed before setup generates and installs the new one.
			FormMainContentControl.Content = null;

			// Setup the FormDesignerPreviewPane based on the new (empty) layout.
			SetupFormDesignerFromLayout(false);

			// NOTE: Workaround to ensure that the dynamic bindings will have an effect (necessary when opening a new screen).
			ForceUpdateWpfDesigner();

			designerWindowModel.IsDirty = true;
			IsEmpty = _layout.IsEmpty;

			if (createUndoStep)
			{
				// The snapshot is taken after the swap, so it captures the new layout.
				_undoHelper.Add(designerWindowModel);
			}
		}

		/// <summary>
		/// Setup the FormDesignerPreviewPane based on the layout contained in the FormDesignerWindowModel.
		/// </summary>
		/// <param name="addToUndoHelper">Determines whether the layout shall be added to the undo helper.</param>
		private void SetupFormDesignerFromLayout(bool addToUndoHelper)
		{
			Grid newDesignerGrid;
			try
			{
				_isLayoutChanging = true;

				var designerWindowModel = DataContext as FormDesignerWindowModel;
				// The grid is built from _layout, which ReplaceLayout or InitFormDesigner must
				// assign before this call.
				newDesignerGrid = LayoutBuilder.Generate(null, designerWindowModel, _layout, true, true);
				DesignerLayoutBuilder.AddDialogButtons(designerWindowModel.FormUsageKind, _layout);
				FormWindowHelper.CreateHelpButton(_layout, HelpButtonRow, true);
				FormWindowHelper.CreateCommandButtons(designerWindowModel.FormUsageKind, _layout, DialogButtonRow, true);
			}
			finally
			{
				_isLayoutChanging = false;
			}

			// Handlers are attached before the grid is shown.
			AddGridHandlers(newDesignerGrid);

			FormMainGrid.DataContext = _layout;
			FormMainContentControl.Content = newDesignerGrid;

			// Label bindings depend on the current culture and must be refreshed when it changes.
			// The handler is attached once per pane and always reads the current layout.
			if (!_isCultureChangedAttached)
			{
				_isCultureChangedAttached = true;
				LocalizationManager.Instance.CultureChanged += (_, _) =>
					{
						// Bindable label properties must be updated when the culture changes!
						_layout.FireBindablePropertiesChanged();
					};
			}

			if (addToUndoHelper)
			{
				_undoHelper.Add(DataContext as FormDesignerWindowModel);
			}

			IsEmpty = _layout.IsEmpty;
			// The previous grid's controls are gone, so hover state, selection and
			// selection-dependent flags are reset.
			_hoveringHelper.ResetHighlighedAndPreview();
			IsFormElementSelected = false;
			IsGenerateControlsPossible = false;

			ClearSelection();
		}

		internal void SaveLayoutToXml()
		{
			if (DataContext is not FormDesignerWindowModel designerWindowModel)
			{
				return;
			}

			// Read-only models keep their existing XML.
			if (designerWindowModel.IsReadOnly)
			{
				return;
			}

			try
			{
				designerWindowModel.LayoutAsXml = _layout.Serialize(false);
			}
			catch (Exception ex)
			{
				// When serialization fails, the error is reported to the output provider and
				// LayoutAsXml keeps its previous value.
				OutputProvider.Instance.AddMessage(MessageType.Error,
					"Failed to save the layout as XML." + Environment.NewLine + ex);
			}
		}
	}
}
