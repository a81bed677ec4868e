/*
 * Holds one activity row of a tree grid, with its scheduling, workload, budget and cost figures,
 * and child rows of three kinds: realize relationships, child activities and additional rows.
 * CopyFromViewData pushes a view data object through the property setters and fills the three
 * child collections. It then sorts child activities by Position and relationships by Name.
 * CopyToViewData writes a subset of the values back. Most setters compare against the stored
 * value, run Validate over all properties, and raise a notification for their own name and for
 * "Item[]". The string indexer reads AdditionalValues first and then maps known column names to
 * the typed properties, while writes to unknown names land in AdditionalValues.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
	/// <summary>
	/// The attributes tie the class to ActivityRealizeActivityViewData, the type that
	/// CopyFromViewData and CopyToViewData cast to. They also combine four command-kind flags with
	/// bitwise OR into one settings value.
	/// </summary>
	[ViewModel(typeof(ActivityRealizeActivityViewData))]
    [ViewModelCommandSettings(
        SupportedExtendedViewModelCommandKind.Extended
        | SupportedExtendedViewModelCommandKind.Generic
        | SupportedExtendedViewModelCommandKind.Dynamic
        | SupportedExtendedViewModelCommandKind.GenericDynamic
        )]
	public class ActivityRealizeActivityViewModel : ValidatingViewModel
	{
        /// <summary>
        /// Child relationships to realized requirements.
        /// </summary>
        private readonly ViewModelCollection<ActivityRealizeRelationshipViewModel> _childActivityRealizeReqRships = new ViewModelCollection<ActivityRealizeRelationshipViewModel>();

        /// <summary>
        /// Child activities.
        /// </summary>
        private readonly ViewModelCollection<ActivityRealizeActivityViewModel> _childActivities = new ViewModelCollection<ActivityRealizeActivityViewModel>();

        /// <summary>
        /// Tree grid container for child nodes associated with child relationships and child activities.
        /// </summary>
        private ObservableCompositeList _subElements;

        /// <summary>
        /// Exposes the composite built by InitSubElements, with relationships first and child
        /// activities after them. Additional rows are not part of it, so GetTreeGridChildRows or
        /// GetChildren is needed when those rows must be included too.
        /// </summary>
        public ObservableCompositeList SubElements { get { return _subElements; } }

        /// <summary>
        /// Initializes the composite list of sub elements.
        /// </summary>
        private void InitSubElements()
        {
            // This private method is called only from the constructor, so SubElements is non-null
            // from construction on and keeps the same instance afterwards. No change notification
            // is ever raised for SubElements.
            _subElements = new ObservableCompositeList();
            // The order of the AddList calls fixes the order inside the composite. Relationships
            // come before child activities, the same order that GetTreeGridChildRows and
            // GetChildren use.
            _subElements.AddList(_childActivityRealizeReqRships);
            // The readonly fields guarantee that these collection instances live as long as the
            // object. Later adds, removes and sorts therefore act on the very instances the
            // composite was given, never on replacements.
            _subElements.AddList(_childActivities);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ActivityRealizeActivityViewModel" /> class.
        /// </summary>
		public ActivityRealizeActivityViewModel()
		{
            // ReadOnlyObservableCollection is a live view of the private collection that shows
            // later changes and forwards their notifications, but callers cannot modify it.
            // Changes go through AddChild, CreateItemInChildActivityRealizeReqRships,
            // RemoveItemFromChildActivityRealizeReqRships or CopyFromViewData.
            ChildActivityRealizeReqRships = new ReadOnlyObservableCollection<ActivityRealizeRelationshipViewModel>(_childActivityRealizeReqRships);
            // Child activities are exposed read-only as well. Within this class they change only
            // through AddChild and CopyFromViewData, and CopyFromViewData also reorders them by
            // Position.
            ChildActivities = new ReadOnlyObservableCollection<ActivityRealizeActivityViewModel>(_childActivities);
            // C# runs field initializers before the constructor body, so both collections already
            // exist when the composite is built here.
            InitSubElements();

            // Only the relationship collection is handed to ObserveChildren. Child activities and
            // additional rows are not passed here.
            ObserveChildren(_childActivityRealizeReqRships);
		}

		/// <summary>
		/// StereoType of EKind activity
		/// </summary>
		private EntityId _stereoTypeId;

		/// <summary>
		/// Gets or sets the StereoType of EKind activity
		/// </summary>
		public EntityId StereoTypeId
		{
			// Returns the stored reference unchanged. Null means no stereotype is set, and
			// GetObservedEntityIds then skips it.
			get { return _stereoTypeId; }
			// Unlike most setters in this class, this one stores and validates without testing for
			// equality first. Every assignment therefore runs Validate and raises "Item[]", while
			// the named notification depends on the version-insensitive comparison below.
			set
			{
                // The previous value is kept only to decide, after the store, whether a
                // "StereoTypeId" notification is due.
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;

				// Validation runs before any notification, so handlers that react to the change
				// already see the recomputed errors.
				Validate();

				// Going from null to an id raises the notification. Replacing an id with one that
				// differs only in version makes EqualsIgnoreVersion true and skips it. Going from
				// null to null matches neither branch, so nothing named is raised.
				if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
				{
					// Raised only when the identity changes, so bindings to StereoTypeId alone are
					// not refreshed by a version-only change.
					FirePropertyChanged("StereoTypeId");
				}

				// Raised after every assignment, even an unchanged one, so columns bound through
				// the indexer, including the "StereoTypeId" column, always re-read.
				FirePropertyChanged("Item[]");
			}
		}

		/// <summary>
		/// State of EKind state
		/// </summary>
		private EntityId _currentStateId;

		/// <summary>
		/// Gets or sets the State of EKind state
		/// </summary>
		public EntityId CurrentStateId
		{
			// Uses the same null-as-unset convention as StereoTypeId, and GetObservedEntityIds
			// yields this id only when it is non-null.
			get { return _currentStateId; }
			// Mirrors the StereoTypeId setter: the store and Validate are unconditional, the named
			// notification fires only when the identity changes regardless of version, and
			// "Item[]" is always raised.
			set
			{
                EntityId oldValue = _currentStateId;
                _currentStateId = value;

				Validate();

				// Setting an id that is equal except for its version leaves "CurrentStateId"
				// silent, whereas going from null to any id raises it.
				if ((oldValue == null && _currentStateId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_currentStateId)))
				{
					FirePropertyChanged("CurrentStateId");
				}

				// As with StereoTypeId, this is unconditional, so the indexer column refreshes on
				// every assignment, including writes made through this["CurrentStateId"].
				FirePropertyChanged("Item[]");
			}
		}

        /// <summary>
        /// Position inside a list.
        /// </summary>
        private long _position;

        /// <summary>
        /// Gets or sets Position
        /// </summary>
        public long Position
        {
            get { return _position; }
            set
            {
                // An equality guard protects this setter, so reassigning the current position
                // skips Validate and both notifications.
                if (_position != value)
                {
                    long oldValue = _position;
                    // A changed Position does not reorder the parent's child list by itself,
                    // because child activities are sorted by Position only inside
                    // CopyFromViewData.
                    _position = value;

                    Validate();
                    // The named notification comes before "Item[]", the order every guarded setter
                    // in this class follows after its Validate call.
                    FirePropertyChanged("Position");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Gets or sets ChildActivities
        /// </summary>
        public ReadOnlyObservableCollection<ActivityRealizeActivityViewModel> ChildActivities { get; private set; }

        /// <summary>
        /// Gets or sets ChildActivityRealizeReqRships
        /// </summary>
        public ReadOnlyObservableCollection<ActivityRealizeRelationshipViewModel> ChildActivityRealizeReqRships { get; private set; }

        /// <summary>
        /// Stores additional properties dynamically
        /// </summary>
        private Dictionary<string, object> _additionalValues;

        /// <summary>
        /// Gets or sets AdditionalValues
        /// </summary>
        public Dictionary<string, object> AdditionalValues
        {
            // Returns the current dictionary. It stays null until CopyFromViewData assigns one or
            // the indexer setter first stores a name it has no case for.
            get { return _additionalValues; }
            // The setter is private, so outside code replaces the whole dictionary only through
            // CopyFromViewData. Single entries are written through the indexer instead.
            private set
            {
                // Dictionary has no overloaded inequality operator, so this compares references.
                // Assigning the same instance again raises nothing, even if its contents changed
                // in between.
                if (_additionalValues != value)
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
        /// Gives grid columns string-keyed access to every value. Reads and writes treat names
        /// differently: the getter consults AdditionalValues before the typed properties, and the
        /// setter consults the typed properties before AdditionalValues.
        /// </summary>
        public object this[string index]
        {
            get
            {
                // Because this check comes first, a dictionary entry hides a typed property of the
                // same name. For example, with AdditionalValues["Name"] = "A" and Name = "B",
                // this["Name"] returns "A".
                if (_additionalValues != null && _additionalValues.ContainsKey(index))
                {
                    return _additionalValues[index];
                }

                // When the dictionary is null, a null index matches no case and the getter returns
                // null. When a dictionary is present, ContainsKey(null) throws
                // ArgumentNullException before this switch is reached.
                switch (index)
                {
                    case "WorkloadUnit":
                        // Value-type properties come back boxed, so callers must unbox them with
                        // the exact type, for example (long)this["Duration"] or
                        // (double)this["FreeBudget"].
                        return WorkloadUnit;
                    case "DurationUnit":
                        return DurationUnit;
                    case "Duration":
                        return Duration;
                    case "Workload":
                        return Workload;
                    case "Name":
                        return Name;
                    case "StereoTypeName":
                        return StereoTypeName;
                    case "CurrentStateIcon":
                        return CurrentStateIcon;
                    case "CurrentStateName":
                        return CurrentStateName;
                    case "StereoTypeId":
                        // Ids are returned exactly as stored and may be null, so a null result
                        // here does not tell an unset id apart from an unknown column name.
                        return StereoTypeId;
                    case "CurrentStateId":
                        return CurrentStateId;
                    case "Position":
                        return Position;
                    case "StereoTypeHierarchy":
                        return StereoTypeHierarchy;
                    case "FixedPlannedWorkload":
                        return FixedPlannedWorkload;
                    case "SchedulingKind":
                        // SchedulingKind, WorkloadFromRequirements and TimeStamp can be read here,
                        // although the setter below has no cases for them.
                        return SchedulingKind;
                    case "WorkloadFromRequirements":
                        return WorkloadFromRequirements;
                    case "ActivityKind":
                        return ActivityKind;
                    case "TimeStamp":
                        return TimeStamp;
                    case "InternalPersonalActualCosts":
                        return InternalPersonalActualCosts;
                    case "InternalPersonalPlannedCumulatedCosts":
                        return InternalPersonalPlannedCumulatedCosts;
                    case "ExternalPersonalPlannedCumulatedCosts":
                        return ExternalPersonalPlannedCumulatedCosts;
                    case "ExternalPersonalActualCosts":
                        return ExternalPersonalActualCosts;
                    case "ExternalPersonalPlannedCosts":
                        return ExternalPersonalPlannedCosts;
                    case "AdditionalPlannedCosts":
                        return AdditionalPlannedCosts;
                    case "AdditionalPlannedCumulatedCosts":
                        return AdditionalPlannedCumulatedCosts;
                    case "AdditionalActualCosts":
                        return AdditionalActualCosts;
                    case "AdditionalActualCumulatedCosts":
                        return AdditionalActualCumulatedCosts;
                    case "InternalPersonalActualCumulatedCosts":
                        return InternalPersonalActualCumulatedCosts;
                    case "ExternalPersonalActualCumulatedCosts":
                        return ExternalPersonalActualCumulatedCosts;
                    case "CumulatedBudget":
                        return CumulatedBudget;
                    case "DistributedBudget":
                        return DistributedBudget;
                    case "FreeBudget":
                        return FreeBudget;
                    case "RemainingInternalPersonalPlannedCosts":
                        return RemainingInternalPersonalPlannedCosts;
                    case "RemainingExternalPersonalPlannedCosts":
                        return RemainingExternalPersonalPlannedCosts;
                    case "RemainingAdditionalPlannedCosts":
                        return RemainingAdditionalPlannedCosts;
                    case "InternalPersonalPlannedCosts":
                        return InternalPersonalPlannedCosts;
                    case "RemainingInternalPersonalCosts":
                        return RemainingInternalPersonalCosts;
                    case "RemainingExternalPersonalCosts":
                        return RemainingExternalPersonalCosts;
                    case "RemainingAdditionalPlannedCumulatedCosts":
                        return RemainingAdditionalPlannedCumulatedCosts;
                    case "AdditionalPlannedRemainingCosts":
                        return AdditionalPlannedRemainingCosts;
				}

                // A name that is neither a dictionary key nor a listed property yields null, which
                // looks the same as a listed reference-type property whose value is null.
                return null;
            }
            set
            {
                // Known names are routed to the typed setters, so these writes get the same
                // validation and notifications as direct assignment and never touch
                // AdditionalValues.
                switch (index)
                {
                    case "WorkloadUnit":
                        WorkloadUnit = (WorkloadUnit)value;
                        return;
                    case "DurationUnit":
                        DurationUnit = (TimeUnit)value;
                        return;
                    case "Duration":
                        // These casts unbox and require the exact boxed type. this["Duration"] = 5
                        // boxes an int and throws InvalidCastException, while 5L works; the double
                        // cost columns likewise need 5.0 rather than 5.
                        Duration = (long)value;
                        return;
                    case "Workload":
                        Workload = (long)value;
                        return;
                    case "Name":
                        // A null value passes the string cast, so Name can be cleared through the
                        // indexer. Null written to a long or double column throws
                        // NullReferenceException when it is unboxed.
                        Name = (string)value;
                        return;
                    case "StereoTypeName":
                        StereoTypeName = (string)value;
                        return;
                    case "CurrentStateIcon":
                        CurrentStateIcon = (byte[])value;
                        return;
                    case "CurrentStateName":
                        CurrentStateName = (string)value;
                        return;
                    case "StereoTypeId":
                        // Writing through StereoTypeId means this path always raises "Item[]",
                        // even when the id is unchanged.
                        StereoTypeId = (EntityId)value;
                        return;
                    case "CurrentStateId":
                        CurrentStateId = (EntityId)value;
                        return;
                    case "Position":
                        Position = (long)value;
                        return;
                    case "StereoTypeHierarchy":
                        StereoTypeHierarchy = (string)value;
                        return;
                    case "FixedPlannedWorkload":
                        FixedPlannedWorkload = (long)value;
                        return;
                    case "ActivityKind":
                        // An enum unboxing cast accepts the boxed enum itself or a boxed value of
                        // its exact underlying type; any other boxed type throws
                        // InvalidCastException.
                        ActivityKind = (ActivityKind)value;
                        return;
                    case "InternalPersonalActualCosts":
                        InternalPersonalActualCosts = (double)value;
                        return;
                    case "InternalPersonalPlannedCumulatedCosts":
                        InternalPersonalPlannedCumulatedCosts = (double)value;
                        return;
                    case "ExternalPersonalPlannedCumulatedCosts":
                        ExternalPersonalPlannedCumulatedCosts = (double)value;
                        return;
                    case "ExternalPersonalActualCosts":
                        ExternalPersonalActualCosts = (double)value;
                        return;
                    case "ExternalPersonalPlannedCosts":
                        ExternalPersonalPlannedCosts = (double)value;
                        return;
                    case "AdditionalPlannedCosts":
                        AdditionalPlannedCosts = (double)value;
                        return;
                    case "AdditionalPlannedCumulatedCosts":
                        AdditionalPlannedCumulatedCosts = (double)value;
                        return;
                    case "AdditionalActualCosts":
                        AdditionalActualCosts = (double)value;
                        return;
                    case "AdditionalActualCumulatedCosts":
                        AdditionalActualCumulatedCosts = (double)value;
                        return;
                    case "InternalPersonalActualCumulatedCosts":
                        InternalPersonalActualCumulatedCosts = (double)value;
                        return;
                    case "ExternalPersonalActualCumulatedCosts":
                        ExternalPersonalActualCumulatedCosts = (double)value;
                        return;
                    case "CumulatedBudget":
                        CumulatedBudget = (double)value;
                        return;
                    case "DistributedBudget":
                        DistributedBudget = (double)value;
                        return;
                    case "FreeBudget":
                        FreeBudget = (double)value;
                        return;
                    case "RemainingInternalPersonalPlannedCosts":
                        RemainingInternalPersonalPlannedCosts = (double)value;
                        return;
                    case "RemainingExternalPersonalPlannedCosts":
                        RemainingExternalPersonalPlannedCosts = (double)value;
                        return;
                    case "RemainingAdditionalPlannedCosts":
                        RemainingAdditionalPlannedCosts = (double)value;
                        return;
                    case "InternalPersonalPlannedCosts":
                        InternalPersonalPlannedCosts = (double)value;
                        return;
                    case "RemainingInternalPersonalCosts":
                        RemainingInternalPersonalCosts = (double)value;
                        return;
                    case "RemainingExternalPersonalCosts":
                        RemainingExternalPersonalCosts = (double)value;
                        return;
                    case "RemainingAdditionalPlannedCumulatedCosts":
                        RemainingAdditionalPlannedCumulatedCosts = (double)value;
                        return;
                    case "AdditionalPlannedRemainingCosts":
                        AdditionalPlannedRemainingCosts = (double)value;
                        return;
                }

                // Any name without a case, including SchedulingKind, WorkloadFromRequirements and
                // TimeStamp, reaches this point and is stored as an extra value. Because the
                // getter reads the dictionary first, later reads of that name return the stored
                // value rather than the property.
                if (_additionalValues == null)
                {
                    // The dictionary is created lazily, so a view model that never receives an
                    // unlisted column keeps a null dictionary.
                    _additionalValues = new Dictionary<string, object>();
                }
                // Indexer assignment overwrites an existing key instead of throwing, so repeated
                // writes to one name keep only the last value.
                _additionalValues[index] = value;
                // Only "Item[]" is raised. The field is written directly, which bypasses the
                // AdditionalValues setter, its notification and Validate.
                FirePropertyChanged("Item[]");
            }
        }

        #endregion

        /// <summary>
        /// Contains TreeGridRows, that are returned via ISO calculations
        /// </summary>
        private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();

        /// <summary>
        /// Gets AdditionalChildRows
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows
        {
            // Each read builds a new wrapper over the same backing collection, so successive reads
            // return distinct objects that show the same live items.
            get { return new ReadOnlyObservableCollection<ViewModel>(_additionalChildRows); }
        }

        /// <summary>
        /// The TreeGrid can contain both - activities and relationships. This method returns a list of all child nodes.
        /// </summary>
        /// <returns>All children TreeGrid could contain</returns>
        public List<ViewModel> GetTreeGridChildRows()
        {
            // A fresh list is built on every call, so the result is a snapshot. Later changes to
            // the child collections do not show up in it, and changes to it do not reach them.
            var returnValues = new List<ViewModel>();
            // Items are added as relationships, then child activities, then additional rows, and
            // each Cast only views the items as ViewModel.
            returnValues.AddRange(_childActivityRealizeReqRships.Cast<ViewModel>());
            returnValues.AddRange(_childActivities.Cast<ViewModel>());
            returnValues.AddRange(_additionalChildRows.Cast<ViewModel>());

            return returnValues;
        }

		#region Validate

		/// <summary>
		/// Reruns all 43 per-property validators in a fixed order. Most setters call it after
		/// storing a changed value, so one assignment revalidates every entry. During
		/// CopyFromViewData, 36 of the assigned properties call it, which gives up to 36 full
		/// passes, or 1548 SetValidationError calls.
		/// </summary>
		protected override void Validate()
		{
			// Each validator reports under the exact string its property uses for change
			// notification, so renaming a property means renaming the string in its validator too.
			ValidateStereoTypeId();
			ValidateCurrentStateId();
            ValidatePosition();
			ValidateChildActivities();
			ValidateChildActivityRealizeReqRships();
            ValidateAdditionalValues();
            ValidateWorkload();
            ValidateName();
            ValidateStereoTypeName();
            ValidateCurrentStateIcon();
            ValidateCurrentStateName();
            ValidateWorkloadUnit();
            ValidateDurationUnit();
            ValidateDuration();
            ValidateStereoTypeHierarchy();
            // IsExpanded, SchedulingKind, WorkloadFromRequirements and TimeStamp are checked only
            // as part of these full passes, since their own setters do not call Validate.
            ValidateIsExpanded();
            ValidateFixedPlannedWorkload();
            ValidateSchedulingKind();
            ValidateWorkloadFromRequirements();
            ValidateActivityKind();
            ValidateTimeStamp();
            ValidateInternalPersonalActualCosts();
            ValidateInternalPersonalPlannedCumulatedCosts();
            ValidateExternalPersonalPlannedCumulatedCosts();
            ValidateExternalPersonalActualCosts();
            ValidateExternalPersonalPlannedCosts();
            ValidateAdditionalPlannedCosts();
            ValidateAdditionalPlannedCumulatedCosts();
            ValidateAdditionalActualCosts();
            ValidateAdditionalActualCumulatedCosts();
            ValidateInternalPersonalActualCumulatedCosts();
            ValidateExternalPersonalActualCumulatedCosts();
            ValidateCumulatedBudget();
            ValidateDistributedBudget();
            ValidateFreeBudget();
            ValidateRemainingInternalPersonalPlannedCosts();
            ValidateRemainingExternalPersonalPlannedCosts();
            ValidateRemainingAdditionalPlannedCosts();
            ValidateInternalPersonalPlannedCosts();
            ValidateRemainingInternalPersonalCosts();
            ValidateRemainingExternalPersonalCosts();
            ValidateRemainingAdditionalPlannedCumulatedCosts();
            ValidateAdditionalPlannedRemainingCosts();
        }

		/// <summary>
		/// Passes a null message under "StereoTypeId", which runs even when the StereoTypeId setter
		/// was given an unchanged value.
		/// </summary>
		private void ValidateStereoTypeId()
		{
			string validationMessage = null;
			SetValidationError("StereoTypeId", validationMessage);
		}

		/// <summary>
		/// Reports under "CurrentStateId" and, like the StereoTypeId validator, runs on every
		/// assignment of that id because its setter has no equality guard.
		/// </summary>
		private void ValidateCurrentStateId()
		{
			string validationMessage = null;
			SetValidationError("CurrentStateId", validationMessage);
		}

        /// <summary>
        /// For validation logic
        /// </summary>
        private void ValidatePosition()
        {
            string validationMessage = null;

            // Reports under "Position", the name the Position setter raises, so a bound Position
            // cell and its error entry share one key.
            SetValidationError("Position", validationMessage);
        }

        /// <summary>
        /// Treats AdditionalValues as a single property. Indexer writes to single entries bypass
        /// Validate, so they never reach this method.
        /// </summary>
        private void ValidateAdditionalValues()
        {
            string validationMessage = null;

            SetValidationError("AdditionalValues", validationMessage);
        }

		#endregion

		#region Children

		/// <summary>
		/// Starts from the base list and appends relationships, child activities and additional
		/// rows in that order, the same order GetTreeGridChildRows uses.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			children.AddRange(_childActivityRealizeReqRships.Cast<ViewModel>());
			children.AddRange(_childActivities.Cast<ViewModel>());
			children.AddRange(_additionalChildRows.Cast<ViewModel>());
			return children;
		}

		/// <summary>
		/// Routes a child by the name of the collection property it belongs to. The casts throw
		/// InvalidCastException when, for example, a relationship is sent under "ChildActivities",
		/// and names without a case go to the base implementation.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch (propertyName)
			{
				case "ChildActivityRealizeReqRships":
					_childActivityRealizeReqRships.Add((ActivityRealizeRelationshipViewModel)childViewModel);
					break;
				case "ChildActivities":
					_childActivities.Add((ActivityRealizeActivityViewModel)childViewModel);
					break;
                case "AdditionalChildRows":
                    // Additional rows accept any ViewModel, so this case needs no cast.
                    _additionalChildRows.Add(childViewModel);
			        break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}

			// Runs after the switch for every name, including those handled by the base, so each
			// child added here reports this activity as its parent. If a cast above throws, this
			// line is not reached.
			childViewModel.SetParentViewModel(this);
		}

		#endregion

        #region CopyFromViewData / CopyToViewData

		protected override void CopyFromViewData(ViewData viewData)
		{
			// The cast throws InvalidCastException for any other view data type, so it must name
			// the same type as the ViewModel attribute on the class.
			ActivityRealizeActivityViewData typedViewData = (ActivityRealizeActivityViewData)viewData;

			// Scalar values go through the public setters, so each changed value runs Validate and
			// raises its notifications. They are assigned before the child collections, so the
			// parent's own fields are already set when child rows arrive.
			WorkloadUnit = typedViewData.WorkloadUnit;
			DurationUnit = typedViewData.DurationUnit;
			Duration = typedViewData.Duration;
			Workload = typedViewData.Workload;
			Name = typedViewData.Name;
			StereoTypeName = typedViewData.StereoTypeName;
            CurrentStateIcon = typedViewData.CurrentStateIcon;
			CurrentStateName = typedViewData.CurrentStateName;
			// StereoTypeId and CurrentStateId always raise "Item[]" here, even when the incoming
			// ids equal the current ones.
			StereoTypeId = typedViewData.StereoTypeId;
			CurrentStateId = typedViewData.CurrentStateId;
			Position = typedViewData.Position;
			StereoTypeHierarchy = typedViewData.StereoTypeHierarchy;
			FixedPlannedWorkload = typedViewData.FixedPlannedWorkload;
			// SchedulingKind, WorkloadFromRequirements and TimeStamp use internal setters that
			// skip Validate, so these three assignments only raise notifications.
			SchedulingKind = typedViewData.SchedulingKind;
            WorkloadFromRequirements = typedViewData.WorkloadFromRequirements;
			ActivityKind = typedViewData.ActivityKind;
			TimeStamp = typedViewData.TimeStamp;
            InternalPersonalActualCosts = typedViewData.InternalPersonalActualCosts;
			InternalPersonalPlannedCumulatedCosts = typedViewData.InternalPersonalPlannedCumulatedCosts;
			ExternalPersonalPlannedCumulatedCosts = typedViewData.ExternalPersonalPlannedCumulatedCosts;
			ExternalPersonalActualCosts = typedViewData.ExternalPersonalActualCosts;
			ExternalPersonalPlannedCosts = typedViewData.ExternalPersonalPlannedCosts;
			AdditionalPlannedCosts = typedViewData.AdditionalPlannedCosts;
			AdditionalPlannedCumulatedCosts = typedViewData.AdditionalPlannedCumulatedCosts;
			AdditionalActualCosts = typedViewData.AdditionalActualCosts;
			AdditionalActualCumulatedCosts = typedViewData.AdditionalActualCumulatedCosts;
			InternalPersonalActualCumulatedCosts = typedViewData.InternalPersonalActualCumulatedCosts;
			ExternalPersonalActualCumulatedCosts = typedViewData.ExternalPersonalActualCumulatedCosts;
			CumulatedBudget = typedViewData.CumulatedBudget;
			DistributedBudget = typedViewData.DistributedBudget;
			FreeBudget = typedViewData.FreeBudget;
			RemainingInternalPersonalPlannedCosts = typedViewData.RemainingInternalPersonalPlannedCosts;
			RemainingExternalPersonalPlannedCosts = typedViewData.RemainingExternalPersonalPlannedCosts;
			RemainingAdditionalPlannedCosts = typedViewData.RemainingAdditionalPlannedCosts;
			InternalPersonalPlannedCosts = typedViewData.InternalPersonalPlannedCosts;
			RemainingInternalPersonalCosts = typedViewData.RemainingInternalPersonalCosts;
			RemainingExternalPersonalCosts = typedViewData.RemainingExternalPersonalCosts;
			RemainingAdditionalPlannedCumulatedCosts = typedViewData.RemainingAdditionalPlannedCumulatedCosts;
			AdditionalPlannedRemainingCosts = typedViewData.AdditionalPlannedRemainingCosts;

            // The child collections are filled only after every scalar field is set, and each call
            // passes this view model along with the incoming view data collection.
            _childActivityRealizeReqRships.CopyFromViewDataCollection(this, typedViewData.ChildActivityRealizeReqRships);
			_childActivities.CopyFromViewDataCollection(this, typedViewData.ChildActivities);
			_additionalChildRows.CopyFromViewDataCollection(this, typedViewData.AdditionalChildRows);
			
			// Assigned after the collections. Because the setter compares references, receiving
			// the same dictionary instance already held raises nothing.
			AdditionalValues = typedViewData.AdditionalValues;

			// Orders child activities by ascending Position using long comparison, so positions 3,
			// 1, 2 end up as 1, 2, 3. This is the only place that sorts them, so later Position
			// changes leave the order as it is.
			_childActivities.Sort(delegate(ActivityRealizeActivityViewModel x, ActivityRealizeActivityViewModel y) { return x.Position.CompareTo(y.Position); });
			// Orders relationships by Name using String.CompareTo, which compares with the current
			// culture, so "Beta", "Alpha" become "Alpha", "Beta", but the order of other strings
			// can depend on culture settings.
			_childActivityRealizeReqRships.Sort(delegate(ActivityRealizeRelationshipViewModel x, 
                ActivityRealizeRelationshipViewModel y) { return x.Name.CompareTo(y.Name); });
		}

        /// <summary>
        /// Writes back only a subset of the values. StereoTypeHierarchy, SchedulingKind,
        /// WorkloadFromRequirements, TimeStamp, DistributedBudget, FreeBudget, the six Remaining
        /// cost figures and AdditionalPlannedRemainingCosts are not assigned, so this method leaves
        /// the view data's own values for them untouched.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            // Like CopyFromViewData, this cast throws InvalidCastException if the framework passes
            // any other view data type.
            ActivityRealizeActivityViewData typedViewData = (ActivityRealizeActivityViewData)viewData;

            typedViewData.WorkloadUnit = WorkloadUnit;
            typedViewData.DurationUnit = DurationUnit;
            typedViewData.Duration = Duration;
            typedViewData.Workload = Workload;
            typedViewData.Name = Name;
            typedViewData.StereoTypeName = StereoTypeName;
            typedViewData.CurrentStateIcon = CurrentStateIcon;
            typedViewData.CurrentStateName = CurrentStateName;
            typedViewData.StereoTypeId = StereoTypeId;
            typedViewData.CurrentStateId = CurrentStateId;
            typedViewData.Position = Position;
            typedViewData.FixedPlannedWorkload = FixedPlannedWorkload;
            typedViewData.ActivityKind = ActivityKind;
            typedViewData.InternalPersonalActualCosts = InternalPersonalActualCosts;
            typedViewData.InternalPersonalPlannedCumulatedCosts = InternalPersonalPlannedCumulatedCosts;
            typedViewData.ExternalPersonalPlannedCumulatedCosts = ExternalPersonalPlannedCumulatedCosts;
            typedViewData.ExternalPersonalActualCosts = ExternalPersonalActualCosts;
            typedViewData.ExternalPersonalPlannedCosts = ExternalPersonalPlannedCosts;
            typedViewData.AdditionalPlannedCosts = AdditionalPlannedCosts;
            typedViewData.AdditionalPlannedCumulatedCosts = AdditionalPlannedCumulatedCosts;
            typedViewData.AdditionalActualCosts = AdditionalActualCosts;
            typedViewData.AdditionalActualCumulatedCosts = AdditionalActualCumulatedCosts;
            typedViewData.InternalPersonalActualCumulatedCosts = InternalPersonalActualCumulatedCosts;
            typedViewData.ExternalPersonalActualCumulatedCosts = ExternalPersonalActualCumulatedCosts;
            typedViewData.CumulatedBudget = CumulatedBudget;
            typedViewData.InternalPersonalPlannedCosts = InternalPersonalPlannedCosts;

            // Only the relationship collection is converted back. Child activities and additional
            // rows are not written by this method.
            typedViewData.ChildActivityRealizeReqRships = _childActivityRealizeReqRships.GetViewDataCollection<ActivityRealizeRelationshipViewData>();

            // Whatever dictionary AdditionalValues currently holds, possibly null, is passed on,
            // including entries that were stored through the indexer.
            typedViewData.AdditionalValues = AdditionalValues;
        }

        #endregion

        #region GetObservedEntityIds

        /// <summary>
        /// This is an iterator, so nothing runs until the caller enumerates it, and the three ids
        /// are read at that moment rather than when the method is called.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Null ids are skipped and duplicates are not removed. For example, with EntityId and
            // StereoTypeId set and CurrentStateId null, enumeration yields two ids in that order.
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

        #endregion

        /// <summary>
        /// Workload in units on member <see cref="WorkloadUnit"/>
        /// </summary>
        private long _workload;

        /// <summary>
        /// Gets or sets Workload
        /// </summary>
        public long Workload
        {
            get { return _workload; }
            set
            {
                // Workload is a plain count in WorkloadUnit. Changing WorkloadUnit leaves this
                // number as it is, and reassigning the same count skips Validate and both
                // notifications.
                if (_workload != value)
                {
                    long oldValue = _workload;
                    _workload = value;

                    Validate();
                    FirePropertyChanged("Workload");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// View only: The Name of the activity
        /// </summary>
        private string _name;

        /// <summary>
        /// Gets or sets Name
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                // String inequality compares text, so an equal string from another source raises
                // nothing, while null and an empty string count as different values.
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

        /// <summary>
        /// View only: The Name of the EKind StereoType
        /// </summary>
        private string _stereoTypeName;

        /// <summary>
        /// Gets or sets StereoTypeName
        /// </summary>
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

        /// <summary>
        /// View only: The Icon of the EKind State
        /// </summary>
        private byte[] _currentStateIcon;

        /// <summary>
        /// Gets or sets CurrentStateIcon
        /// </summary>
        public byte[] CurrentStateIcon
        {
            get { return _currentStateIcon; }
            set
            {
                // Arrays compare by reference. A new array with the same bytes counts as a change,
                // while editing the current array in place raises no notification.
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

        /// <summary>
        /// View only: The Name of the EKind State
        /// </summary>
        private string _currentStateName;

        /// <summary>
        /// Gets or sets CurrentStateName
        /// </summary>
        public string CurrentStateName
        {
            get { return _currentStateName; }
            set
            {
                // Uses the same text comparison as Name, so only a different string, or a switch
                // between null and text, triggers Validate and the two notifications.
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

        /// <summary>
        /// Creates a relationship child and adds it to this activity. With localInitialization the
        /// item is built here; otherwise ViewModelService creates and initialises it. Either way it
        /// is added before being returned, so the caller receives an item already in
        /// ChildActivityRealizeReqRships.
        /// </summary>
        public ActivityRealizeRelationshipViewModel CreateItemInChildActivityRealizeReqRships(bool localInitialization)
		{
			ActivityRealizeRelationshipViewModel item;

			if (localInitialization)
			{
				item = new ActivityRealizeRelationshipViewModel();
				// Uses this activity's EntityId as it is at this moment, together with this view
				// model, to initialise the new item.
				item.InitNew(EntityId, this);
			}
			else
			{
                item = ViewModelService.InitViewModel<ActivityRealizeRelationshipViewModel>(this);
            }

			// Adds through the two-argument Add with this as owner, unlike the single-argument Add
			// used by AddChild.
			_childActivityRealizeReqRships.Add(this, item);
			
			return item;
		}

		public void RemoveItemFromChildActivityRealizeReqRships(ActivityRealizeRelationshipViewModel item)
		{
			// ChildActivityRealizeReqRships wraps this same collection, so the removal is visible
			// there as soon as this call returns.
			_childActivityRealizeReqRships.Remove(item);
        }
        #region Validate

        private void ValidateWorkload()
        {
            string validationMessage = null;
            // Reports under "Workload", the name the Workload setter raises, so its error and its
            // change notification share one key.
            SetValidationError("Workload", validationMessage);
        }

        private void ValidateName()
        {
            string validationMessage = null;
            // Reports under "Name". The Name setter calls Validate only when the text actually
            // changes.
            SetValidationError("Name", validationMessage);
        }

        private void ValidateStereoTypeName()
        {
            string validationMessage = null;
            SetValidationError("StereoTypeName", validationMessage);
        }

        private void ValidateCurrentStateIcon()
        {
            string validationMessage = null;
            // Reports under "CurrentStateIcon". Only the array reference is relevant to this key,
            // since the setter compares references.
            SetValidationError("CurrentStateIcon", validationMessage);
        }

        private void ValidateCurrentStateName()
        {
            string validationMessage = null;
            SetValidationError("CurrentStateName", validationMessage);
        }
        #endregion

        /// <summary>
        /// View only: Durations and workloads are calculated only in days or hours.
        /// </summary>
        private WorkloadUnit _workloadUnit;

        /// <summary>
        /// Gets or sets WorkloadUnit
        /// </summary>
        public WorkloadUnit WorkloadUnit
        {
            get { return _workloadUnit; }
            set
            {
                // Enum inequality compares underlying values, so reassigning the current unit
                // raises nothing. A change of unit leaves Workload and FixedPlannedWorkload
                // untouched.
                if (_workloadUnit != value)
                {
                    WorkloadUnit oldValue = _workloadUnit;
                    _workloadUnit = value;

                    Validate();
                    FirePropertyChanged("WorkloadUnit");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// View only: Durations and workloads are calculated only in days or hours.
        /// </summary>
        private TimeUnit _durationUnit;

        /// <summary>
        /// Gets or sets DurationUnit
        /// </summary>
        public TimeUnit DurationUnit
        {
            get { return _durationUnit; }
            set
            {
                // Changing DurationUnit does not convert Duration; the two values are stored
                // independently and must be set together to stay consistent.
                if (_durationUnit != value)
                {
                    TimeUnit oldValue = _durationUnit;
                    _durationUnit = value;

                    Validate();
                    FirePropertyChanged("DurationUnit");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Duration time that is depending on this activity
        /// </summary>
        private long _duration;

        /// <summary>
        /// Gets or sets Duration
        /// </summary>
        public long Duration
        {
            get { return _duration; }
            set
            {
                // Duration is a whole number counted in DurationUnit. Assigning the stored number
                // again skips Validate and both notifications.
                if (_duration != value)
                {
                    long oldValue = _duration;
                    _duration = value;

                    Validate();
                    FirePropertyChanged("Duration");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        #region Validate

        private void ValidateWorkloadUnit()
        {
            string validationMessage = null;
            // Reports under "WorkloadUnit", a name the indexer getter and setter also accept.
            SetValidationError("WorkloadUnit", validationMessage);
        }

        private void ValidateDurationUnit()
        {
            string validationMessage = null;
            SetValidationError("DurationUnit", validationMessage);
        }

        private void ValidateDuration()
        {
            string validationMessage = null;
            // Reports under "Duration"; an indexer write to this column reaches it only when the
            // value is boxed as long.
            SetValidationError("Duration", validationMessage);
        }
        #endregion

        /// <summary>
        /// backing field; Array containing stereotype hierarchy separated by dots -> needed for sorting etc.
        /// </summary>
        private string _stereoTypeHierarchy;

        /// <summary>
        /// Array containing stereotype hierarchy separated by dots -> needed for sorting etc.
        /// </summary>
        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            set
            {
                // IsMilestone is computed from this string on every read. This setter raises only
                // "StereoTypeHierarchy" and "Item[]", so nothing here raises a notification named
                // IsMilestone.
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

        #region Validate

        private void ValidateStereoTypeHierarchy()
        {
            string validationMessage = null;
            // Reports under "StereoTypeHierarchy", a value CopyFromViewData assigns but
            // CopyToViewData does not write back.
            SetValidationError("StereoTypeHierarchy", validationMessage);
        }


        /// <summary>
        /// Gets or sets whether element is expanded.
        /// </summary>
        public bool IsExpanded { get; set; }

        /// <summary>
        /// IsExpanded is an auto-implemented property whose setter neither validates nor notifies,
        /// so this validator runs only as part of a full Validate pass.
        /// </summary>
        private void ValidateIsExpanded()
        {
            string validationMessage = null;
            SetValidationError("IsExpanded", validationMessage);
        }

        private void ValidateChildActivities()
        {
            string validationMessage = null;
            // Reports under the collection property's name. Adding, removing or sorting child
            // activities does not call Validate.
            SetValidationError("ChildActivities", validationMessage);
        }

        private void ValidateChildActivityRealizeReqRships()
        {
            string validationMessage = null;
            // Reports under "ChildActivityRealizeReqRships". Creating or removing a relationship
            // through the methods of this class does not call Validate.
            SetValidationError("ChildActivityRealizeReqRships", validationMessage);
        }
        #endregion

        /// <summary>
        /// Uses string from this.StereoTypeHierarchy to determine, wether this activity is a milestone.
        /// Milestones are activities with no duration and no workload but they have predecessor and successor activities.
        /// </summary>
        public bool IsMilestone { get { return ActivityViewModelService.IsMilestone(StereoTypeHierarchy); } }

        /// <summary>
        /// Backing field of property
        /// </summary>
        private long _fixedPlannedWorkload;

        /// <summary>
        /// Gets or sets FixedPlannedWorkload
        /// </summary>
        public long FixedPlannedWorkload
        {
            get { return _fixedPlannedWorkload; }
            set
            {
                // Follows the same guarded pattern as Workload, and the indexer writes this column
                // only from a boxed long.
                if (_fixedPlannedWorkload != value)
                {
                    long oldValue = _fixedPlannedWorkload;
                    _fixedPlannedWorkload = value;

                    Validate();
                    FirePropertyChanged("FixedPlannedWorkload");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Backing field of property
        /// </summary>
        private ActivitySchedulingKind _schedulingKind;

        /// <summary>
        /// Gets or sets SchedulingKind
        /// </summary>
        public ActivitySchedulingKind SchedulingKind
        {
            get { return _schedulingKind; }
            // This setter is internal, so only code in the same assembly, such as
            // CopyFromViewData, can set it. Unlike the public setters, it does not call Validate
            // and has no case in the indexer setter.
            internal set
            {
                // The enum comparison means reassigning the current kind raises neither
                // "SchedulingKind" nor "Item[]".
                if (_schedulingKind != value)
                {
                    _schedulingKind = value;

                    FirePropertyChanged("SchedulingKind");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Backing field of property
        /// </summary>
        private long _workloadFromRequirements;

        /// <summary>
        /// Gets or sets WorkloadFromRequirements
        /// </summary>
        public long WorkloadFromRequirements
        {
            get { return _workloadFromRequirements; }
            // This internal setter skips Validate and only raises notifications when the value
            // changes. An indexer write of this name goes to AdditionalValues instead.
            internal set
            {
                if (_workloadFromRequirements != value)
                {
                    _workloadFromRequirements = value;

                    FirePropertyChanged("WorkloadFromRequirements");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        #region Validate

        private void ValidateFixedPlannedWorkload()
        {
            string validationMessage = null;
            // Reports under "FixedPlannedWorkload", the same string the setter and both indexer
            // branches use.
            SetValidationError("FixedPlannedWorkload", validationMessage);
        }

        private void ValidateSchedulingKind()
        {
            string validationMessage = null;
            // Runs only inside a full Validate pass, since the SchedulingKind setter never
            // triggers one.
            SetValidationError("SchedulingKind", validationMessage);
        }

        private void ValidateWorkloadFromRequirements()
        {
            string validationMessage = null;
            SetValidationError("WorkloadFromRequirements", validationMessage);
        }
        #endregion

        /// <summary>
        /// backing field of property
        /// </summary>
        private ActivityKind _activityKind;

        /// <summary>
        /// Gets or sets ActivityKind
        /// </summary>
        public ActivityKind ActivityKind
        {
            get { return _activityKind; }
            set
            {
                // Unlike SchedulingKind, this public setter is also reachable through the indexer,
                // which requires the value boxed as ActivityKind or its underlying type.
                if (_activityKind != value)
                {
                    ActivityKind oldValue = _activityKind;
                    _activityKind = value;

                    Validate();
                    FirePropertyChanged("ActivityKind");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        #region Validate

        private void ValidateActivityKind()
        {
            string validationMessage = null;
            // Reports under "ActivityKind"; because the setter calls Validate, a change of kind
            // reruns every validator in the list.
            SetValidationError("ActivityKind", validationMessage);
        }
        #endregion

        /// <summary>
        /// This Property represents the date and time at the moment when costs were updated for this ActivityRealize.
        /// </summary>
        private DateTime _timeStamp;
        /// <summary>
        /// This Property represents the date and time at the moment when costs were updated for this ActivityRealize.
        /// Gets or sets TimeStamp of this ActivityRealize;
        /// </summary>
        public DateTime TimeStamp
        {
            get { return _timeStamp; }
            // This internal setter skips Validate. DateTime inequality compares ticks and ignores
            // Kind, so the same clock value relabelled as Utc or Local counts as unchanged and
            // raises nothing.
            internal set
            {
                if (_timeStamp != value)
                {
                    _timeStamp = value;

                    FirePropertyChanged("TimeStamp");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        #region Validate

        private void ValidateTimeStamp()
        {
            string validationMessage = null;
            // Runs inside every Validate pass, even though the TimeStamp setter itself never calls
            // Validate.
            SetValidationError("TimeStamp", validationMessage);
        }
        #endregion


        /// <summary>
        /// Internal costs paid because of presences. 
        /// </summary>
        private double _internalPersonalActualCosts;

        /// <summary>
        /// Internal costs paid because of actual presences. 
        /// Gets or sets the InternalPersonalActualCosts,that is the property to show the costs paid because of actual 
        /// presences in financial view
        /// </summary>
        public double InternalPersonalActualCosts
        {
            get { return _internalPersonalActualCosts; }
            set
            {
                // Doubles compare exactly. 0.0 and -0.0 count as equal and raise nothing, while
                // NaN never equals itself, so assigning NaN over NaN runs Validate and notifies
                // every time.
                if (_internalPersonalActualCosts != value)
                {
                    double oldValue = _internalPersonalActualCosts;
                    _internalPersonalActualCosts = value;

                    Validate();
                    FirePropertyChanged("InternalPersonalActualCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Backing field for <see cref="InternalPersonalPlannedCumulatedCosts"/>.
        /// </summary>
        private double _internalPersonalPlannedCumulatedCosts;

        /// <summary>
        /// The property represents internal costs summed in the activity including its child activities by means of defining property values at current level;
        /// After property values of child activities have been changed, their values would be computed at current level.
        /// Gets or sets the value.
        /// </summary>
        public double InternalPersonalPlannedCumulatedCosts
        {
            get { return _internalPersonalPlannedCumulatedCosts; }
            set
            {
                // Cumulated values are stored as given. Nothing in this class sums child
                // activities into them, so they change only through assignment.
                if (_internalPersonalPlannedCumulatedCosts != value)
                {
                    double oldValue = _internalPersonalPlannedCumulatedCosts;
                    _internalPersonalPlannedCumulatedCosts = value;

                    Validate();
                    FirePropertyChanged("InternalPersonalPlannedCumulatedCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Backing field of property <see cref="ExternalPersonalPlannedCumulatedCosts"/>.
        /// </summary>
        private double _externalPersonalPlannedCumulatedCosts;

        /// <summary>
        /// The property represents external costs summed in the activity including its child activities by means of defining property values at current level;
        /// After property values of child activities have been changed, their values would be computed at current level.
        /// Gets or sets the value.
        /// </summary>
        public double ExternalPersonalPlannedCumulatedCosts
        {
            get { return _externalPersonalPlannedCumulatedCosts; }
            set
            {
                // Stored independently of the child activities' own external figures; changing a
                // child does not update this value here.
                if (_externalPersonalPlannedCumulatedCosts != value)
                {
                    double oldValue = _externalPersonalPlannedCumulatedCosts;
                    _externalPersonalPlannedCumulatedCosts = value;

                    Validate();
                    FirePropertyChanged("ExternalPersonalPlannedCumulatedCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Backing field of property <see cref="ExternalPersonalActualCosts"/>.
        /// </summary>
        private double _externalPersonalActualCosts;

        /// <summary>
        /// Represents the actual costs of the activity.
        /// Gets or sets the external personal actual costs.
        /// </summary>
        public double ExternalPersonalActualCosts
        {
            get { return _externalPersonalActualCosts; }
            set
            {
                // A changed value is first validated, then announced as
                // "ExternalPersonalActualCosts" and as "Item[]" for indexer bindings.
                if (_externalPersonalActualCosts != value)
                {
                    double oldValue = _externalPersonalActualCosts;
                    _externalPersonalActualCosts = value;

                    Validate();
                    FirePropertyChanged("ExternalPersonalActualCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Field containing external costs.
        /// </summary>
        private double _externalPersonalPlannedCosts;

        /// <summary>
        /// Represents the planned costs of the activity.
        /// Gets or sets the value.
        /// </summary>
        public double ExternalPersonalPlannedCosts
        {
            get { return _externalPersonalPlannedCosts; }
            set
            {
                // Through the indexer this column accepts only a boxed double, so writing 100
                // boxed as int throws InvalidCastException, while 100.0 is stored.
                if (_externalPersonalPlannedCosts != value)
                {
                    double oldValue = _externalPersonalPlannedCosts;
                    _externalPersonalPlannedCosts = value;

                    Validate();
                    FirePropertyChanged("ExternalPersonalPlannedCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Backing field of property <see cref="AdditionalPlannedCosts"/>.
        /// </summary>
        private double _additionalPlannedCosts;

        /// <summary>
        /// Contains additional costs (independent of personnel assignments) planned of the activity.
        /// Gets or sets the actual values.
        /// </summary>
        public double AdditionalPlannedCosts
        {
            get { return _additionalPlannedCosts; }
            set
            {
                // Stored independently of AdditionalPlannedRemainingCosts and
                // AdditionalPlannedCumulatedCosts; setting one leaves the others unchanged.
                if (_additionalPlannedCosts != value)
                {
                    double oldValue = _additionalPlannedCosts;
                    _additionalPlannedCosts = value;

                    Validate();
                    FirePropertyChanged("AdditionalPlannedCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Backing field of property <see cref="AdditionalPlannedCumulatedCosts"/>.
        /// </summary>
        private double _additionalPlannedCumulatedCosts;

        /// <summary>
        /// The property represents additional planned costs summed in the activity including its child activities
        /// Gets or sets the value.
        /// </summary>
        public double AdditionalPlannedCumulatedCosts
        {
            get { return _additionalPlannedCumulatedCosts; }
            set
            {
                // No relationship with AdditionalPlannedCosts is enforced here. For example,
                // setting this to 50.0 while AdditionalPlannedCosts is 80.0 is accepted as it is.
                if (_additionalPlannedCumulatedCosts != value)
                {
                    double oldValue = _additionalPlannedCumulatedCosts;
                    _additionalPlannedCumulatedCosts = value;

                    Validate();
                    FirePropertyChanged("AdditionalPlannedCumulatedCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Backing field of property <see cref="AdditionalActualCosts"/>.
        /// </summary>
        private double _additionalActualCosts;

        /// <summary>
        /// Contains additional costs (independent of personnel assignments) actual of the activity.
        /// Gets or sets the actual values.
        /// </summary>
        public double AdditionalActualCosts
        {
            get { return _additionalActualCosts; }
            set
            {
                // Stored independently of AdditionalActualCumulatedCosts; changing one value does
                // not recompute the other.
                if (_additionalActualCosts != value)
                {
                    double oldValue = _additionalActualCosts;
                    _additionalActualCosts = value;

                    Validate();
                    FirePropertyChanged("AdditionalActualCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Backing field of property <see cref="AdditionalActualCumulatedCosts"/>.
        /// </summary>
        private double _additionalActualCumulatedCosts;

        /// <summary>
        /// The property represents additional actual costs summed in the activity including its child activities.
        /// Gets or sets the value.
        /// </summary>
        public double AdditionalActualCumulatedCosts
        {
            get { return _additionalActualCumulatedCosts; }
            set
            {
                // An assignment equal to the stored value skips Validate, so a repeated refresh
                // from view data with unchanged figures triggers no revalidation.
                if (_additionalActualCumulatedCosts != value)
                {
                    double oldValue = _additionalActualCumulatedCosts;
                    _additionalActualCumulatedCosts = value;

                    Validate();
                    FirePropertyChanged("AdditionalActualCumulatedCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Backing field of property <see cref="InternalPersonalActualCumulatedCosts"/>.
        /// </summary>
        private double _internalPersonalActualCumulatedCosts;

        /// <summary>
        /// The property represents internal actual costs summed in the activity including its child activities.
        /// Gets or sets the value.
        /// </summary>
        public double InternalPersonalActualCumulatedCosts
        {
            get { return _internalPersonalActualCumulatedCosts; }
            set
            {
                // Stored independently of InternalPersonalActualCosts; no sum over child
                // activities is computed in this class.
                if (_internalPersonalActualCumulatedCosts != value)
                {
                    double oldValue = _internalPersonalActualCumulatedCosts;
                    _internalPersonalActualCumulatedCosts = value;

                    Validate();
                    FirePropertyChanged("InternalPersonalActualCumulatedCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Contains the cumulated external actual cost of the activity.
        /// </summary>
        private double _externalPersonalActualCumulatedCosts;

        /// <summary>
        /// The property represents external actual costs summed in the activity including its child activities.
        /// Gets and sets the cumulated external actual costs of the activity.
        /// </summary>
        public double ExternalPersonalActualCumulatedCosts
        {
            get { return _externalPersonalActualCumulatedCosts; }
            set
            {
                // Follows the guarded pattern, so only a different double triggers Validate and
                // the "ExternalPersonalActualCumulatedCosts" and "Item[]" notifications.
                if (_externalPersonalActualCumulatedCosts != value)
                {
                    double oldValue = _externalPersonalActualCumulatedCosts;
                    _externalPersonalActualCumulatedCosts = value;

                    Validate();
                    FirePropertyChanged("ExternalPersonalActualCumulatedCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }
        /// <summary>
        /// Backing field of the property CumulatedBudget.
        /// </summary>
        private double _cumulatedBudget;

        /// <summary>
        /// This property describes the budget of the selected Phase.
        /// Gets and set the budget of the Activity.
        /// </summary>
        public double CumulatedBudget
        {
            get { return _cumulatedBudget; }
            set
            {
                // Nothing here ties CumulatedBudget, DistributedBudget and FreeBudget together;
                // each setter updates only its own value.
                if (_cumulatedBudget != value)
                {
                    double oldValue = _cumulatedBudget;
                    _cumulatedBudget = value;

                    Validate();
                    FirePropertyChanged("CumulatedBudget");
                    FirePropertyChanged("Item[]");
                }
            }
        }
        /// <summary>
        /// Backing field of the property DistributedBudget.
        /// </summary>
        private double _distributedBudget;

        /// <summary>
        /// This property describes the granted budget to childs of selected activity.
        /// Gets and set the budget of the Activity.
        /// </summary>
        public double DistributedBudget
        {
            get { return _distributedBudget; }
            set
            {
                // Changing 100.0 to 80.0 runs Validate and raises "DistributedBudget" and
                // "Item[]"; assigning 80.0 a second time raises nothing.
                if (_distributedBudget != value)
                {
                    double oldValue = _distributedBudget;
                    _distributedBudget = value;

                    Validate();
                    FirePropertyChanged("DistributedBudget");
                    FirePropertyChanged("Item[]");
                }
            }
        }
        /// <summary>
        /// Backing field of the property FreeBudget
        /// </summary>
        private double _freeBudget;

        /// <summary>
        /// This property describes the not distributive budget to childs of selected activity, or childs, which are added later or updated.
        /// Gets and set the budget of the Activity.
        /// </summary>
        public double FreeBudget
        {
            get { return _freeBudget; }
            set
            {
                // Updated on its own; lowering DistributedBudget does not raise FreeBudget, so
                // both arrive through separate assignments, such as from CopyFromViewData.
                if (_freeBudget != value)
                {
                    double oldValue = _freeBudget;
                    _freeBudget = value;

                    Validate();
                    FirePropertyChanged("FreeBudget");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        #region Validate

        private void ValidateInternalPersonalActualCosts()
        {
            string validationMessage = null;
            // Each cost validator reads only its own property name and no other value, so none of
            // them compares related figures with each other.
            SetValidationError("InternalPersonalActualCosts", validationMessage);
        }

        private void ValidateInternalPersonalPlannedCumulatedCosts()
        {
            string validationMessage = null;
            SetValidationError("InternalPersonalPlannedCumulatedCosts", validationMessage);
        }

        private void ValidateExternalPersonalPlannedCumulatedCosts()
        {
            string validationMessage = null;
            SetValidationError("ExternalPersonalPlannedCumulatedCosts", validationMessage);
        }

        private void ValidateExternalPersonalActualCosts()
        {
            string validationMessage = null;
            SetValidationError("ExternalPersonalActualCosts", validationMessage);
        }

        private void ValidateExternalPersonalPlannedCosts()
        {
            string validationMessage = null;
            SetValidationError("ExternalPersonalPlannedCosts", validationMessage);
        }

        private void ValidateAdditionalPlannedCosts()
        {
            string validationMessage = null;
            SetValidationError("AdditionalPlannedCosts", validationMessage);
        }

        private void ValidateAdditionalPlannedCumulatedCosts()
        {
            string validationMessage = null;
            SetValidationError("AdditionalPlannedCumulatedCosts", validationMessage);
        }

        private void ValidateAdditionalActualCosts()
        {
            string validationMessage = null;
            SetValidationError("AdditionalActualCosts", validationMessage);
        }

        private void ValidateAdditionalActualCumulatedCosts()
        {
            string validationMessage = null;
            SetValidationError("AdditionalActualCumulatedCosts", validationMessage);
        }

        private void ValidateInternalPersonalActualCumulatedCosts()
        {
            string validationMessage = null;
            SetValidationError("InternalPersonalActualCumulatedCosts", validationMessage);
        }

        private void ValidateExternalPersonalActualCumulatedCosts()
        {
            string validationMessage = null;
            SetValidationError("ExternalPersonalActualCumulatedCosts", validationMessage);
        }

        private void ValidateCumulatedBudget()
        {
            string validationMessage = null;
            // Reports under "CumulatedBudget" without consulting DistributedBudget or FreeBudget.
            SetValidationError("CumulatedBudget", validationMessage);
        }

        private void ValidateDistributedBudget()
        {
            string validationMessage = null;
            SetValidationError("DistributedBudget", validationMessage);
        }

        private void ValidateFreeBudget()
        {
            string validationMessage = null;
            // Reports under "FreeBudget", the name its setter raises and the indexer resolves.
            SetValidationError("FreeBudget", validationMessage);
        }
        #endregion

        /// <summary>
        /// backing field of the property <see cref="RemainingInternalPersonalPlannedCosts"/>
        /// </summary>
        private double _remainingInternalPersonalPlannedCosts;

        /// <summary>
        /// Gets or sets the RemainingInternalPersonalPlannedCosts,that is the property to show the remaining internal personal 
        /// planned costs of this activity (internal). 
        /// </summary>
        public double RemainingInternalPersonalPlannedCosts
        {
            get { return _remainingInternalPersonalPlannedCosts; }
            set
            {
                // A change here reruns every validator in the list, since Validate covers all
                // properties rather than only this one.
                if (_remainingInternalPersonalPlannedCosts != value)
                {
                    double oldValue = _remainingInternalPersonalPlannedCosts;
                    _remainingInternalPersonalPlannedCosts = value;

                    Validate();
                    FirePropertyChanged("RemainingInternalPersonalPlannedCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// backing field of the property <see cref="RemainingExternalPersonalPlannedCosts"/>
        /// </summary>
        private double _remainingExternalPersonalPlannedCosts;

        /// <summary>
        /// Gets or sets the RemainingExternalPersonalPlannedCosts,that is the property to show the remaining external personal
        /// planned costs of this activity (external). 
        /// </summary>
        public double RemainingExternalPersonalPlannedCosts
        {
            get { return _remainingExternalPersonalPlannedCosts; }
            set
            {
                // Stored as assigned; CopyFromViewData reads it from view data, but CopyToViewData
                // does not write it back.
                if (_remainingExternalPersonalPlannedCosts != value)
                {
                    double oldValue = _remainingExternalPersonalPlannedCosts;
                    _remainingExternalPersonalPlannedCosts = value;

                    Validate();
                    FirePropertyChanged("RemainingExternalPersonalPlannedCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// backing field of the property <see cref="RemainingAdditionalPlannedCosts"/>
        /// </summary>
        private double _remainingAdditionalPlannedCosts;

        /// <summary>
        /// Gets or sets the RemainingAdditionalPlannedCosts,that is the property to show the remaining additional personal
        /// planned costs of this activity. 
        /// </summary>
        public double RemainingAdditionalPlannedCosts
        {
            get { return _remainingAdditionalPlannedCosts; }
            set
            {
                // Example: going from 0.0 to 120.5 runs Validate, then raises
                // "RemainingAdditionalPlannedCosts" and "Item[]"; -0.0 over 0.0 raises nothing.
                if (_remainingAdditionalPlannedCosts != value)
                {
                    double oldValue = _remainingAdditionalPlannedCosts;
                    _remainingAdditionalPlannedCosts = value;

                    Validate();
                    FirePropertyChanged("RemainingAdditionalPlannedCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        #region Validate

        private void ValidateRemainingInternalPersonalPlannedCosts()
        {
            string validationMessage = null;
            SetValidationError("RemainingInternalPersonalPlannedCosts", validationMessage);
        }

        private void ValidateRemainingExternalPersonalPlannedCosts()
        {
            string validationMessage = null;
            // Reports under "RemainingExternalPersonalPlannedCosts", matching the setter's
            // notification name.
            SetValidationError("RemainingExternalPersonalPlannedCosts", validationMessage);
        }

        private void ValidateRemainingAdditionalPlannedCosts()
        {
            string validationMessage = null;
            SetValidationError("RemainingAdditionalPlannedCosts", validationMessage);
        }
        #endregion

        /// <summary>
        /// backing field of the property <see cref="InternalPersonalPlannedCosts"/>
        /// </summary>
        private double _internalPersonalPlannedCosts;

        /// <summary>
        /// Gets or sets the InternalPersonalPlannedCosts,that is the property to show the planned internal personal
        /// costs of this activity. 
        /// </summary>
        public double InternalPersonalPlannedCosts
        {
            get { return _internalPersonalPlannedCosts; }
            set
            {
                // Separate from InternalPersonalPlannedCumulatedCosts; setting this value leaves
                // the cumulated figure unchanged.
                if (_internalPersonalPlannedCosts != value)
                {
                    double oldValue = _internalPersonalPlannedCosts;
                    _internalPersonalPlannedCosts = value;

                    Validate();
                    FirePropertyChanged("InternalPersonalPlannedCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        #region Validate

        private void ValidateInternalPersonalPlannedCosts()
        {
            string validationMessage = null;
            // Reports under "InternalPersonalPlannedCosts", a property that CopyToViewData does
            // write back, unlike the remaining-cost figures.
            SetValidationError("InternalPersonalPlannedCosts", validationMessage);
        }
        #endregion

        /// <summary>
        /// backing field of the property <see cref="RemainingInternalPersonalCosts"/>
        /// </summary>
        private double _remainingInternalPersonalCosts;

        /// <summary>
        /// Gets or sets the RemainingInternalPersonalCosts,that is the property to show the remaining internal personal
        /// costs of this activity. 
        /// </summary>
        public double RemainingInternalPersonalCosts
        {
            get { return _remainingInternalPersonalCosts; }
            set
            {
                // Independent of RemainingInternalPersonalPlannedCosts; no difference or sum
                // between the two is computed in this class.
                if (_remainingInternalPersonalCosts != value)
                {
                    double oldValue = _remainingInternalPersonalCosts;
                    _remainingInternalPersonalCosts = value;

                    Validate();
                    FirePropertyChanged("RemainingInternalPersonalCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// backing field of the property <see cref="RemainingExternalPersonalCosts"/>
        /// </summary>
        private double _remainingExternalPersonalCosts;

        /// <summary>
        /// Gets or sets the RemainingExternalPersonalCosts,that is the property to show the remaining external personal
        /// costs of this activity. 
        /// </summary>
        public double RemainingExternalPersonalCosts
        {
            get { return _remainingExternalPersonalCosts; }
            set
            {
                // Uses the exact double comparison of the other cost setters, so tiny rounding
                // differences count as a change and trigger notifications.
                if (_remainingExternalPersonalCosts != value)
                {
                    double oldValue = _remainingExternalPersonalCosts;
                    _remainingExternalPersonalCosts = value;

                    Validate();
                    FirePropertyChanged("RemainingExternalPersonalCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        #region Validate
        private void ValidateRemainingInternalPersonalCosts()
        {
            string validationMessage = null;
            SetValidationError("RemainingInternalPersonalCosts", validationMessage);
        }

        private void ValidateRemainingExternalPersonalCosts()
        {
            string validationMessage = null;
            // Reports under "RemainingExternalPersonalCosts"; its indexer case shares this name as
            // well.
            SetValidationError("RemainingExternalPersonalCosts", validationMessage);
        }
        #endregion

        /// <summary>
        /// backing field of the property <see cref="RemainingAdditionalPlannedCumulatedCosts"/>
        /// </summary>
        private double _remainingAdditionalPlannedCumulatedCosts;

        /// <summary>
        /// Gets or sets the RemainingAdditionalPlannedCumulatedCosts,that is the property to show the remaining additional 
        /// planned costs of this activity and its childs (internal). 
        /// </summary>
        public double RemainingAdditionalPlannedCumulatedCosts
        {
            get { return _remainingAdditionalPlannedCumulatedCosts; }
            set
            {
                // Stored as given. Nothing in this class aggregates child activities into this
                // value, and CopyToViewData does not return it.
                if (_remainingAdditionalPlannedCumulatedCosts != value)
                {
                    double oldValue = _remainingAdditionalPlannedCumulatedCosts;
                    _remainingAdditionalPlannedCumulatedCosts = value;

                    Validate();
                    FirePropertyChanged("RemainingAdditionalPlannedCumulatedCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        #region Validate

        private void ValidateRemainingAdditionalPlannedCumulatedCosts()
        {
            string validationMessage = null;
            // Reports under "RemainingAdditionalPlannedCumulatedCosts", which runs second to last
            // in each Validate pass.
            SetValidationError("RemainingAdditionalPlannedCumulatedCosts", validationMessage);
        }
        #endregion

        /// <summary>
        /// backing field of the property
        /// </summary>
        private double _additionalPlannedRemainingCosts;

        /// <summary>
        /// AdditionalPlannedRemainingCosts is recalculated by the system to keep the budget constraints.
        /// Gets and sets the AdditionalPlannedRemainingCosts for this activity.
        /// </summary>
        public double AdditionalPlannedRemainingCosts
        {
            get { return _additionalPlannedRemainingCosts; }
            set
            {
                // The setter itself does no recalculation against budgets, so new figures arrive
                // only through assignment, for example from CopyFromViewData or the indexer.
                if (_additionalPlannedRemainingCosts != value)
                {
                    double oldValue = _additionalPlannedRemainingCosts;
                    _additionalPlannedRemainingCosts = value;

                    Validate();
                    FirePropertyChanged("AdditionalPlannedRemainingCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        #region Validate
        /// <summary>
        /// This is the last entry in Validate, so in each pass its report is set after all the
        /// others.
        /// </summary>
        private void ValidateAdditionalPlannedRemainingCosts()
        {
            string validationMessage = null;
            SetValidationError("AdditionalPlannedRemainingCosts", validationMessage);
        }
        #endregion
    }
}
