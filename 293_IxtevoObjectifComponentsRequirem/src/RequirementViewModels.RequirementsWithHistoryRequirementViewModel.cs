/*
 * A row view model for a requirement and its revision history. It holds scalar fields, the child
 * collections Revisions, AssociatedProjectUserViews and AdditionalChildRows, and a string indexer
 * that reads and writes the named properties or an open dictionary of extra values.
 * CopyFromViewData fills the model from a RequirementsWithHistoryRequirementViewData, and
 * CopyToViewData writes part of it back. Each property setter runs the full Validate pass and
 * raises both its own change event and "Item[]", so bindings made through the indexer refresh
 * along with direct bindings.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
	/// <summary>
	/// Binds this view model to RequirementsWithHistoryRequirementViewData, which is the type
	/// CopyFromViewData and CopyToViewData cast to.
	/// </summary>
	[ViewModelAttribute(typeof(RequirementsWithHistoryRequirementViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic | SupportedExtendedViewModelCommandKind.Dynamic | SupportedExtendedViewModelCommandKind.GenericDynamic)]
	public class RequirementsWithHistoryRequirementViewModel: ValidatingViewModel
	{
		/// <summary>
		/// Extra child rows supplied by the view data; they appear in GetChildren and
		/// GetTreeGridChildRows but not in SubElements.
		/// </summary>
		private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();
		private readonly ViewModelCollection<RequirementsWithHistoryRequirementRevisionViewModel> _revisions = new ViewModelCollection<RequirementsWithHistoryRequirementRevisionViewModel>();
		private readonly ViewModelCollection<RequirementsWithHistoryAssociatedProjectUserViewModel> _associatedProjectUserViews = new ViewModelCollection<RequirementsWithHistoryAssociatedProjectUserViewModel>();
		/// <summary>
		/// Built once in the constructor and never replaced, so SubElements returns the same list
		/// for the whole life of the object.
		/// </summary>
		private ObservableCompositeList _subElements;

		public ObservableCompositeList SubElements
		{
			get => _subElements;
		}

		private void InitSubElements()
		{
			// The composite list holds only the Revisions wrapper, so it tracks revisions but not
			// project users or additional rows.
			var content = new ObservableCompositeList();

			content.AddList(Revisions);

			_subElements = content;
		}

		/// <summary>
		/// Plain auto-property: changing it raises no change event and does not run Validate.
		/// </summary>
		public bool IsExpanded { get; set; }

		private string _identifier;
		
		public string Identifier
		{
			get => _identifier;
			set
			{
				// Equal strings leave the value alone, so no validation and no events run for
				// them.
				if (_identifier != value)
				{
					_ = _identifier;
					_identifier = value;
					Validate();
					FirePropertyChanged("Identifier");
					// "Item[]" tells indexer bindings such as this["Identifier"] that the value
					// they read has changed.
					FirePropertyChanged("Item[]");
				}
			}
		}
		
		private string _name;
		
		public string Name
		{
			get => _name;
			set
			{
				if (_name != value)
				{
					_ = _name;
					_name = value;
					Validate();
					FirePropertyChanged("Name");
					FirePropertyChanged("Item[]");
				}
			}
		}
		
		private string _stereoTypeName;
		
		public string StereoTypeName
		{
			get => _stereoTypeName;
			set
			{
				if (_stereoTypeName != value)
				{
					_ = _stereoTypeName;
					_stereoTypeName = value;
					Validate();
					FirePropertyChanged("StereoTypeName");
					FirePropertyChanged("Item[]");
				}
			}
		}
		
		private byte[] _currentStateIcon;
		
		public byte[] CurrentStateIcon
		{
			get => _currentStateIcon;
			set
			{
				// Compared by reference, so changing bytes inside the same array in place raises
				// no event.
				if (!ReferenceEquals(_currentStateIcon, value))
				{
					_ = _currentStateIcon;
					_currentStateIcon = value;
					Validate();
					FirePropertyChanged("CurrentStateIcon");
					FirePropertyChanged("Item[]");
				}
			}
		}
		
		private string _currentStateName;
		
		public string CurrentStateName
		{
			get => _currentStateName;
			set
			{
				if (_currentStateName != value)
				{
					_ = _currentStateName;
					_currentStateName = value;
					Validate();
					FirePropertyChanged("CurrentStateName");
					FirePropertyChanged("Item[]");
				}
			}
		}
		
		private EntityId _stereoTypeId;
		
		public EntityId StereoTypeId
		{
			get => _stereoTypeId;
			set
			{
				// Unlike the string setters, this assigns and validates on every call and always
				// raises "Item[]".
				var oldValue = _stereoTypeId;
				_stereoTypeId = value;

				Validate();
				// The named event fires when the id goes from null to a value, or when the old id
				// does not match the new one ignoring version; null to null raises only "Item[]".
				if ((oldValue == null && _stereoTypeId != null)
					|| (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
				{
					FirePropertyChanged("StereoTypeId");
				}
				FirePropertyChanged("Item[]");
			}
		}
		
		private EntityId _currentStateId;
		
		public EntityId CurrentStateId
		{
			get => _currentStateId;
			set
			{
				var oldValue = _currentStateId;
				_currentStateId = value;

				Validate();
				if ((oldValue == null && _currentStateId != null)
					|| (oldValue != null && !oldValue.EqualsIgnoreVersion(_currentStateId)))
				{
					FirePropertyChanged("CurrentStateId");
				}
				FirePropertyChanged("Item[]");
			}
		}
		
		public ReadOnlyObservableCollection<RequirementsWithHistoryRequirementRevisionViewModel> Revisions { get; }

		/// <summary>
		/// Create and add new item to the Revisions collection.
		/// </summary>
		public RequirementsWithHistoryRequirementRevisionViewModel CreateItemInRevisions(bool localInitialization)
		{
			RequirementsWithHistoryRequirementRevisionViewModel childViewModel;
			// True builds the child locally and starts it against this requirement's EntityId;
			// false has ViewModelService build it with this as parent.
			if (localInitialization)
			{
				childViewModel = new RequirementsWithHistoryRequirementRevisionViewModel();
				childViewModel.InitNew(EntityId, this);
			}
			else
			{
				childViewModel = ViewModelService.InitViewModel<RequirementsWithHistoryRequirementRevisionViewModel>(this, 0, null);
			}
			// Either way the child is added to the backing collection, so it shows up in Revisions
			// and SubElements.
			_revisions.Add(this, childViewModel);
			return childViewModel;
		}
		
		private Dictionary<string, object> _additionalValues;
		
		public Dictionary<string, object> AdditionalValues
		{
			get => _additionalValues;
			// The setter is private; the indexer setter uses it to create the dictionary on the
			// first unknown key.
			private set
			{
				if (!ReferenceEquals(_additionalValues, value))
				{
					_ = _additionalValues;
					_additionalValues = value;
					Validate();
					FirePropertyChanged("AdditionalValues");
					FirePropertyChanged("Item[]");
				}
			}
		}
		
		public object this[string index]
		{
			get
			{
				// The dictionary is checked first, so an extra value stored under a key such as
				// "Name" hides the real property when read here.
				if (_additionalValues != null && _additionalValues.ContainsKey(index))
				{
					return _additionalValues[index];
				}
				if (index == "Identifier")
				{
					return Identifier;
				}
				if (index == "Name")
				{
					return Name;
				}
				if (index == "StereoTypeName")
				{
					return StereoTypeName;
				}
				if (index == "CurrentStateIcon")
				{
					return CurrentStateIcon;
				}
				if (index == "CurrentStateName")
				{
					return CurrentStateName;
				}
				if (index == "StereoTypeId")
				{
					return StereoTypeId;
				}
				if (index == "CurrentStateId")
				{
					return CurrentStateId;
				}
				if (index == "StereoTypeHierarchy")
				{
					return StereoTypeHierarchy;
				}
				if (index == "AssociatedProjectUsers")
				{
					return AssociatedProjectUsers;
				}
				if (index == "TimeStamp")
				{
					return TimeStamp;
				}
				// Unknown keys that are not in the dictionary read as null instead of throwing.
				return null;
			}
			set
			{
				// The named properties are matched before the dictionary, so writing "Name" always
				// goes to the property and never to the dictionary.
				if (index == "Identifier")
				{
					Identifier = (string)value;
					return;
				}
				if (index == "Name")
				{
					Name = (string)value;
					return;
				}
				if (index == "StereoTypeName")
				{
					StereoTypeName = (string)value;
					return;
				}
				if (index == "CurrentStateIcon")
				{
					CurrentStateIcon = (byte[])value;
					return;
				}
				if (index == "CurrentStateName")
				{
					CurrentStateName = (string)value;
					return;
				}
				if (index == "StereoTypeId")
				{
					StereoTypeId = (EntityId)value;
					return;
				}
				if (index == "CurrentStateId")
				{
					CurrentStateId = (EntityId)value;
					return;
				}
				if (index == "StereoTypeHierarchy")
				{
					StereoTypeHierarchy = (string)value;
					return;
				}
				if (index == "AssociatedProjectUsers")
				{
					AssociatedProjectUsers = (string)value;
					return;
				}
				if (index == "TimeStamp")
				{
					// Unboxing to DateTime means a null value for "TimeStamp" throws, while the
					// other casts accept null.
					TimeStamp = (System.DateTime)value;
					return;
				}
				// The first unknown key creates the dictionary through AdditionalValues, which
				// also validates and raises events before the value is stored.
				if (_additionalValues == null)
				{
					AdditionalValues = new Dictionary<string, object>();
				}
				// Writing an existing key overwrites it; only "Item[]" is raised for the stored
				// value.
				_additionalValues[index] = value;
				FirePropertyChanged("Item[]");
			}
		}
		
		public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows
		{
			// Each read wraps the backing collection in a new read-only view, so two reads return
			// different instances over the same items.
			get => new ReadOnlyObservableCollection<ViewModel>(_additionalChildRows);
		}

		/// <summary>
		/// Builds a new list of revisions followed by additional child rows; associated project
		/// user views are left out of the tree grid.
		/// </summary>
		public List<ViewModel> GetTreeGridChildRows()
		{
			var childViewModels = new List<ViewModel>();
			childViewModels.AddRange(_revisions.Select(item => (ViewModel)item));
			childViewModels.AddRange(_additionalChildRows);
			return childViewModels;
		}
		
		/// <summary>
		/// Every setter calls this, so one change re-runs every check below.
		/// </summary>
		protected override void Validate()
		{
			ValidateIdentifier();
			ValidateName();
			ValidateStereoTypeName();
			ValidateCurrentStateIcon();
			ValidateCurrentStateName();
			ValidateStereoTypeId();
			ValidateCurrentStateId();
			ValidateStereoTypeHierarchy();
			ValidateAdditionalValues();
			ValidateRevisions();
			ValidateIsExpanded();
			ValidateAssociatedProjectUsers();
			ValidateAssociatedProjectUserViews();
			ValidateTimeStamp();
		}
		
		private void ValidateIdentifier()
		{
			// A null error string clears any earlier error on the property; each check in this
			// class passes null.
			string errorString = null;
			SetValidationError("Identifier", errorString);
		}
		
		private void ValidateName()
		{
			string errorString = null;
			SetValidationError("Name", errorString);
		}
		
		private void ValidateStereoTypeName()
		{
			string errorString = null;
			SetValidationError("StereoTypeName", errorString);
		}
		
		private void ValidateCurrentStateIcon()
		{
			string errorString = null;
			SetValidationError("CurrentStateIcon", errorString);
		}
		
		private void ValidateCurrentStateName()
		{
			string errorString = null;
			SetValidationError("CurrentStateName", errorString);
		}
		
		private void ValidateStereoTypeId()
		{
			string errorString = null;
			SetValidationError("StereoTypeId", errorString);
		}
		
		private void ValidateCurrentStateId()
		{
			string errorString = null;
			SetValidationError("CurrentStateId", errorString);
		}
		
		private void ValidateRevisions()
		{
			string errorString = null;
			SetValidationError("Revisions", errorString);
		}
		private void ValidateAdditionalValues()
		{
			string errorString = null;
			SetValidationError("AdditionalValues", errorString);
		}
		
		protected override List<ViewModel> GetChildren()
		{
			// Appends revisions, then project user views, then additional rows after whatever the
			// base class returns.
			var childViewModels = base.GetChildren();
			childViewModels.AddRange(_revisions.Cast<ViewModel>());
			childViewModels.AddRange(_associatedProjectUserViews.Cast<ViewModel>());
			childViewModels.AddRange(_additionalChildRows.Cast<ViewModel>());
			return childViewModels;
		}
		
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// The property name picks the target collection; the casts throw if the child does not
			// have the matching type.
			if (propertyName == "Revisions")
			{
				_revisions.Add((RequirementsWithHistoryRequirementRevisionViewModel) childViewModel);
			}
			else if (propertyName == "AssociatedProjectUserViews")
			{
				_associatedProjectUserViews.Add((RequirementsWithHistoryAssociatedProjectUserViewModel) childViewModel);
			}
			else if (propertyName == "AdditionalChildRows")
			{
				_additionalChildRows.Add(childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			// Runs for every branch, including the one that falls through to the base class.
			childViewModel.SetParentViewModel(this);
		}
		
		protected override void CopyFromViewData(ViewData viewData)
		{
			// The cast throws if the view data is of any other type.
			var viewDataTyped = (RequirementsWithHistoryRequirementViewData)viewData;
			// Scalars are copied first, and each setter that sees a change runs Validate and
			// raises events.
			Identifier = viewDataTyped.Identifier;
			Name = viewDataTyped.Name;
			StereoTypeName = viewDataTyped.StereoTypeName;
			CurrentStateIcon = viewDataTyped.CurrentStateIcon;
			CurrentStateName = viewDataTyped.CurrentStateName;
			StereoTypeId = viewDataTyped.StereoTypeId;
			CurrentStateId = viewDataTyped.CurrentStateId;
			StereoTypeHierarchy = viewDataTyped.StereoTypeHierarchy;
			AssociatedProjectUsers = viewDataTyped.AssociatedProjectUsers;
			TimeStamp = viewDataTyped.TimeStamp;
			
			// The three child collections are rebuilt from the view data with this model as their
			// parent.
			_revisions.CopyFromViewDataCollection(this, viewDataTyped.Revisions);
			_associatedProjectUserViews.CopyFromViewDataCollection(this, viewDataTyped.AssociatedProjectUserViews);
			_additionalChildRows.CopyFromViewDataCollection(this, viewDataTyped.AdditionalChildRows);
			// Assigned last and by reference, so the model and the view data share the same
			// dictionary.
			AdditionalValues = viewDataTyped.AdditionalValues;
		}
		
		protected override void CopyToViewData(ViewData viewData)
		{
			// Only these scalars and the extra-values dictionary are written back;
			// StereoTypeHierarchy, AssociatedProjectUsers and the child collections are not copied
			// here.
			var viewDataTyped = (RequirementsWithHistoryRequirementViewData)viewData;
			viewDataTyped.Identifier = Identifier;
			viewDataTyped.Name = Name;
			viewDataTyped.StereoTypeName = StereoTypeName;
			viewDataTyped.CurrentStateIcon = CurrentStateIcon;
			viewDataTyped.CurrentStateName = CurrentStateName;
			viewDataTyped.StereoTypeId = StereoTypeId;
			viewDataTyped.CurrentStateId = CurrentStateId;
			viewDataTyped.TimeStamp = TimeStamp;
			
			viewDataTyped.AdditionalValues = AdditionalValues;
		}
		
		/// <summary>
		/// Lazily yields this row's own id, then the stereotype id, then the state id, skipping
		/// each one that is null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
			if (StereoTypeId != null)
			{
				yield return StereoTypeId;
			}
			if (CurrentStateId != null)
			{
				yield return CurrentStateId;
			}
		}
		
		/// <summary>
		/// Remove item from the Revisions collection.
		/// </summary>
		public void RemoveItemFromRevisions(RequirementsWithHistoryRequirementRevisionViewModel item)
		{
			// Removes only from the backing collection; Revisions and SubElements reflect the
			// change through their wrappers.
			_revisions.Remove(item);
		}

		public RequirementsWithHistoryRequirementViewModel()
		{
			// The wrappers must exist before InitSubElements runs, because that method adds
			// Revisions to the composite list.
			Revisions = new ReadOnlyObservableCollection<RequirementsWithHistoryRequirementRevisionViewModel>(_revisions);
			AssociatedProjectUserViews = new ReadOnlyObservableCollection<RequirementsWithHistoryAssociatedProjectUserViewModel>(_associatedProjectUserViews);
			InitSubElements();
			// Only the project user views are registered for observation here.
			ObserveChildren(_associatedProjectUserViews);
		}

		private string _stereoTypeHierarchy;

		public string StereoTypeHierarchy
		{
			get => _stereoTypeHierarchy;
			set
			{
				if (_stereoTypeHierarchy != value)
				{
					_ = _stereoTypeHierarchy;
					_stereoTypeHierarchy = value;
					Validate();
					FirePropertyChanged("StereoTypeHierarchy");
					FirePropertyChanged("Item[]");
				}
			}
		}

		private void ValidateStereoTypeHierarchy()
		{
			string errorString = null;
			SetValidationError("StereoTypeHierarchy", errorString);
		}

		private void ValidateIsExpanded()
		{
			string errorString = null;
			SetValidationError("IsExpanded", errorString);
		}
		
		/// <summary>
		/// Holds the project users as a single string; it is separate from the
		/// AssociatedProjectUserViews child collection.
		/// </summary>
		private string _associatedProjectUsers;
		
		public string AssociatedProjectUsers
		{
			get => _associatedProjectUsers;
			set
			{
				if (_associatedProjectUsers != value)
				{
					_ = _associatedProjectUsers;
					_associatedProjectUsers = value;
					Validate();
					FirePropertyChanged("AssociatedProjectUsers");
					FirePropertyChanged("Item[]");
				}
			}
		}
		
		public ReadOnlyObservableCollection<RequirementsWithHistoryAssociatedProjectUserViewModel> AssociatedProjectUserViews { get; }

		private void ValidateAssociatedProjectUsers()
		{
			string errorString = null;
			SetValidationError("AssociatedProjectUsers", errorString);
		}

		private void ValidateAssociatedProjectUserViews()
		{
			string errorString = null;
			SetValidationError("AssociatedProjectUserViews", errorString);
		}
		
		private System.DateTime _timeStamp;
		
		public System.DateTime TimeStamp
		{
			get => _timeStamp;
			set
			{
				// DateTime uses value equality, so setting the same instant again raises no event.
				if (_timeStamp != value)
				{
					_ = _timeStamp;
					_timeStamp = value;
					Validate();
					FirePropertyChanged("TimeStamp");
					FirePropertyChanged("Item[]");
				}
			}
		}
		
		private void ValidateTimeStamp()
		{
			string errorString = null;
			SetValidationError("TimeStamp", errorString);
		}
	}
}
