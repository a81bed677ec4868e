namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Collections.Specialized;
	using System.Diagnostics;
	using System.Linq;
	using System.Xml.Linq;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
	using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
	using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
	using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Services;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaViewModel;

	/// <summary>
	/// Description of FormDesignerWindowModel.
	/// </summary>
	[ViewModel(typeof(FormDesignerWindowData))]
	public class FormDesignerWindowModel : ValidatingViewModel, IExtendedInitializingView
	{
		#region Constructors and Destructors
		/// <summary>
		/// Initializes a new instance of the FormDesignerWindowModel class.
		/// </summary>
		public FormDesignerWindowModel()
		{
			ChildFormReferences = new ReadOnlyObservableCollection<FormReferenceViewModel>(_childFormReferences);
			// Starts at 1.0, which lies inside the 0.2 to 5.0 clamp range enforced by ZoomFactor.
			ZoomFactor = 1.0;

			// Removing before adding keeps the handler attached exactly once.
			this._childFormReferences.CollectionChanged -= ChildFormReferences_CollectionChanged;
			this._childFormReferences.CollectionChanged += ChildFormReferences_CollectionChanged;

			this.PropertyChanged += OnPropertyChanged;

			// Observes the same collection that backs the read-only ChildFormReferences wrapper.
			ObserveChildren<FormReferenceViewModel>(_childFormReferences);
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// Gets or sets IsDirty
		/// Note: This property must not be set.
		/// </summary>
		public new bool IsDirty
		{
			get
			{
				return base.IsDirty;
			}
			set
			{
				// While read-only, every assignment is dropped, including clearing the flag back
				// to false.
				if (IsReadOnly)
				{
					return;
				}
				base.IsDirty = value;
			}
		}

		/// <summary>
		/// Gets or sets the property FormDesignerToolboxPane.
		/// </summary>
		public FormDesignerToolboxPaneModel ToolboxPane
		{
			get
			{
				return _toolboxPane;
			}
			set
			{
				if (_toolboxPane != value)
				{
					var oldValue = _toolboxPane;
					_toolboxPane = value;
					if (_toolboxPane != null)
					{
						_toolboxPane.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("ToolboxPane");
				}
			}
		}

		/// <summary>
		/// Creates the (editing / child) outline pane.
		/// </summary>
		[Conditional("DEBUG")]
		public void SetupOutlinePane()
		{
			if (OutlinePane == null)
			{
				OutlinePane = new FormDesignerOutlinePaneModel();
				OutlinePane.InitNew(null, this);
			}
		}

		/// <summary>
		/// Gets or sets the property FormDesignerOutlinePane.
		/// </summary>
		public FormDesignerOutlinePaneModel OutlinePane
		{
			get
			{
				return _outlinePane;
			}
			set
			{
				if (_outlinePane != value)
				{
					var oldValue = _outlinePane;
					_outlinePane = value;
					if (_outlinePane != null)
					{
						_outlinePane.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("OutlinePane");
				}
			}
		}

		/// <summary>
		/// Gets or sets the property FormDesignerPropertiesPane.
		/// </summary>
		public FormDesignerPropertiesPaneModel PropertiesPane
		{
			get
			{
				return _propertiesPane;
			}
			set
			{
				if (_propertiesPane != value)
				{
					var oldValue = _propertiesPane;
					_propertiesPane = value;
					if (_propertiesPane != null)
					{
						_propertiesPane.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("PropertiesPane");
				}
			}
		}

		/// <summary>
		/// Gets ContextStereoTypeName.
		/// </summary>
		public string ContextStereoTypeName
		{
			get
			{
				return _contextStereoTypeName;
			}
			internal set
			{
				if (_contextStereoTypeName != value)
				{
					var oldValue = _contextStereoTypeName;
					_contextStereoTypeName = value;
					FirePropertyChanged("ContextStereoTypeName");
				}
			}
		}

		/// <summary>
		/// Gets Name.
		/// </summary>
		public string Name
		{
			get
			{
				return _name;
			}
			internal set
			{
				if (_name != value)
				{
					var oldValue = _name;
					_name = value;
					FirePropertyChanged("Name");
				}
			}
		}

		/// <summary>
		/// Gets ContextStereoTypeId.
		/// </summary>
		public EntityId ContextStereoTypeId
		{
			get
			{
				return _contextStereoTypeId;
			}
			internal set
			{
				var oldValue = _contextStereoTypeId;
				_contextStereoTypeId = value;
				// The change event fires only when the id moves from null to a value, or to an id
				// that differs apart from its version. Setting null over a value stores null
				// silently, and a new version of the same id does not notify.
				if ((oldValue == null && _contextStereoTypeId != null)
				    || (oldValue != null && !oldValue.EqualsIgnoreVersion(_contextStereoTypeId)))
				{
					FirePropertyChanged("ContextStereoTypeId");
				}
			}
		}

		/// <summary>
		/// Gets the ID of the currently viewed stereotype. This may be different from ContextStereoTypeId if a revision is being viewed.
		/// </summary>
		public EntityId CurrentStereoTypeId
		{
			get
			{
				return _currentStereoTypeId;
			}
			set
			{
				var oldValue = _currentStereoTypeId;
				_currentStereoTypeId = value;
				Validate();
				// Validation runs on every assignment, even an unchanged one. Only the
				// notification is gated by the version-insensitive comparison.
				if ((oldValue == null && _currentStereoTypeId != null)
				    || (oldValue != null && !oldValue.EqualsIgnoreVersion(_currentStereoTypeId)))
				{
					FirePropertyChanged("CurrentStereoTypeId");
				}
			}
		}

		/// <summary>
		/// Gets IsReadOnly.
		/// </summary>
		public bool IsReadOnly
		{
			get
			{
				return _isReadOnly;
			}
			set
			{
				if (_isReadOnly != value)
				{
					var oldValue = _isReadOnly;
					_isReadOnly = value;
					FirePropertyChanged("IsReadOnly");
				}
			}
		}

		/// <summary>
		/// Gets the property FormSelectPropertyDialog.
		/// </summary>
		public FormSelectPropertyDialogModel FormSelectPropertyDialog
		{
			get
			{
				return _formSelectPropertyDialog;
			}
			set
			{
				if (_formSelectPropertyDialog != value)
				{
					var oldValue = _formSelectPropertyDialog;
					_formSelectPropertyDialog = value;
					if (_formSelectPropertyDialog != null)
					{
						_formSelectPropertyDialog.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("FormSelectPropertyDialog");
				}
			}
		}

		/// <summary>
		/// Gets the property Layout.
		/// </summary>
		public FormLayoutViewModel Layout
		{
			get
			{
				return _layout;
			}
			set
			{
				if (_layout != value)
				{
					var oldValue = _layout;
					_layout = value;
					if (_layout != null)
					{
						_layout.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("Layout");
				}
			}
		}

		/// <summary>
		/// Gets (readonly) the Layout property as an observable list.
		/// </summary>
		public ObservableCompositeList LayoutAsObservableList
		{
			get
			{
				var result = new ObservableCompositeList();
				// A new list is built on each read and wraps Layout even when Layout is null.
				result.AddList(new List<FormLayoutViewModel>() { Layout });
				return result;
			}
		}
		
		/// <summary>
		/// Gets or sets the XML representation of the form layout.
		/// </summary>
		public string LayoutAsXml { get; set; }

		/// <summary>
		/// Gets or sets the dialog result for usage in a dialog.
		/// This property is not supposed to be bound UI side, so there is no validation.
		/// </summary>
		public bool? DialogResult { get; set; }
		
		/// <summary>
		/// Gets or sets the zoom factor, i.e. the factor the form is rendered with.
		///  This may be only a "virtual" zoom, i.e. no zoom control inside (cf. ads scrollviewer zoom).
		/// </summary>
		public double ZoomFactor
		{
			get
			{
				return _zoomFactor;
			}
			set
			{
				if (_zoomFactor != value)
				{
					var oldValue = _zoomFactor;
					_zoomFactor = value;
					// The value is clamped to the range 0.2 to 5.0 after the equality check.
					// Example: setting 10 stores 5.0, and a later set of 10 again still differs
					// from 5.0, so it re-clamps and notifies again.
					if (_zoomFactor < 0.2)
					{ _zoomFactor = 0.2; }
					else if (_zoomFactor > 5.0)
					{ _zoomFactor = 5.0; }
					Validate();
					FirePropertyChanged("ZoomFactor");
				}
			}
		}
		
		#endregion
		#region Public Methods
		#region IExtendedInitializingView implementation
		/// <summary>
		/// Reads the instance ViewModel from READ by invoking QueryViewModel and potentially passing along additional serialization information retrieved previously via GetAdditionalSerializationInfo.
		/// </summary>
		public Ixtevo.RiaFramework.RiaViewModel.ViewModel InitializeViewModel(XElement additionalSerializationInfo)
		{
			// Query current revision
			var viewModel = ViewModelService.QueryViewModel<FormDesignerWindowModel>(this.EntityId);
			// A view model without write access, or one showing a revision, is forced read-only.
			// From then on IsDirty assignments are ignored.
			if (!viewModel.HasWriteAccessKind || viewModel.IsRevisionViewModel)
			{
				viewModel.IsReadOnly = true;
			}
			return viewModel;
		}

		/// <summary>
		/// This method is called from INIT to serialize any information necessary for InitializeViewModel afterwards. Since we don't want BLL to rely on View specifics such as additional serialization info, we have to perform the (un)serialization here.
		/// All that's needed by InitializeViewModel can be retrieved from the instance ViewModel; this is basically for lists that are not serialized otherwise.
		/// </summary>
		public XElement GetAdditionalSerializationInfo()
		{
			// The form is typically opened in the same application domain - so no need for additional info.
			// However, form view is also used in "social client", which is originates from a different app domain.
			// So if there is need for additional info later on, this can be added (but the consumer will have to handle that new instance member then).
			return null;
		}
		#endregion

		/// <summary>
		/// Gets ChildFormReferences.
		/// </summary>
		public ReadOnlyObservableCollection<FormReferenceViewModel> ChildFormReferences { get; private set; }

		/// <summary>
		/// Creates new item in ChildFormReferences property.
		/// </summary>
		/// <param name="localInitialization">If set to <c>true</c> perform local initialization without server connection.</param>
		public FormReferenceViewModel CreateItemInChildFormReferences(bool localInitialization = true)
		{
			FormReferenceViewModel viewModel;
			if (localInitialization)
			{
				viewModel = new FormReferenceViewModel();
				viewModel.InitNew(this.EntityId, this);
			}
			else
			{
				viewModel = ViewModelService.InitViewModel<FormReferenceViewModel>(this);
			}
			_childFormReferences.Add(this, viewModel);
			return viewModel;
		}

		/// <summary>
		/// Removes item from ChildFormReferences property.
		/// </summary>
		/// <param name="item">The item to remove from ChildFormReferences.</param>
		public void RemoveItemFromChildFormReferences(FormReferenceViewModel item)
		{
			_childFormReferences.Remove(item);
		}
		
		/// <summary>
		/// Updates ChildFormReferences ui, e.g. if scriptNames are not "active".
		/// </summary>
		public void UpdateChildFormReferences()
		{
			// Passes null sender and args. The handler ignores both and recomputes query columns
			// for every reference and referring-elements control.
			ChildFormReferences_CollectionChanged(null, null);
		}

		/// <summary>
		/// Updates the query columns of all reference controls from the matching form references.
		/// </summary>
		private void ChildFormReferences_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Layout is dereferenced below, so any collection change, and
			// UpdateChildFormReferences, does nothing while Layout is not set.
			if (_childFormReferences == null || Layout == null)
			{
				return;
			}

			var referenceControls = Layout.TryFindChildByType<FormControlReferencesViewModel>();
			var referringControls = Layout.TryFindChildByType<FormControlReferringElementsViewModel>();

			foreach (var referenceControl in referenceControls)
			{
				// Only references of kind Query feed columns. A control without a matching Query
				// reference has its columns cleared rather than left stale.
				var formReference = ChildFormReferences.FirstOrDefault(
					formRef => formRef.ControlName == referenceControl.Name && formRef.ReferenceKind == FormReferenceKind.Selection);
				if (formReference != null)
				{
					referenceControl.SetQueryColumns(formReference.QueryProperties);
				}
				else
				{
					referenceControl.ClearQueryColumns();
				}
			}

			foreach (var referringControl in referringControls)
			{
				var formReference = ChildFormReferences.FirstOrDefault(
					formRef => formRef.ControlName == referringControl.Name && formRef.ReferenceKind == FormReferenceKind.Selection);
				if (formReference != null)
				{
					referringControl.SetQueryColumns(formReference.QueryProperties);
				}
				else
				{
					referringControl.ClearQueryColumns();
				}
			}
		}
		
		/// <summary>
		/// Updates the how the post select in PropertiesPane is applied.
		/// </summary>
		public void UpdatePostSelectionServices()
		{
			if (PropertiesPane == null) {
				return;
			}
			PostSelectPropertyService.HandleBoundPropertyChanged(PropertiesPane.PrimaryPresenter);
			PostSelectPropertyService.HandleBoundPropertyChanged(PropertiesPane.SecondaryPresenter);

			// Check if need to hide/show secondary properties
			PropertyVisibilityService.SetPropertyVisibilities(PropertiesPane.PrimaryPresenter);
			PropertyVisibilityService.SetPropertyVisibilities(PropertiesPane.SecondaryPresenter);
		}
		
		/// <summary>
		/// Gets or sets IsWorking.
		/// </summary>
		public bool IsWorking
		{
			get
			{
				return _isWorking;
			}
			set
			{
				if (_isWorking != value)
				{
					var oldValue = _isWorking;
					_isWorking = value;
					FirePropertyChanged("IsWorking");
				}
			}
		}

		/// <summary>
		/// Tries to get the form reference of a given kind from the currently selected properties.
		/// </summary>
		internal FormReferenceViewModel GetSelectedFormReference(FormReferenceKind referenceKind)
		{
			// Requires PropertiesPane to be set. Only the first reference of the given kind whose
			// ControlName matches any selected control is returned.
			var selectedControls = PropertiesPane.GetSelecetedControls().ToList();
			return ChildFormReferences.FirstOrDefault(
				reference => selectedControls.Any(control => control.Name == reference.ControlName) &&
				reference.ReferenceKind == referenceKind);
		}

		/// <summary>
		/// Removes all existing form references of a given control if the given control (property) has no relevant bindings.
		/// Additionally removes the reference name from the context view model (property).
		/// </summary>
		internal void ClearExistingFormReferences(FormDesignerPropertiesItemViewModel contextViewModel, IEnumerable<FormControlViewModel> selectedControls)
		{
			// Removes at most one matching reference per control, the first of the QueryUsage
			// kind. The element reference name is cleared even when nothing was removed.
			foreach (var control in selectedControls)
			{
				var reference =
					ChildFormReferences.FirstOrDefault(
						formReference => formReference.ControlName == control.Name && formReference.ReferenceKind == contextViewModel.QueryUsage);
				if (reference != null)
				{
					RemoveItemFromChildFormReferences(reference);
				}
			}

			contextViewModel.ElementReferenceName = null;
		}
		#endregion

		#region Validation
		protected override string[] AdditionalIgnoredPropertiesForSettingDirtyFlag
		{
			get
			{
				// Changes to these properties do not mark the form dirty, since they reflect view
				// state rather than form content.
				return new [] { "ZoomFactor", "IsWorking", "FormDesignerSettings", "OutlinePane" };
			}
		}

		/// <summary>
		/// Copies data from ViewData.
		/// </summary>
		/// <param name="viewData">ViewData to copy from.</param>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (FormDesignerWindowData)viewData;

			ContextStereoTypeName = data.ContextStereoTypeName;
			Name = data.Name;
			ContextStereoTypeId = data.ContextStereoTypeId;
			ContextStereoTypeHierarchy = data.ContextStereoTypeHierarchy;
			ContextObjectifType = data.ContextObjectifType;
			ContextEntityId = data.ContextEntityId;
			FormUsageKind = data.FormUsageKind;
			ContextQueryInstanceName = data.ContextQueryInstanceName;
			ContextQueryInstanceId = data.ContextQueryInstanceId;
			FormSelectPropertyDialog = data.FormSelectPropertyDialog != null
				                           ? ViewModelFactory.GetOrCreate<FormSelectPropertyDialogModel>(this, data.FormSelectPropertyDialog)
				                           : null;
			Layout = data.Layout != null ? ViewModelFactory.GetOrCreate<FormLayoutViewModel>(this, data.Layout) : null;
			_childFormReferences.CopyFromViewDataCollection(this, data.ChildFormReferences);
			FormDesignerSettings = data.FormDesignerSettings != null
				                       ? ViewModelFactory.GetOrCreate<FormDesignerSettingsViewModel>(this, data.FormDesignerSettings)
				                       : null;
			FormLayoutAutoGeneratorDialog = data.FormLayoutAutoGeneratorDialog != null
				                                ? ViewModelFactory.GetOrCreate<FormLayoutAutoGeneratorDialogModel>(
					                                this,
					                                data.FormLayoutAutoGeneratorDialog)
				                                : null;

			InitDialogFromViewData(data);
		}

		private void InitDialogFromViewData(FormDesignerWindowData formDesignerWindowData)
		{
			CurrentStereoTypeId = ContextStereoTypeId;

			InitToolboxAndPropertiesPane();

			CleanupFormReferences();
		}

		private void CleanupFormReferences()
		{
			// Iterates over a snapshot, because removal changes the underlying collection.
			// References whose control no longer exists in Layout are dropped. Layout must be
			// non-null.
			foreach (var formReference in ChildFormReferences.ToList())
			{
				if (Layout.TryFindChildByName(formReference.ControlName) == null)
				{
					RemoveItemFromChildFormReferences(formReference);
				}
			}
		}

		/// <summary>
		/// Sets up/Restores the toolbox and properties pane.
		/// </summary>
		public void InitToolboxAndPropertiesPane()
		{
			if (this.ToolboxPane == null)
			{
				this.ToolboxPane = new FormDesignerToolboxPaneModel();
				this.ToolboxPane.InitNew(null, this);
				this.ToolboxPane.InitGroups();
			}
			// The properties pane is built only once. Its presenters keep the FormUsageKind and
			// hierarchy that were current at creation and are not rebuilt if those change later.
			if (this.PropertiesPane == null)
			{
				this.PropertiesPane = new FormDesignerPropertiesPaneModel();
				this.PropertiesPane.InitNew(null, this);
				this.PropertiesPane.InitPresenters();
				this.PropertiesPane.PrimaryPresenter.InitPresenterWithAllProperties(this.FormUsageKind, this.ContextStereoTypeHierarchy);
				this.PropertiesPane.SecondaryPresenter.InitPresenterWithAllProperties(this.FormUsageKind, this.ContextStereoTypeHierarchy);
			}
		}

		/// <summary>
		/// Collects object IDs to be observed.
		/// </summary>
		/// <returns>
		/// IDs to be observed.
		/// </returns>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
			if (this.ContextStereoTypeId != null)
			{
				yield return this.ContextStereoTypeId;
			}
			if (this.ContextEntityId != null)
			{
				yield return this.ContextEntityId;
			}
			if (this.ContextQueryInstanceId != null)
			{
				yield return this.ContextQueryInstanceId;
			}
		}

		private readonly ViewModelCollection<FormReferenceViewModel> _childFormReferences = new ViewModelCollection<FormReferenceViewModel>();
		
		/// <summary>
		/// Validates the ChildFormReferences.
		/// </summary>
		private void ValidateChildFormReferences()
		{
			string errorMessage = null;

			SetValidationError("ChildFormReferences", errorMessage);
		}

		private void ValidateContextStereoTypeName()
		{
			string errorMessage = null;

			SetValidationError("ContextStereoTypeName", errorMessage);
		}

		private void ValidateCurrentStereoTypeId()
		{
			string errorMessage = null;

			SetValidationError("CurrentStereoTypeId", errorMessage);
		}

		private void ValidateDialogResult()
		{
			string errorMessage = null;

			SetValidationError("DialogResult", errorMessage);
		}

		private void ValidateFormDesignerPropertiesPane()
		{
			string errorMessage = null;

			SetValidationError("PropertiesPane", errorMessage);
		}

		private void ValidateFormDesignerToolboxPane()
		{
			string errorMessage = null;

			SetValidationError("FormDesignerToolboxPane", errorMessage);
		}

		private void ValidateFormDesignerSettings()
		{
			string errorMessage = null;

			SetValidationError("FormDesignerSettings", errorMessage);
		}

		private void ValidateFormLayoutAutoGeneratorDialog()
		{
			string errorMessage = null;

			SetValidationError("FormLayoutAutoGeneratorDialog", errorMessage);
		}

		private void ValidateFormSelectPropertyDialog()
		{
			string errorMessage = null;

			SetValidationError("FormSelectPropertyDialog", errorMessage);
		}

		private void ValidateFormUsageKind()
		{
			string errorMessage = null;

			SetValidationError("FormUsageKind", errorMessage);
		}

		private void ValidateIsDirty()
		{
			string errorMessage = null;

			SetValidationError("IsDirty", errorMessage);
		}

		private void ValidateIsReadOnly()
		{
			string errorMessage = null;

			SetValidationError("IsReadOnly", errorMessage);
		}

		private void ValidateIsWorking()
		{
			string errorMessage = null;

			SetValidationError("IsWorking", errorMessage);
		}

		private void ValidateLayout()
		{
			string errorMessage = null;

			SetValidationError("Layout", errorMessage);
		}

		private void ValidateLayoutAsXml()
		{
			string errorMessage = null;

			SetValidationError("LayoutAsXml", errorMessage);
		}

		private void ValidateName()
		{
			string errorMessage = null;

			SetValidationError("Name", errorMessage);
		}

		private void ValidateOpenWithAutoGenerator()
		{
			string errorMessage = null;

			SetValidationError("OpenWithAutoGenerator", errorMessage);
		}

		private void ValidateOutlinePane()
		{
			string errorMessage = null;

			SetValidationError("OutlinePane", errorMessage);
		}

		private void ValidatePropertiesPane()
		{
			string errorMessage = null;

			SetValidationError("PropertiesPane", errorMessage);
		}

		private void ValidateRevisionDateTime()
		{
			string errorMessage = null;

			SetValidationError("RevisionDateTime", errorMessage);
		}

		private void ValidateToolboxPane()
		{
			string errorMessage = null;

			SetValidationError("ToolboxPane", errorMessage);
		}

		private void ValidateContextStereoTypeId()
		{
			string errorMessage = null;

			SetValidationError("ContextStereoTypeId", errorMessage);
		}

		/// <summary>
		/// Performs validation on property ZoomFactor.
		/// </summary>
		private void ValidateZoomFactor()
		{
			string errorMessage = null;

			SetValidationError("ZoomFactor", errorMessage);
		}

		/// <summary>Validates this instance's properties.</summary>
		protected override void Validate()
		{
			ValidateContextStereoTypeName();
			ValidateName();
			ValidateContextStereoTypeId();
			ValidateIsReadOnly();
			ValidateToolboxPane();
			ValidatePropertiesPane();
			ValidateFormSelectPropertyDialog();
			ValidateLayout();
			ValidateLayoutAsXml();
			ValidateDialogResult();
			ValidateZoomFactor();
			ValidateChildFormReferences();
			ValidateIsWorking();
			ValidateIsDirty();
			ValidateOutlinePane();
			ValidateRevisionDateTime();
			ValidateFormDesignerSettings();
			ValidateFormLayoutAutoGeneratorDialog();
			ValidateOpenWithAutoGenerator();
			ValidateContextStereoTypeHierarchy();
			ValidateContextObjectifType();
			ValidateContextEntityId();
			ValidateCurrentStereoTypeId();
			ValidateFormUsageKind();
			ValidateContextQueryInstanceName();
			ValidateContextQueryInstanceId();
		}
		#endregion
		#region ViewData
		/// <summary>
		/// Copies data currently entered to ViewData.
		/// </summary>
		/// <param name="viewData">ViewData to copy to.</param>
		protected override void CopyToViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
		{
			var data = (FormDesignerWindowData)viewData;
			data.FormUsageKind = this.FormUsageKind;
			data.ContextQueryInstanceName = ContextQueryInstanceName;
			data.ContextQueryInstanceId = ContextQueryInstanceId;
			data.Layout = this.Layout != null ? this.Layout.GetViewData<FormLayoutViewData>() : null;
			data.ChildFormReferences = _childFormReferences.GetViewDataCollection<FormReferenceViewData>();
			data.FormDesignerSettings = this.FormDesignerSettings != null
				                            ? this.FormDesignerSettings.GetViewData<FormDesignerSettingsViewData>()
				                            : null;
			
			// Cleanup and refresh
			CleanupFormReferences();
			data.ChildFormReferences = _childFormReferences.GetViewDataCollection<FormReferenceViewData>();
		}
		#endregion
		#region Child ViewModels
		protected override List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetChildren()
		{
			var result = base.GetChildren();
			
			// Add single children
		    result.Add(_formSelectPropertyDialog);
			
			result.Add(_layout);
			
			// Add collection children
			result.AddRange(_childFormReferences.Cast<Ixtevo.RiaFramework.RiaViewModel.ViewModel>());
			
			result.Add(_formDesignerSettings);
			
			result.Add(_formLayoutAutoGeneratorDialog);

			return result;
		}

		protected override void AddChild(Ixtevo.RiaFramework.RiaViewModel.ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "FormSelectPropertyDialog")
			{
				this._formSelectPropertyDialog = (FormSelectPropertyDialogModel)childViewModel;
			}
			else
			if (propertyName == "Layout")
			{
				this._layout = (FormLayoutViewModel)childViewModel;
			}
			else
			if (propertyName == "ChildFormReferences")
			{
				this._childFormReferences.Add((FormReferenceViewModel)childViewModel);
			}
			else
			if (propertyName == "FormDesignerSettings")
			{
				this._formDesignerSettings = (FormDesignerSettingsViewModel)childViewModel;
			}
			else
			if (propertyName == "FormLayoutAutoGeneratorDialog")
			{
				this._formLayoutAutoGeneratorDialog = (FormLayoutAutoGeneratorDialogModel)childViewModel;
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			// Runs for every child, including those handed to the base class.
			childViewModel.SetParentViewModel(this);
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Updates missing Form designer settings from the Form layout.
		/// This includes AllowSaveAndNew, FormUsageKind.
		/// </summary>
		private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			string propertyName = e.PropertyName;
			// A change of either FormUsageKind or Layout reapplies the layout rule, so the order
			// in which the two are set does not matter.
			switch (propertyName) {
				case "FormUsageKind":
				case "Layout":
					UpdateLayoutFormUsageKindRelevantProperties();
					break;
			}
		}

		private void UpdateLayoutFormUsageKindRelevantProperties()
		{
			// Can happen if FormUsageKind is changed before Layout is set
			if (Layout == null)
			{
				return;
			}

			// A search form never allows "save and new".
			if (FormUsageKind == FormUsageKind.EditQueryFilter)
			{
				Layout.AllowSaveAndNew = false;
			}
		}
		#endregion

		#region Form-Control
		/// <summary>
		/// Checks the form and all its children recursive if a DataType is requested twice.
		/// (Only needed for DataExtensions (or complex DataBinding) since a second binding to
		/// the same DataBinding can be undone.
		/// </summary>
		public bool HasMultipleDataExtensions(out RequestedDataExtensionData multipleDataExtension, out FormControlViewModel faultedControl)
		{
			// Starts from Layout with an empty list of requested data extensions. Layout must not
			// be null here.
			return this.HasMultipleDataExtensions(this.Layout, new List<RequestedDataExtensionData>(), out multipleDataExtension, out faultedControl);
		}

		/// <summary>
		/// Checks the form and all its children recursive if a DataType is requested twice.
		/// (Only needed for DataExtensions (or complex DataBinding) since a second binding to
		/// the same DataBinding can be undone.
		/// </summary>
		public bool HasMultipleDataExtensions(FormControlViewModel formControl, IList<RequestedDataExtensionData> dataExtensions, out RequestedDataExtensionData multipleDataExtension, out FormControlViewModel faultedControl)
		{
			multipleDataExtension = null;
			faultedControl = null;

			// Get Model's type and get the DataExtension attribute from the dataType and for each attribute
			var viewModelAttribute = ViewModelAttribute.GetFromType(formControl.GetType());
			// Controls without a ViewModel attribute add nothing themselves, but their tab pages
			// or panel children are still walked below.
			if (viewModelAttribute != null)
			{
				foreach (var propertyInfo in ReflectionService.GetProperties(viewModelAttribute.ViewDataType))
				{
					ReflectionService.GetCustomAttributes(propertyInfo, true);
					// Only properties of the control's view data whose type derives from
					// FormDataExtensionViewData are tracked. The match is on the type's full name,
					// so two properties of the same extension type anywhere in the tree are
					// reported as a duplicate, even when their property names differ. The Key
					// stored is the property name of the first occurrence.
					if (typeof(FormDataExtensionViewData).IsAssignableFrom(propertyInfo.PropertyType)) { // Skip non-data extension properties
						var dataExtension = dataExtensions.FirstOrDefault(ext => ext.ViewDataTypeFullName == propertyInfo.PropertyType.FullName);
						if (dataExtension != null) {
							multipleDataExtension = dataExtension;
							faultedControl = formControl;
							return true;
						}
						dataExtensions.Add(new RequestedDataExtensionData { Key = propertyInfo.Name, ViewDataTypeFullName = propertyInfo.PropertyType.FullName });
					}
				}
			}

			// Same for any children
			var tabControl = formControl as FormControlTabControlViewModel;
			if (tabControl != null)
			{
				foreach (var formTabControl in tabControl.TabPages)
				{
					if (HasMultipleDataExtensions(formTabControl, dataExtensions, out multipleDataExtension, out faultedControl))
					{
						return true;
					}
				}
				return false;
			}

			var panel = formControl as FormControlPanelViewModel;
			if (panel != null)
			{
				foreach (var child in panel.Controls)
				{
					if (HasMultipleDataExtensions(child, dataExtensions, out multipleDataExtension, out faultedControl))
					{
						return true;
					}
				}
				return false;
			}

			return false;
		}

		/// <summary>
		/// Checks the form and all its children recursive if a Property is requested twice.
		/// </summary>
		/// <param name="multipleBinding">returns the property name that is bound twice otherwise null</param>
		/// <returns>true, if a property is bound twice</returns>
		public bool HasMultipleBindings(out BindingViewModel multipleBinding)
		{
			// Starts from Layout with empty accumulators. Layout must be set, because the
			// recursive overload dereferences formControl without a null check.
			return this.HasMultipleBindings(this.Layout, new List<BindingViewModel>(), new List<FormControlViewModel>(), out multipleBinding);
		}

		/// <summary>
		/// Checks the form and all its children recursive if a Property is requested twice.
		/// </summary>
		/// <param name="multipleBinding">returns the property name that is bound twice otherwise null</param>
		/// <returns>true, if a property is bound twice</returns>
		public bool HasMultipleBindings(FormControlViewModel formControl, List<BindingViewModel> bindingPropertyNames, ICollection<FormControlViewModel> controlsBindingToStereoType, out BindingViewModel multipleBinding)
		{
			multipleBinding = null;

			// Check all
			if (formControl.Bindings != null)
			{
				var bindingsAndAlwaysRequestedProperties = new List<BindingViewModel>();
				// Bindings and always-requested properties are merged and grouped by name, keeping
				// the first of each group. A control that lists the same name in both sets is
				// therefore counted once and is not reported as bound twice to itself.
				bindingsAndAlwaysRequestedProperties.AddRange(formControl.Bindings.Union(formControl.AlwaysRequestedProperties).GroupBy(binding => binding.Name).Select(group => group.First()));

				foreach (var binding in bindingsAndAlwaysRequestedProperties)
				{
					// Allow StereoType binding if only one control bound to it; see comment at usage location
					if (binding.Name.StartsWith("StereoType"))
					{
						// A StereoType binding is accepted without a duplicate check only in two
						// cases. One is when no control has claimed it yet. The other is when
						// exactly one control has claimed it and this control pairs with it as one
						// state control plus one non-state control. Example: a state control
						// first, then a text box, passes. A third control, or two state controls,
						// falls through to the duplicate check below.
						if (controlsBindingToStereoType.Count(c => true) < 1 || (controlsBindingToStereoType.Count(c => true) == 1 && ((!(formControl is FormControlStateViewModel) && controlsBindingToStereoType.OfType<FormControlStateViewModel>().Count(c => true) == 1) || (formControl is FormControlStateViewModel && !controlsBindingToStereoType.OfType<FormControlStateViewModel>().Any()))))
						{
							controlsBindingToStereoType.Add(formControl);
							// A name counts as taken only when both Name and ContextIsSource
							// match. The same property bound once with the context as source and
							// once without is two distinct entries, not a duplicate.
							if (bindingPropertyNames.All(target => target.Name != binding.Name || target.ContextIsSource != binding.ContextIsSource))
							{
								bindingPropertyNames.Add(new BindingViewModel { Name = binding.Name, ContextIsSource = binding.ContextIsSource });
							}
							continue;
						}
					}

					// Add, if the same property is not previously used or the binding is against all rules.
					if (bindingPropertyNames.All(target => target.Name != binding.Name || target.ContextIsSource != binding.ContextIsSource))
					{
						bindingPropertyNames.Add(new BindingViewModel { Name = binding.Name, ContextIsSource = binding.ContextIsSource });
					}
					else if (!string.IsNullOrEmpty(binding.Name)) // Capture also rare edge case
					{
						multipleBinding = new BindingViewModel { Name = binding.Name, ContextIsSource = binding.ContextIsSource };
						return true;
					}
				}
			}

			// Same for any ConditionTargets
			if (formControl.Conditions != null)
			{
				foreach (var condition in formControl.Conditions.SelectMany(conditionTarget => conditionTarget.Conditions))
				{
					// Condition names are compared by Name alone, ignoring ContextIsSource. A
					// condition therefore collides with any earlier binding or condition on the
					// same property, whatever its direction.
					if (bindingPropertyNames.All(target => target.Name != condition.BoundPropertyName))
					{
						bindingPropertyNames.Add(new BindingViewModel { Name = condition.BoundPropertyName, ContextIsSource = null });
					}
					else if (!string.IsNullOrEmpty(condition.BoundPropertyName)) // Capture also rare edge case
					{
						multipleBinding = new BindingViewModel { Name = condition.BoundPropertyName, ContextIsSource = null };
						return true;
					}
				}
			}

			// Same for any children
			var tabControl = formControl as FormControlTabControlViewModel;
			if (tabControl != null)
			{
				foreach (var formTabControl in tabControl.TabPages)
				{
					if (HasMultipleBindings(formTabControl, bindingPropertyNames, controlsBindingToStereoType, out multipleBinding))
					{
						return true;
					}
				}

				return false;
			}

			var panel = formControl as FormControlPanelViewModel;
			if (panel != null)
			{
				foreach (var child in panel.Controls)
				{
					if (HasMultipleBindings(child, bindingPropertyNames, controlsBindingToStereoType, out multipleBinding))
					{
						return true;
					}
				}

				return false;
			}

			return false;
		}
		#endregion

		public string ContextStereoTypeHierarchy
		{
			get
			{
				return this._contextStereoTypeHierarchy;
			}
			set
			{
				if (this._contextStereoTypeHierarchy != value)
				{
					string oldValue = this._contextStereoTypeHierarchy;
					this._contextStereoTypeHierarchy = value;
					Validate();
					this.FirePropertyChanged("ContextStereoTypeHierarchy");
				}
			}
		}
		
		// Determines whether current context view adheres to a relationship stereotype. This is used to make UI adaptions, e.g. in ScriptEditorDialog.
		public bool IsContextRelationship
		{
			get
			{
				// True only when the hierarchy string ends with one of the supported relationship
				// hierarchies. A null or empty hierarchy gives false.
				return !string.IsNullOrEmpty(ContextStereoTypeHierarchy) && Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants.FormStereoTypeFilters.SupportedRelationshipStereoTypeHierarchies.Any(hierarchy => ContextStereoTypeHierarchy.EndsWith(hierarchy));
			}
		}

		private void ValidateContextStereoTypeHierarchy()
		{
			string errorMessage = null;

			SetValidationError("ContextStereoTypeHierarchy", errorMessage);
		}

		public string ContextObjectifType
		{
			get
			{
				return this._contextObjectifType;
			}
			set
			{
				if (this._contextObjectifType != value)
				{
					string oldValue = this._contextObjectifType;
					this._contextObjectifType = value;
					Validate();
					this.FirePropertyChanged("ContextObjectifType");
				}
			}
		}

		private void ValidateContextObjectifType()
		{
			string errorMessage = null;

			SetValidationError("ContextObjectifType", errorMessage);
		}

		public EntityId ContextEntityId
		{
			get
			{
				return this._contextEntityId;
			}
			set
			{
				var oldValue = this._contextEntityId;
				this._contextEntityId = value;
				Validate();
				// Same notification rule as ContextStereoTypeId. Clearing to null or changing only
				// the version raises no event.
				if ((oldValue == null && this._contextEntityId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(this._contextEntityId)))
				{
					this.FirePropertyChanged("ContextEntityId");
				}
			}
		}

		private void ValidateContextEntityId()
		{
			string errorMessage = null;

			SetValidationError("ContextEntityId", errorMessage);
		}

		public FormUsageKind FormUsageKind
		{
			get
			{
				return this._formUsageKind;
			}
			set
			{
				if (this._formUsageKind != value)
				{
					FormUsageKind oldValue = this._formUsageKind;
					this._formUsageKind = value;
					Validate();
					this.FirePropertyChanged("FormUsageKind");
				}
			}
		}

		public string ContextQueryInstanceName
		{
			get
			{
				return this._contextQueryInstanceName;
			}
			set
			{
				if (this._contextQueryInstanceName != value)
				{
					string oldValue = this._contextQueryInstanceName;
					this._contextQueryInstanceName = value;
					Validate();
					this.FirePropertyChanged("ContextQueryInstanceName");
				}
			}
		}

		private void ValidateContextQueryInstanceName()
		{
			string errorMessage = null;

			SetValidationError("ContextQueryInstanceName", errorMessage);
		}

		public EntityId ContextQueryInstanceId
		{
			get
			{
				return this._contextQueryInstanceId;
			}
			set
			{
				var oldValue = this._contextQueryInstanceId;
				this._contextQueryInstanceId = value;
				Validate();
				// Same notification rule as ContextStereoTypeId. Clearing to null or changing only
				// the version raises no event.
				if ((oldValue == null && this._contextQueryInstanceId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(this._contextQueryInstanceId)))
				{
					this.FirePropertyChanged("ContextQueryInstanceId");
				}
			}
		}

		private void ValidateContextQueryInstanceId()
		{
			string errorMessage = null;

			SetValidationError("ContextQueryInstanceId", errorMessage);
		}
		
		private DateTime? _revisionDateTime;

		public DateTime? RevisionDateTime
		{
			get
			{
				return _revisionDateTime;
			}
			set
			{
				if (_revisionDateTime != value)
				{
					var oldValue = _revisionDateTime;
					_revisionDateTime = value;
					FirePropertyChanged("RevisionDateTime");
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the property FormDesignerSettings.
		/// </summary>
		public FormDesignerSettingsViewModel FormDesignerSettings
		{
			get
			{
				return _formDesignerSettings;
			}
			set
			{
				if (_formDesignerSettings != value)
				{
					var oldValue = _formDesignerSettings;
					_formDesignerSettings = value;
					if (_formDesignerSettings != null)
					{
						_formDesignerSettings.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("FormDesignerSettings");
				}
			}
		}

		/// <summary>
		/// Gets the property FormLayoutAutoGeneratorDialog.
		/// </summary>
		public FormLayoutAutoGeneratorDialogModel FormLayoutAutoGeneratorDialog
		{
			get
			{
				return _formLayoutAutoGeneratorDialog;
			}
			set
			{
				if (_formLayoutAutoGeneratorDialog != value)
				{
					var oldValue = _formLayoutAutoGeneratorDialog;
					_formLayoutAutoGeneratorDialog = value;
					if (_formLayoutAutoGeneratorDialog != null)
					{
						_formLayoutAutoGeneratorDialog.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("FormLayoutAutoGeneratorDialog");
				}
			}
		}

		/// <summary>
		/// Gets or sets the property FormSelectPropertyDialog.
		/// </summary>
		private FormSelectPropertyDialogModel _formSelectPropertyDialog;

		/// <summary>
		/// Gets or sets the property Layout.
		/// </summary>
		private FormLayoutViewModel _layout;

		private double _zoomFactor;

		private bool _isWorking;

		private string _contextStereoTypeName;

		private string _name;

		private EntityId _contextStereoTypeId;

		private EntityId _currentStereoTypeId;

		private bool _isReadOnly;

		/// <summary>
		/// Gets or sets the property FormDesignerToolboxPane.
		/// </summary>
		private FormDesignerToolboxPaneModel _toolboxPane;

		private FormDesignerOutlinePaneModel _outlinePane;

		private FormDesignerPropertiesPaneModel _propertiesPane;

		private FormDesignerSettingsViewModel _formDesignerSettings;

		private FormLayoutAutoGeneratorDialogModel _formLayoutAutoGeneratorDialog;

		private bool _openWithAutoGenerator;

		private string _contextStereoTypeHierarchy;

		private string _contextObjectifType;

		private EntityId _contextEntityId;

		private FormUsageKind _formUsageKind;

		private string _contextQueryInstanceName;

		private EntityId _contextQueryInstanceId;

		/// <summary>
		/// Gets or sets OpenWithAutoGenerator.
		/// </summary>
		public bool OpenWithAutoGenerator
		{
			get
			{
				return _openWithAutoGenerator;
			}
			set
			{
				// Notifies on every assignment, even when the value is unchanged.
				_openWithAutoGenerator = value;
				FirePropertyChanged("OpenWithAutoGenerator");
			}
		}
	}
}
