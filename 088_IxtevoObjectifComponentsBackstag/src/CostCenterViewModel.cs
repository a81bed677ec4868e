/*
 * Presents a cost center, with its flags, names and a list of per-user entries, as a view model
 * filled from CostCenterViewData. The entries live in a private ViewModelCollection that is
 * exposed only through a read-only observable wrapper, so views see additions but cannot change
 * the list. Child entries reach that collection through AddChild, chosen by property name, and
 * GetChildren returns them again together with the base children. The scalar setters are internal
 * and raise a change notification only when the value actually differs.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    [ViewModel(typeof(CostCenterViewData))]
    public class CostCenterViewModel : ViewModel
    {

        #region properties

        private bool _assignUsersAutomatically;
        public bool AssignUsersAutomatically
        {
            get
            {
                return _assignUsersAutomatically;
            }
            internal set
            {
                if (_assignUsersAutomatically != value)
                {
                    _assignUsersAutomatically = value;
                    this.FirePropertyChanged("AssignUsersAutomatically");
                }
            }
        }

        private bool _isDisabled;
        public bool IsDisabled
        {
            get
            {
                return _isDisabled;
            }
            internal set
            {
                if (_isDisabled != value)
                {
                    _isDisabled = value;
                    this.FirePropertyChanged("IsDisabled");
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
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    this.FirePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// This wrapper is built once in the constructor over _costCenterResources. Because it
        /// observes that collection, entries added later appear here without reassigning the
        /// property.
        /// </summary>
        public ReadOnlyObservableCollection<CostCenterUserEntryViewModel> CostCenterResources { get; private set; }
        private readonly ViewModelCollection<CostCenterUserEntryViewModel> _costCenterResources = new ViewModelCollection<CostCenterUserEntryViewModel>();

        #endregion

        #region constructors

        public CostCenterViewModel()
        {
            CostCenterResources = new ReadOnlyObservableCollection<CostCenterUserEntryViewModel>(_costCenterResources);
        }

        #endregion

        #region overrides

        /// <summary>
        /// Starts from the base list and appends every cost center entry. Callers walking the
        /// children therefore reach the entries as well as whatever the base class tracks.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_costCenterResources.Cast<ViewModel>().ToList());
            return children;
        }

        /// <summary>
        /// Children registered under "CostCenterResources" go into the entry collection, and all
        /// other names fall through to the base. Either way the parent link is set afterwards, so
        /// both routes leave the child pointing back at this view model.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "CostCenterResources")
            {
                _costCenterResources.Add((CostCenterUserEntryViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        #endregion

        #region viewdata management

        /// <summary>
        /// The scalars are assigned through the internal setters, so each changed value raises its
        /// notification. The entry list is then handed to the collection, together with this view
        /// model, to bring it in line with the view data's CostCenterResources.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            CostCenterViewData costCenterViewData = (CostCenterViewData)viewData;

            this.AssignUsersAutomatically = costCenterViewData.AssignUsersAutomatically;
            this.IsDisabled = costCenterViewData.IsDisabled;
            this.Name = costCenterViewData.Name;
            this.ShortName = costCenterViewData.ShortName;

            _costCenterResources.CopyFromViewDataCollection(this, costCenterViewData.CostCenterResources);
        }

        /// <summary>
        /// Only the cost center's own id is yielded, and nothing when it is null. Each
        /// CostCenterUserEntryViewModel reports its own and its user's ids separately.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
        }

        #endregion

        /// <summary>
        /// This property is declared outside the regions, but CopyFromViewData fills it like the
        /// other names, with the same notification that fires only on change.
        /// </summary>
        private string _shortName;
        public string ShortName
        {
            get { return _shortName; }
            internal set
            {
                if (_shortName != value)
                {
                    _shortName = value;
                    this.FirePropertyChanged("ShortName");
                }
            }
        }
    }
}
