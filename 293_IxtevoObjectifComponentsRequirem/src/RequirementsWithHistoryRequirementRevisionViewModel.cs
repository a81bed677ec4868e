/*
 * Presents one requirement revision row with history data, loaded from
 * RequirementsWithHistoryRequirementRevisionViewData by CopyFromViewData. The setters of the
 * indexed properties, other than TimeStamp, re-run the whole Validate chain and raise "Item[]", so
 * bindings that go through the string indexer refresh as well. The indexer reaches the fixed
 * properties by name and sends any other key to the AdditionalValues dictionary, which is the same
 * instance the view data holds. Child view models come from ElementHistoryEntryView and from the
 * additional child rows collection, which GetChildren and GetTreeGridChildRows hand out.
 * CopyToViewData writes back only part of what CopyFromViewData reads.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
	[ViewModel(typeof(RequirementsWithHistoryRequirementRevisionViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.None, SupportedExtendedViewModelCommandKind.Dynamic)]
	public partial class RequirementsWithHistoryRequirementRevisionViewModel
		: ValidatingViewModel
	{
        private string _identifier;
        ///<summary>
        ///Gets or sets a value of string for the property Identifier.
        ///</summary>
        public string Identifier
		{
			get { return _identifier; }
			set
			{
				// Strings are compared by value, so setting an equal string raises no events and
				// skips validation.
				if (_identifier != value)
				{
					string oldValue = _identifier;
					_identifier = value;
					Validate();
					FirePropertyChanged("Identifier");
					FirePropertyChanged("Item[]");
				}
			}
		}

        private string _name;
        ///<summary>
        ///Gets or sets a value of string for the property Name.
        ///</summary>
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
					FirePropertyChanged("Item[]");
				}
			}
		}

        private string _stereoTypeName;
        ///<summary>
        ///Gets or sets a value of string for the property StereoTypeName.
        ///</summary>
        public string StereoTypeName
		{
			get { return _stereoTypeName; }
			set
			{
				if (_stereoTypeName != value)
				{
					string oldValue = _stereoTypeName;
					_stereoTypeName = value;
					Validate();
					FirePropertyChanged("StereoTypeName");
					FirePropertyChanged("Item[]");
				}
			}
		}

        private byte[] _currentStateIcon;
        ///<summary>
        ///Gets or sets a value of byte[] for the property CurrentStateIcon.
        ///</summary>
        public byte[] CurrentStateIcon
		{
			get { return _currentStateIcon; }
			set
			{
				// Arrays are compared by reference: a new array with the same bytes still counts
				// as a change and raises both events.
				if (_currentStateIcon != value)
				{
					byte[] oldValue = _currentStateIcon;
					_currentStateIcon = value;
					Validate();
					FirePropertyChanged("CurrentStateIcon");
					FirePropertyChanged("Item[]");
				}
			}
		}

        private string _currentStateName;
        ///<summary>
        ///Gets or sets a value of string for the property CurrentStateName.
        ///</summary>
        public string CurrentStateName
		{
			get { return _currentStateName; }
			set
			{
				if (_currentStateName != value)
				{
					string oldValue = _currentStateName;
					_currentStateName = value;
					Validate();
					FirePropertyChanged("CurrentStateName");
					FirePropertyChanged("Item[]");
				}
			}
		}

        private EntityId _stereoTypeId;
        ///<summary>
        ///Gets or sets a value of EntityId for the property StereoTypeId.
        ///</summary>
        public EntityId StereoTypeId
		{
			get { return _stereoTypeId; }
			set
			{
                // Unlike the other scalar setters, this one always assigns, validates and raises
                // "Item[]"; only the property event depends on a change.
                EntityId oldValue = _stereoTypeId;
				_stereoTypeId = value;
				Validate();
                // The property event fires when the id goes from null to a value, or when
                // EqualsIgnoreVersion reports the old and new ids unequal; replacing null with
                // null raises only "Item[]".
                if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
				{
					FirePropertyChanged("StereoTypeId");
				}
				FirePropertyChanged("Item[]");
			}
		}

        private EntityId _currentStateId;
        ///<summary>
        ///Gets or sets a value of EntityId for the property CurrentStateId.
        ///</summary>
        public EntityId CurrentStateId
		{
			get { return _currentStateId; }
			set
			{
                // Same rule as StereoTypeId: the property event depends on the id changing, while
                // "Item[]" is raised on every assignment.
                EntityId oldValue = _currentStateId;
				_currentStateId = value;
				Validate();
                if (oldValue == null && _currentStateId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_currentStateId))
				{
					FirePropertyChanged("CurrentStateId");
				}
				FirePropertyChanged("Item[]");
			}
		}


        private DateTime _date;
        ///<summary>
        ///Gets or sets a value of DateTime for the property Date.
        ///</summary>
        public DateTime Date
		{
			get { return _date; }
			set
			{
				if (_date != value)
				{
					DateTime oldValue = _date;
					_date = value;
					Validate();
					FirePropertyChanged("Date");
					FirePropertyChanged("Item[]");
				}
			}
		}

        private string _userName;
        ///<summary>
        ///Gets or sets a value of string for the property UserName.
        ///</summary>
        public string UserName
		{
			get { return _userName; }
			set
			{
				if (_userName != value)
				{
					string oldValue = _userName;
					_userName = value;
					Validate();
					FirePropertyChanged("UserName");
					FirePropertyChanged("Item[]");
				}
			}
		}

        private string _description;
        ///<summary>
        ///Gets or sets a value of string for the property Description.
        ///</summary>
        public string Description
		{
			get { return _description; }
			set
			{
				if (_description != value)
				{
					string oldValue = _description;
					_description = value;
					Validate();
					FirePropertyChanged("Description");
					FirePropertyChanged("Item[]");
				}
			}
		}

        private string _stereoTypeHierarchy;
        ///<summary>
        ///Gets or sets a value of string for the property StereoTypeHierarchy.
        ///</summary>
        public string StereoTypeHierarchy
		{
			get { return _stereoTypeHierarchy; }
			set
			{
				if (_stereoTypeHierarchy != value)
				{
					string oldValue = _stereoTypeHierarchy;
					_stereoTypeHierarchy = value;
					Validate();
					FirePropertyChanged("StereoTypeHierarchy");
					FirePropertyChanged("Item[]");
				}
			}
		}

        private long _entityVersion;
        ///<summary>
        ///Gets or sets a value of long for the property EntityVersion.
        ///</summary>
        public long EntityVersion
		{
			get { return _entityVersion; }
			set
			{
				if (_entityVersion != value)
				{
					long oldValue = _entityVersion;
					_entityVersion = value;
					Validate();
					FirePropertyChanged("EntityVersion");
					FirePropertyChanged("Item[]");
				}
			}
		}


		private ElementHistoryEntryViewModel _elementHistoryEntryView;

		/// <summary>
		/// Unlike the scalar setters this raises no "Item[]" event, and the indexer has no key for
		/// this property.
		/// </summary>
		public ElementHistoryEntryViewModel ElementHistoryEntryView
		{
			get { return _elementHistoryEntryView; }
			set
			{
				if (!ReferenceEquals(_elementHistoryEntryView, value))
				{
					_elementHistoryEntryView = value;
					if (_elementHistoryEntryView != null)
					{
						_elementHistoryEntryView.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("ElementHistoryEntryView");
				}
			}
		}
		private Dictionary<string, object> _additionalValues;
		///<summary>
		///Gets or sets a value of Dictionary of string, object for the property AdditionalValues.
		///</summary>
		public Dictionary<string, object> AdditionalValues
		{
			get { return _additionalValues; }
			private set
			{
				// Compared by reference, so changing entries of the current dictionary raises
				// nothing here; the indexer setter raises "Item[]" itself for its own writes.
				if (!ReferenceEquals(_additionalValues, value))
				{
					Dictionary<string, object> oldValue = _additionalValues;
					_additionalValues = value;
					Validate();
					FirePropertyChanged("AdditionalValues");
					FirePropertyChanged("Item[]");
				}
			}
		}
		#region Indexer
		/// <summary>
		/// The getter reads AdditionalValues first, then the fixed property names, and returns null
		/// for any unknown key. The setter assigns the fixed names through their properties, which
		/// casts the value and throws on a wrong type. Any other key is written into
		/// AdditionalValues, which is created if it is still null.
		/// </summary>
		public object this[string index]
		{
			get
			{
				// A dictionary entry wins over a fixed property of the same name; for example,
				// with AdditionalValues holding "Name", this["Name"] returns that entry even after
				// the setter below has changed the Name property.
				if ((_additionalValues != null) && (_additionalValues.ContainsKey(index)))
				{
					return _additionalValues[index];
				}

				if (index == "Date")
				{
					return Date;
				}

				if (index == "UserName")
				{
					return UserName;
				}

				if (index == "Description")
				{
					return Description;
				}

				if (index == "StereoTypeHierarchy")
				{
					return StereoTypeHierarchy;
				}

				if (index == "EntityVersion")
				{
					return EntityVersion;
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

				// TimeStamp can be read here but has no branch in the setter, so writing
				// "TimeStamp" through the indexer stores a dictionary entry that then shadows this
				// property on reads.
				if (index == "TimeStamp")
				{
					return TimeStamp;
				}

				return null;
			}
			set
			{
				if (index == "Date")
				{
					// Unboxing needs the exact type: a null value throws a NullReferenceException
					// here, and a boxed string throws an InvalidCastException.
					Date = (DateTime)value;
					return;
				}

				if (index == "UserName")
				{
					UserName = (string)value;
					return;
				}

				if (index == "Description")
				{
					Description = (string)value;
					return;
				}

				if (index == "StereoTypeHierarchy")
				{
					StereoTypeHierarchy = (string)value;
					return;
				}

				if (index == "EntityVersion")
				{
					// The value must be a boxed long; a boxed int such as 5 throws an
					// InvalidCastException here.
					EntityVersion = (long)value;
					return;
				}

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
				
				// Writing here goes into the same dictionary instance that CopyFromViewData took
				// from the view data (created here when there is none), and raises only "Item[]".
				(_additionalValues ??= new Dictionary<string, object>())[index] = value;
				FirePropertyChanged("Item[]");
			}
		}
		#endregion
		/// <summary>
		/// Created once and never replaced; AddChild and CopyFromViewData fill it.
		/// </summary>
		readonly ViewModelCollection<ViewModel> _additionalChildRows  = new ViewModelCollection<ViewModel>();
		/// <summary>
		/// Each read wraps the same collection in a new read-only view, so the wrapper instances
		/// differ between reads while the items are shared.
		/// </summary>
		public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows => new ReadOnlyObservableCollection<ViewModel>(_additionalChildRows);
        /// <summary>
        /// Returns a new list with only the additional child rows, without ElementHistoryEntryView;
        /// changing that list leaves the collection as it was.
        /// </summary>
        public List<ViewModel> GetTreeGridChildRows()
        {
            List<ViewModel> childRows = new List<ViewModel>();
            childRows.AddRange(_additionalChildRows.Cast<ViewModel>());
            return childRows;
        }
		public RequirementsWithHistoryRequirementRevisionViewModel()
			: base()
		{
		}

		/// <summary>
		/// Called by every validating setter, so changing one property re-runs all fifteen checks,
		/// ending with ValidateTimeStamp, which is declared with the TimeStamp property.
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
			ValidateDate();
			ValidateUserName();
			ValidateDescription();
			ValidateStereoTypeHierarchy();
			ValidateEntityVersion();
			ValidateElementHistoryEntryView();
			ValidateAdditionalValues();
			ValidateTimeStamp();
		}

		private void ValidateIdentifier()
		{
			// Each of these checks passes a null message; none of them inspects the property
			// value.
			string errorMessage = null;
			SetValidationError(nameof(Identifier), errorMessage);
		}

		private void ValidateName()
		{
			string errorMessage = null;
			SetValidationError(nameof(Name), errorMessage);
		}

		private void ValidateStereoTypeName()
		{
			string errorMessage = null;
			SetValidationError(nameof(StereoTypeName), errorMessage);
		}

		private void ValidateCurrentStateIcon()
		{
			string errorMessage = null;
			SetValidationError(nameof(CurrentStateIcon), errorMessage);
		}

		private void ValidateCurrentStateName()
		{
			string errorMessage = null;
			SetValidationError(nameof(CurrentStateName), errorMessage);
		}

		private void ValidateStereoTypeId()
		{
			string errorMessage = null;
			SetValidationError(nameof(StereoTypeId), errorMessage);
		}

		private void ValidateCurrentStateId()
		{
			string errorMessage = null;
			SetValidationError(nameof(CurrentStateId), errorMessage);
		}

		private void ValidateDate()
		{
			string errorMessage = null;
			SetValidationError(nameof(Date), errorMessage);
		}

		private void ValidateUserName()
		{
			string errorMessage = null;
			SetValidationError(nameof(UserName), errorMessage);
		}

		private void ValidateDescription()
		{
			string errorMessage = null;
			SetValidationError(nameof(Description), errorMessage);
		}

		private void ValidateStereoTypeHierarchy()
		{
			string errorMessage = null;
			SetValidationError(nameof(StereoTypeHierarchy), errorMessage);
		}

		private void ValidateEntityVersion()
		{
			string errorMessage = null;
			SetValidationError(nameof(EntityVersion), errorMessage);
		}

		private void ValidateElementHistoryEntryView()
		{
			string errorMessage = null;
			SetValidationError(nameof(ElementHistoryEntryView), errorMessage);
		}

		private void ValidateAdditionalValues()
		{
			string errorMessage = null;
			SetValidationError(nameof(AdditionalValues), errorMessage);
		}
		protected override List<ViewModel> GetChildren()
		{
			var childRows = base.GetChildren();
			// Base children come first, then the history entry view even when it is null, then
			// every additional child row.
			childRows.Add(_elementHistoryEntryView);
		    childRows.AddRange(_additionalChildRows.Cast<ViewModel>());
			return childRows;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "ElementHistoryEntryView")
			{
				// Set directly, bypassing the setter's validation and change event; the parent
				// link is set after the branches for every property name.
				_elementHistoryEntryView = (ElementHistoryEntryViewModel)childViewModel;
			}
			else if (propertyName == "AdditionalChildRows")
			{
				// Appends rather than replaces, so each call with this name adds one more row.
				_additionalChildRows.Add(childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (RequirementsWithHistoryRequirementRevisionViewData)viewData;
			// Each assignment goes through a setter, so validation runs once for every value that
			// changes while loading; TimeStamp's setter only raises events.
			Date = data.Date;
			UserName = data.UserName;
			Description = data.Description;
			StereoTypeHierarchy = data.StereoTypeHierarchy;
			EntityVersion = data.EntityVersion;
			Identifier = data.Identifier;
			Name = data.Name;
			StereoTypeName = data.StereoTypeName;
			CurrentStateIcon = data.CurrentStateIcon;
			CurrentStateName = data.CurrentStateName;
			StereoTypeId = data.StereoTypeId;
			CurrentStateId = data.CurrentStateId;
			TimeStamp = data.TimeStamp;

			// The factory receives this row as the parent; a null entry in the view data clears
			// the child.
			ElementHistoryEntryView = data.ElementHistoryEntryView != null ? ViewModelFactory.GetOrCreate<ElementHistoryEntryViewModel>(this, data.ElementHistoryEntryView) : null;

            // Fills the child row collection from the view data's AdditionalChildRows, passing
            // this row along.
            _additionalChildRows.CopyFromViewDataCollection(this, data.AdditionalChildRows);
			// Assigned last and by reference, so this view model and the view data hold the same
			// dictionary afterwards.
			AdditionalValues = data.AdditionalValues;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (RequirementsWithHistoryRequirementRevisionViewData)viewData;
			// Only these fields, the history entry view and AdditionalValues are written back;
			// Date, UserName, Description, StereoTypeHierarchy, EntityVersion, TimeStamp and the
			// child rows are left as the view data already has them.
			data.Identifier = Identifier;
			data.Name = Name;
			data.StereoTypeName = StereoTypeName;
			data.CurrentStateIcon = CurrentStateIcon;
			data.CurrentStateName = CurrentStateName;
			data.StereoTypeId = StereoTypeId;
			data.CurrentStateId = CurrentStateId;

			// A missing history entry view is written as null; otherwise its own view data is
			// taken.
			data.ElementHistoryEntryView = this.ElementHistoryEntryView == null ? null : ElementHistoryEntryView.GetViewData<ElementHistoryEntryViewData>();
			data.AdditionalValues = AdditionalValues;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Yields up to three ids in this order, skipping nulls; for example, with only
			// CurrentStateId set it yields just that one.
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
		protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
		{
			// Returns the history entry view's id in a one-item list, or an empty list when there
			// is no history entry view.
			if (ElementHistoryEntryView != null)
			{
				return new List<EntityId>() { ElementHistoryEntryView.EntityId };
			}

			return new List<EntityId>() { };
		}
	}
}
