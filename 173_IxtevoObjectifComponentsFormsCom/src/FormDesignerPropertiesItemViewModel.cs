using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Helpers;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
	[DebuggerDisplay("\\{FormDesignerPropertiesItemViewModel, Name={Name}, TypeName={TypeName}\\}")]
	[ViewModel(typeof(FormDesignerPropertiesItemViewData))]
	public class FormDesignerPropertiesItemViewModel : ValidatingViewModel
	{
		/// <summary>Names of the properties this view model raises changes for.</summary>
		public static class PropNames
		{
			public const string AvailableInContext = "AvailableInContext";
		}

		#region Children

		private readonly ViewModelCollection<LocalizationViewModel> _localizations = new ViewModelCollection<LocalizationViewModel>();
		private ViewModelCollection<ConditionViewModel> _conditions = new ViewModelCollection<ConditionViewModel>();

		#endregion Children

		#region Constructor

		public FormDesignerPropertiesItemViewModel()
		{
			Localizations = new ReadOnlyObservableCollection<LocalizationViewModel>(_localizations);
			Conditions = new ReadOnlyObservableCollection<ConditionViewModel>(_conditions);
			InitSubLocalizations();
			InitSubConditions();
			_acceptedTypes = new List<string>();
			_rejectedTypeFormats = new List<string>();

			_localizations.CollectionChanged += (sender, e) =>
				{
					// This flag is true only after a Reset that leaves the list empty, or an Add
					// that leaves it non-empty. A Remove always clears it, even if items remain.
					ToggledBoundLocalization = (_localizations.Count == 0 && (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)) ||
					                           (_localizations.Count > 0 && (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add) && e.NewItems != null);
					FirePropertyChanged("Localizations");
					// The binding-derived flags depend on whether the localization and condition
					// lists are empty, so they are raised again on every change.
					FireRelevantPropertiesChanged();
				};

			_conditions.CollectionChanged += (sender, e) =>
				{
					// This uses the same rule as for localizations: true after an emptying Reset
					// or a non-empty Add, and false after any other change.
					ToggledBoundCondition = (_conditions.Count == 0 && (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)) ||
					                        (_conditions.Count > 0 && (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add) && e.NewItems != null);
					FirePropertyChanged("Conditions");
					FireRelevantPropertiesChanged();
				};
			_otherProperties = new DesignerPropertySourceMapper(this);
		}

		/// <summary>
		/// These names are the derived binding properties. Add one here whenever a new property
		/// depends on the binding or the child lists.
		/// </summary>
		internal void FireRelevantPropertiesChanged()
		{
			FirePropertyChanged("IsUnbound");
			FirePropertyChanged("IsBoundToProperty");
			FirePropertyChanged("IsBoundToLocalization");
			FirePropertyChanged("IsBoundToCondition");
			FirePropertyChanged("IsDefaultableBoundProperty");
			FirePropertyChanged("IsDisabled");
			FirePropertyChanged("IsBindingDefaultValueSet");
			FirePropertyChanged("LocalizedBoundPropertyName");
			FirePropertyChanged("DisplayBoundPropertyName");
			FirePropertyChanged("OtherProperties");
		}

		private void InitSubLocalizations()
		{
			var list = new ObservableCompositeList();
			list.AddList(Localizations);
			_subLocalizations = list;
		}

		private ObservableCompositeList _subLocalizations;
		private TreeViewSortCriteria _subLocalizationsSortCriteria;

		public ObservableCompositeList SubLocalizations
		{
			get { return _subLocalizations; }
		}

		public TreeViewSortCriteria SubLocalizationsSortCriteria
		{
			get { return _subLocalizationsSortCriteria; }
			set
			{
				if(_subLocalizationsSortCriteria != value)
				{
					_subLocalizationsSortCriteria = value;
					FirePropertyChanged("SubLocalizationsSortCriteria");
				}
			}
		}

		private void InitSubConditions()
		{
			var list = new ObservableCompositeList();
			list.AddList(Conditions);
			_subConditions = list;
		}

		private ObservableCompositeList _subConditions;
		private TreeViewSortCriteria _subConditionsSortCriteria;

		public ObservableCompositeList SubConditions
		{
			get { return _subConditions; }
		}

		public TreeViewSortCriteria SubConditionsSortCriteria
		{
			get { return _subConditionsSortCriteria; }
			set
			{
				if (_subConditionsSortCriteria != value)
				{
					_subConditionsSortCriteria = value;
					FirePropertyChanged("SubConditionsSortCriteria");
				}
			}
		}

		/// <summary>
		///   True if no property is available in this context.
		///   False otherwise.
		/// </summary>
		public bool IsEmpty
		{
			get { return !AvailableInContext; }
		}

		#endregion Constructor

		#region Coding Helpers

		/// <summary>
		///   This property is the CoreViewModel version of the property TypeName.
		///   It improves performance by avoiding the data that is stored
		///   redundantly in the ViewData is transfered to the client just to get this
		///   value.
		/// </summary>
		public string TypeName
		{
			get { return _typeName; }
			set
			{
				if (_typeName != value)
				{
					string oldValue = _typeName;
					_typeName = value;

					Validate();
					FirePropertyChanged("TypeName");
				}
			}
		}

		/// <summary>
		/// True if the BoundPropertyName has been already set due to a selection in the designer property selection dialog. False otherwise and by default.
		/// </summary>
		public bool IsBindingSetBySelectionDialog { get; set; }

		/// <summary>
		///   This property is the CoreViewModel version of the property BoundPropertyName.
		///   It improves performance by avoiding the data that is stored
		///   redundantly in the ViewData is transfered to the client just to get this
		///   value.
		/// </summary>
		public string BoundPropertyName
		{
			get { return _boundPropertyName; }
			set
			{
				if (_boundPropertyName != value)
				{
					string oldValue = _boundPropertyName;
					_boundPropertyName = value;

					if (oldValue != value)
					{
						// This flag is true only when the binding switches between null and
						// non-null. A change from one property name to another leaves it false.
						ToggledBoundProperty = (oldValue == null && value != null) || (oldValue != null && value == null);
					}

					// Any change of binding discards the default value kept for the previous
					// binding, before the dependent properties are refreshed.
					IsBindingDefaultValueSet = false;
					BindingDefaultValue = null;

					// This runs after the field is set and the default is cleared, so listeners
					// read the new binding state.
					FireRelevantPropertiesChanged();

					// This reads BoundPropertyName, so it has to run after the field has been
					// assigned.
					UpdateCanRelationshipBeSourceOrTarget();

					Validate();
					FirePropertyChanged("BoundPropertyName");
				}
			}
		}

		public bool ToggledBoundProperty { get; set; }

		public bool ToggledBoundLocalization { get; set; }

		public bool ToggledBoundCondition { get; set; }

		/// <summary>
		///   This property is the CoreViewModel version of the property ValueAsString.
		///   It improves performance by avoiding the data that is stored
		///   redundantly in the ViewData is transfered to the client just to get this
		///   value.
		/// </summary>
		public string ValueAsString
		{
			get { return _valueAsString; }
			set
			{
				if (_valueAsString != value)
				{
					string oldValue = _valueAsString;
					_valueAsString = value;

					Validate();
					FirePropertyChanged("ValueAsString");
				}
			}
		}

		/// <summary>
		///   This property is the CoreViewModel version of the property Name.
		///   It improves performance by avoiding the data that is stored
		///   redundantly in the ViewData is transfered to the client just to get this
		///   value.
		/// </summary>
		public string Name
		{
			get { return _name; }
			set
			{
				if (_name != value)
				{
					string oldValue = _name;
					_name = value;

					Validate();
					FirePropertyChanged("Name");
				}
			}
		}

		/// <summary>
		///   This property is the CoreViewModel version of the property Value.
		///   It improves performance by avoiding the data that is stored
		///   redundantly in the ViewData is transfered to the client just to get this
		///   value.
		/// </summary>
		public object Value
		{
			get { return _value; }
			set
			{
				// Values are compared by reference, so an equal boxed value still counts as a
				// change.
				if (_value != value)
				{
					object oldValue = _value;
					_value = value;

					// ValueAsString follows Value through ToString, so setting Value overwrites
					// any string set directly.
					ValueAsString = _value != null ? _value.ToString() : null;
					Validate();
					FirePropertyChanged("Value");
				}
			}
		}

		/// <summary>
		///   This property is the CoreViewModel version of the property AcceptedTypes.
		///   It improves performance by avoiding the data that is stored
		///   redundantly in the ViewData is transfered to the client just to get this
		///   value.
		/// </summary>
		public List<string> AcceptedTypes
		{
			get { return _acceptedTypes; }
			set
			{
				if (_acceptedTypes != value)
				{
					List<string> oldValue = _acceptedTypes;
					_acceptedTypes = value;

					Validate();
					FirePropertyChanged("AcceptedTypes");
				}
			}
		}

		/// <summary>
		///   This property is the CoreViewModel version of the property ContextIsSource.
		///   It improves performance by avoiding the data that is stored
		///   redundantly in the ViewData is transfered to the client just to get this
		///   value.
		/// </summary>
		public bool? ContextIsSource
		{
			get { return _contextIsSource; }
			set
			{
				if (!Nullable.Equals(_contextIsSource, value))
				{
					_contextIsSource = value;

					Validate();
					FirePropertyChanged("ContextIsSource");
				}
			}
		}

		/// <summary>
		///   This property is the CoreViewModel version of the property RelationshipProperty.
		///   It improves performance by avoiding the data that is stored
		///   redundantly in the ViewData is transfered to the client just to get this
		///   value.
		/// </summary>
		public RelationshipPropertyKind RelationshipProperty
		{
			get { return _relationshipProperty; }
			set
			{
				if (_relationshipProperty != value)
				{
					_relationshipProperty = value;

					Validate();
					FirePropertyChanged("RelationshipProperty");
				}
			}
		}

		/// <summary>
		///   This property is the CoreViewModel version of the property RelationshipPropertyDirection.
		/// </summary>
		public RelationshipPropertyDirectionKind RelationshipPropertyDirection
		{
			get { return _relationshipPropertyDirection; }
			set
			{
				if (_relationshipPropertyDirection != value)
				{
					_relationshipPropertyDirection = value;
					
					Validate();
					FirePropertyChanged("RelationshipPropertyDirection");
				}
			}
		}


		private void ValidateContextIsSource()
		{
			string message = null;
			SetValidationError("ContextIsSource", message);
		}

		/// <summary>
		///   This property is the CoreViewModel version of the property EnumType.
		///   It improves performance by avoiding the data that is stored
		///   redundantly in the ViewData is transfered to the client just to get this
		///   value.
		/// </summary>
		public Type EnumType
		{
			get { return _enumType; }
			set
			{
				if (_enumType != value)
				{
					_enumType = value;
					Validate();
					FirePropertyChanged("EnumType");
				}
			}
		}

		private void ValidateEnumType()
		{
			string message = null;
			SetValidationError("EnumType", message);
		}

		/// <summary>
		///   This property is the CoreViewModel version of the property TechnicalName.
		///   It improves performance by avoiding the data that is stored
		///   redundantly in the ViewData is transfered to the client just to get this
		///   value.
		/// </summary>
		public string TechnicalName
		{
			get { return _technicalName; }
			set
			{
				if (_technicalName != value)
				{
					_technicalName = value;

					// The technical name drives both Name and PropertyDescription, so setting it
					// overwrites any earlier values of those two.
					LocalizeNameAndDescription();

					Validate();
					FirePropertyChanged("TechnicalName");
				}
			}
		}

		public string ShortTechnicalName
		{
			get
			{
				// Without a '#', the short name is empty, not the whole technical name. For
				// example, "Grid#Header" gives "Header", and "Header" gives "".
				if (_technicalName != null && _technicalName.Contains('#'))
				{
					return _technicalName.Split(new[] {'#'}).Last();
				}
				return String.Empty;
			}
		}

		/// <summary>
		///   This property is the CoreViewModel version of the property Description.
		///   It improves performance by avoiding the data that is stored
		///   redundantly in the ViewData is transfered to the client just to get this
		///   value.
		/// </summary>
		public string PropertyDescription
		{
			get { return _propertyDescription; }
			set
			{
				if (_propertyDescription != value)
				{
					_propertyDescription = value;

					Validate();
					FirePropertyChanged("PropertyDescription");
				}
			}
		}

		private void ValidateTechnicalName()
		{
			string message = null;
			SetValidationError("TechnicalName", message);
		}

		private void ValidatePropertyDescription()
		{
			string message = null;
			SetValidationError("PropertyDescription", message);
		}

		private void ValidateToggledBoundProperty()
		{
			string message = null;
			SetValidationError("ToggledBoundProperty", message);
		}

		/// <summary>
		///   This property is the CoreViewModel version of the property AvailableInContext.
		///   It improves performance by avoiding the data that is stored
		///   redundantly in the ViewData is transfered to the client just to get this
		///   value.
		/// </summary>
		public bool AvailableInContext
		{
			get { return _availableInContext; }
			set
			{
				if (_availableInContext != value)
				{
					_availableInContext = value;

					// IsEmpty is the negation of this value, so it is refreshed along with it.
					FirePropertyChanged("IsEmpty");
					Validate();
					FirePropertyChanged("AvailableInContext");
				}
			}
		}

		private void ValidateAvailableInContext()
		{
			string message = null;
			SetValidationError("AvailableInContext", message);
		}

		public void ClearBinding()
		{
			BoundPropertyName = null;
			IsBindingDefaultValueSet = false;
			BindingDefaultValue = null;
		}

		public void ClearLocalizations()
		{
			_localizations.Clear();
		}

		public void ClearConditions()
		{
			_conditions.Clear();
		}

		/// <summary>
		///   Provides direct access to the localization child items.
		/// </summary>
		public ReadOnlyObservableCollection<LocalizationViewModel> Localizations { get; private set; }
		
		private void ValidateLocalizations()
		{
			string message = null;
			SetValidationError("Localizations", message);
		}

		public LocalizationViewModel CreateItemInLocalizations(bool localInitialization)
		{
			LocalizationViewModel res;

			if (localInitialization)
			{
				res = new LocalizationViewModel();
				res.InitNew(EntityId, this);
			}
			else
			{
				res = ViewModelService.InitViewModel<LocalizationViewModel>(this, 0);
			}

			// The new child is added to the live list, which raises the change handler and
			// refreshes the binding flags.
			_localizations.Add(this, res);
			return res;
		}

		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> res = base.GetChildren();
			res.AddRange(_localizations.Cast<ViewModel>());
			res.AddRange(_conditions.Cast<ViewModel>());
			return res;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "Localizations")
			{
				_localizations.Add((LocalizationViewModel)childViewModel);
			}
			else if (propertyName == "Conditions")
			{
				_conditions.Add((ConditionViewModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}

			// The parent is set even for names handled by the base, after the child has been
			// stored.
			childViewModel.SetParentViewModel(this);
		}

		public void RemoveItemFromLocalizations(LocalizationViewModel item)
		{
			_localizations.Remove(item);
		}

		internal PropertyChangedEventHandler FormControlPropertyChangedEventHandler { get; set; }

		private void ValidateToggledBoundLocalization()
		{
			string message = null;
			SetValidationError("ToggledBoundLocalization", message);
		}

		private void ValidateFormControlPropertyChangedEventHandler()
		{
			string message = null;
			SetValidationError("FormControlPropertyChangedEventHandler", message);
		}

		private void ValidateSubElementsSortCriteria()
		{
			string message = null;
			SetValidationError("SubLocalizationsSortCriteria", message);
		}

		public void LocalizeNameAndDescription()
		{
			// name
			String localizedName = LocalizationService.Localize(_technicalName);
			// A localization result beginning with "@" is treated as unresolved. The name then
			// falls back to the part after the last '#'.
			if (localizedName != null && !localizedName.StartsWith("@"))
			{
				Name = localizedName;
			}
			else
			{
				// This fallback assumes the technical name is not null. A null technical name
				// throws here.
				Name = _technicalName.Split(new[] { '#' }).Last();
			}

			// description
			string localizedDescription = LocalizationService.Localize(string.Format("{0}_Description",_technicalName));
			if (localizedDescription != null && !localizedDescription.StartsWith("@"))
			{
				PropertyDescription = localizedDescription;
			}
			else
			{
				PropertyDescription = string.Empty;
			}
		}

		/// <summary>
		///   This property is the CoreViewModel version of the property IsUrl.
		///   It improves performance by avoiding the data that is stored
		///   redundantly in the ViewData is transfered to the client just to get this
		///   value.
		/// </summary>
		public bool IsUrl
		{
			get { return _isUrl; }
			set
			{
				if (_isUrl != value)
				{
					_isUrl = value;

					Validate();
					FirePropertyChanged("IsUrl");
				}
			}
		}

		/// <summary>
		///   This property is the CoreViewModel version of the property IsCollectionPropertyItem.
		///   It improves performance by avoiding the data that is stored
		///   redundantly in the ViewData is transfered to the client just to get this
		///   value.
		/// </summary>
		public bool IsCollectionPropertyItem
		{
			get { return _isCollectionPropertyItem; }
			set
			{
				if (_isCollectionPropertyItem != value)
				{
					_isCollectionPropertyItem = value;

					Validate();
					FirePropertyChanged("IsCollectionPropertyItem");
				}
			}
		}

		/// <summary>
		///   This property is the CoreViewModel version of the property CollectionPropertyItemIdentifier.
		///   It improves performance by avoiding the data that is stored
		///   redundantly in the ViewData is transfered to the client just to get this
		///   value.
		/// </summary>
		public string CollectionPropertyItemIdentifier
		{
			get { return _collectionPropertyItemIdentifier; }
			set
			{
				if (_collectionPropertyItemIdentifier != value)
				{
					_collectionPropertyItemIdentifier = value;

					Validate();
					FirePropertyChanged("CollectionPropertyItemIdentifier");
				}
			}
		}

		/// <summary>
		///   This property is the CoreViewModel version of the property CollectionPropertyName.
		///   It improves performance by avoiding the data that is stored
		///   redundantly in the ViewData is transfered to the client just to get this
		///   value.
		/// </summary>
		public string CollectionPropertyName
		{
			get { return _collectionPropertyName; }
			set
			{
				if (_collectionPropertyName != value)
				{
					_collectionPropertyName = value;

					Validate();
					FirePropertyChanged("CollectionPropertyName");
				}
			}
		}

		private void ValidateIsCollectionPropertyItem()
		{
			string message = null;
			SetValidationError("IsCollectionPropertyItem", message);
		}

		private void ValidateCollectionPropertyItemIdentifier()
		{
			string message = null;
			SetValidationError("CollectionPropertyItemIdentifier", message);
		}

		private void ValidateCollectionPropertyName()
		{
			string message = null;
			SetValidationError("CollectionPropertyName", message);
		}

		/// <summary>
		///   Provides direct access to the condition child items.
		/// </summary>
		public ReadOnlyObservableCollection<ConditionViewModel> Conditions { get; private set; }

		private void ValidateConditions()
		{
			string message = null;
			SetValidationError("Conditions", message);
		}

		public ConditionViewModel CreateItemInConditions(bool localInitialization)
		{
			ConditionViewModel res;

			if (localInitialization)
			{
				res = new ConditionViewModel();
				res.InitNew(EntityId, this);
			}
			else
			{
				res = ViewModelService.InitViewModel<ConditionViewModel>(this, 0);
			}

			_conditions.Add(this, res);
			return res;
		}

		public void RemoveItemFromConditions(ConditionViewModel item)
		{
			_conditions.Remove(item);
		}

		private void ValidateSubLocalizationsSortCriteria()
		{
			string message = null;
			SetValidationError("SubLocalizationsSortCriteria", message);
		}

		private void ValidateSubConditionsSortCriteria()
		{
			string message = null;
			SetValidationError("SubConditionsSortCriteria", message);
		}

		private void ValidateToggledBoundCondition()
		{
			string message = null;
			SetValidationError("ToggledBoundCondition", message);
		}

		/// <summary>
		///   This property is the CoreViewModel version of the property ConditionsDefaultValue.
		///   It improves performance by avoiding the data that is stored
		///   redundantly in the ViewData is transfered to the client just to get this
		///   value.
		/// </summary>
		public object ConditionsDefaultValue
		{
			get { return _conditionsDefaultValue; }
			set
			{
				if (_conditionsDefaultValue != value)
				{
					_conditionsDefaultValue = value;

					Validate();
					FirePropertyChanged("ConditionsDefaultValue");
				}
			}
		}

		private void ValidateConditionsDefaultValue()
		{
			string message = null;
			SetValidationError("ConditionsDefaultValue", message);
		}

		private void ValidateRelationshipProperty()
		{
			string message = null;
			SetValidationError("RelationshipProperty", message);
		}

		private void ValidatePreferedControl()
		{
			string message = null;
			SetValidationError("PreferedControl", message);
		}

		private void ValidateIsUrl()
		{
			string message = null;
			SetValidationError("IsUrl", message);
		}

		private void ValidateElementReference()
		{
			string message = null;
			SetValidationError("ElementReference", message);
		}

		/// <summary>
		///   This property is the CoreViewModel version of the property ElementReferenceName.
		///   It improves performance by avoiding the data that is stored
		///   redundantly in the ViewData is transfered to the client just to get this
		///   value.
		/// </summary>
		public string ElementReferenceName
		{
			get { return _elementReferenceName; }
			set
			{
				if (_elementReferenceName != value)
				{
					_elementReferenceName = value;

					Validate();
					FirePropertyChanged("ElementReferenceName");
				}
			}
		}

		/// <summary>
		///   This property is the CoreViewModel version of the property IsNewlyCreatedControl.
		/// </summary>
		public bool IsNewlyCreatedControl
		{
			get { return _isNewlyCreatedControl; }
			set
			{
				if (_isNewlyCreatedControl != value)
				{
					_isNewlyCreatedControl = value;

					Validate();
					FirePropertyChanged("IsNewlyCreatedControl");
				}
			}
		}

		private void ValidateElementReferenceName()
		{
			string message = null;
			SetValidationError("ElementReferenceName", message);
		}

		private void ValidateRelationshipPropertyDirection()
		{
			string message = null;
			SetValidationError("RelationshipPropertyDirection", message);
		}

		private void ValidateIsNewlyCreatedControl()
		{
			string message = null;
			SetValidationError("IsNewlyCreatedControl", message);
		}

		public bool IsDefaultProperty
		{
			get 
			{
				// IsDefaultProperty only applies to control properties and not to layout properties... 
				if (!IsNewlyCreatedControl)
				{
					return false;
				}
				// the control properties root node is different in layout and in control properties presenter !! Additional subgroups may exist between both only in the control properties tree...
				var formDesignerPropertiesGroupViewModel = ParentViewModel as FormDesignerPropertiesGroupViewModel;
				if (formDesignerPropertiesGroupViewModel == null)
				{
					var parentOfParentAsSubGroup = ParentViewModel as FormDesignerPropertiesSubGroupViewModel;
					if (parentOfParentAsSubGroup == null)
					{
						return false;
					}
					formDesignerPropertiesGroupViewModel = parentOfParentAsSubGroup.ParentViewModel as FormDesignerPropertiesGroupViewModel;
					if (formDesignerPropertiesGroupViewModel == null)
					{
						return false;
					}
				}
				if(!formDesignerPropertiesGroupViewModel.IsFrequentyUsedPropertiesGroup)
				{
					return false;
				}
				// the property is a child of the special group "Frequently Used" !

				var formDesignerPropertiesPresenterViewModel = formDesignerPropertiesGroupViewModel.ParentViewModel as FormDesignerPropertiesPresenterViewModel;
				if (formDesignerPropertiesPresenterViewModel == null)
				{
					return false;
				}
				// formDesignerPropertiesGroupViewModel and formDesignerPropertiesPresenterViewModel have been found !!!

				string defaultPropertyName = null;
				// A selected layout's default name seeds the check, so every selected control must
				// then match that same name.
				if (formDesignerPropertiesPresenterViewModel.SelectedLayout != null)
				{
					defaultPropertyName = formDesignerPropertiesPresenterViewModel.SelectedLayout.DefaultPropertyName;
				}

				// All selected controls must agree on one default property name. The first
				// non-null name is taken, and any control with a different name clears it.
				// Selection then stops, so a mixed selection has no default property.
				foreach (var formControlViewModel in formDesignerPropertiesPresenterViewModel.SelectedFormControls)
				{
					if (defaultPropertyName == null)
					{
						defaultPropertyName = formControlViewModel.DefaultPropertyName;
					}
					else if (formControlViewModel.DefaultPropertyName != defaultPropertyName)
					{
						defaultPropertyName = null;
						break;
					}
				}

				if (defaultPropertyName == null)
				{
					return false;
				}
				// A default name of the form "collection#item#property" splits into three parts,
				// and each part must match this row. Any other count of parts is compared with the
				// short technical name alone. For example, "A#B#C" needs CollectionPropertyName
				// "A", CollectionPropertyItemIdentifier "B" and ShortTechnicalName "C".
				var parts = defaultPropertyName.Split(new[] { '#' });
				if (parts.Length != 3)
				{
					// short technical name only
					return ShortTechnicalName == defaultPropertyName;
				}
				else
				{
					return CollectionPropertyName == parts[0] && CollectionPropertyItemIdentifier == parts[1] && ShortTechnicalName == parts[2];
				}
			}
		}

		/// <summary>
		///   This property is the CoreViewModel version of the property IsFrequentlyUsed.
		///   It improves performance by avoiding the data that is stored
		///   redundantly in the ViewData is transfered to the client just to get this
		///   value.
		/// </summary>
		public bool IsFrequentlyUsed { get; set; }

		/// <summary>
		/// True if one parent is <see cref="FormDesignerPropertiesGroupViewModel.IsFrequentyUsedPropertiesGroup"/>
		/// </summary>
		public bool IsItemInFrequentlyUsedPropertiesGroup
		{
			get
			{
				if (ParentViewModel == null)
					return false;
				var parentGroupViewModel = ParentViewModel as FormDesignerPropertiesGroupViewModel;
				if (parentGroupViewModel != null)
				{
					return parentGroupViewModel.IsFrequentyUsedPropertiesGroup;
				}
				// may be in a subgroup...
				var parentSubGroupViewModel = ParentViewModel as FormDesignerPropertiesSubGroupViewModel;
				if (parentSubGroupViewModel == null)
				{
					return false;
				}
				parentGroupViewModel = parentSubGroupViewModel.ParentViewModel as FormDesignerPropertiesGroupViewModel;
				if (parentGroupViewModel == null)
				{
					return false;
				}
				return parentGroupViewModel.IsFrequentyUsedPropertiesGroup;
			}
		}

		private void ValidateIsFrequentlyUsed()
		{
			string message = null;
			SetValidationError("IsFrequentlyUsed", message);
		}

		/// <summary>
		///   This property is the CoreViewModel version of the property RejectedTypeFormats.
		///   It improves performance by avoiding the data that is stored
		///   redundantly in the ViewData is transfered to the client just to get this
		///   value.
		/// </summary>
		public List<string> RejectedTypeFormats
		{
			get { return _rejectedTypeFormats; }
			set
			{
				if (_rejectedTypeFormats != value)
				{
					List<string> oldValue = _rejectedTypeFormats;
					_rejectedTypeFormats = value;

					Validate();
					FirePropertyChanged("RejectedTypeFormats");
				}
			}
		}

		private void ValidateRejectedTypeFormats()
		{
			string message = null;
			SetValidationError("RejectedTypeFormats", message);
		}

		/// <summary>
		/// Indicates if we can apply the selectqueryinstance metadata
		/// - if we are setting a manual value and we are binding the SelectedValue property of Combobox or listview
		/// - if the property selected is a reference.
		/// </summary>
		public bool IsSelectQueryInstanceAvailable
		{
			get
			{
				var formDesignerWindowModel = TopMostViewModel as FormDesignerWindowModel;
				if (formDesignerWindowModel != null)
				{
					// A QueryInstance reference is offered only if another row named "Property" in
					// the pane is bound to a relationship property with a non-empty name.
					FormDesignerPropertiesItemViewModel relationshipProperty = formDesignerWindowModel.PropertiesPane.TryFindPropertyItem(item => item.ShortTechnicalName == "Property" && item.IsBoundToProperty && item.RelationshipProperty != RelationshipPropertyKind.None);

					if(relationshipProperty != null)
					{
						return ElementReference == ElementReferenceKind.QueryInstance && !string.IsNullOrEmpty(relationshipProperty.BoundPropertyName);
					}
				}

				return false;
			}
		}

		internal bool IsDesignerReadOnly
		{
			get
			{
				var formDesignerWindowModel = TopMostViewModel as FormDesignerWindowModel;
				return formDesignerWindowModel != null && formDesignerWindowModel.IsReadOnly;
			}
		}

		/// <summary>
		/// Bind to this property to retrieve the (optionally) localized name of the property pointed to by the <see cref="BoundPropertyName"/>.
		/// </summary>
		public string LocalizedBoundPropertyName
		{
			get { return FormDesignerLocalizationHelper.GetLocalizedPropertyName(AvailableProperties, BoundPropertyName); }
		}

		/// <summary>
		/// Bind to this property to display or modify the binding with specially localized names if enabled in the designer settings.
		/// </summary>
		public string DisplayBoundPropertyName
		{
			get
			{
				if (ShowTechnicalPropertyNames)
					return BoundPropertyName;
				return LocalizedBoundPropertyName;
			}
			set { 
				// When localized names are shown, the typed display name is mapped back to the
				// technical name before it is stored. The result of that lookup is stored as it
				// comes, null included.
				BoundPropertyName = ShowTechnicalPropertyNames
										? value 
										: FormDesignerLocalizationHelper.GetTechnicalPropertyName(AvailableProperties, value);
			}
		}

		private bool ShowTechnicalPropertyNames
		{
			get
			{
				var designerWindowModel = TopMostViewModel as FormDesignerWindowModel;
				if (designerWindowModel == null || designerWindowModel.FormDesignerSettings == null)
					return false;
				// The settings handler is attached only once per row, on the first read, and only
				// once a designer window with settings is found. Before that, no switch of the
				// setting refreshes the display name.
				if(!_attachedShowTechnicalName)
				{
					designerWindowModel.FormDesignerSettings.PropertyChanged += (sender, e) =>
						{
							// Only a change of this one setting affects the displayed binding
							// name.
							if (e.PropertyName != "ShowTechnicalPropertyNames")
								return;
							FirePropertyChanged("DisplayBoundPropertyName");
						};
					_attachedShowTechnicalName = true;
				}
				return designerWindowModel.FormDesignerSettings.ShowTechnicalPropertyNames;
			}
		}

		private IEnumerable<FormDesignerAvailableProperty> AvailableProperties
		{
			get
			{
				var designerWindowModel = TopMostViewModel as FormDesignerWindowModel;
				if (designerWindowModel == null || designerWindowModel.PropertiesPane == null)
					return null;
				return designerWindowModel.PropertiesPane.AvailableProperties;
			}
		}

		public void FireDisplayBoundPropertyNameChanged()
		{
			FirePropertyChanged("DisplayBoundPropertyName");
		}

		private void ValidateDisplayBoundPropertyName()
		{
			string message = null;
			SetValidationError("DisplayBoundPropertyName", message);
		}

		/// <summary>
		///   This property is the CoreViewModel version of the property IsEditableProperty.
		///   It improves performance by avoiding the data that is stored
		///   redundantly in the ViewData is transfered to the client just to get this
		///   value.
		/// </summary>
		public bool IsEditableProperty
		{
			get { return _isEditableProperty; }
			set
			{
				if (_isEditableProperty != value)
				{
					_isEditableProperty = value;

					Validate();
					FirePropertyChanged("IsEditableProperty");
				}
			}
		}

		private void ValidateIsEditableProperty()
		{
			string message = null;
			SetValidationError("IsEditableProperty", message);
		}

		private void ValidateIsBindingSetBySelectionDialog()
		{
			string message = null;
			SetValidationError("IsBindingSetBySelectionDialog", message);
		}

		private void ValidateQueryUsage()
		{
			string message = null;
			SetValidationError("QueryUsage", message);
		}

		/// <summary>
		///   This property is the CoreViewModel version of the property IsVisible.
		///   It improves performance by avoiding the data that is stored
		///   redundantly in the ViewData is transfered to the client just to get this
		///   value.
		/// </summary>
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

		private void ValidateIsVisible()
		{
			string message = null;
			SetValidationError("IsVisible", message);
		}

		/// <summary>
		///   This property is the CoreViewModel version of the property BindingDefaultValue.
		///   It improves performance by avoiding the data that is stored
		///   redundantly in the ViewData is transfered to the client just to get this
		///   value.
		/// </summary>
		public object BindingDefaultValue
		{
			get { return _bindingDefaultValue; }
			set
			{
				if (_bindingDefaultValue != value)
				{
					_bindingDefaultValue = value;

					Validate();
					FirePropertyChanged("BindingDefaultValue");
				}
			}
		}

		private void ValidateBindingDefaultValue()
		{
			string message = null;
			SetValidationError("BindingDefaultValue", message);
		}

		/// <summary>
		///   This property is the CoreViewModel version of the property IsBindingDefaultValueSet.
		/// </summary>
		public bool IsBindingDefaultValueSet
		{
			get { return _isBindingDefaultValueSet; }
			set
			{
				if (_isBindingDefaultValueSet != value)
				{
					_isBindingDefaultValueSet = value;

					Validate();
					FirePropertyChanged("IsBindingDefaultValueSet");
				}
			}
		}

		private void ValidateIsBindingDefaultValueSet()
		{
			string message = null;
			SetValidationError("IsBindingDefaultValueSet", message);
		}

		/// <summary>
		/// Provides a mapper to all other specific non editor item properties with their human readable name as key.
		/// </summary>
		public DesignerPropertySourceMapper OtherProperties
		{
			get { return _otherProperties; }
		}

		public bool CanRelationshipBeSourceOrTarget
		{
			get
			{
				return _canRelationshipBeSourceOrTarget;
			}
			set
			{
				if (_canRelationshipBeSourceOrTarget == value)
					return;
				_canRelationshipBeSourceOrTarget = value;
				Validate();
				FirePropertyChanged("CanRelationshipBeSourceOrTarget");
			}
		}

		private void UpdateCanRelationshipBeSourceOrTarget()
		{
			var availableCollectionProperties = GetAvailableCollectionProperties();

			// With no matching collection property the relationship is off. With exactly one, that
			// property's own flag is used. With two or more sharing the bound name, it is allowed.
			switch (availableCollectionProperties.Count)
			{
				case 0:
					CanRelationshipBeSourceOrTarget = false;
					break;
				case 1:
					CanRelationshipBeSourceOrTarget = availableCollectionProperties[0].CanRelationshipBeSourceOrTarget;
					break;
				default:
					CanRelationshipBeSourceOrTarget = true;
					break;
			}
		}

		private void ValidateCanRelationshipBeSourceOrTarget()
		{
			string message = null;
			SetValidationError("CanRelationshipBeSourceOrTarget", message);
		}

		private List<FormDesignerAvailableProperty> GetAvailableCollectionProperties()
		{
			if(AvailableProperties == null)
			{
				// Outside a designer window, or without a properties pane, no collection property
				// matches.
				return new List<FormDesignerAvailableProperty>();
			}

			// This compares with the current binding name. A null binding matches only available
			// properties whose name is also null.
			return AvailableProperties.Where(prop => prop.IsCollectionProperty && prop.PropertyName == BoundPropertyName).ToList();
		}

		#endregion Coding Helpers

		public ValueSourceKind ValueSource
		{
			get { return _valueSource; }
			set
			{
				// ValueSource is not validated. Its change also affects the two derived flags
				// raised below.
				if (_valueSource == value)
					return;
				_valueSource = value;
				FirePropertyChanged("ValueSource");
				FirePropertyChanged("IsUserCustomizable");
				FirePropertyChanged("IsBindable");
			}
		}

		public ElementReferenceKind ElementReference
		{
			get { return _elementReference; }
			set
			{
				if (_elementReference == value)
					return;
				_elementReference = value;
				FirePropertyChanged("ElementReference");
			}
		}

		public FormReferenceKind QueryUsage
		{
			get { return _queryUsage; }
			set
			{
				if (_queryUsage == value)
					return;
				_queryUsage = value;
				FirePropertyChanged("QueryUsage");
			}
		}

		public PreferedControlKind PreferedControl
		{
			get { return _preferedControl; }
			set
			{
				if (_preferedControl == value)
					return;
				_preferedControl = value;
				FirePropertyChanged("PreferedControl");
			}
		}

		/// <summary>
		///   Returns true if the value may be bound to a property, a localization or a condition.
		/// </summary>
		public bool IsBindable
		{
			get
			{
				// Any one of the three binding flags is enough. Manual alone does not make a row
				// bindable.
				return ValueSource.HasFlag(ValueSourceKind.Property)
				       || ValueSource.HasFlag(ValueSourceKind.Localization)
				       || ValueSource.HasFlag(ValueSourceKind.Condition);
			}
		}

		/// <summary>
		///   Returns true, if and only if neither <see cref="IsBoundToProperty"/>, <see cref="IsBoundToLocalization"/>
		///   nor <see cref="IsBoundToCondition"/> is true.
		///   Allows for a simple binding from the style of a label or
		///   image to the Foreground or Source property resp.
		/// </summary>
		public bool IsUnbound
		{
			get { return !IsBoundToProperty && !IsBoundToLocalization && !IsBoundToCondition; }
		}

		/// <summary>
		/// Returns true, if and only if <see cref="BoundPropertyName"/> is not null.
		/// Allows for a simple binding from the style of a label or
		/// image to the Foreground or Source property resp.
		/// </summary>
		public bool IsBoundToProperty
		{
			get { return BoundPropertyName != null; }
		}

		/// <summary>
		/// Returns true, if and only if the <see cref="BoundPropertyName"/> is null and there
		/// are available localizations. Allows for a simple binding from style of a label or
		/// image to the Foreground or Source property resp.
		/// </summary>
		public bool IsBoundToLocalization
		{
			// A property binding takes priority: localizations count only while no property is
			// bound. Conditions below follow the same rule.
			get { return BoundPropertyName == null && Localizations != null && Localizations.Any(); }
		}

		/// <summary>
		/// Returns true, if and only if the <see cref="BoundPropertyName"/> is null and there
		/// are available conditions. Allows for a simple binding from style of a label or
		/// image to the Foreground or Source property resp.
		/// </summary>
		public bool IsBoundToCondition
		{
			get { return BoundPropertyName == null && Conditions != null && Conditions.Any(); }
		}

		/// <summary>
		///   If true, the end-user can present a value here, which
		///   is typically represented by a text box to edit the value.
		///   Otherwise, a selection must be made to bind to a layout element's
		///   property.
		/// </summary>
		public bool IsUserCustomizable
		{
			get { return _valueSource.HasFlag(ValueSourceKind.Manual); }
		}

		/// <summary>
		/// This property is derived from the state of TargetLayoutElementsComboBox,
		/// the state of PropertyNameComboBox and the value of BoundPropertyName in the context of the selected layout element.
		/// IsDefaultableBoundProperty indicates if the current property is a bound property being:
		/// - a selected property that matches a layout property
		/// - a selected property of a form without control selected
		/// - a selected property that matches a property of the type of the single form control selected
		/// - a property that is editable and not a template property
		/// </summary>
		public bool IsDefaultableBoundProperty
		{
			get
			{
				var designerWindowModel = TopMostViewModel as FormDesignerWindowModel;
				// If no form property matches the name, the binding still counts as defaultable as
				// far as read-only status goes.
				FormPropertyViewModel formProperty = designerWindowModel != null ? designerWindowModel.FindFormPropertyByName(BoundPropertyName) : null;
				// Bindings to CurrentState or StereoType, on the form itself or on a nested path,
				// never take a default. Neither do relationship bindings or bindings to read-only
				// form properties.
				return IsBoundToProperty
				&& IsEditableProperty
				&& RelationshipProperty == RelationshipPropertyKind.None
				&& !string.IsNullOrEmpty(BoundPropertyName)
				&& BoundPropertyName != "CurrentState"
				&& !BoundPropertyName.EndsWith(".CurrentState")
				&& BoundPropertyName != "StereoType"
				&& !BoundPropertyName.EndsWith(".StereoType")
				&& (formProperty == null || !formProperty.IsReadOnly);
			}
		}

		/// <summary>
		/// This property is a derived property reporting the state of the IsReadOnly or IsEnabled boolean property of a control
		/// meaning the corresponding form control is disabled or made readonly in the form.
		/// </summary>
		public bool IsDisabled
		{
			get
			{
				// Only a boolean IsReadOnly or IsEnabled row can report disabled; the type check
				// uses accepted types, or the types derived from TypeName when none are listed.
				if((ShortTechnicalName != "IsReadOnly" && ShortTechnicalName != "IsEnabled") || !GetSupportedTypes().Contains(typeof(bool).FullName))
				{
					// not a readonly or enabled property of boolean type - return false
					return false;
				}

				// we are binding the boolean property IsReadOnly or IsEnabled - find out if the binding is set up using helper function
				var viewModels = FormDesignerHelper.GetPropertiesItems(this, item => item.IsEditableProperty && item.IsBoundToProperty && item.AvailableInContext).ToList();
				// Disabled is derived only when exactly one other editable row in context is bound
				// to a property; zero, several, or only this row itself gives false.
				if(viewModels == null || viewModels.Count != 1 || viewModels.Single() == this)
				{
					// not exactly one bound item was found, or the only one found is this item itself
					return false;
				}

				var designerWindowModel = TopMostViewModel as FormDesignerWindowModel;
				// The result follows the read-only flag of the form property that the single bound
				// row points to; an unknown property name gives false.
				var formProperty = designerWindowModel != null ? designerWindowModel.FindFormPropertyByName(viewModels.Single().BoundPropertyName) : null;
				return formProperty != null && formProperty.IsReadOnly;
			}

		}

		public IEnumerable<string> GetSupportedTypes()
		{
			// An accepted types list of any non-empty length replaces the derived types entirely.
			// This reads Count, so the list must not be null.
			if (AcceptedTypes.Count > 0)
				return AcceptedTypes;
			return SupportedTypesHelper.GetAdditionalTypes(TypeName);
		}

		/// <summary>
		/// This runs every per-property check in turn. Each check sets its own error entry by name.
		/// </summary>
		protected override void Validate()
		{
			ValidateValueSource();
			ValidateTypeName();
			ValidateBoundPropertyName();
			ValidateValueAsString();
			ValidateName();
			ValidateValue();
			ValidateAcceptedTypes();
			ValidateContextIsSource();
			ValidateRelationshipProperty();
			ValidateEnumType();
			ValidateTechnicalName();
			ValidatePropertyDescription();
			ValidateToggledBoundProperty();
			ValidateAvailableInContext();
			ValidateLocalizations();
			ValidateToggledBoundLocalization();
			ValidateFormControlPropertyChangedEventHandler();
			ValidateSubLocalizationsSortCriteria();
			ValidateIsCollectionPropertyItem();
			ValidateCollectionPropertyItemIdentifier();
			ValidateCollectionPropertyName();
			ValidateConditions();
			ValidateSubConditionsSortCriteria();
			ValidateToggledBoundCondition();
			ValidateConditionsDefaultValue();
			ValidatePreferedControl();
			ValidateIsUrl();
			ValidateElementReference();
			ValidateElementReferenceName();
			ValidateRelationshipPropertyDirection();
			ValidateIsNewlyCreatedControl();
			ValidateIsFrequentlyUsed();
			ValidateRejectedTypeFormats();
			ValidateDisplayBoundPropertyName();
			ValidateIsEditableProperty();
			ValidateIsBindingSetBySelectionDialog();
			ValidateQueryUsage();
			ValidateIsVisible();
			ValidateBindingDefaultValue();
			ValidateIsBindingDefaultValueSet();
			ValidateCanRelationshipBeSourceOrTarget();
		}

		private void ValidateTypeName()
		{
			string message = null;
			SetValidationError("TypeName", message);
		}

		private void ValidateBoundPropertyName()
		{
			string message = null;
			SetValidationError("BoundPropertyName", message);
		}

		private void ValidateValueAsString()
		{
			string message = null;
			SetValidationError("ValueAsString", message);
		}

		private void ValidateName()
		{
			string message = null;
			SetValidationError("Name", message);
		}

		private void ValidateValue()
		{
			string message = null;
			SetValidationError("Value", message);
		}

		private void ValidateAcceptedTypes()
		{
			string message = null;
			SetValidationError("AcceptedTypes", message);
		}

		private void ValidateValueSource()
		{
			string message = null;
			SetValidationError("ValueSource", message);
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var myViewData = (FormDesignerPropertiesItemViewData)viewData;
			myViewData.TypeName = TypeName;
			myViewData.BoundPropertyName = BoundPropertyName;
			myViewData.ValueAsString = ValueAsString;
			myViewData.Name = Name;
			myViewData.Value = Value;
			myViewData.AcceptedTypes = AcceptedTypes;
			myViewData.AvailableInContext = AvailableInContext;
			myViewData.IsCollectionPropertyItem = IsCollectionPropertyItem;
			myViewData.CollectionPropertyItemIdentifier = CollectionPropertyItemIdentifier;
			myViewData.CollectionPropertyName = CollectionPropertyName;
			myViewData.ConditionsDefaultValue = ConditionsDefaultValue;
			myViewData.RejectedTypeFormats = RejectedTypeFormats;
			myViewData.IsEditableProperty = IsEditableProperty;
			myViewData.BindingDefaultValue = BindingDefaultValue;
			myViewData.IsBindingDefaultValueSet = IsBindingDefaultValueSet;
			// Only these fields go back to view data. Technical name, value source, relationship
			// and reference settings are held only in this view model.
			myViewData.Localizations = _localizations.GetViewDataCollection<LocalizationViewData>();
			myViewData.Conditions = _conditions.GetViewDataCollection<ConditionViewData>();
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Nothing is observed until the row has an entity id.
			if (EntityId != null)
				yield return EntityId;
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var theViewData = (FormDesignerPropertiesItemViewData)viewData;
			// BoundPropertyName is set here through its setter, which resets the binding default.
			// The stored default is therefore restored further down, after the binding.
			TypeName = theViewData.TypeName;
			BoundPropertyName = theViewData.BoundPropertyName;
			ValueAsString = theViewData.ValueAsString;
			Name = theViewData.Name;
			Value = theViewData.Value;
			AcceptedTypes = theViewData.AcceptedTypes;
			AvailableInContext = theViewData.AvailableInContext;
			IsCollectionPropertyItem = theViewData.IsCollectionPropertyItem;
			CollectionPropertyItemIdentifier = theViewData.CollectionPropertyItemIdentifier;
			CollectionPropertyName = theViewData.CollectionPropertyName;
			ConditionsDefaultValue = theViewData.ConditionsDefaultValue;
			RejectedTypeFormats = theViewData.RejectedTypeFormats;
			IsEditableProperty = theViewData.IsEditableProperty;
			// These two lines must stay after BoundPropertyName, or the setter above would wipe
			// the stored default.
			BindingDefaultValue = theViewData.BindingDefaultValue;
			IsBindingDefaultValueSet = theViewData.IsBindingDefaultValueSet;

			// Children are copied last, so their change handlers see the scalar binding state
			// already loaded.
			_localizations.CopyFromViewDataCollection(this, theViewData.Localizations);
			_conditions.CopyFromViewDataCollection(this, theViewData.Conditions);
		}

		#region fields

		private string _typeName;
		private string _boundPropertyName;
		private string _valueAsString;
		private string _name;
		private object _value;
		private List<string> _acceptedTypes;
		private ValueSourceKind _valueSource;
		private bool? _contextIsSource;
		private RelationshipPropertyKind _relationshipProperty;
		private RelationshipPropertyDirectionKind _relationshipPropertyDirection;
		private Type _enumType;
		private string _technicalName;
		private string _propertyDescription;
		private bool _availableInContext;
		private ElementReferenceKind _elementReference;
		private PreferedControlKind _preferedControl;
		private bool _isUrl;
		private bool _isCollectionPropertyItem;
		private string _collectionPropertyItemIdentifier;
		private string _collectionPropertyName;
		private object _conditionsDefaultValue;
		private string _elementReferenceName;
		private bool _isNewlyCreatedControl;
		private List<string> _rejectedTypeFormats;
		private bool _attachedShowTechnicalName;
		private bool _isEditableProperty;
		private FormReferenceKind _queryUsage;
		private bool _isVisible;
		private object _bindingDefaultValue;
		private bool _isBindingDefaultValueSet;
		private readonly DesignerPropertySourceMapper _otherProperties;
		private bool _canRelationshipBeSourceOrTarget;

		#endregion fields
	}
}
