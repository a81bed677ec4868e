/*
 * Holds the editable and display state of one requirement row in a requirements backlog tree grid.
 * CopyFromViewData fills it from RequirementsBacklogRequirementViewData, and CopyToViewData writes
 * back only the editable part. Most setters store the value, rerun Validate and raise a change for
 * the property and for the string indexer, which also serves extra values from a dictionary, so
 * column bindings refresh. When this row's IsSelected changes, the handler wired in the
 * constructor collects the requirement, reference and use case rows of all backlogs in the grid
 * and dispatches updates of their relation flags against this row's EntityId. A change to
 * PlannedWorkload or IsFixed either refreshes the parent package row at once or sets a flag that
 * CopyFromViewData consumes at its end.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Enumerations;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
	/// <summary>
	/// The ViewModel attribute pairs this class with RequirementsBacklogRequirementViewData, the
	/// type that CopyFromViewData and CopyToViewData cast their argument to, so a different view
	/// data type fails there with an InvalidCastException.
	/// </summary>
	[ViewModel(typeof(RequirementsBacklogRequirementViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic | SupportedExtendedViewModelCommandKind.Dynamic | SupportedExtendedViewModelCommandKind.GenericDynamic)]
	public class RequirementsBacklogRequirementViewModel : ValidatingViewModel, IComparable
	{
		private string _identifier;
		private long _plannedWorkload;
		private string _name;
		/// <summary>
		/// Extra column values keyed by name; the indexer checks them before any named property,
		/// and its setter creates this dictionary on first use when it is still null.
		/// </summary>
		private Dictionary<string, object> _additionalValues;
		private List<EntityId> _containedRequirementIds;
		private List<EntityId> _containedInRequirementIds;
		private List<EntityId> _baseRequirementIds;
		private List<EntityId> _derivedRequirementIds;
		private List<EntityId> _dependsOnRequirementIds;
		private List<EntityId> _dependentRequirementIds;
		private List<EntityId> _baseUseCaseIds;
		/// <summary>
		/// The seven relation flags below are set only by SetRequirementRelationProperties and its
		/// reset, and they are never copied to or from view data.
		/// </summary>
		private bool _containsSelectedRequirement;
		private bool _isContainedInSelectedRequirement;
		private bool _derivesFromSelectedRequirement;
		private bool _isBaseFromSelectedRequirement;
		private bool _dependsOnSelectedRequirement;
		private bool _isDependentFromSelectedRequirement;
		private bool _isBaseFromSelectedUseCase;
		private string _associatedProjectUsers;
		private string _stereoTypeName;
		private byte[] _currentStateIcon;
		private long _currentStatePosition;
		private string _currentStateName;
		private EntityId _stereoTypeId;
		private EntityId _currentStateId;
		private string _stereoTypeHierarchy;
		private long _relativeRank;
		private EntityId _elementRankId;
		/// <summary>
		/// Built in CopyFromViewData from the current state id, name and position, so it lags
		/// behind those three until the next copy.
		/// </summary>
		private StateData _state;
		private bool _isFixed;
		/// <summary>
		/// Paired with hasRelatedHighlighting, which the RelatedSelectionKind setter keeps true
		/// exactly when the kind is not Default.
		/// </summary>
		private RelatedSelectionKind relatedSelectionKind;
		private bool hasRelatedHighlighting;
		/// <summary>
		/// Set when a PlannedWorkload or IsFixed change could not refresh the parent package row at
		/// once; CopyFromViewData clears it only after it performs that refresh itself.
		/// </summary>
		private bool _parentUpdateSkipped;
		private List<EntityId> _variationAssetIds;
		private DateTime _timeStamp;


		/// <summary>
		/// Filled from view data only; the internal setter skips Validate and the parent refresh
		/// logic that the editable properties use.
		/// </summary>
		public string Identifier
		{
			get { return _identifier; }
			internal set
			{
				if (_identifier != value)
				{
					_identifier = value;
					FirePropertyChanged(nameof(Identifier));
					// Raising "Item[]" tells bindings that go through the string indexer that
					// values read by name may have changed, since the indexer also returns
					// Identifier.
					FirePropertyChanged("Item[]");
				}
			}
		}

		/// <summary>
		/// Changing the workload can change totals shown on the parent package row, so the setter
		/// decides whether that row must be refreshed now or later.
		/// </summary>
		public long PlannedWorkload
		{
			get { return _plannedWorkload; }
			set
			{
				if (_plannedWorkload != value)
				{
					_plannedWorkload = value;
					// The parent is refreshed at once only while this row is itself refreshing and
					// the parent is a package row that is not refreshing, which avoids a nested
					// refresh of the parent.
					if (IsRefreshing && ParentViewModel is RequirementsBacklogPackageViewModel && !ParentViewModel.IsRefreshing)
					{
						ViewModelService.RefreshViewModel(ParentViewModel);
					}
					else
					{
						// In every other case, including a plain user edit outside a refresh, the
						// refresh is deferred until CopyFromViewData ends with a parent that is a
						// package row not under refresh.
						_parentUpdateSkipped = true;
					}
					// Validate runs before the notifications so that listeners reacting to the
					// change already see the updated validation errors.
					Validate();
					FirePropertyChanged(nameof(PlannedWorkload));
					FirePropertyChanged("Item[]");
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
					FirePropertyChanged(nameof(Name));
					FirePropertyChanged("Item[]");
				}
			}
		}

		/// <summary>
		/// The setter compares by reference, so replacing the dictionary with another instance that
		/// holds equal content still revalidates and notifies.
		/// </summary>
		public Dictionary<string, object> AdditionalValues
		{
			get { return _additionalValues; }
			private set
			{
				if (_additionalValues != value)
				{
					_additionalValues = value;
					Validate();
					FirePropertyChanged(nameof(AdditionalValues));
					FirePropertyChanged("Item[]");
				}
			}
		}

		/// <summary>
		/// Lookups by column name: a key found in the extra values wins over a property of the same
		/// name, so this["Name"] returns the stored entry when the dictionary holds "Name", and not
		/// the Name property.
		/// </summary>
		public object this[string index]
		{
			get
			{
				// A null key would make ContainsKey throw, so callers must pass a non-null column
				// name.
				if (_additionalValues != null && _additionalValues.ContainsKey(index))
				{
					return _additionalValues[index];
				}
				if (index == nameof(Identifier))
				{
					return Identifier;
				}
				if (index == nameof(PlannedWorkload))
				{
					return PlannedWorkload;
				}
				if (index == nameof(Name))
				{
					return Name;
				}
				if (index == nameof(ContainedRequirementIds))
				{
					return ContainedRequirementIds;
				}
				if (index == nameof(ContainedInRequirementIds))
				{
					return ContainedInRequirementIds;
				}
				if (index == nameof(BaseRequirementIds))
				{
					return BaseRequirementIds;
				}
				if (index == nameof(DerivedRequirementIds))
				{
					return DerivedRequirementIds;
				}
				if (index == nameof(DependsOnRequirementIds))
				{
					return DependsOnRequirementIds;
				}
				if (index == nameof(DependentRequirementIds))
				{
					return DependentRequirementIds;
				}
				if (index == nameof(BaseUseCaseIds))
				{
					return BaseUseCaseIds;
				}
				if (index == nameof(AssociatedProjectUsers))
				{
					return AssociatedProjectUsers;
				}
				if (index == nameof(StereoTypeName))
				{
					return StereoTypeName;
				}
				if (index == nameof(CurrentStateIcon))
				{
					return CurrentStateIcon;
				}
				if (index == nameof(CurrentStatePosition))
				{
					return CurrentStatePosition;
				}
				if (index == nameof(CurrentStateName))
				{
					return CurrentStateName;
				}
				if (index == nameof(StereoTypeId))
				{
					return StereoTypeId;
				}
				if (index == nameof(CurrentStateId))
				{
					return CurrentStateId;
				}
				if (index == nameof(StereoTypeHierarchy))
				{
					return StereoTypeHierarchy;
				}
				if (index == nameof(RelativeRank))
				{
					return RelativeRank;
				}
				if (index == nameof(ElementRankId))
				{
					return ElementRankId;
				}
				if (index == nameof(IsFixed))
				{
					return IsFixed;
				}
				if (index == nameof(VariationAssetIds))
				{
					return VariationAssetIds;
				}
				if (index == nameof(TimeStamp))
				{
					return TimeStamp;
				}
				// Names that are neither stored keys nor known properties read as null and do not
				// throw.
				return null;
			}
			set
			{
				// Only the editable properties are routed here, and each goes through its own
				// setter, so validation, parent refresh and notifications happen just as with a
				// direct assignment.
				if (index == nameof(PlannedWorkload))
				{
					// These are unboxing casts: a long must be boxed as a long, and a boxed int
					// throws an InvalidCastException here, as does any value of the wrong type for
					// its property.
					PlannedWorkload = (long)value;
					return;
				}
				if (index == nameof(Name))
				{
					Name = (string)value;
					return;
				}
				if (index == nameof(ContainedRequirementIds))
				{
					ContainedRequirementIds = (List<EntityId>)value;
					return;
				}
				if (index == nameof(ContainedInRequirementIds))
				{
					ContainedInRequirementIds = (List<EntityId>)value;
					return;
				}
				if (index == nameof(BaseRequirementIds))
				{
					BaseRequirementIds = (List<EntityId>)value;
					return;
				}
				if (index == nameof(DerivedRequirementIds))
				{
					DerivedRequirementIds = (List<EntityId>)value;
					return;
				}
				if (index == nameof(DependsOnRequirementIds))
				{
					DependsOnRequirementIds = (List<EntityId>)value;
					return;
				}
				if (index == nameof(DependentRequirementIds))
				{
					DependentRequirementIds = (List<EntityId>)value;
					return;
				}
				if (index == nameof(BaseUseCaseIds))
				{
					BaseUseCaseIds = (List<EntityId>)value;
					return;
				}
				if (index == nameof(AssociatedProjectUsers))
				{
					AssociatedProjectUsers = (string)value;
					return;
				}
				if (index == nameof(StereoTypeId))
				{
					StereoTypeId = (EntityId)value;
					return;
				}
				if (index == nameof(CurrentStateId))
				{
					CurrentStateId = (EntityId)value;
					return;
				}
				if (index == nameof(StereoTypeHierarchy))
				{
					StereoTypeHierarchy = (string)value;
					return;
				}
				if (index == nameof(RelativeRank))
				{
					RelativeRank = (long)value;
					return;
				}
				if (index == nameof(ElementRankId))
				{
					ElementRankId = (EntityId)value;
					return;
				}
				if (index == nameof(IsFixed))
				{
					IsFixed = (bool)value;
					return;
				}
				if (index == nameof(VariationAssetIds))
				{
					VariationAssetIds = (List<EntityId>)value;
					return;
				}
				(_additionalValues ??= new Dictionary<string, object>())[index] = value;
				// Every other key, including read-only names such as Identifier or TimeStamp, has
				// been written into the dictionary; because the getter checks it first, a later
				// read of that name returns the stored value. Only the indexer change is raised
				// here, with no Validate call.
				FirePropertyChanged("Item[]");
			}
		}
		/// <summary>
		/// Each get wraps the same backing collection in a new read-only view, so changes to the
		/// rows show through, but two reads never return the same instance.
		/// </summary>
		public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows
		{
			get { return new ReadOnlyObservableCollection<ViewModel>(_additionalChildRows); }
		}

		/// <summary>
		/// Returns a fresh list copy of the additional rows, so callers may change the result
		/// without touching the children of this row.
		/// </summary>
		public List<ViewModel> GetTreeGridChildRows()
		{
			var result = new List<ViewModel>();
			result.AddRange(_additionalChildRows.Cast<ViewModel>());
			return result;
		}

		/// <summary>
		/// Filled by CopyFromViewData and by AddChild when the property name is
		/// AdditionalChildRows; GetChildren reports these rows after the associated user views.
		/// </summary>
		private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();

		/// <summary>
		/// The read-only wrapper must exist before bindings read AssociatedProjectUserViews; it
		/// tracks the private collection that CopyFromViewData and AddChild fill later.
		/// </summary>
		public RequirementsBacklogRequirementViewModel()
		{
			AssociatedProjectUserViews = new ReadOnlyObservableCollection<AssociatedProjectUserDetailViewModel>(_associatedProjectUserViews);

			// The row listens to its own PropertyChanged, so every property change passes through
			// OnIsSelectedChanged, which then drops every name other than IsSelected.
			PropertyChanged += OnIsSelectedChanged;
			ObserveChildren(_associatedProjectUserViews);
		}

		/// <summary>
		/// Whenever IsSelected changes on this row, every requirement, requirement reference, use
		/// case and use case reference in all backlogs of the grid recomputes its relation flags
		/// against this row's EntityId when it is selected, or clears them when it is deselected
		/// and no other row is selected.
		/// </summary>
		private void OnIsSelectedChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
		{
			if (propertyChangedEventArgs.PropertyName != nameof(IsSelected))
			{
				return;
			}

			// Rows that are not inside a RequirementsBacklogViewModel grid have no backlogs to
			// highlight, so selection changes there do nothing.
			var treeGrid = this.GetTreeGridViewModel() as RequirementsBacklogViewModel;
			if (treeGrid == null)
			{
				return;
			}
			// The four lists are materialised now, so the dispatched actions work on the rows that
			// existed when the selection changed, even when the backlogs change before the actions
			// run.
			var requirements = treeGrid.RequirementsBacklogs.SelectMany(backlog => backlog.Requirements).ToList();
			var requirementReferences = treeGrid.RequirementsBacklogs.SelectMany(backlog => backlog.RequirementReferences).ToList();
			var useCases = treeGrid.RequirementsBacklogs.SelectMany(backlog => backlog.UseCases).ToList();
			var useCaseReferences = treeGrid.RequirementsBacklogs.SelectMany(backlog => backlog.UseCaseReferences).ToList();
			// Another selected row already drives the highlighting, so a late deselection leaves it.
			if (!IsSelected && requirements.OfType<ViewModel>().Concat(requirementReferences.OfType<ViewModel>())
				.Concat(useCases.OfType<ViewModel>()).Concat(useCaseReferences.OfType<ViewModel>()).Any(vm => vm.IsSelected))
			{
				return;
			}
			// A null id makes every target row clear its relation flags instead of comparing
			// against a selection.
			var selectedItemId = IsSelected ? EntityId : null;
			// The four groups are dispatched as separate actions through the view service, one for
			// each of the four lists.
			ViewModelService.ViewService.Dispatch(new Action(() =>
			{
				requirements.ForEach(requirement => { requirement.SetRequirementRelationProperties(selectedItemId); });
			}));
			ViewModelService.ViewService.Dispatch(new Action(() =>
			{
				requirementReferences.ForEach(requirement => { requirement.SetRequirementRelationProperties(selectedItemId); });
			}));
			ViewModelService.ViewService.Dispatch(new Action(() =>
			{
				useCases.ForEach(requirement => { requirement.SetUseCaseRelationProperties(selectedItemId); });
			}));

			ViewModelService.ViewService.Dispatch(new Action(() =>
			{
				useCaseReferences.ForEach(requirement => { requirement.SetUseCaseRelationProperties(selectedItemId); });
			}));
		}

		/// <summary>
		/// Every Validate helper in this class passes null to SetValidationError, so a run of
		/// Validate clears any error recorded under these property names, and the order of the
		/// calls has no effect.
		/// </summary>
		protected override void Validate()
		{
			ValidateIdentifier();

			ValidatePlannedWorkload();

			ValidateName();

			ValidateAdditionalValues();

			ValidateContainedRequirementIds();

			ValidateContainedInRequirementIds();

			ValidateBaseRequirementIds();

			ValidateDerivedRequirementIds();

			ValidateDependsOnRequirementIds();

			ValidateDependentRequirementIds();

			ValidateBaseUseCaseIds();

			ValidateContainsSelectedRequirement();

			ValidateIsContainedInSelectedRequirement();

			ValidateDerivesFromSelectedRequirement();

			ValidateIsBaseFromSelectedRequirement();

			ValidateDependsOnSelectedRequirement();

			ValidateIsDependentFromSelectedRequirement();

			ValidateIsBaseFromSelectedUseCase();

			ValidateAssociatedProjectUsers();

			ValidateStereoTypeName();

			ValidateCurrentStateIcon();

			ValidateCurrentStatePosition();

			ValidateCurrentStateName();

			ValidateStereoTypeId();

			ValidateCurrentStateId();

			ValidateStereoTypeHierarchy();

			ValidateRelativeRank();

			ValidateElementRankId();

			ValidateState();

			ValidateRelatedSelectionKind();

			ValidateIsFixed();

			ValidateVariationAssetIds();

			ValidateAssociatedProjectUserViews();

			ValidateTimeStamp();
		}
		/// <summary>
		/// Each helper follows the same pattern: start from no error and record the result under
		/// the property name, so a check added here appears as the error for that property.
		/// </summary>
		private void ValidateIdentifier()
		{
			string validationError = null;

			SetValidationError(nameof(Identifier), validationError);
		}

		private void ValidatePlannedWorkload()
		{
			string validationError = null;
			


			SetValidationError(nameof(PlannedWorkload), validationError);
		}

		private void ValidateName()
		{
			string validationError = null;

			

			SetValidationError(nameof(Name), validationError);
		}

		private void ValidateAdditionalValues()
		{
			string validationError = null;

			SetValidationError(nameof(AdditionalValues), validationError);
		}

		/// <summary>
		/// The copy order matters: scalar values first, then child rows, then the extra values,
		/// then State from the state fields copied above, and last the deferred parent refresh.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var viewDataInstance = (RequirementsBacklogRequirementViewData)viewData;
			
			// Identifier and the other fields with internal setters get their values only here;
			// CopyToViewData does not write them back.
			Identifier = viewDataInstance.Identifier;
			
			PlannedWorkload = viewDataInstance.PlannedWorkload;
			
			Name = viewDataInstance.Name;
			
			ContainedRequirementIds = viewDataInstance.ContainedRequirementIds;
			
			ContainedInRequirementIds = viewDataInstance.ContainedInRequirementIds;
			
			BaseRequirementIds = viewDataInstance.BaseRequirementIds;
			
			DerivedRequirementIds = viewDataInstance.DerivedRequirementIds;
			
			DependsOnRequirementIds = viewDataInstance.DependsOnRequirementIds;
			
			DependentRequirementIds = viewDataInstance.DependentRequirementIds;
			
			BaseUseCaseIds = viewDataInstance.BaseUseCaseIds;
			
			AssociatedProjectUsers = viewDataInstance.AssociatedProjectUsers;
			
			StereoTypeName = viewDataInstance.StereoTypeName;
			
			CurrentStateIcon = viewDataInstance.CurrentStateIcon;
			
			CurrentStatePosition = viewDataInstance.CurrentStatePosition;
			
			CurrentStateName = viewDataInstance.CurrentStateName;
			
			StereoTypeId = viewDataInstance.StereoTypeId;
			
			CurrentStateId = viewDataInstance.CurrentStateId;
			
			StereoTypeHierarchy = viewDataInstance.StereoTypeHierarchy;
			
			RelativeRank = viewDataInstance.RelativeRank;
			
			ElementRankId = viewDataInstance.ElementRankId;
			
			IsFixed = viewDataInstance.IsFixed;
			
			VariationAssetIds = viewDataInstance.VariationAssetIds;

			TimeStamp = viewDataInstance.TimeStamp;
			// Both child collections are synchronised against the view data lists with this row as
			// the owner that is passed in.
			_associatedProjectUserViews.CopyFromViewDataCollection(this, viewDataInstance.AssociatedProjectUserViews);
			_additionalChildRows.CopyFromViewDataCollection(this, viewDataInstance.AdditionalChildRows);

			// Assigned after the named properties, so the indexer's preference for dictionary
			// entries applies to whatever this dictionary holds once the copy is done.
			AdditionalValues = viewDataInstance.AdditionalValues;
			// State is rebuilt from CurrentStateId, CurrentStateName and CurrentStatePosition, so
			// those three must be assigned before this line.
			State = new StateData(CurrentStateId, CurrentStateName, CurrentStatePosition);
			// If PlannedWorkload or IsFixed deferred a parent refresh, it is done once here after
			// all values are in place; with a parent that is not a package row or is refreshing,
			// the flag stays set for a later copy.
			if (_parentUpdateSkipped && ParentViewModel is RequirementsBacklogPackageViewModel && !ParentViewModel.IsRefreshing)
			{
				ViewModelService.RefreshViewModel(ParentViewModel);
				_parentUpdateSkipped = false;
			}
		}

		/// <summary>
		/// Writes back only PlannedWorkload, Name, StereoTypeId, CurrentStateId, RelativeRank,
		/// ElementRankId, IsFixed and AdditionalValues; relation lists, Identifier, state display
		/// fields, TimeStamp and child rows are not copied out.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var viewDataInstance = (RequirementsBacklogRequirementViewData)viewData;	

			viewDataInstance.PlannedWorkload = PlannedWorkload;
			
			viewDataInstance.Name = Name;
			
			viewDataInstance.StereoTypeId = StereoTypeId;
			
			viewDataInstance.CurrentStateId = CurrentStateId;
			
			viewDataInstance.RelativeRank = RelativeRank;
			
			viewDataInstance.ElementRankId = ElementRankId;

			viewDataInstance.IsFixed = IsFixed;

			
			viewDataInstance.AdditionalValues = AdditionalValues;

		}

		/// <summary>
		/// Yields at most four ids, skipping nulls: the row's own entity, its stereotype, its
		/// current state and its element rank, in that order.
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
			if (ElementRankId != null)
			{
				yield return ElementRankId;
			}
		}
		/// <summary>
		/// The relation id lists are compared by reference in their setters, so changing items
		/// inside the same list raises no notification; a new list must be assigned for bindings to
		/// update.
		/// </summary>
		public List<EntityId> ContainedRequirementIds
		{
			get { return _containedRequirementIds; }
			set
			{
				if (_containedRequirementIds != value)
				{
					_containedRequirementIds = value;
					Validate();
					FirePropertyChanged(nameof(ContainedRequirementIds));
					FirePropertyChanged("Item[]");
				}
			}
		}

		public List<EntityId> ContainedInRequirementIds
		{
			get { return _containedInRequirementIds; }
			set
			{
				if (_containedInRequirementIds != value)
				{
					_containedInRequirementIds = value;
					Validate();
					FirePropertyChanged(nameof(ContainedInRequirementIds));
					FirePropertyChanged("Item[]");
				}
			}
		}

		public List<EntityId> BaseRequirementIds
		{
			get { return _baseRequirementIds; }
			set
			{
				if (_baseRequirementIds != value)
				{
					_baseRequirementIds = value;
					Validate();
					FirePropertyChanged(nameof(BaseRequirementIds));
					FirePropertyChanged("Item[]");
				}
			}
		}

		public List<EntityId> DerivedRequirementIds
		{
			get { return _derivedRequirementIds; }
			set
			{
				if (_derivedRequirementIds != value)
				{
					_derivedRequirementIds = value;
					Validate();
					FirePropertyChanged(nameof(DerivedRequirementIds));
					FirePropertyChanged("Item[]");
				}
			}
		}

		public List<EntityId> DependsOnRequirementIds
		{
			get { return _dependsOnRequirementIds; }
			set
			{
				if (_dependsOnRequirementIds != value)
				{
					_dependsOnRequirementIds = value;
					Validate();
					FirePropertyChanged(nameof(DependsOnRequirementIds));
					FirePropertyChanged("Item[]");
				}
			}
		}

		public List<EntityId> DependentRequirementIds
		{
			get { return _dependentRequirementIds; }
			set
			{
				if (_dependentRequirementIds != value)
				{
					_dependentRequirementIds = value;
					Validate();
					FirePropertyChanged(nameof(DependentRequirementIds));
					FirePropertyChanged("Item[]");
				}
			}
		}

		public List<EntityId> BaseUseCaseIds
		{
			get { return _baseUseCaseIds; }
			set
			{
				if (_baseUseCaseIds != value)
				{
					_baseUseCaseIds = value;
					Validate();
					FirePropertyChanged(nameof(BaseUseCaseIds));
					FirePropertyChanged("Item[]");
				}
			}
		}

		private void ValidateContainedRequirementIds()
		{
			string validationError = null;
			
			SetValidationError(nameof(ContainedRequirementIds), validationError);
		}

		private void ValidateContainedInRequirementIds()
		{
			string validationError = null;
			
			SetValidationError(nameof(ContainedInRequirementIds), validationError);
		}

		private void ValidateBaseRequirementIds()
		{
			string validationError = null;
			
			SetValidationError(nameof(BaseRequirementIds), validationError);
		}

		private void ValidateDerivedRequirementIds()
		{
			string validationError = null;
			
			SetValidationError(nameof(DerivedRequirementIds), validationError);
		}

		private void ValidateDependsOnRequirementIds()
		{
			string validationError = null;
			
			SetValidationError(nameof(DependsOnRequirementIds), validationError);
		}

		private void ValidateDependentRequirementIds()
		{
			string validationError = null;
			
			SetValidationError(nameof(DependentRequirementIds), validationError);
		}

		private void ValidateBaseUseCaseIds()
		{
			string validationError = null;
			
			SetValidationError(nameof(BaseUseCaseIds), validationError);
		}
		/// <summary>
		/// These relation flags raise only their own change and skip Validate and the indexer
		/// notification, since the indexer does not expose them.
		/// </summary>
		public bool ContainsSelectedRequirement
		{
			get { return _containsSelectedRequirement; }
			set
			{
				if (_containsSelectedRequirement != value)
				{
					_containsSelectedRequirement = value;
					FirePropertyChanged(nameof(ContainsSelectedRequirement));
				}
			}
		}

		public bool IsContainedInSelectedRequirement
		{
			get { return _isContainedInSelectedRequirement; }
			set
			{
				if (_isContainedInSelectedRequirement != value)
				{
					_isContainedInSelectedRequirement = value;
					FirePropertyChanged(nameof(IsContainedInSelectedRequirement));
				}
			}
		}

		public bool DerivesFromSelectedRequirement
		{
			get { return _derivesFromSelectedRequirement; }
			set
			{
				if (_derivesFromSelectedRequirement != value)
				{
					_derivesFromSelectedRequirement = value;
					FirePropertyChanged(nameof(DerivesFromSelectedRequirement));
				}
			}
		}

		public bool IsBaseFromSelectedRequirement
		{
			get { return _isBaseFromSelectedRequirement; }
			set
			{
				if (_isBaseFromSelectedRequirement != value)
				{
					_isBaseFromSelectedRequirement = value;
					FirePropertyChanged(nameof(IsBaseFromSelectedRequirement));
				}
			}
		}

		public bool DependsOnSelectedRequirement
		{
			get { return _dependsOnSelectedRequirement; }
			set
			{
				if (_dependsOnSelectedRequirement != value)
				{
					_dependsOnSelectedRequirement = value;
					FirePropertyChanged(nameof(DependsOnSelectedRequirement));
				}
			}
		}

		public bool IsDependentFromSelectedRequirement
		{
			get { return _isDependentFromSelectedRequirement; }
			set
			{
				if (_isDependentFromSelectedRequirement != value)
				{
					_isDependentFromSelectedRequirement = value;
					FirePropertyChanged(nameof(IsDependentFromSelectedRequirement));
				}
			}
		}

		public bool IsBaseFromSelectedUseCase
		{
			get { return _isBaseFromSelectedUseCase; }
			set
			{
				if (_isBaseFromSelectedUseCase != value)
				{
					_isBaseFromSelectedUseCase = value;
					FirePropertyChanged(nameof(IsBaseFromSelectedUseCase));
				}
			}
		}
		/// <summary>
		/// Matching uses EntityId.VersionIndependentComparer, so a selected id and a listed id for
		/// the same entity with different versions still match.
		/// </summary>
		internal void SetRequirementRelationProperties(EntityId selectedItemId)
		{
			if (selectedItemId == null)
			{
				ResetRequirementRelationProperties();
				return;
			}
			// With a non-null selection every relation list must be non-null, because
			// Enumerable.Contains throws an ArgumentNullException on a null source.
			ContainsSelectedRequirement = ContainedRequirementIds.Contains(selectedItemId, EntityId.VersionIndependentComparer);
			IsContainedInSelectedRequirement = ContainedInRequirementIds.Contains(selectedItemId, EntityId.VersionIndependentComparer);
			// The direction reads from this row: when the selected requirement appears among this
			// row's base ids, this row derives from it; when it appears among the derived ids,
			// this row is its base.
			DerivesFromSelectedRequirement = BaseRequirementIds.Contains(selectedItemId, EntityId.VersionIndependentComparer);
			IsBaseFromSelectedRequirement = DerivedRequirementIds.Contains(selectedItemId, EntityId.VersionIndependentComparer);
			DependsOnSelectedRequirement = DependsOnRequirementIds.Contains(selectedItemId, EntityId.VersionIndependentComparer);
			IsDependentFromSelectedRequirement = DependentRequirementIds.Contains(selectedItemId, EntityId.VersionIndependentComparer);
			IsBaseFromSelectedUseCase = BaseUseCaseIds.Contains(selectedItemId, EntityId.VersionIndependentComparer);
		}

		/// <summary>
		/// The setters raise events only for flags that were true, so a reset on a row with no
		/// highlighting causes no notifications.
		/// </summary>
		private void ResetRequirementRelationProperties()
		{
			ContainsSelectedRequirement = false;
			IsContainedInSelectedRequirement = false;
			DerivesFromSelectedRequirement = false;
			IsBaseFromSelectedRequirement = false;
			DependsOnSelectedRequirement = false;
			IsDependentFromSelectedRequirement = false;
			IsBaseFromSelectedUseCase = false;
		}

		private void ValidateContainsSelectedRequirement()
		{
			string validationError = null;
			
			SetValidationError(nameof(ContainsSelectedRequirement), validationError);
		}

		private void ValidateIsContainedInSelectedRequirement()
		{
			string validationError = null;
			
			SetValidationError(nameof(IsContainedInSelectedRequirement), validationError);
		}

		private void ValidateDerivesFromSelectedRequirement()
		{
			string validationError = null;
			
			SetValidationError(nameof(DerivesFromSelectedRequirement), validationError);
		}

		private void ValidateIsBaseFromSelectedRequirement()
		{
			string validationError = null;
			
			SetValidationError(nameof(IsBaseFromSelectedRequirement), validationError);
		}

		private void ValidateDependsOnSelectedRequirement()
		{
			string validationError = null;
			
			SetValidationError(nameof(DependsOnSelectedRequirement), validationError);
		}

		private void ValidateIsDependentFromSelectedRequirement()
		{
			string validationError = null;
			
			SetValidationError(nameof(IsDependentFromSelectedRequirement), validationError);
		}

		private void ValidateIsBaseFromSelectedUseCase()
		{
			string validationError = null;
			
			SetValidationError(nameof(IsBaseFromSelectedUseCase), validationError);
		}
		/// <summary>
		/// A single string value that is copied in from view data and is not written back by
		/// CopyToViewData.
		/// </summary>
		public string AssociatedProjectUsers
		{
			get { return _associatedProjectUsers; }
			set
			{
				if (_associatedProjectUsers != value)
				{
					_associatedProjectUsers = value;
					Validate();
					FirePropertyChanged(nameof(AssociatedProjectUsers));
					FirePropertyChanged("Item[]");
				}
			}
		}

		private void ValidateAssociatedProjectUsers()
		{
			string validationError = null;
			
			SetValidationError(nameof(AssociatedProjectUsers), validationError);
		}

		/// <summary>
		/// Base children come first, then associated user views, then additional rows; code that
		/// walks the tree sees them in this order.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			var result = base.GetChildren();
			result.AddRange(_associatedProjectUserViews.Cast<ViewModel>());
			result.AddRange(_additionalChildRows.Cast<ViewModel>());
			return result;
		}

		/// <summary>
		/// The property name picks the target collection; names other than the two handled here go
		/// to the base class.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == nameof(AssociatedProjectUserViews))
			{
				// The cast throws an InvalidCastException when a child of another type is added
				// under the AssociatedProjectUserViews name.
				_associatedProjectUserViews.Add((AssociatedProjectUserDetailViewModel) childViewModel);
			}
			
			
			else if(propertyName == nameof(AdditionalChildRows))
			{
				_additionalChildRows.Add(childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			
			// The parent link is set for every route, including the base class one, so each added
			// child points back to this row.
			childViewModel.SetParentViewModel(this);
		}
		
		/// <summary>
		/// Private backing list for AssociatedProjectUserViews; the constructor observes it as
		/// children, and outside code sees it only through the read-only wrapper.
		/// </summary>
		private readonly ViewModelCollection<AssociatedProjectUserDetailViewModel> _associatedProjectUserViews = new ViewModelCollection<AssociatedProjectUserDetailViewModel>();
		/// <summary>
		/// StereoTypeName and the state display fields below are set only from view data and skip
		/// Validate, unlike the editable properties.
		/// </summary>
		public string StereoTypeName
		{
			get { return _stereoTypeName; }
			internal set
			{
				if (_stereoTypeName != value)
				{
					_stereoTypeName = value;
					FirePropertyChanged(nameof(StereoTypeName));
					FirePropertyChanged("Item[]");
				}
			}
		}

		/// <summary>
		/// Compared by array reference, so a new array with the same bytes still counts as a
		/// change.
		/// </summary>
		public byte[] CurrentStateIcon
		{
			get { return _currentStateIcon; }
			internal set
			{
				if (_currentStateIcon != value)
				{
					_currentStateIcon = value;
					FirePropertyChanged(nameof(CurrentStateIcon));
					FirePropertyChanged("Item[]");
				}
			}
		}

		public long CurrentStatePosition
		{
			get { return _currentStatePosition; }
			internal set
			{
				if (_currentStatePosition != value)
				{
					_currentStatePosition = value;
					FirePropertyChanged(nameof(CurrentStatePosition));
					FirePropertyChanged("Item[]");
				}
			}
		}

		public string CurrentStateName
		{
			get { return _currentStateName; }
			internal set
			{
				if (_currentStateName != value)
				{
					_currentStateName = value;
					FirePropertyChanged(nameof(CurrentStateName));
					FirePropertyChanged("Item[]");
				}
			}
		}

		/// <summary>
		/// The setter always stores the value and revalidates, but raises StereoTypeId only when
		/// the entity differs ignoring version; a newer version of the same stereotype updates the
		/// field quietly.
		/// </summary>
		public EntityId StereoTypeId
		{
			get { return _stereoTypeId; }
			set
			{
				EntityId oldValue = _stereoTypeId;
				_stereoTypeId = value;
				Validate();
				// The first clause covers a change from null to a value; the second compares
				// against the old value with EqualsIgnoreVersion.
				if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
				{
					FirePropertyChanged(nameof(StereoTypeId));
				}
				// The indexer change is raised on every assignment, even when the id did not
				// change.
				FirePropertyChanged("Item[]");
			}
		}

		/// <summary>
		/// Same rule as StereoTypeId: a new version of the same state is stored with no
		/// CurrentStateId notification, and State is not rebuilt here but only in CopyFromViewData.
		/// </summary>
		public EntityId CurrentStateId
		{
			get { return _currentStateId; }
			set
			{
				EntityId oldValue = _currentStateId;
				_currentStateId = value;
				Validate();
				if ((oldValue == null && _currentStateId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_currentStateId)))
				{
					FirePropertyChanged(nameof(CurrentStateId));
				}
				FirePropertyChanged("Item[]");
			}
		}

		private void ValidateStereoTypeName()
		{
			string validationError = null;
			
			SetValidationError(nameof(StereoTypeName), validationError);
		}

		private void ValidateCurrentStateIcon()
		{
			string validationError = null;
			
			SetValidationError(nameof(CurrentStateIcon), validationError);
		}

		private void ValidateCurrentStatePosition()
		{
			string validationError = null;
			
			SetValidationError(nameof(CurrentStatePosition), validationError);
		}

		private void ValidateCurrentStateName()
		{
			string validationError = null;
			
			SetValidationError(nameof(CurrentStateName), validationError);
		}

		private void ValidateStereoTypeId()
		{
			string validationError = null;
			
			SetValidationError(nameof(StereoTypeId), validationError);
		}

		private void ValidateCurrentStateId()
		{
			string validationError = null;
			
			SetValidationError(nameof(CurrentStateId), validationError);
		}
		/// <summary>
		/// A plain string compared by value; it is copied in from view data and not written back.
		/// </summary>
		public string StereoTypeHierarchy
		{
			get { return _stereoTypeHierarchy; }
			set
			{
				if (_stereoTypeHierarchy != value)
				{
					_stereoTypeHierarchy = value;
					Validate();
					FirePropertyChanged(nameof(StereoTypeHierarchy));
					FirePropertyChanged("Item[]");
				}
			}
		}

		private void ValidateStereoTypeHierarchy()
		{
			string validationError = null;
			
			SetValidationError(nameof(StereoTypeHierarchy), validationError);
		}
		/// <summary>
		/// Ordering is delegated to the grid's shared comparer, so rows of different kinds in one
		/// backlog can be sorted by the same rule.
		/// </summary>
		public int CompareTo(object obj)
		{
			return RequirementsBacklogViewModel.CompareRequirementBacklogItems(this, obj);
		}
		/// <summary>
		/// Written back by CopyToViewData together with ElementRankId.
		/// </summary>
		public long RelativeRank
		{
			get { return _relativeRank; }
			set
			{
				if (_relativeRank != value)
				{
					_relativeRank = value;
					Validate();
					FirePropertyChanged(nameof(RelativeRank));
					FirePropertyChanged("Item[]");
				}
			}
		}

		/// <summary>
		/// Follows the version-independent notification rule of StereoTypeId, while the indexer
		/// change is raised on every assignment.
		/// </summary>
		public EntityId ElementRankId
		{
			get { return _elementRankId; }
			set
			{
				EntityId oldValue = _elementRankId;
				_elementRankId = value;
				Validate();
				if ((oldValue == null && _elementRankId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_elementRankId)))
				{
					FirePropertyChanged(nameof(ElementRankId));
				}
				FirePropertyChanged("Item[]");
			}
		}

		private void ValidateRelativeRank()
		{
			string validationError = null;
			
			SetValidationError(nameof(RelativeRank), validationError);
		}

		private void ValidateElementRankId()
		{
			string validationError = null;
			
			SetValidationError(nameof(ElementRankId), validationError);
		}
		/// <summary>
		/// Unlike the other setters this one has no equality check, so each assignment, including
		/// the one in every CopyFromViewData, raises a change.
		/// </summary>
		public StateData State
		{
			get { return _state; }
			set
			{
				_state = value;
				FirePropertyChanged(nameof(State));
			}
		}
	

	/// <summary>
	/// RelatedSelectionKind and State take part in Validate even though their own setters never
	/// call it.
	/// </summary>
	private void ValidateState()
		{
			string validationError = null;

			SetValidationError(nameof(State), validationError);
		}
		private void ValidateRelatedSelectionKind()
		{
			string validationError = null;
			
			SetValidationError(nameof(RelatedSelectionKind), validationError);
		}
		/// <summary>
		/// Same refresh rule as PlannedWorkload: refresh the parent package row at once during this
		/// row's refresh, or defer the refresh through _parentUpdateSkipped.
		/// </summary>
		public bool IsFixed
		{
			get { return _isFixed; }
			set
			{
				if (_isFixed != value)
				{
					_isFixed = value;
					// The parent row is refreshed before Validate and the notifications of this
					// row.
					if (IsRefreshing && ParentViewModel is RequirementsBacklogPackageViewModel && !ParentViewModel.IsRefreshing)
					{
						ViewModelService.RefreshViewModel(ParentViewModel);
					}
					else
					{
						_parentUpdateSkipped = true;
					}
					Validate();
					FirePropertyChanged(nameof(IsFixed));
					FirePropertyChanged("Item[]");
				}
			}
		}

		private void ValidateIsFixed()
		{
			string validationError = null;
			
			SetValidationError(nameof(IsFixed), validationError);
		}
		/// <summary>
		/// Switching from Default to another kind raises HasRelativeHighlighting twice, first with
		/// false and then with true; switching back to Default raises it once, with false.
		/// </summary>
		public RelatedSelectionKind RelatedSelectionKind
		{
			get { return relatedSelectionKind; }
			set
			{
				if (relatedSelectionKind == value)
					return;
				relatedSelectionKind = value;
				FirePropertyChanged("RelatedSelectionKind");
				// The flag is first cleared and announced, so listeners also see a reset when one
				// non-default kind replaces another.
				hasRelatedHighlighting = false;
				FirePropertyChanged("HasRelativeHighlighting");
				if (relatedSelectionKind == RelatedSelectionKind.Default)
					return;
				hasRelatedHighlighting = true;
				FirePropertyChanged("HasRelativeHighlighting");
			}
		}

		/// <summary>
		/// Read-only mirror of the flag that the RelatedSelectionKind setter keeps up to date.
		/// </summary>
		public bool HasRelativeHighlighting
		{
			get { return hasRelatedHighlighting; }
		}

		/// <summary>
		/// Always the same list instance; UpdateRelatedDependencies refills it in place instead of
		/// replacing it.
		/// </summary>
		readonly IList<string> relatedDependencies = new List<string>();

		public IList<string> RelatedDependencies
		{
			get { return relatedDependencies; }
		}

		public long RelatedDependenciesCount
		{
			get { return relatedDependencies == null ? 0 : relatedDependencies.Count; }
		}

		/// <summary>
		/// Clears and then copies the new entries; a null or empty argument leaves the list empty,
		/// and both notifications are raised in either case.
		/// </summary>
		public void UpdateRelatedDependencies(IList<string> newDependencies)
		{
			// The argument must not be this row's own list, because clearing first would empty it
			// before the copy loop.
			relatedDependencies.Clear();
			if (newDependencies != null && newDependencies.Any())
			{

				foreach (string d in newDependencies)
				{
					relatedDependencies.Add(d);
				}
			}
			FirePropertyChanged("RelatedDependenciesCount");
			FirePropertyChanged("RelatedDependencies");
		}

		/// <summary>
		/// This and the following computed lists are recalculated through extension methods on
		/// every read and raise no change notifications of their own.
		/// </summary>
		public bool IsPlannedInTargetBacklog
		{
			get => this.IsRequirementPlannedInTargetBacklog(EntityId);
		}

		/// <summary>
		/// Built from this row's EntityId and InstanceId.
		/// </summary>
		public List<long> ScheduledInRequirementInstanceIds
		{
			get
			{
				return this.GetScheduledReqInstanceList(EntityId, InstanceId);
			}
		}
		/// <summary>
		/// Scans all children of the tree grid for requirement reference rows whose RequirementId
		/// matches this row's entity ignoring version, and returns their instance ids.
		/// </summary>
		public List<long> ReferenceOrOriginalInstanceIds
		{
			get
			{
				// The full tree scan runs on every read, so its cost grows with the number of rows
				// in the grid.
				return this.GetTreeGridViewModel().GetAllChildren().OfType<RequirementsBacklogRequirementReferenceViewModel>()
					.Where(reqRef => reqRef.RequirementId.EqualsIgnoreVersion(EntityId))
					.Select(vm => vm.InstanceId).ToList();
			}
		}

		/// <summary>
		/// These lists map each relation id list to the instance ids of the matching requirement or
		/// use case rows in the grid.
		/// </summary>
		public List<long> ContainsSelectedRequirementInstanceIds
		{
			get
			{
				return this.GetRequirementInstanceList(ContainedRequirementIds);
			}
		}
		public List<long> IsContainedInSelectedRequirementInstanceIds
		{
			get
			{
				return this.GetRequirementInstanceList(ContainedInRequirementIds);
			}
		}
		public List<long> DerivesFromSelectedRequirementInstanceIds
		{
			get
			{
				return this.GetRequirementInstanceList(BaseRequirementIds);
			}
		}
		public List<long> IsBaseFromSelectedRequirementInstanceIds
		{
			get
			{
				return this.GetRequirementInstanceList(DerivedRequirementIds);
			}
		}
		public List<long> DependsOnSelectedRequirementInstanceIds
		{
			get
			{
				return this.GetRequirementInstanceList(DependsOnRequirementIds);
			}
		}
		public List<long> IsDependentFromSelectedRequirementInstanceIds
		{
			get
			{
				return this.GetRequirementInstanceList(DependentRequirementIds);
			}
		}

		public List<long> IsBaseFromSelectedUseCaseInstanceIds
		{
			get
			{
				return this.GetUseCaseInstanceList(BaseUseCaseIds);
			}
		}

		/// <summary>
		/// Compared by reference like the other id lists; copied in from view data but not written
		/// back.
		/// </summary>
		public List<EntityId> VariationAssetIds
		{
			get { return _variationAssetIds; }
			set
			{
				if (_variationAssetIds != value)
				{
					_variationAssetIds = value;
					Validate();
					FirePropertyChanged(nameof(VariationAssetIds));
					FirePropertyChanged("Item[]");
				}
			}
		}

		private void ValidateVariationAssetIds()
		{
			string validationError = null;
			
			SetValidationError(nameof(VariationAssetIds), validationError);
		}

		/// <summary>
		/// Recomputed by an extension method on each read.
		/// </summary>
		public List<long> NotValidTargetBacklogIds
		{
			get { return this.GetNotValidTargetBacklogIds(); }
		}

		private void ValidateAssociatedProjectUserViews()
		{
			string validationError = null;

			SetValidationError(nameof(AssociatedProjectUserViews), validationError);
		}

		/// <summary>
		/// Assigned only in the constructor, where it wraps _associatedProjectUserViews.
		/// </summary>
		public ReadOnlyObservableCollection<AssociatedProjectUserDetailViewModel> AssociatedProjectUserViews { get; private set; }
		/// <summary>
		/// Set only from view data; it is readable through the indexer, but writing the TimeStamp
		/// key there stores a dictionary entry instead of changing this property.
		/// </summary>
		public DateTime TimeStamp
		{
			get { return _timeStamp; }
			internal set
			{
				if (_timeStamp != value)
				{
					_timeStamp = value;
					FirePropertyChanged(nameof(TimeStamp));
					FirePropertyChanged("Item[]");
				}
			}
		}

		private void ValidateTimeStamp()
		{
			string validationError = null;
			
			SetValidationError(nameof(TimeStamp), validationError);
		}
	}
}
