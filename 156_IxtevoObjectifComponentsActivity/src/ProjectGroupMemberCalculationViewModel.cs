using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    /// <summary>
    /// Binds this view model to ProjectGroupMemberCalculationViewData. A member is either a project
    /// user, given by MemberProjectUserId, or a nested group, given by MemberGroup.
    /// </summary>
    [ViewModelAttribute(typeof(ProjectGroupMemberCalculationViewData))]
    public class ProjectGroupMemberCalculationViewModel : ViewModel
    {
        #region Private Fields

        private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();

        private EntityId _memberProjectUserId = null;
        private Dictionary<string, object> _additionalValues;
        private ProjectGroupCalculationViewModel _memberGroup;
        private double _relativeAvailability;

        #endregion

        public ProjectGroupMemberCalculationViewModel()
        { }

        /// <summary>
        /// Gets the project user of this group member.
        /// </summary>
        public EntityId MemberProjectUserId
        {
            get { return _memberProjectUserId; }
            internal set
            {
                EntityId oldValue = _memberProjectUserId;
                _memberProjectUserId = value;

                // Ids are compared without their version, so a new version of the same user does
                // not raise MemberProjectUserId. Going from a value to null does raise it when
                // EqualsIgnoreVersion treats null as unequal, and "Item[]" is raised on every set.
                if ((oldValue == null && _memberProjectUserId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_memberProjectUserId)))
                {
                    FirePropertyChanged("MemberProjectUserId");
                }
                FirePropertyChanged("Item[]");
            }
        }

        /// <summary>
        /// Gets the member group of this ProjectGroupMemberCalculationViewModel, in case this item is another group.
        /// </summary>
        public ProjectGroupCalculationViewModel MemberGroup
        {
            get
            {
                return _memberGroup;
            }
            private set
            {
                // A nested group is re-parented under this member, so moving up from the nested
                // group reaches the member and not the outer group.
                if (_memberGroup != value)
                {
                    _memberGroup = value;
                    if (_memberGroup != null)
                    {
                        _memberGroup.SetParentViewModel(this);
                    }
                    FirePropertyChanged("MemberGroup");
                }
            }
        }

        /// <summary>
        /// Gets a dictionary with values that should be shown as additional values in filters and calculations. The dictionary contains
        /// values for every column that is defined in the json configuration. The key represents the column name and the value
        /// represents the value of the column.
        /// </summary>
        public Dictionary<string, object> AdditionalValues
        {
            get
            {
                return _additionalValues;
            }
            private set
            {
                if (_additionalValues != value)
                {
                    _additionalValues = value;
                    FirePropertyChanged("AdditionalValues");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        #region Indexer

        public object this[string index]
        {
            get
            {
                if (_additionalValues != null && _additionalValues.ContainsKey(index))
                {
                    return _additionalValues[index];
                }

                // Fallback for old json configurations that still refer to the values defined in this class
                if (index == "MemberProjectUserId")
                {
                    return MemberProjectUserId;
                }
                if (index == "RelativeAvailability")
                {
                    return RelativeAvailability;
                }

                return null;
            }
        }

        #endregion

        /// <summary>
        /// Gets a collection of child rows for a treegrid view. Contains all generated views calculations that are defined in the json configuration.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows
        {
            get
            {
                return new ReadOnlyObservableCollection<ViewModel>(_additionalChildRows);
            }
        }

        public List<ViewModel> GetTreeGridChildRows()
        {
            // The list starts with _memberGroup even when it is null, so callers get a null first
            // entry for a member that is a user.
            var resultChildren = new List<ViewModel>() { _memberGroup };
            resultChildren.AddRange(_additionalChildRows.Cast<ViewModel>());

            return resultChildren;
        }

        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            // The nested group is added only when there is one, so the children hold no null
            // entries.
            if (_memberGroup != null)
            {
                children.Add(_memberGroup);
            }
            children.AddRange(_additionalChildRows.Cast<ViewModel>());

            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "MemberGroup":
                    // The field is set directly, so the MemberGroup setter is not used and no
                    // MemberGroup change is raised here; the parent is still set below.
                    _memberGroup = (ProjectGroupCalculationViewModel)childViewModel;
                    break;
                case "AdditionalChildRows":
                    _additionalChildRows.Add(childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Gets the relative availability of the ProjectUserCalculationViewModel for this 
        /// ProjectGroupMemberCalculationViewModel.
        /// </summary>
        public double RelativeAvailability
        {
            get
            {
                return _relativeAvailability;
            }
            internal set
            {
                // The comparison is exact on the double, so any difference, however small, raises
                // both notifications.
                if (_relativeAvailability != value)
                {
                    _relativeAvailability = value;
                    FirePropertyChanged("RelativeAvailability");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        #region Protected Methods

        protected override void CopyFromViewData(ViewData viewData)
        {
            var viewDataConcrete = (ProjectGroupMemberCalculationViewData)viewData;

            this.MemberProjectUserId = viewDataConcrete.MemberProjectUserId;
            this.RelativeAvailability = viewDataConcrete.RelativeAvailability;

            // GetOrCreate is used so that an existing nested group view model is reused rather
            // than replaced on each refresh; with no group in the data the reference is cleared to
            // null.
            this.MemberGroup = viewDataConcrete.MemberGroup != null ?
                ViewModelFactory.GetOrCreate<ProjectGroupCalculationViewModel>(this, viewDataConcrete.MemberGroup) : null;

            _additionalChildRows.CopyFromViewDataCollection(this, viewDataConcrete.AdditionalChildRows);
            AdditionalValues = viewDataConcrete.AdditionalValues;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }

            // The linked project user is watched as well, so a change to that user refreshes this
            // member row.
            if (this.MemberProjectUserId != null)
            {
                yield return this.MemberProjectUserId;
            }
        }

        #endregion
    }
}
