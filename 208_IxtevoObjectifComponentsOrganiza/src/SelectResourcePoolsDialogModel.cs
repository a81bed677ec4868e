/*
 * Presents organizations and resource pools so that resource pools can be picked in a dialog. The
 * model owns two child lists, organizations and pools, exposes them read-only, and joins them into
 * one composite list with organizations first. A view can filter that list through
 * SubElementsFilterPredicate, which hides organizations with no pool anywhere below them. Children
 * arrive through AddChild, which routes by property name, or through CopyFromViewData, which syncs
 * both lists from the dialog data. Selection is read and replaced through SelectedElements, and
 * IsValidViewModel accepts only resource pools as a pick.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

#endregion

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels
{
    //-----------------------------------------------------------------------------------------------------------
    [Ixtevo.RiaFramework.RiaViewModel.ViewModel(typeof(SelectResourcePoolsDialogData))]
    public class SelectResourcePoolsDialogModel : ViewModel
    {
        #region Constructors

        //-------------------------------------------------------------------------------------------------------
        public SelectResourcePoolsDialogModel()
        {
            // The read-only wrappers must exist before InitSubElements, which adds these two
            // properties to the composite list; in the other order AddList would receive null.
            // Field initializers have already created the backing collections when this body runs.
            ChildOrganizations = new ReadOnlyObservableCollection<SelectResourcePoolsDialogOrganizationViewModel>(_childOrganizations);
            ResourcePools = new ReadOnlyObservableCollection<SelectResourcePoolsDialogResourcePoolViewModel>(_resourcePools);
            InitSubElements();
        }

        #endregion
        #region Properties
        //-------------------------------------------------------------------------------------------------------
        public Predicate<object> SubElementsFilterPredicate
        {
            // Returns the method as a Predicate<object>, so each item is judged when the filter is
            // applied and reflects the current contents of each organization's lists.
            get { return IsSubElementVisible; }
        }

        private bool IsSubElementVisible(object obj)
        {
            // Anything that is not an organization, such as a resource pool, always passes; an
            // organization passes only if its subtree holds a pool.
            return !(obj is SelectResourcePoolsDialogOrganizationViewModel) || HasResourcePoolsInHierarchy((SelectResourcePoolsDialogOrganizationViewModel)obj);
        }

        internal static bool HasResourcePoolsInHierarchy(SelectResourcePoolsDialogOrganizationViewModel organizationViewModel)
        {
            // Searches depth first and stops at the first hit, because Any short-circuits.
            // Example: organization A has no pools and one child B with none, but B's child C has
            // two pools; A and B both pass because the search reaches C. A leaf organization with
            // no pools returns false.
            return organizationViewModel.ResourcePools.Count > 0 ||
                organizationViewModel.ChildOrganizations.Any(cur => HasResourcePoolsInHierarchy(cur));
        }

        //-------------------------------------------------------------------------------------------------------
        private ObservableCompositeList _subElements;

        //-------------------------------------------------------------------------------------------------------
        /// <summary>
        /// The list that contains the child organizations and the resource pools
        /// </summary>
        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

        //-------------------------------------------------------------------------------------------------------
        /// <summary>
        /// The name of the dialog.
        /// </summary>
        //-------------------------------------------------------------------------------------------------------
        private string _name;
        public string Name
        {
            get { return _name; }
            // Only the component can rename the dialog, and assigning an equal name raises no
            // event.
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        //-------------------------------------------------------------------------------------------------------
        /// <summary>
        /// All SelectResourcePoolsDialogOrganization are direct sub elements of the dialog.
        /// </summary>
        //-------------------------------------------------------------------------------------------------------
        private readonly ViewModelCollection<SelectResourcePoolsDialogOrganizationViewModel> _childOrganizations =
            new ViewModelCollection<SelectResourcePoolsDialogOrganizationViewModel>();
        public ReadOnlyObservableCollection<SelectResourcePoolsDialogOrganizationViewModel> ChildOrganizations
        {
            get;
            private set;
        }

        //-------------------------------------------------------------------------------------------------------
        /// <summary>
        /// All SelectResourcePoolsDialogResourcePool are direct sub elements of the dialog.
        /// </summary>
        //-------------------------------------------------------------------------------------------------------
        private readonly ViewModelCollection<SelectResourcePoolsDialogResourcePoolViewModel> _resourcePools =
            new ViewModelCollection<SelectResourcePoolsDialogResourcePoolViewModel>();
        public ReadOnlyObservableCollection<SelectResourcePoolsDialogResourcePoolViewModel> ResourcePools
        {
            get;
            private set;
        }

        #endregion
        #region Methods

        //-------------------------------------------------------------------------------------------------------
        protected override List<ViewModel> GetChildren()
        {
            // Base children come first, then organizations, then pools, so anything walking this
            // model's children reaches both lists.
            var children = base.GetChildren();
            children.AddRange(_childOrganizations);
            children.AddRange(_resourcePools);
            return children;
        }

        private void InitSubElements()
        {
            var subElements = new ObservableCompositeList();
            // Organizations are added before pools, so in SubElements every organization is listed
            // ahead of every pool.
            subElements.AddList(ChildOrganizations);
            subElements.AddList(ResourcePools);
            // The composite list is built once, in the constructor, and kept for the model's
            // lifetime.
            _subElements = subElements;
        }

        //-------------------------------------------------------------------------------------------------------
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Routes the child to the list named by propertyName; a child of the wrong type for
            // that name fails the cast with InvalidCastException before anything is added. Any
            // other name is left to the base class.
            if (propertyName == nameof(ChildOrganizations))
            {
                _childOrganizations.Add((SelectResourcePoolsDialogOrganizationViewModel)childViewModel);
            }
            else if (propertyName == nameof(ResourcePools))
            {
                _resourcePools.Add((SelectResourcePoolsDialogResourcePoolViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // The parent link is set in every branch, including for children handed to the base
            // implementation.
            childViewModel.SetParentViewModel(this);
        }

        //-------------------------------------------------------------------------------------------------------
        protected override void CopyFromViewData(ViewData viewData)
        {
            var specificViewData = (SelectResourcePoolsDialogData)viewData;
            Name = specificViewData.Name;
            // Passing this model lets the synced items be attached to this dialog as their parent.
            _childOrganizations.CopyFromViewDataCollection(this, specificViewData.ChildOrganizations);
            _resourcePools.CopyFromViewDataCollection(this, specificViewData.ResourcePools);
        }

        //-------------------------------------------------------------------------------------------------------
        /// <summary>
        /// This method is to be overridden by sub-classes in order to define the
        /// entity ids to observe.
        /// All entities that are taken part in the processing of a view model should be
        /// defined here, in addition to the entities that are part of the view model initialization
        /// One instance of such an EntityId has to be supplied to the plug-in framework when this
        /// view model is initialized.
        /// </summary>
        /// <returns>The list of observed EntityIds</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Only the dialog's own id is observed; the ids of child organizations and pools are
            // not listed here.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion
        #region Properties

        //-------------------------------------------------------------------------------------------------------
        /// <summary>
        /// The selected element in the Resource Pool List.
        /// If no element is selected this collection is empty.
        /// If multi-select is allowed, the collection will contain more than one entry.
        /// </summary>
        public IEnumerable<ViewModel> SelectedElements
        {
            get
            {
                // The getter and the setter call GetSelectedChildren with the same argument, so
                // the setter clears exactly what the getter reports.
                return GetSelectedChildren(true);
            }

            set
            {
                // Every current selection is cleared before the new one is applied, so the result
                // is exactly the given set; an element in both old and new sets ends up selected.
                // An empty sequence clears the selection, and null throws when foreach enumerates
                // it.
                foreach (var child in GetSelectedChildren(true))
                {
                    child.IsSelected = false;
                }

                foreach (var child in value)
                {
                    child.IsSelected = true;
                }

                // The event fires once after both loops, even when the selection did not change.
                FirePropertyChanged(nameof(SelectedElements));
            }
        }

        //-------------------------------------------------------------------------------------------------------
        public bool IsValidViewModel(ViewModel viewModel)
        {
            // Organizations never count as a valid choice; only resource pool view models do.
            return viewModel is SelectResourcePoolsDialogResourcePoolViewModel;
        }

        #endregion

    }
}
