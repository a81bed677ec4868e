/*
 * Backs a dialog for editing a kanban board's name, its context activity and a list of state
 * groups, with validation over the dialog and its group children. View data is loaded through
 * CopyFromViewData, which assigns the properties through their setters, rebuilds the group list
 * and revalidates. CopyToViewData writes back only Name, ActivityId and the groups. The private
 * group list is the single store behind StateGroups, SubElements and GetChildren. Each add or
 * remove on it republishes SelfAndChildrenAreValid, so the dialog's overall validity follows the
 * group count.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(KanbanBoardDialogData))]
    public class KanbanBoardDialogModel : ValidatingViewModel
    {
        private string _activityName;
        /// <summary>
        /// The setter is internal, so the view can't change this value. It is filled from view data
        /// but isn't copied back in CopyToViewData.
        /// </summary>
        public string ActivityName
        {
            get
            {
                return _activityName;
            }
            internal set
            {
                if (_activityName != value)
                {
                    _activityName = value;
                    FirePropertyChanged(nameof(ActivityName));
                }
            }
        }

        /// <summary>
        /// Only store for the groups. StateGroups and SubElements wrap this same list, and
        /// CreateItemInStateGroups, AddChild, RemoveItemFromStateGroups and CopyFromViewData change
        /// it.
        /// </summary>
        private readonly ViewModelCollection<KanbanBoardDialogStateGroupViewModel> _stateGroups = new ViewModelCollection<KanbanBoardDialogStateGroupViewModel>();

        private KanbanBoardDialogStateGroupViewModel _selectedStateGroup;
        public KanbanBoardDialogStateGroupViewModel SelectedStateGroup
        {
            get
            {
                return _selectedStateGroup;
            }

            set
            {
                if (_selectedStateGroup != value)
                {
                    _selectedStateGroup = value;
                    FirePropertyChanged(nameof(SelectedStateGroup), false);
                }
            }
        }

        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    // Validate reruns every rule, not just the one for Name, and runs only when
                    // the value actually changes.
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        private bool _isReadOnly;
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
                    _isReadOnly = value;
                    FirePropertyChanged(nameof(IsReadOnly));
                }
            }
        }

        private EntityId _activityId;
        public EntityId ActivityId
        {
            get
            {
                return _activityId;
            }
            set
            {
                // Unlike the other setters, this stores the value and runs Validate on every
                // assignment, even when the value is the same.
                var oldValue = _activityId;
                _activityId = value;
                Validate();
                // Notifies when going from null to an id, or when the id names a different entity.
                // For example, replacing an id with the same entity at a newer version stores the
                // new value but raises no change.
                if ((oldValue == null && _activityId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_activityId)))
                {
                    FirePropertyChanged(nameof(ActivityId));
                }
            }
        }

        private EntityId _entityIdToPreload;
        public EntityId EntityIdToPreload
        {
            get
            {
                return _entityIdToPreload;
            }

            set
            {
                if (_entityIdToPreload != value)
                {
                    _entityIdToPreload = value;
                    FirePropertyChanged(nameof(EntityIdToPreload));
                }
            }
        }

        private Filter _isInPatternFilter;
        public Filter IsInPatternFilter
        {
            get
            {
                return _isInPatternFilter;
            }

            set
            {
                if (_isInPatternFilter != value)
                {
                    _isInPatternFilter = value;
                    FirePropertyChanged(nameof(IsInPatternFilter));
                }
            }
        }

        private ObservableCompositeList _subElements;
        public ObservableCompositeList SubElements
        {
            get
            {
                return _subElements;
            }
        }
        /// <summary>
        /// Exposes the group list as one composite list, so a tree view sees the same collection
        /// that StateGroups reads. It needs StateGroups to be set first.
        /// </summary>
        private void InitSubElements()
        {
            var list = new ObservableCompositeList();
            list.AddList(StateGroups);
            _subElements = list;
        }

        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;
        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get { return _subElementsSortCriteria; }
            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged(nameof(SubElementsSortCriteria));
                }
            }
        }

        public ReadOnlyObservableCollection<KanbanBoardDialogStateGroupViewModel> StateGroups { get; private set; }
        /// <summary>
        /// Builds a group view model and appends it. With either flag set, the group is created
        /// directly and set up with this dialog's EntityId and parent. Otherwise, creation is left
        /// to ViewModelService.
        /// </summary>
        public KanbanBoardDialogStateGroupViewModel CreateItemInStateGroups(bool localInitialization = false, bool createView = false)
        {
            KanbanBoardDialogStateGroupViewModel item;
            // createView asks for the group's view model to be created here, as local
            // initialization does.
            if (localInitialization || createView)
            {
                item = new KanbanBoardDialogStateGroupViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<KanbanBoardDialogStateGroupViewModel>(this);
            }
            // The add raises CollectionChanged, which republishes SelfAndChildrenAreValid.
            _stateGroups.Add(this, item);

            return item;
        }

        #region Ctor

        public KanbanBoardDialogModel()
        {
            // Must come before InitSubElements; otherwise the composite list would be handed a
            // null StateGroups.
            StateGroups = new ReadOnlyObservableCollection<KanbanBoardDialogStateGroupViewModel>(_stateGroups);
            InitSubElements();

            // Validity depends on the group list, so any add, remove or reset must refresh
            // SelfAndChildrenAreValid.
            _stateGroups.CollectionChanged += StateGroupsCollectionChanged;
        }

        private void StateGroupsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            FirePropertyChanged(nameof(SelfAndChildrenAreValid));
        }

        #endregion

        #region ValidatingViewModel

        /// <summary>
        /// Validates the properties of the view model.
        /// </summary>
        protected override void Validate()
        {
            // Of these rules, only ValidateName and ValidateActivityId can record an error; the
            // others always clear the error for their property.
            ValidateActivityName();
            ValidateName();
            ValidateActivityId();
            ValidateStateGroups();
            ValidateSelectedStateGroup();
            ValidateIsReadOnly();
            ValidateEntityIdToPreload();
            ValidateIsInPatternFilter();
            ValidateSubElementsSortCriteria();
        }

        private void ValidateActivityName()
        {
            string error = null;
            SetValidationError(nameof(ActivityName), error);
        }

        private void ValidateName()
        {
            string error = null;
            // A null, empty or all-space name such as "   " gets the localized empty-name error.
            if (string.IsNullOrWhiteSpace(_name))
            {
                error = LocalizationService.Localize("GenericDialog_Validation_SemanticNameIsEmpty");
            }
            SetValidationError(nameof(Name), error);
        }

        private void ValidateActivityId()
        {
            string error = null;
            if (_activityId == null)
            {
                error = LocalizationService.Localize("KanbanBoardDialogModel_Validation_ContextActivityIdIsEmpty");
            }
            SetValidationError(nameof(ActivityId), error);
        }

        private void ValidateStateGroups()
        {
            string error = null;
            SetValidationError(nameof(StateGroups), error);
        }

        /// <summary>
        /// Adds the groups to the base children, so the framework's child traversals include every
        /// state group.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_stateGroups);
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(StateGroups))
            {
                // Groups arriving under the StateGroups property name go into the private list,
                // which raises CollectionChanged like any other add.
                _stateGroups.Add((KanbanBoardDialogStateGroupViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // Parent is set for both branches, so groups and other children both point back to
            // this dialog.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (KanbanBoardDialogData)viewData;
            ActivityName = data.ActivityName;
            // The Name setter validates only on change, and ActivityId validates on every
            // assignment.
            Name = data.Name;
            ActivityId = data.ActivityId;
            _stateGroups.CopyFromViewDataCollection(this, data.StateGroups);

            // Runs after the groups are copied so the final validation state covers the complete
            // data, including a Name equal to its previous value.
            Validate();
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (KanbanBoardDialogData)viewData;
            data.Name = Name;
            data.ActivityId = ActivityId;
            data.StateGroups = _stateGroups.GetViewDataCollection<KanbanBoardDialogStateGroupViewData>();
        }

        /// <summary>
        /// Yields the dialog's own id and the context activity id, skipping whichever is null, so
        /// zero, one or two ids result.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return EntityId;
            }
            if (ActivityId != null)
            {
                yield return ActivityId;
            }
        }

        #endregion

        #region IDialogValidation

        /// <summary>
        /// Reads base.IsValid, so it skips the PropagateDialogValidation call made by this class's
        /// IsValid override.
        /// </summary>
        public bool SelfAndChildrenAreValid
        {
            get
            {
                if (base.IsValid)
                {
                    // With no groups, All returns true, so the result then rests on this model's
                    // own errors alone.
                    return StateGroups.All(m => m.SelfAndChildrenAreValid);
                }
                return false;
            }
        }

        public override bool IsValid
        {
            get
            {
                // Every read of IsValid calls PropagateDialogValidation first, then returns the
                // base result.
                PropagateDialogValidation();
                return base.IsValid;
            }
        }
        #endregion

        public void RemoveItemFromStateGroups(KanbanBoardDialogStateGroupViewModel item)
        {
            // The remove raises CollectionChanged, so SelfAndChildrenAreValid is republished.
            _stateGroups.Remove(item);
        }

        /// <summary>
        /// Always clears the error for SelectedStateGroup; no rule applies to it, and the same
        /// holds for the validators below.
        /// </summary>
        private void ValidateSelectedStateGroup()
        {
            string error = null;
            SetValidationError(nameof(SelectedStateGroup), error);
        }

        private void ValidateIsReadOnly()
        {
            string error = null;
            SetValidationError(nameof(IsReadOnly), error);
        }

        private void ValidateEntityIdToPreload()
        {
            string error = null;
            SetValidationError(nameof(EntityIdToPreload), error);
        }

        private void ValidateIsInPatternFilter()
        {
            string error = null;
            SetValidationError(nameof(IsInPatternFilter), error);
        }

        private void ValidateSubElementsSortCriteria()
        {
            string error = null;
            SetValidationError(nameof(SubElementsSortCriteria), error);
        }
    }
}
