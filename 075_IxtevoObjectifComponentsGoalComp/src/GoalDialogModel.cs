/*
 * Holds the editable state of a goal dialog and moves it between a GoalDialogData record and
 * bindable properties. CopyFromViewData loads the record through the property setters and child
 * factories, and CopyToViewData writes the edited values back. Every change-tracked setter reruns
 * Validate, which refreshes the validation entry for each property; only Name has an actual rule.
 * Child view models (element state, descriptive links, dialog settings, history, stakeholders,
 * additional children) are parented to this model. The IsReadOnly flag is pushed down to the
 * descriptive-links child. The model also derives whether the element carries user properties
 * outside a fixed filter list.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
	[ViewModel(typeof(GoalDialogData))]
	public class GoalDialogModel : ValidatingViewModel, IDialogModel, IResizableDialogModel
	{
		/// <summary>
		/// Callback slot for whoever handles the dialog result; nothing in this class invokes it.
		/// </summary>
		public Action<ViewModel> ProcessResultAction { get; set; }
		/// <summary>
		/// Anchored copies of the filter names, built once in the constructor from
		/// _FilteredPropertyTypesInternal.
		/// </summary>
		public string[] FilteredPropertyTypes { get; private set; }
		/// <summary>
		/// Stays false until CopyFromViewData finds an element with user property values; it is
		/// then recomputed on each load that meets that condition.
		/// </summary>
		public bool HasFilteredUserPropertyValues { get; private set; }

		/// <summary>
		/// Property type names treated as already covered by the dialog;
		/// HasFilteredUserPropertyValues counts only names outside this list.
		/// </summary>
		private List<string> _FilteredPropertyTypesInternal = new List<string>
		{
			"Priority", "Stability", "Criticality"
		};


		private string _name;
		private string _content;
		private string _restrictions;
		private readonly ViewModelCollection<OwningStakeholdersViewModel> _incomingOwnsRelationships = new ViewModelCollection<OwningStakeholdersViewModel>();
		private string _source;
		private ViewModelCollection<ViewModel> _additionalChildren = new ViewModelCollection<ViewModel>();
		private string _reason;
		private string _risks;
		private string _benefitForStakeholder;
		private string _identifier;
		private OwningStakeholdersViewModel _selectedStakeholder;
		private ElementStateViewModel _element;
		private bool _isReadOnly;
		private ViewModel _lastOpenedDiagram;
		private string _tabPositionSettings;
		private GoalDialogGoalDescriptiveLinksViewModel _goalDialogGoalDescriptiveLinksView;
		private DialogSettingsViewModel _dialogSettings;
		private ElementDialogHistoryViewModel _elementDialogHistoryView;

		public GoalDialogModel()
		{
			// Public read-only wrappers over the private collections, so outside code sees their
			// changes but can only modify them through this class.
			IncomingOwnsRelationships = new ReadOnlyObservableCollection<OwningStakeholdersViewModel>(_incomingOwnsRelationships);
			AdditionalChildren = new ReadOnlyObservableCollection<ViewModel>(_additionalChildren);
			// Keeps the descriptive-links child in step with IsReadOnly whenever that property
			// changes after construction; CopyFromViewData does the same once for a freshly loaded
			// child.
			PropertyChanged += (sender, e) =>
			{
				if (e.PropertyName == "IsReadOnly")
				{
					if (GoalDialogGoalDescriptiveLinksView is not null)
					{
						GoalDialogGoalDescriptiveLinksView.IsReadOnly = IsReadOnly;
					}
				}

			};
			// Wraps each name in start and end anchors, e.g. "Priority" becomes "^Priority$", so
			// in regular-expression syntax each pattern matches the whole name only.
			FilteredPropertyTypes = _FilteredPropertyTypesInternal.Select(prop => "^" + prop + "$").ToArray();
			ObserveChildren(_incomingOwnsRelationships);
			ObserveChildren(_additionalChildren);
		}

		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				// Validation runs before the change notification, and nothing happens when the
				// value is unchanged.
				if (_name != value)
				{
					var oldValue = _name;
					_name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}

		public ElementStateViewModel Element
		{
			get
			{
				return _element;
			}
			set
			{
				// Compared by reference, so replacing the element with an equal but distinct
				// instance still counts as a change and reparents the new one.
				if (!ReferenceEquals(_element, value))
				{
					_element = value;
					if (_element is not null)
					{
						_element.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("Element");
				}
			}
		}

		/// <summary>
		/// Rechecks every property on each call, so a change to any single property refreshes all
		/// validation entries.
		/// </summary>
		protected override void Validate()
		{
			ValidateName();
			ValidateElement();
			ValidateContent();
			ValidateRestrictions();
			ValidateIncomingOwnsRelationships();
			ValidateSource();
			ValidateAdditionalChildren();
			ValidateReason();
			ValidateRisks();
			ValidateBenefitForStakeholder();
			ValidateIdentifier();
			ValidateIsReadOnly();
			ValidateSelectedStakeholder();
			ValidateLastOpenedDiagram();
			ValidateTabPositionSettings();
			ValidateFilteredPropertyTypes();
			ValidateHasFilteredUserPropertyValues();
			ValidateProcessResultAction();
			ValidateGoalDialogGoalDescriptiveLinksView();
			ValidateDialogSettings();
			ValidateElementDialogHistoryView();
		}

		private void ValidateName()
		{
			string error = null;
			// Null and the empty string both fail; a whitespace-only name passes.
			if (string.IsNullOrEmpty(_name))
			{
				error = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
			}
			SetValidationError("Name", error);
		}

		private void ValidateElement()
		{
			string error = null;
			SetValidationError("Element", error);
		}

		protected override List<ViewModel> GetChildren()
		{
			// Starts from the base children and appends this model's own children in a fixed
			// order: stakeholders, the four single children, then additional children.
			List<ViewModel> children = base.GetChildren();
			children.AddRange(_incomingOwnsRelationships);
			children.Add(_element);
			children.Add(_goalDialogGoalDescriptiveLinksView);
			children.Add(_dialogSettings);
			children.Add(_elementDialogHistoryView);
			children.AddRange(_additionalChildren);
			return children;
		}

		/// <summary>
		/// Routes a child to its field or collection by property name and writes fields directly,
		/// so no setter, Validate or PropertyChanged runs here. Names it doesn't know go to the
		/// base class. A child whose type doesn't match its property name fails the cast with
		/// InvalidCastException.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "IncomingOwnsRelationships")
			{
				_incomingOwnsRelationships.Add((OwningStakeholdersViewModel)childViewModel);
			}
		  else if (propertyName == "Element")
			{
				_element = (ElementStateViewModel)childViewModel;
			}
		  else if (propertyName == "GoalDialogGoalDescriptiveLinksView")
			{
				_goalDialogGoalDescriptiveLinksView = (GoalDialogGoalDescriptiveLinksViewModel)childViewModel;
			}
		  else if (propertyName == "DialogSettings")
			{
				_dialogSettings = (DialogSettingsViewModel)childViewModel;
			}
		  else if (propertyName == "ElementDialogHistoryView")
			{
				_elementDialogHistoryView = (ElementDialogHistoryViewModel)childViewModel;
			}
		  else if (propertyName == "AdditionalChildren")
			{
				_additionalChildren.Add(childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			// Runs for every branch, including the base-class one.
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var vd = (GoalDialogData)viewData;
			// Each assignment goes through its setter, so every changed value triggers a full
			// Validate and a change notification.
			Name = vd.Name;
			Content = vd.Content;
			Restrictions = vd.Restrictions;
			Source = vd.Source;
			Reason = vd.Reason;
			Risks = vd.Risks;
			BenefitForStakeholder = vd.BenefitForStakeholder;
			Identifier = vd.Identifier;
			TabPositionSettings = vd.TabPositionSettings;
			_incomingOwnsRelationships.CopyFromViewDataCollection<OwningStakeholdersViewData>(this, vd.IncomingOwnsRelationships);
			// Single children are null when the record has none, otherwise fetched or created
			// through ViewModelFactory with this model as owner.
			Element = vd.Element != null ? ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, vd.Element) : null;
			GoalDialogGoalDescriptiveLinksView = vd.GoalDialogGoalDescriptiveLinksView != null ? ViewModelFactory.GetOrCreate<GoalDialogGoalDescriptiveLinksViewModel>(this, vd.GoalDialogGoalDescriptiveLinksView) : null;
			DialogSettings = vd.DialogSettings != null ? ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, vd.DialogSettings) : null;
			ElementDialogHistoryView = vd.ElementDialogHistoryView != null ? ViewModelFactory.GetOrCreate<ElementDialogHistoryViewModel>(this, vd.ElementDialogHistoryView) : null;
			_additionalChildren.CopyFromViewDataCollection<ViewData>(this, vd.AdditionalChildren);

			// A newly loaded links child must pick up the current flag here, because the
			// PropertyChanged handler only fires when IsReadOnly itself changes.
			if (GoalDialogGoalDescriptiveLinksView is not null)
			{
				GoalDialogGoalDescriptiveLinksView.IsReadOnly = IsReadOnly;
			}

			// Must come after Element is assigned above. Example: property type names {Priority,
			// Cost} minus the filter list leave {Cost}, so the flag becomes true; names {Priority,
			// Stability} leave nothing, so it becomes false.
			if (Element != null && Element.HasUserPropertyValues)
			{
				HasFilteredUserPropertyValues = Element.UserProperties.Select(cur => cur.PropertyTypeName).Except(_FilteredPropertyTypesInternal).Any();
			} 
		}
 
		protected override void CopyToViewData(ViewData viewData)
		{
			var vd = (GoalDialogData)viewData;
			vd.Name = Name;
			vd.Content = Content;
			vd.Restrictions = Restrictions;
			vd.Source = Source;
			vd.Reason = Reason;
			vd.Risks = Risks;
			vd.BenefitForStakeholder = BenefitForStakeholder;
			vd.Identifier = Identifier;
			// Collections and single children are converted back to view data; a missing child is
			// written as null.
			vd.IncomingOwnsRelationships = _incomingOwnsRelationships.GetViewDataCollection<OwningStakeholdersViewData>();
			vd.Element = Element != null ? Element.GetViewData<ElementStateViewData>() : null;
			vd.GoalDialogGoalDescriptiveLinksView = GoalDialogGoalDescriptiveLinksView != null ? GoalDialogGoalDescriptiveLinksView.GetViewData<GoalDialogGoalDescriptiveLinksViewData>() : null;
			vd.DialogSettings = DialogSettings != null ? DialogSettings.GetViewData<DialogSettingsViewData>() : null;
			vd.TabPositionSettings = TabPositionSettings;
		}
 
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Yields the model's own entity id, or an empty sequence when it has none.
			if (this.EntityId != null)
			{
				yield return this.EntityId;
			}
		}

		public string Content
		{
			get
			{
				return _content;
			}
			set
			{
				if (_content != value)
				{
					var oldValue = _content;
					_content = value;
					Validate();
					FirePropertyChanged("Content");
				}
			}
		}

		private void ValidateContent()
		{
			string error = null;
			SetValidationError("Content", error);
		}

		public string Restrictions
		{
			get
			{
				return _restrictions;
			}
			set
			{
				if (_restrictions != value)
				{
					var oldValue = _restrictions;
					_restrictions = value;
					Validate();
					FirePropertyChanged("Restrictions");
				}
			}
		}

		private void ValidateRestrictions()
		{
			string error = null;
			SetValidationError("Restrictions", error);
		}

		public ReadOnlyObservableCollection<OwningStakeholdersViewModel> IncomingOwnsRelationships
		{
			get;
			private set;
		}

		public string Source
		{
			get
			{
				return _source;
			}
			set
			{
				if (_source != value)
				{
					var oldValue = _source;
					_source = value;
					Validate();
					FirePropertyChanged("Source");
				}
			}
		}

		/// <summary>
		/// With localInitialization the item is built and initialised here with this model's entity
		/// id; otherwise ViewModelService creates it. Either way it is added to the owned
		/// collection with this model as owner and then returned.
		/// </summary>
		public OwningStakeholdersViewModel CreateItemInIncomingOwnsRelationships(bool localInitialization)
		{
			OwningStakeholdersViewModel item;
			if (localInitialization)
			{
				item = new OwningStakeholdersViewModel();
				item.InitNew(this.EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<OwningStakeholdersViewModel>(this, 0);
			}
			_incomingOwnsRelationships.Add(this, item);
			return item;
		}

		private void ValidateSource()
		{
			string error = null;
			SetValidationError("Source", error);
		}

		/// <summary>
		/// Removal alone; no Validate or PropertyChanged is raised here.
		/// </summary>
		public void RemoveItemFromIncomingOwnsRelationships(OwningStakeholdersViewModel item)
		{
			_incomingOwnsRelationships.Remove(item);
		}

		public string Reason
		{
			get
			{
				return _reason;
			}
			set
			{
				if (_reason != value)
				{
					var oldValue = _reason;
					_reason = value;
					Validate();
					FirePropertyChanged("Reason");
				}
			}
		}

		public string Risks
		{
			get
			{
				return _risks;
			}
			set
			{
				if (_risks != value)
				{
					var oldValue = _risks;
					_risks = value;
					Validate();
					FirePropertyChanged("Risks");
				}
			}
		}

		public string BenefitForStakeholder
		{
			get
			{
				return _benefitForStakeholder;
			}
			set
			{
				if (_benefitForStakeholder != value)
				{
					var oldValue = _benefitForStakeholder;
					_benefitForStakeholder = value;
					Validate();
					FirePropertyChanged("BenefitForStakeholder");
				}
			}
		}

		public string Identifier
		{
			get
			{
				return _identifier;
			}
			set
			{
				if (_identifier != value)
				{
					var oldValue = _identifier;
					_identifier = value;
					Validate();
					FirePropertyChanged("Identifier");
				}
			}
		}

		public ReadOnlyObservableCollection<ViewModel> AdditionalChildren
		{
			get;
			private set;
		}

		public OwningStakeholdersViewModel SelectedStakeholder
		{
			get
			{
				return _selectedStakeholder;
			}
			set
			{
				// Unlike the data fields, a selection change does not rerun validation.
				if (!ReferenceEquals(_selectedStakeholder, value))
				{
					_selectedStakeholder = value;
					FirePropertyChanged("SelectedStakeholder", false);
				}
			}
		}

		private void ValidateReason()
		{
			string error = null;
			SetValidationError("Reason", error);
		}

		private void ValidateRisks()
		{
			string error = null;
			SetValidationError("Risks", error);
		}

		private void ValidateBenefitForStakeholder()
		{
			string error = null;
			SetValidationError("BenefitForStakeholder", error);
		}

		public bool IsReadOnly
		{
			get
			{
				return _isReadOnly;
			}
			set
			{
				// Returns early on no change, so the constructor's handler and listeners only see
				// real transitions.
				if (_isReadOnly == value)
				{
					return;
				}
				_isReadOnly = value;
				 FirePropertyChanged("IsReadOnly", false);
			}
		}

		private void ValidateIsReadOnly()
		{
			string error = null;
			SetValidationError("IsReadOnly", error);
		}

		private void ValidateSelectedStakeholder()
		{
			string error = null;
			SetValidationError("SelectedStakeholder", error);
		}

		public ViewModel LastOpenedDiagram
		{
			get
			{
				// When a parent exists the value lives on the parent. The cast requires that
				// parent to be a GoalNodeDialogModel, or an InvalidCastException is thrown, and
				// the local field is then neither read nor written.
				if (ParentViewModel != null)
				{
					return ((GoalNodeDialogModel)ParentViewModel).LastOpenedDiagram;
				}
				return _lastOpenedDiagram;
			}
			set
			{
				if (ParentViewModel != null)
				{
					((GoalNodeDialogModel)ParentViewModel).LastOpenedDiagram = value;
					return;
				}
				_lastOpenedDiagram = value;
			}
		}

		private void ValidateLastOpenedDiagram()
		{
			string error = null;
			SetValidationError("LastOpenedDiagram", error);
		}

		private void ValidateIdentifier()
		{
			string error = null;
			SetValidationError("Identifier", error);
		}

		public string TabPositionSettings
		{
			get
			{
				return _tabPositionSettings;
			}
			set
			{
				if (_tabPositionSettings != value)
				{
					var oldValue = _tabPositionSettings;
					_tabPositionSettings = value;
					Validate();
					FirePropertyChanged("TabPositionSettings");
				}
			}
		}

		private void ValidateTabPositionSettings()
		{
			string error = null;
			SetValidationError("TabPositionSettings", error);
		}

		private void ValidateIncomingOwnsRelationships()
		{
			string error = null;
			SetValidationError("IncomingOwnsRelationships", error);
		}

		private void ValidateAdditionalChildren()
		{
			string error = null;
			SetValidationError("AdditionalChildren", error);
		}

		private void ValidateFilteredPropertyTypes()
		{
			string error = null;
			SetValidationError("FilteredPropertyTypes", error);
		}

		private void ValidateHasFilteredUserPropertyValues()
		{
			string error = null;
			SetValidationError("HasFilteredUserPropertyValues", error);
		}

		private void ValidateGoalDialogGoalDescriptiveLinksView()
		{
			string error = null;
			SetValidationError("GoalDialogGoalDescriptiveLinksView", error);
		}

		private void ValidateProcessResultAction()
		{
			string error = null;
			SetValidationError("ProcessResultAction", error);
		}

		public GoalDialogGoalDescriptiveLinksViewModel GoalDialogGoalDescriptiveLinksView
		{
			get
			{
				return _goalDialogGoalDescriptiveLinksView;
			}
			set
			{
				if (!ReferenceEquals(_goalDialogGoalDescriptiveLinksView, value))
				{
					_goalDialogGoalDescriptiveLinksView = value;
					if (_goalDialogGoalDescriptiveLinksView is not null)
					{
						_goalDialogGoalDescriptiveLinksView.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("GoalDialogGoalDescriptiveLinksView");
				}
			}
		}

		public DialogSettingsViewModel DialogSettings
		{
			get
			{
				return _dialogSettings;
			}
			set
			{
				if (!ReferenceEquals(_dialogSettings, value))
				{
					_dialogSettings = value;
					if (_dialogSettings is not null)
					{
						_dialogSettings.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("DialogSettings");
				}
			}
		}

		private void ValidateDialogSettings()
		{
			string error = null;
			SetValidationError("DialogSettings", error);
		}

		public long GetCustomWidth()
		{
			// Gives 0 when no dialog settings are attached; GetCustomHeight below follows the same
			// rule.
			return this._dialogSettings?.Width ?? 0;
		}

		public long GetCustomHeight()
		{
			return this._dialogSettings?.Height ?? 0;
		}

		public ElementDialogHistoryViewModel ElementDialogHistoryView
		{
			get
			{
				return _elementDialogHistoryView;
			}
			// Private setter, so this child is only replaced by CopyFromViewData; AddChild sets
			// the field directly.
			private set
			{
				if (!ReferenceEquals(_elementDialogHistoryView, value))
				{
					_elementDialogHistoryView = value;
					if (_elementDialogHistoryView is not null)
					{
						_elementDialogHistoryView.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("ElementDialogHistoryView");
				}
			}
		}

		private void ValidateElementDialogHistoryView()
		{
			string error = null;
			SetValidationError("ElementDialogHistoryView", error);
		}
	}
}
