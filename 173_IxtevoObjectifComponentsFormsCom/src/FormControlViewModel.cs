/*
 * View model for a single form control that holds its layout settings (enabled, visible, name,
 * sizing, alignment, and width/height with bounds), a tooltip, and child collections of
 * localizations, conditions and bindings. Each property setter ignores unchanged values, stores
 * the new one, reruns Validate and raises a change notification. The width, height and alignment
 * setters also clamp values and adjust one another. CopyFromViewData and CopyToViewData move state
 * to and from FormControlViewData, and both add any always-requested bindings that are missing.
 * Changes in the queried properties, and in the items they hold, are turned into a single
 * "Properties" notification so bound editors refresh.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using LocalizationService = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService;


namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
	/// <summary>
	/// Pairs this view model with FormControlViewData, the type that CopyFromViewData and
	/// CopyToViewData cast to and from.
	/// </summary>
	[ViewModel(typeof(FormControlViewData))]
	public class FormControlViewModel : ValidatingViewModel, IFormControlView
	{
		private bool _isEnabled;
		private bool _isVisible;
		private string _name;
		private CellSizingKind _horizontalSizing;
		private CellSizingKind _verticalSizing;
		private HorizontalAlignmentKind _horizontalAlignment;
		private VerticalAlignmentKind _verticalAlignment;
		private Int64? _width;
		private Int64? _maxWidth;
		private Int64? _minWidth;
		private Int64? _height;
		private Int64? _minHeight;
		private Int64? _maxHeight;
		private string _toolTip;
		/// <summary>
		/// Set by SetupEmptyBindings once it finds an attributed property, so its reflection scan
		/// is not repeated on this instance.
		/// </summary>
		private bool _emptyBindingsSetup;
		/// <summary>
		/// Created in the constructor with this control as its owner; IsValid and
		/// PropertyValuesAreEmptyOrDefault both read from it.
		/// </summary>
		private readonly Designer.PropertySourceMapper _properties;
		private AttachedDesignerPropertiesViewModel _attachedDesignerProperties;
		private Int64 _designWidth;
		private Int64 _designHeight;
		/// <summary>
		/// Cache for DefaultPropertyName. While it is null, the reflection search runs again on
		/// every read.
		/// </summary>
		private string _defaultPropertyName;
		private bool _isExpanded;

		/// <summary>
		/// Both refresh kinds are switched off, so this view model only changes through its setters
		/// and the view-data copy methods.
		/// </summary>
		public override bool IsAutoRefreshDisabled => true;

		public override bool IsManualRefreshDisabled => true;

		public bool IsEnabled 
		{ 
			get { return _isEnabled; }
			// Most simple setters in this class follow this pattern: an equal value does nothing;
			// otherwise the field is stored, Validate reruns every per-property check, and then
			// the change notification is raised.
			set
			{
				if (_isEnabled != value)
				{
                                	_isEnabled = value;
					
					Validate();

					FirePropertyChanged("IsEnabled");
				}
			}
		}

		
		public bool IsVisible 
		{ 
			get { return _isVisible; }
			set
			{
				if (_isVisible != value)
				{
                                	_isVisible = value;
					
					Validate();

					FirePropertyChanged("IsVisible");
				}
			}
		}

		
		public string Name 
		{ 
			get { return _name; }
			set
			{
				if (_name != value)
				{
                                	_name = value;
					
					Validate();

					FirePropertyChanged("Name");
				}
			}
		}

		
		public CellSizingKind HorizontalSizing 
		{ 
			get { return _horizontalSizing; }
			set
			{
				if (_horizontalSizing != value)
				{
                                	_horizontalSizing = value;
					
					Validate();

					FirePropertyChanged("HorizontalSizing");
				}
			}
		}

		
		public CellSizingKind VerticalSizing 
		{ 
			get { return _verticalSizing; }
			set
			{
				if (_verticalSizing != value)
				{
                                	_verticalSizing = value;
					
					Validate();

					FirePropertyChanged("VerticalSizing");
				}
			}
		}

		/// <summary>
		/// Clears the backing collection. The read-only Bindings wrapper reflects this at once, and
		/// the CollectionChanged handler raises "Bindings".
		/// </summary>
		internal void ClearBinding()
		{
			_bindings.Clear();
		}

		public ReadOnlyObservableCollection<BindingViewModel> Bindings { get; private set; }

		/// <summary>
		/// First looks for the one binding whose Key equals key. SingleOrDefault throws if two
		/// bindings share that key. Failing that, it accepts a binding whose Key is null or starts
		/// with "AlwaysRequestedProperty" and whose Name equals key, because those bindings carry
		/// generated keys such as "AlwaysRequestedProperty_123456789".
		/// </summary>
		public bool TryFindBindingByKey(string key, out BindingViewModel binding)
		{
			binding = Bindings.SingleOrDefault(bind => bind.Key == key);
			if (binding != null)
				return true;
			foreach (var bind in Bindings)
			{
				if (bind.Key == null || bind.Key.StartsWith("AlwaysRequestedProperty"))
				{
					if (bind.Name == key)
					{
						binding = bind;
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the binding whose Name equals name. If more than one binding has that name,
		/// SingleOrDefault throws instead of returning.
		/// </summary>
		public bool TryFindBindingByName(string name, out BindingViewModel binding)
		{
			binding = Bindings.SingleOrDefault(bind => bind.Name == name);
			if (binding != null)
				return true;
			foreach (var bind in Bindings)
			{
				if (bind.Key == null || bind.Key.StartsWith("AlwaysRequestedProperty"))
				{
					if (bind.Name == name)
					{
						binding = bind;
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// A null argument is ignored. The binding is added only when no existing binding has the
		/// same Key and none has the same Name. For example, if a binding with Key null already
		/// exists, a new binding with a null Key is rejected.
		/// </summary>
		protected void AddBinding(BindingViewModel bindingToAdd)
		{
			if (bindingToAdd == null)
				return;
            if (_bindings.All(binding => (binding.Key != bindingToAdd.Key) && (binding.Name != bindingToAdd.Name)))
			{
                _bindings.Add(bindingToAdd);
			}
		}

		
		public HorizontalAlignmentKind HorizontalAlignment 
		{ 
			get { return _horizontalAlignment; }
			set
			{
				if (_horizontalAlignment != value)
				{
                                	_horizontalAlignment = value;
					// Stretch and a fixed width rule each other out, so a stored width is cleared.
					// This goes through the Width setter, so its reset rule and its notification
					// apply.
					if (_horizontalAlignment == HorizontalAlignmentKind.Stretch)
					{
						if (_width != null)
							Width = null;
					}
					
					Validate();

					FirePropertyChanged("HorizontalAlignment");
				}
			}
		}

		
		public VerticalAlignmentKind VerticalAlignment 
		{ 
			get { return _verticalAlignment; }
			set
			{
				if (_verticalAlignment != value)
				{
                                	_verticalAlignment = value;
					// Stretch clears a stored height. Unlike the horizontal case, the field is
					// cleared directly, so the Height setter's reset, clamping and notification do
					// not run.
					if (_verticalAlignment == VerticalAlignmentKind.Stretch)
					{
						if (_height != null)
							_height = null;
					}
					
					Validate();

					FirePropertyChanged("VerticalAlignment");
				}
			}
		}

		
		public Int64? Width 
		{ 
			get { return _width; }
			set
			{
				if (_width != value)
				{
                                	_width = value;
					// When neither size holds a value, the layout falls back to the control's
					// preferred stretching. ResetPreferedStretching also sets both _width and
					// _height to null.
					if ((_width == null || _width == 0) && (_height == null || _height == 0))
						ResetPreferedStretching();
					// Comparisons with a null Int64? are false, so a null width passes every clamp
					// unchanged. A value of 3 becomes 7. A value of 0 is first nulled by the reset
					// if the height is empty too; otherwise it becomes 7.
					if (_width < 7)
						_width = 7;
					// Applies the stored bounds after the floor of 7. For example, with MinWidth
					// 20 a width of 10 becomes 20, and with MaxWidth 100 a width of 150 becomes
					// 100.
					if (_width < _minWidth)
						_width = _minWidth;
					else if (_width > _maxWidth)
						_width = _maxWidth;
					// A fixed width cannot coexist with Stretch, so alignment moves to Left. This
					// goes through the setter, which validates and notifies again.
					if (_width != null && HorizontalAlignment == HorizontalAlignmentKind.Stretch)
					{
						HorizontalAlignment = HorizontalAlignmentKind.Left;
					}
					
					Validate();

					FirePropertyChanged("Width");
				}
			}
		}

		
		public Int64? MaxWidth 
		{ 
			get { return _maxWidth; }
			set
			{
				if (_maxWidth != value)
				{
                                	_maxWidth = value;
					// Bounds have the same floor of 7 as sizes. The current Width is not
					// re-clamped here; the new bound takes effect on the next Width assignment.
					if (_maxWidth < 7)
						_maxWidth = 7;
					
					Validate();

					FirePropertyChanged("MaxWidth");
				}
			}
		}

		
		public Int64? MinWidth 
		{ 
			get { return _minWidth; }
			set
			{
				if (_minWidth != value)
				{
                                	_minWidth = value;
					if (_minWidth < 7)
						_minWidth = 7;
					
					Validate();

					FirePropertyChanged("MinWidth");
				}
			}
		}

		
		public Int64? Height 
		{ 
			get { return _height; }
			set
			{
				if (_height != value)
				{
                                	_height = value;
					// Same reset rule as Width: an empty or zero width and height restore the
					// preferred stretching and null both sizes.
					if ((_width == null || _width == 0) && (_height == null || _height == 0))
						ResetPreferedStretching();
					// Same clamping as Width: a floor of 7, then MinHeight and MaxHeight. A null
					// height passes unchanged.
					if (_height < 7)
						_height = 7;
					if (_height < _minHeight)
						_height = _minHeight;
					else if (_height > _maxHeight)
						_height = _maxHeight;
					// A fixed height pulls vertical alignment out of Stretch to Top through the
					// setter.
					if (_height != null && VerticalAlignment == VerticalAlignmentKind.Stretch)
					{
						VerticalAlignment = VerticalAlignmentKind.Top;
					}
					
					Validate();

					FirePropertyChanged("Height");
				}
			}
		}

		
		public Int64? MinHeight 
		{ 
			get { return _minHeight; }
			set
			{
				if (_minHeight != value)
				{
                                	_minHeight = value;
					if (_minHeight < 7)
						_minHeight = 7;
					
					Validate();

					FirePropertyChanged("MinHeight");
				}
			}
		}

		
		public Int64? MaxHeight 
		{ 
			get { return _maxHeight; }
			set
			{
				if (_maxHeight != value)
				{
                                	_maxHeight = value;
					if (_maxHeight < 7)
						_maxHeight = 7;
					
					Validate();

					FirePropertyChanged("MaxHeight");
				}
			}
		}

		
		public String ToolTip 
		{ 
			get { return _toolTip; }
			set
			{
				if (_toolTip != value)
				{
                                	_toolTip = value;
					
					Validate();

					FirePropertyChanged("ToolTip");
				}
			}
		}

		/// <summary>
		/// Public and writable by callers. Its changes are handled by
		/// QueriedProperties_CollectionChanged, which is attached in the constructor.
		/// </summary>
		public readonly ObservableCollection<QueriedProperty>	QueriedProperties = new ObservableCollection<QueriedProperty>();
        private readonly ViewModelCollection<LocalizationTargetViewModel>	_localizations = new ViewModelCollection<LocalizationTargetViewModel> ();
        private readonly ViewModelCollection<ConditionTargetViewModel>	_conditions = new ViewModelCollection<ConditionTargetViewModel> ();
        /// <summary>
        /// Backing store for Bindings. Add, remove and item changes are turned into "Bindings"
        /// notifications in the constructor.
        /// </summary>
        private readonly ViewModelCollection<BindingViewModel>	_bindings = new ViewModelCollection<BindingViewModel> ();

		public FormControlViewModel()
		{
			// The public collections are read-only wrappers over the private ones. Callers change
			// them only through the CreateItemIn… and RemoveItemFrom… methods, AddBinding, or
			// AddChild.
			Localizations = new ReadOnlyObservableCollection<LocalizationTargetViewModel>(_localizations);
			Conditions = new ReadOnlyObservableCollection<ConditionTargetViewModel>(_conditions);
			Bindings = new ReadOnlyObservableCollection<BindingViewModel>(_bindings);
			_properties = new Designer.PropertySourceMapper(this);
			// Fields are written directly here, so no validation or notifications run while the
			// object is being built.
			_name = this.CreateUniqueName();
			_isEnabled = true;
			_isVisible = true;
			// PreferedStretching is virtual, so an overriding type decides the starting alignment
			// and sizing. Both sizes start out null.
			ResetPreferedStretching();
			// Removing the handler before adding it keeps exactly one subscription.
			QueriedProperties.CollectionChanged -= QueriedProperties_CollectionChanged;
			QueriedProperties.CollectionChanged += QueriedProperties_CollectionChanged;
			_bindings.CollectionChanged += (sender, e) => FirePropertyChanged("Bindings");
			// Besides adds and removals, changes to the listed item properties (Name and
			// ContextIsSource) are wired to the same "Bindings" notification.
			_bindings.Observe(this, (sender, e) => FirePropertyChanged("Bindings"), "Name", "ContextIsSource");
			_localizations.CollectionChanged += (sender, e) => FirePropertyChanged("Localizations");
			_localizations.Observe(this, (sender, e) => FirePropertyChanged("Localizations"), "Values");
			_conditions.CollectionChanged += (sender, e) => FirePropertyChanged("Conditions");
			_conditions.Observe(this, (sender, e) => FirePropertyChanged("Conditions"), "Conditions");
			// A change to a condition's DefaultValue is reported under its own name,
			// "Conditions.DefaultValue", apart from other condition changes.
			_conditions.Observe(this, (sender, e) => FirePropertyChanged("Conditions.DefaultValue"), "DefaultValue");
			// Assigned through the setter, unlike the fields above, so Validate runs and
			// "IsExpanded" is raised once during construction.
			IsExpanded = true;
		}
		
		/// <summary>
		/// Scans the public properties of the runtime type for
		/// EditableCustomizablePropertyAttribute, without inherited attributes. It creates at most
		/// one binding: once a binding exists, the next Property-sourced match returns early. If no
		/// property carries the attribute, the flag stays false and a later call scans again.
		/// </summary>
		public void SetupEmptyBindings()
		{
			if (_emptyBindingsSetup)
				return;

			foreach (var prop in Services.ReflectionService.GetProperties(this))
			{
				var attr = Services.ReflectionService.GetCustomAttributes(prop, typeof(EditableCustomizablePropertyAttribute), false).FirstOrDefault() as EditableCustomizablePropertyAttribute;
				if (attr != null)
				{
					_emptyBindingsSetup = true; // Remark: Also to never run it again later, even if no multiple property bindings were found.

					switch (attr.ValueSource)
					{
						case ValueSourceKind.Property:
							if (Bindings.Any()) // Remark: For that case, we just create one binding. If the combobox or multipleeditor is extended later on, this should be also done in code of the control, not only within the setup.
								return;
							// The binding is built locally with this control's EntityId and added
							// to _bindings, so "Bindings" is raised.
							var binding = CreateItemInBindings(true);
							binding.Key = prop.Name; // Remark: The key is the class property name.
							binding.Name = string.Empty; 
							binding.RelationshipPropertyKind = attr.RelationshipProperty;
							break;
						// Localization and Condition sources need no empty binding here.
						case ValueSourceKind.Localization:
							break;
						case ValueSourceKind.Condition:
							break;
						default:
							break;
					}
				}
			}
		}

		/// <summary>
		/// Runs every per-property check in a fixed order. Each check listed here passes a null
		/// message to SetValidationError for its property name, which records no error.
		/// </summary>
		protected override void Validate()
		{
			ValidateIsEnabled();
			ValidateIsVisible();
			ValidateName();
			ValidateHorizontalSizing();
			ValidateVerticalSizing();
			ValidateBindings();
			ValidateHorizontalAlignment();
			ValidateVerticalAlignment();
			ValidateWidth();
			ValidateMaxWidth();
			ValidateMinWidth();
			ValidateHeight();
			ValidateMinHeight();
			ValidateMaxHeight();
			ValidateToolTip();
			ValidateAttachedDesignerProperties();
			ValidateLocalizations();
			ValidateConditions();
			ValidateDesignWidth();
			ValidateDesignHeight();
			ValidateIsQueriedPropertiesCollectionChanging();
			ValidateIsExpanded();
		}
		

		private void ValidateIsEnabled()
		{
			String errorMessage = null;
			
			
			SetValidationError("IsEnabled", errorMessage);
		}

		private void ValidateIsVisible()
		{
			String errorMessage = null;
			
			
			SetValidationError("IsVisible", errorMessage);
		}

		private void ValidateName()
		{
			String errorMessage = null;
			
			
			SetValidationError("Name", errorMessage);
		}

		private void ValidateHorizontalSizing()
		{
			String errorMessage = null;
			
			
			SetValidationError("HorizontalSizing", errorMessage);
		}

		private void ValidateVerticalSizing()
		{
			String errorMessage = null;
			
			
			SetValidationError("VerticalSizing", errorMessage);
		}

		private void ValidateBindings()
		{
			String errorMessage = null;
			
			
			SetValidationError("Bindings", errorMessage);
		}

		private void ValidateHorizontalAlignment()
		{
			String errorMessage = null;
			
			
			SetValidationError("HorizontalAlignment", errorMessage);
		}

		private void ValidateVerticalAlignment()
		{
			String errorMessage = null;
			
			
			SetValidationError("VerticalAlignment", errorMessage);
		}

		private void ValidateWidth()
		{
			String errorMessage = null;
			
			
			SetValidationError("Width", errorMessage);
		}

		private void ValidateMaxWidth()
		{
			String errorMessage = null;
			
			
			SetValidationError("MaxWidth", errorMessage);
		}

		private void ValidateMinWidth()
		{
			String errorMessage = null;
			
			
			SetValidationError("MinWidth", errorMessage);
		}

		private void ValidateHeight()
		{
			String errorMessage = null;
			
			
			SetValidationError("Height", errorMessage);
		}

		private void ValidateMinHeight()
		{
			String errorMessage = null;
			
			
			SetValidationError("MinHeight", errorMessage);
		}

		private void ValidateMaxHeight()
		{
			String errorMessage = null;
			
			
			SetValidationError("MaxHeight", errorMessage);
		}

		private void ValidateToolTip()
		{
			String errorMessage = null;
			
			
			SetValidationError("ToolTip", errorMessage);
		}

		/// <summary>
		/// The cast throws InvalidCastException for any other view-data type. Properties are
		/// assigned through their setters, so the clamping and alignment rules run during the copy.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var viewDataAsFormControl = (FormControlViewData) viewData ;
			// Remark: Do not change this order since some properties may be constrained by others. For example: HorizontalAlignment and HorizontalSizing are constrained by Width.
			IsEnabled = viewDataAsFormControl.IsEnabled;
			IsVisible = viewDataAsFormControl.IsVisible;
			Name = viewDataAsFormControl.Name;
			HorizontalSizing = viewDataAsFormControl.HorizontalSizing;
			VerticalSizing = viewDataAsFormControl.VerticalSizing;
			HorizontalAlignment = viewDataAsFormControl.HorizontalAlignment;
			VerticalAlignment = viewDataAsFormControl.VerticalAlignment;
			// Width is assigned after the alignments, so a stored width turns Stretch into Left.
			// It is assigned before MinWidth and MaxWidth, so its clamp uses the bounds still held
			// from before this copy. Height is handled the same way.
			Width = viewDataAsFormControl.Width;
			MaxWidth = viewDataAsFormControl.MaxWidth;
			MinWidth = viewDataAsFormControl.MinWidth;
			Height = viewDataAsFormControl.Height;
			MinHeight = viewDataAsFormControl.MinHeight;
			MaxHeight = viewDataAsFormControl.MaxHeight;
			ToolTip = viewDataAsFormControl.ToolTip;
			DesignWidth = viewDataAsFormControl.DesignWidth;
			DesignHeight = viewDataAsFormControl.DesignHeight;
			// A null child in the view data leaves the property null; otherwise the factory
			// supplies the view model for that view data.
			AttachedDesignerProperties = viewDataAsFormControl.AttachedDesignerProperties == null ? null : ViewModelFactory.GetOrCreate<AttachedDesignerPropertiesViewModel>(this, viewDataAsFormControl.AttachedDesignerProperties);
			_localizations.CopyFromViewDataCollection( this, viewDataAsFormControl.Localizations );
			_conditions.CopyFromViewDataCollection( this, viewDataAsFormControl.Conditions );
			_bindings.CopyFromViewDataCollection( this, viewDataAsFormControl.Bindings );
			// Adds each always-requested binding whose Name is not among the copied bindings. An
			// uninitialized one is initialized against this control first. It then gets a fresh
			// key of the form "AlwaysRequestedProperty_" followed by a nine-digit number (the
			// upper bound of Next is exclusive).
			if (AlwaysRequestedProperties.Any())
			{
				foreach (var alwaysRequestedProperty in AlwaysRequestedProperties)
				{
					if (Bindings.All(binding => binding.Name != alwaysRequestedProperty.Name))
					{
						if (alwaysRequestedProperty.ViewModelState == ViewModelState.UnInitialized)
							alwaysRequestedProperty.InitNew(null, this);
						alwaysRequestedProperty.Key = $"AlwaysRequestedProperty_{AlwaysRequestedPropertyRandomizer.Next(100000000, 999999999)}";
						_bindings.Add(alwaysRequestedProperty);
					}
				}
			}

			// Refreshes RelationshipPropertyKind from the CustomizablePropertyAttribute, including
			// inherited attributes, on the property named by each binding's Key. Keys that name no
			// public property, such as the generated always-requested keys, leave the binding
			// unchanged.
			foreach (var binding in Bindings)
			{
				var key = binding.Key;
				var prop = key == null ? null : GetType().GetProperty(key);
				if (prop != null)
				{
					var attr = Services.ReflectionService.GetCustomAttributes(prop, typeof(CustomizablePropertyAttribute), true).OfType<CustomizablePropertyAttribute>().FirstOrDefault();
					if (attr != null)
					{
						binding.RelationshipPropertyKind = attr.RelationshipProperty;
					}
				}
			}
		}

		/// <summary>
		/// Mirrors CopyFromViewData field for field, using the same cast.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var viewDataAsFormControl = (FormControlViewData) viewData ;
			viewDataAsFormControl.IsEnabled = IsEnabled;
			viewDataAsFormControl.IsVisible = IsVisible;
			viewDataAsFormControl.Name = Name;
			viewDataAsFormControl.HorizontalSizing = HorizontalSizing;
			viewDataAsFormControl.VerticalSizing = VerticalSizing;
			viewDataAsFormControl.HorizontalAlignment = HorizontalAlignment;
			viewDataAsFormControl.VerticalAlignment = VerticalAlignment;
			viewDataAsFormControl.Width = Width;
			viewDataAsFormControl.MaxWidth = MaxWidth;
			viewDataAsFormControl.MinWidth = MinWidth;
			viewDataAsFormControl.Height = Height;
			viewDataAsFormControl.MinHeight = MinHeight;
			viewDataAsFormControl.MaxHeight = MaxHeight;
			viewDataAsFormControl.ToolTip = ToolTip;
			viewDataAsFormControl.DesignWidth = DesignWidth;
			viewDataAsFormControl.DesignHeight = DesignHeight;
			viewDataAsFormControl.AttachedDesignerProperties = AttachedDesignerProperties == null ? null : AttachedDesignerProperties.GetViewData<AttachedDesignerPropertiesViewData>();
			viewDataAsFormControl.Localizations = _localizations.GetViewDataCollection<LocalizationTargetViewData>();
			viewDataAsFormControl.Conditions = _conditions.GetViewDataCollection<ConditionTargetViewData>();
			viewDataAsFormControl.Bindings = _bindings.GetViewDataCollection<BindingViewData>();
			// Always-requested bindings missing by name from the exported list are appended as new
			// BindingViewData. The view model gets a fresh random key on each export, and that key
			// is copied into the view data.
			if (AlwaysRequestedProperties.Any())
			{
				foreach (var alwaysRequestedProperty in AlwaysRequestedProperties)
				{
					if (viewDataAsFormControl.Bindings.Items.All(binding => binding.Name != alwaysRequestedProperty.Name))
					{
						alwaysRequestedProperty.Key = $"AlwaysRequestedProperty_{AlwaysRequestedPropertyRandomizer.Next(100000000, 999999999)}";
						var alwaysRequestedPropertyViewData = new BindingViewData();
						alwaysRequestedPropertyViewData.Key = alwaysRequestedProperty.Key;
						alwaysRequestedPropertyViewData.Name = alwaysRequestedProperty.Name;
						alwaysRequestedPropertyViewData.ContextIsSource = alwaysRequestedProperty.ContextIsSource;
						alwaysRequestedPropertyViewData.RelationshipPropertyKind = alwaysRequestedProperty.RelationshipPropertyKind;
						viewDataAsFormControl.Bindings.Items.Add(alwaysRequestedPropertyViewData);
					}
				}
			}
		}

		/// <summary>
		/// Yields this control's EntityId when it has one; otherwise the sequence is empty.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
		    if ( EntityId != null)
		    {
		        yield return  EntityId;
		    }
		}

		public virtual bool IsMarginUsed => true;

		public Designer.PropertySourceMapper Properties => _properties;

		/// <summary>
		/// The control is valid only when the base validation and the property mapper both report
		/// valid.
		/// </summary>
		public override bool IsValid => base.IsValid && Properties.IsValid();

		public virtual void FireBindablePropertiesChanged()
		{
			// Raises "Properties" so anything bound to the mapper re-reads it. Queried-property
			// changes, culture changes and derived types all call this.
			FirePropertyChanged("Properties");
		}

		public virtual void FireTopMostViewModelChanged()
		{
			FirePropertyChanged("TopMostViewModel");
		}

		/// <summary>
		/// Walks up from the direct parent through ParentViewModel links. It returns the first
		/// FormDialogModel found, or null when the chain ends without one.
		/// </summary>
		private FormDialogModel ParentDialog
		{
			get
			{
				var parentModel = ParentViewModel;
				FormDialogModel formDialog = null;
				while (formDialog == null)
				{
					if (parentModel == null)
						break;
					formDialog = parentModel as FormDialogModel;
					if (formDialog != null)
						break;
					parentModel = parentModel.ParentViewModel;
				}
				return formDialog;
			}
		}

		private String CurrentStereoTypeHierarchy
		{
			get
			{
				var parentDialog = ParentDialog;
				// Null when the control has no enclosing dialog.
				return parentDialog?.InitialStereoTypeHierarchy;
			}
		}

		internal virtual List<String> HiddenProperties => new List<string>();

		/// <summary>
		/// A null or empty name is never hidden. Otherwise the result is whether HiddenProperties,
		/// empty in this base class, contains the name.
		/// </summary>
		internal virtual bool IsHiddenProperty(string propertyName)
		{
			if (string.IsNullOrEmpty(propertyName))
				return false;
			if ((HiddenProperties != null) && (HiddenProperties.Contains(propertyName)))
				return true;
			return false;
		}

		internal virtual List<String> FrequentlyUsedPropertiesFromBaseClass => new List<string>();

		public virtual List<String> FrequentlyUsedCollectionProperties => new List<string>();

		internal virtual String DefaultPropertyFromBaseClass => null;

		public virtual String DefaultPropertyFromCollectionProperties => null;

		public virtual String PreferredFrequentlyUsedSubGroup => null;

		/// <summary>
		/// Each read of the base implementation returns a new empty list. The copy methods use what
		/// derived types return here to add bindings that must always exist.
		/// </summary>
		public virtual IEnumerable<BindingViewModel> AlwaysRequestedProperties => new List<BindingViewModel>();

		/// <summary>
		/// Names of bindings that PropertyValuesAreEmptyOrDefault checks when the control has no
		/// attributed editable property.
		/// </summary>
		public virtual IEnumerable<String> BindingsForValueIsEmptyOrDefaultCheck => new List<string>();

		/// <summary>
		/// The position of this control in its parent panel's Controls. It is 0 when the parent is
		/// not a FormControlPanelViewModel.
		/// </summary>
		public int Index
		{
			get
			{
				var parent = ParentViewModel as FormControlPanelViewModel;
				if (parent == null)
					return 0;
				return parent.Controls.IndexOf(this);
			}
		}

		internal void FireIndexPropertyChanged()
		{
			FirePropertyChanged( "Index" );
		}

		
		public AttachedDesignerPropertiesViewModel AttachedDesignerProperties 
		{ 
			get { return _attachedDesignerProperties; }
			set
			{
				if (_attachedDesignerProperties != value)
				{
                                	_attachedDesignerProperties = value;
					if(_attachedDesignerProperties != null)
					{
						// Hands the new child to this control as its parent.
						_attachedDesignerProperties.SetParentViewModel(this);
					}
                                
					Validate();

					FirePropertyChanged("AttachedDesignerProperties");
				}
			}
		}

		private void ValidateAttachedDesignerProperties()
		{
			String errorMessage = null;
			
			
			SetValidationError("AttachedDesignerProperties", errorMessage);
		}

		/// <summary>
		/// Appends the attached designer properties, then every localization, condition and
		/// binding, to the children gathered by the base class.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			children.Add(_attachedDesignerProperties);
			children.AddRange(_localizations.Cast<ViewModel>());
			children.AddRange(_conditions.Cast<ViewModel>());
			children.AddRange(_bindings.Cast<ViewModel>());
			
			return children;
		}
		
		/// <summary>
		/// Routes a child to the matching field or collection by property name.
		/// AttachedDesignerProperties is set on the field, bypassing the setter's validation and
		/// notification. A child of the wrong type makes the cast throw. Every branch ends by
		/// setting this control as the child's parent.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, String propertyName)
		{		
			if(propertyName == "AttachedDesignerProperties")
			{
				_attachedDesignerProperties = (AttachedDesignerPropertiesViewModel)childViewModel;
			}
			else if (propertyName == "Localizations")
			{
				_localizations.Add( (LocalizationTargetViewModel) childViewModel );
			}
			else if (propertyName == "Conditions")
			{
				_conditions.Add( (ConditionTargetViewModel) childViewModel );
			}
			else if (propertyName == "Bindings")
			{
				_bindings.Add( (BindingViewModel) childViewModel );
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}

		public ReadOnlyObservableCollection<LocalizationTargetViewModel> Localizations
		{
			get;
			private set;
		}

		private void ValidateLocalizations()
		{
			String errorMessage = null;
			
			
			SetValidationError("Localizations", errorMessage);
		}

		/// <summary>
		/// With localInitialization true, the item is constructed here and initialized with this
		/// control's EntityId. Otherwise ViewModelService creates it. Either way it is added to
		/// _localizations, which raises "Localizations".
		/// </summary>
		public LocalizationTargetViewModel CreateItemInLocalizations( bool localInitialization)
		{
			LocalizationTargetViewModel viewModel;
			if (localInitialization)
			{
				viewModel = new LocalizationTargetViewModel();
				viewModel.InitNew( EntityId, this );
			}
			else
			{
				viewModel = ViewModelService.InitViewModel<LocalizationTargetViewModel>(this);
			}

			_localizations.Add( this, viewModel );
			return viewModel;
		}

		public void RemoveItemFromLocalizations( LocalizationTargetViewModel item)
		{
			_localizations.Remove( item );
		}

		public string GetLocalizedControlName()
		{
			return GetLocalizedControlName(GetType().FullName);
		}

		/// <summary>
		/// Rejects any type that does not strictly derive from FormControlViewModel, including
		/// FormControlViewModel itself, with ArgumentException.
		/// </summary>
		public static string GetLocalizedControlName(Type formControlType)
		{
			if(!formControlType.IsSubclassOf(typeof(FormControlViewModel)))
			{
				throw new ArgumentException("The control to create must inherit from FormControlViewModel.", "formControlType");
			}

			return GetLocalizedControlName(formControlType.FullName);
		}

		public static string GetLocalizedControlName(string typeFullName)
		{
			if(typeFullName == null)
				throw new ArgumentNullException("typeFullName");
            var localizedControlName = LocalizationService.Localize(typeFullName);
			// An empty result, or one starting with "@", is treated as having no translation, and
			// a name is built from the class name instead.
			if (string.IsNullOrEmpty(localizedControlName) || localizedControlName.StartsWith("@"))
			{
				var typeNameSplitted = typeFullName.Split('.');
				if (!typeNameSplitted.Any())
					return localizedControlName;
				String className = typeNameSplitted.Last();
				// ex. classname=FormControlTextBlockViewModel
				if (string.IsNullOrEmpty(className))
					return localizedControlName;
				// Only names of the form FormControl…ViewModel are shortened; any other name
				// returns the unusable localized value as it is.
				if (!className.StartsWith("FormControl") || !className.EndsWith("ViewModel"))
					return localizedControlName;
				// Strips the prefix and suffix. For example, "Ns.FormControlTextBlockViewModel"
				// gives "TextBlock", while "Ns.FormControlViewModel" leaves an empty string and
				// returns "Control".
				className = className.Substring("FormControl".Length);
				className = className.Substring(0, className.Length - "ViewModel".Length);
				if (string.IsNullOrEmpty(className))
					return "Control";
				return className; 
			}
			return localizedControlName;
		}

		internal void FireParentControlChanged()
		{
			FirePropertyChanged("ParentViewModel");
		}

		public ReadOnlyObservableCollection<ConditionTargetViewModel> Conditions
		{
			get;
			private set;
		}

		/// <summary>
		/// Follows the same two creation paths as CreateItemInLocalizations. It adds to
		/// _conditions, which raises "Conditions".
		/// </summary>
		public ConditionTargetViewModel CreateItemInConditions( bool localInitialization)
		{
			ConditionTargetViewModel viewModel;
			if (localInitialization)
			{
				viewModel = new ConditionTargetViewModel();
				viewModel.InitNew( EntityId, this );
			}
			else
			{
				viewModel = ViewModelService.InitViewModel<ConditionTargetViewModel>(this);
			}

			_conditions.Add( this, viewModel );
			return viewModel;
		}

		private void ValidateConditions()
		{
			String errorMessage = null;
			
			
			SetValidationError("Conditions", errorMessage);
		}

		public void RemoveItemFromConditions( ConditionTargetViewModel item)
		{
			_conditions.Remove( item );
		}

		private void ValidateIFormControlViewWidth()
		{
			String errorMessage = null;
			
			
			SetValidationError("IFormControlViewWidth", errorMessage);
		}

		[Obsolete("This property was introduced for size measurements in MVC. But it is not evaluated there anymore and WPF never used it in the first place.")]
		public Int64 DesignWidth 
		{ 
			get { return _designWidth; }
			set
			{
				if (_designWidth != value)
				{
                    _designWidth = value;
					
					Validate();

					FirePropertyChanged("DesignWidth");
				}
			}
		}

		[Obsolete("This property was introduced for size measurements in MVC. But it is not evaluated there anymore and WPF never used it in the first place.")]
		public Int64 DesignHeight 
		{ 
			get { return _designHeight; }
			set
			{
				if (_designHeight != value)
				{
                                	_designHeight = value;
					
					Validate();

					FirePropertyChanged("DesignHeight");
				}
			}
		}

		private void ValidateDesignWidth()
		{
			String errorMessage = null;
			
			
			SetValidationError("DesignWidth", errorMessage);
		}

		private void ValidateDesignHeight()
		{
			String errorMessage = null;
			
			
			SetValidationError("DesignHeight", errorMessage);
		}

		/// <summary>
		/// While true, QueriedProperties_CollectionChanged does not raise "Properties". This lets
		/// bulk edits of QueriedProperties finish before one notification is raised.
		/// </summary>
		internal bool IsQueriedPropertiesCollectionChanging
		{
			get;
			set;
		}

		private void QueriedProperties_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Each newly added queried property gets exactly one PropertyChanged subscription,
			// because the handler is removed before it is added.
			if (e.NewItems != null)
			{
				foreach (QueriedProperty newItem in e.NewItems)
				{
					newItem.QueryProperty.PropertyChanged -= QueryProperty_PropertyChanged;
					newItem.QueryProperty.PropertyChanged += QueryProperty_PropertyChanged;				
				}
			}

			if (!IsQueriedPropertiesCollectionChanging)
			{
				FireBindablePropertiesChanged();
			}
		}

		private void QueryProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// A plain query property refreshes "Properties" when its value or its context entity
			// or stereotype changes, and then stops. Other names fall through to the checks below.
			if (sender is QueryPropertyViewModel sourceProp)
			{
                if (e.PropertyName == "Value" || e.PropertyName == "ContextEntityId" || e.PropertyName == "ContextStereoTypeId")
				{
					FireBindablePropertiesChanged();
					return;
				}
			}
            var comboBox = this as FormControlComboBoxViewModel;
            // Enum properties refresh on changes to their selection, available values, default or
            // context. A plain combo box that has AvailableValues also mirrors a change of
            // SelectedValue. It takes the selected key, or the default value's key when nothing is
            // selected.
            if (sender is QueryEnumPropertyViewModel sourceEnumProp)
			{
				if (e.PropertyName == "SelectedValue" || e.PropertyName == "AvailableValues" || e.PropertyName == "DefaultValue" || e.PropertyName == "ContextEntityId" || e.PropertyName == "ContextStereoTypeId")
				{
					FireBindablePropertiesChanged();
				}
				if (comboBox != null) // Remark: Normal combo box not multiple editor.
				{
					// Remark: Transfer the changes from the property source to the combo box which uses it as its item source.
					if (comboBox.AvailableValues != null)
					{
						if (e.PropertyName == "SelectedValue")
						{
							comboBox.SelectedValue = sourceEnumProp.SelectedValue != null ? sourceEnumProp.SelectedValue.Key : sourceEnumProp.DefaultValue.Key;
						}
					}
				}
			}
			// Relationship properties refresh only when their Targets or Sources change.
			if (sender is QueryRelationshipPropertyViewModel sourceRelationshipProp)
			{
                if (e.PropertyName == "Targets" || e.PropertyName == "Sources")
                {
                	FireBindablePropertiesChanged();
                }
			}
		}

		public bool IsDesignerContext 
		{
			get 
			{
				// True whenever the top-most view model is not a FormDialogModel, including when
				// there is none.
				return !(TopMostViewModel is FormDialogModel);
			}
		}
		
		/// <summary>
		/// Follows the same two creation paths as CreateItemInLocalizations. It adds to _bindings,
		/// which raises "Bindings".
		/// </summary>
		public BindingViewModel CreateItemInBindings( bool localInitialization)
		{
			BindingViewModel viewModel;
			if (localInitialization)
			{
				viewModel = new BindingViewModel();
				viewModel.InitNew( EntityId, this );
			}
			else
			{
				viewModel = ViewModelService.InitViewModel<BindingViewModel>(this);
			}

			_bindings.Add( this, viewModel );
			return viewModel;
		}

		public void RemoveItemFromBindings( BindingViewModel item)
		{
			_bindings.Remove( item );
		}

		private void ValidateIsQueriedPropertiesCollectionChanging()
		{
			String errorMessage = null;
			
			
			SetValidationError("IsQueriedPropertiesCollectionChanging", errorMessage);
		}

		public bool PropertyValuesAreEmptyOrDefault
		{
			get
			{
				// The first property with EditableCustomizablePropertyAttribute, including
				// inherited attributes, decides the result alone. Anything other than an explicit
				// false InitiallyEmptyOrDefault counts as empty or default. A missing mapper entry
				// counts as empty too.
				foreach (var prop in Services.ReflectionService.GetProperties(this))
				{
					var attr = Services.ReflectionService.GetCustomAttributes(prop, typeof(EditableCustomizablePropertyAttribute), true).Cast<EditableCustomizablePropertyAttribute>().FirstOrDefault();
					if (attr != null)
					{
						var propViewModel = Properties[prop.Name];
						if (propViewModel == null)
							return true; // Remark: It is not important which property or binding is causing the control to be "dirty". It is enough to know that one endless editable property/binding is not empty or has not the default value. (Not showing the placeholder)
						if (propViewModel.Property != null)
							return propViewModel.Property.InitiallyEmptyOrDefault != false;
						if (propViewModel.EnumProperty != null)
							return propViewModel.EnumProperty.InitiallyEmptyOrDefault != false;
						if (propViewModel.RelationshipProperty != null)
							return propViewModel.RelationshipProperty.InitiallyEmptyOrDefault != false;
						return true; // Remark: What case is this?
					}
				}
				
				// Remark: To check the placeholder behavior for controls with multiple text boxes instead of one (Bindings), set this property as well.
				foreach (var bindingName in BindingsForValueIsEmptyOrDefaultCheck)
				{
					var binding = Bindings.FirstOrDefault(currentBinding => currentBinding.Name == bindingName);
					if (binding != null)
					{
						var propViewModel = Properties[binding.Name];
						if (propViewModel == null)
							return true; // Remark: It is not important which property or binding is causing the control to be "dirty". It is enough to know that one endless editable property/binding is not empty or has not the default value. (Not showing the placeholder)
						if (propViewModel.Property != null)
							return propViewModel.Property.InitiallyEmptyOrDefault != false;
						if (propViewModel.EnumProperty != null)
							return propViewModel.EnumProperty.InitiallyEmptyOrDefault != false;
						if (propViewModel.RelationshipProperty != null)
							return propViewModel.RelationshipProperty.InitiallyEmptyOrDefault != false;
						return true; // Remark: What case is this?
					}
				}
				return true; // Remark: No editable property is existing in this control, but this is very rare. There should be usually at least one.
			}
		}

		internal string DefaultPropertyName
		{
			get
			{
				// Once a non-null name is cached, later reads return it without checking the
				// virtual overrides again.
				if (_defaultPropertyName != null)
					return _defaultPropertyName;

				string defaultPropertyName = null;
				// Step 1: the first property of the runtime type marked with
				// DefaultCustomizablePropertyAttribute.
				foreach(var prop in Services.ReflectionService.GetProperties(this))
				{
                    if(Services.ReflectionService.GetCustomAttributes(prop, typeof(DefaultCustomizablePropertyAttribute), true).Cast<DefaultCustomizablePropertyAttribute>().FirstOrDefault() != null)
					{
						defaultPropertyName = prop.Name;
						break;
					}
				}

				_defaultPropertyName = defaultPropertyName;
				// Step 2: a base-class default replaces step 1, but only if that property exists
				// on the runtime type and carries CustomizablePropertyAttribute.
				if (DefaultPropertyFromBaseClass != null)
				{
					var prop = GetType().GetProperty(DefaultPropertyFromBaseClass);
					if (prop == null)
						return _defaultPropertyName;
					if (Services.ReflectionService.GetCustomAttributes(prop, typeof(CustomizablePropertyAttribute), true).Cast<CustomizablePropertyAttribute>().FirstOrDefault()==null)
						return _defaultPropertyName;
					_defaultPropertyName = DefaultPropertyFromBaseClass;
				}
				if (DefaultPropertyFromCollectionProperties == null)
					return _defaultPropertyName;
				// Step 3: the collection default must have exactly the form "Collection.Sub". The
				// collection property must be generic and marked with
				// CustomizableCollectionAttribute.
				var direction = DefaultPropertyFromCollectionProperties.Split('.');
				if( direction.Count()!=2)
					 return _defaultPropertyName;

				var propertyName = direction[0];
				var subpropertyName = direction[1];
				var collectionProperty = GetType().GetProperty(propertyName);
				if(collectionProperty==null|| !collectionProperty.PropertyType.IsGenericType )
					return _defaultPropertyName;

				if(Services.ReflectionService.GetCustomAttributes(collectionProperty, typeof(CustomizableCollectionAttribute), true).Cast<CustomizableCollectionAttribute>().FirstOrDefault()==null)
					return _defaultPropertyName;
				// Searches the collection's first generic argument for a default-marked property.
				// For example, "Items.Text" with an element property "Value" gives
				// "Items#Text#Value". If none is found, the earlier result stands.
				foreach(var prop in Services.ReflectionService.GetProperties(collectionProperty.PropertyType.GetGenericArguments()[0]))
				{
					if (Services.ReflectionService.GetCustomAttributes(prop, typeof(DefaultCustomizablePropertyAttribute), true).Cast<DefaultCustomizablePropertyAttribute>().FirstOrDefault() != null)
					{
						_defaultPropertyName = string.Format("{0}#{1}#{2}",propertyName,subpropertyName,prop.Name);
						break;
					}
				}

				return _defaultPropertyName;
			}
		}

		/// <summary>
		/// Lazily yields the queried properties of the three known kinds that are tied to a
		/// stereotype context.
		/// </summary>
		public IEnumerable<IQueryProperty> PropertiesWithStereoTypeContext
		{
			get
			{
				foreach (var queriedProperty in QueriedProperties)
				{
					var queryProperty = queriedProperty.QueryProperty as QueryPropertyViewModel;
					if (queryProperty != null)
					{
                        // The && binds tighter than the ||, so a Key starting with "CurrentState"
                        // or "StereoType" qualifies, and so does a non-empty
                        // AvailableInStereoTypeId on its own, even with a null Key.
                        if (queryProperty.Key != null && (queryProperty.Key.StartsWith("CurrentState") || queryProperty.Key.StartsWith("StereoType")) || !string.IsNullOrEmpty(queryProperty.AvailableInStereoTypeId))
						{
							yield return queryProperty;
						}
					}
					else
					{
						var queryEnumProperty = queriedProperty.QueryProperty as QueryEnumPropertyViewModel;
						if (queryEnumProperty != null)
						{
                            if (queryEnumProperty.Key != null && (queryEnumProperty.Key.StartsWith("CurrentState") || queryEnumProperty.Key.StartsWith("StereoType")) || !string.IsNullOrEmpty(queryEnumProperty.AvailableInStereoTypeId))
							{
								yield return queryEnumProperty;
							}
						}
						else
						{
							var queryRelationshipProperty = queriedProperty.QueryProperty as QueryRelationshipPropertyViewModel;
							if (queryRelationshipProperty != null)
							{
								if (queryRelationshipProperty.Key != null && (queryRelationshipProperty.Key.StartsWith("CurrentState") || queryRelationshipProperty.Key.StartsWith("StereoType")) || !string.IsNullOrEmpty(queryRelationshipProperty.AvailableInStereoTypeId))
								{
									yield return queryRelationshipProperty;
								}
							}
						}
					}
				}
			}
		}
		public string ControlFullType => GetType().FullName;

		public string LocalizedControlTypeName => GetLocalizedControlName(GetType().FullName);

		
		public Boolean IsExpanded 
		{ 
			get
			{
				return _isExpanded;
			}
			set
			{
				if(_isExpanded != value)
				{
                    _isExpanded = value;

					Validate();

					FirePropertyChanged("IsExpanded");
				}
			}
		}

		private void ValidateIsExpanded()
		{
			string errorMessage = null;
			
			
			SetValidationError("IsExpanded", errorMessage);
		}

		/// <summary>
		/// Derived controls override this to choose the layout that ResetPreferedStretching
		/// restores. The base choice is None.
		/// </summary>
		public virtual StretchingKind PreferedStretching => StretchingKind.None;

        /// <summary>
        /// The base implementation returns a new empty dictionary on every read.
        /// </summary>
        public virtual IDictionary<String, Action> SelectedPropertyActions => new Dictionary<string, Action>();

		/// <summary>
		/// Writes fields directly, with no validation or notifications. The Width and Height
		/// setters that call it raise their own notification afterwards. Both sizes are nulled;
		/// then each stretched axis gets Stretch with Star sizing, and each other axis gets Left or
		/// Top with Auto sizing.
		/// </summary>
		public void ResetPreferedStretching()
		{
			_width = null;
			_height =  null;
			switch (PreferedStretching)
			{
				case StretchingKind.Horizontal:
					_horizontalAlignment = HorizontalAlignmentKind.Stretch;
					_horizontalSizing = CellSizingKind.Star;
					_verticalAlignment = VerticalAlignmentKind.Top;
					_verticalSizing = CellSizingKind.Auto;
					break;
				case StretchingKind.Vertical:
					_horizontalAlignment = HorizontalAlignmentKind.Left;
					_horizontalSizing = CellSizingKind.Auto;
					_verticalAlignment = VerticalAlignmentKind.Stretch;
					_verticalSizing = CellSizingKind.Star;
					break;
				case StretchingKind.Both:
					_horizontalAlignment = HorizontalAlignmentKind.Stretch;
					_horizontalSizing = CellSizingKind.Star;
					_verticalAlignment = VerticalAlignmentKind.Stretch;
					_verticalSizing = CellSizingKind.Star;
					break;
				default:
					_horizontalAlignment = HorizontalAlignmentKind.Left;
					_horizontalSizing = CellSizingKind.Auto;
					_verticalAlignment = VerticalAlignmentKind.Top;
					_verticalSizing = CellSizingKind.Auto;
					break;
			}
		}

		public virtual string GetMainPropertyName()
		{
			return null;
		}

		/// <summary>
		/// Hook for derived controls to set defaults for a form usage; the base does nothing.
		/// </summary>
		public virtual void InitDefaults(FormUsageKind formUsageKind)
		{
		}

		public virtual void OnCurrentCultureChanged()
		{
			// Raises "Properties" so bound views re-read values that may depend on the culture.
			FireBindablePropertiesChanged();
		}

		/// <summary>
		/// Shared by all instances to generate the numeric part of always-requested binding keys in
		/// both copy methods.
		/// </summary>
		protected static readonly Random AlwaysRequestedPropertyRandomizer = new Random();
	}

	
}
