/*
 * Builds the two child collections of an organization node and one combined list over them.
 * InitFields wraps each private ViewModelCollection in a read-only observable view, then calls
 * InitSubElements. InitSubElements joins ChildOrganizations and then ResourcePools into an
 * ObservableCompositeList exposed as SubElements. The order inside InitFields matters: both
 * read-only properties must be assigned before InitSubElements reads them, or AddList would
 * receive null.
 */
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels
{
    public partial
    class SelectResourcePoolsDialogOrganizationViewModel
    {
        private ObservableCompositeList _subElements;

        private void InitSubElements()
        {
            ObservableCompositeList list = new ObservableCompositeList();

            // Child organizations come before resource pools in the combined list.
            list.AddList ( ChildOrganizations );
            list.AddList ( ResourcePools );

            _subElements = list;
        }

        /// <summary>
        /// ObservableCompositeList containing all own SelectResourcePoolsDialogOrganizationViewModel and SelectResourcePoolsDialogResourcePoolViewModel
        /// </summary>
        public ObservableCompositeList SubElements
        {
            // The value is assigned by InitSubElements during construction and never replaced
            // afterwards.
            get
            {
                return _subElements;
            }
        }

        /// <inheritdoc cref = "SelectResourcePoolsDialogOrganizationViewData"/>
        public ReadOnlyObservableCollection<Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.SelectResourcePoolsDialogOrganizationViewModel> ChildOrganizations
        {
            get;
            private set;
        }

        /// <summary>
        /// Backing store written by AddChild and CopyFromViewData; the public property only wraps
        /// it.
        /// </summary>
        private readonly ViewModelCollection<Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.SelectResourcePoolsDialogOrganizationViewModel>
                        _childOrganizations = new ViewModelCollection<Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.SelectResourcePoolsDialogOrganizationViewModel>();

        /// <inheritdoc cref = "SelectResourcePoolsDialogOrganizationViewData"/>
        public ReadOnlyObservableCollection<Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.SelectResourcePoolsDialogResourcePoolViewModel> ResourcePools
        {
            get;
            private set;
        }

        private readonly ViewModelCollection<Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.SelectResourcePoolsDialogResourcePoolViewModel>
                        _resourcePools = new ViewModelCollection<Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.SelectResourcePoolsDialogResourcePoolViewModel>();

        partial
        void InitFields()
        {
            ChildOrganizations = new ReadOnlyObservableCollection<Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.SelectResourcePoolsDialogOrganizationViewModel> ( _childOrganizations );
            ResourcePools      = new ReadOnlyObservableCollection<Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.SelectResourcePoolsDialogResourcePoolViewModel> ( _resourcePools );
            // Must come after the two assignments above, because InitSubElements reads both
            // properties.
            InitSubElements();
        }
    }
}
