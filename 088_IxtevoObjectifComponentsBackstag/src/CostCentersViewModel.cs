/*
 * Lists cost centers as child view models loaded from CostCentersViewData, and holds an
 * administrative-mode flag. Dialog models read that flag through their CostCentersView property.
 * Entries reach the private collection through CopyFromViewData, CreateItemInCostCenters or
 * AddChild, and are exposed only through a read-only wrapper. The class copies data in from the
 * view data but has no step that writes data back.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    [ViewModel(typeof(CostCentersViewData))]
    public class CostCentersViewModel : ViewModel
    {
        public CostCentersViewModel()
        {
            CostCenters = new ReadOnlyObservableCollection<CostCenterViewModel>(_costCenters);
        }

        public bool IsAdministrativeMode
        {
            get { return _isAdministrativeMode; }
            // Only code in the same assembly can change the mode; CopyFromViewData sets it on
            // load.
            internal set
            {
                if (_isAdministrativeMode != value)
                {
                    _isAdministrativeMode = value;
                    FirePropertyChanged("IsAdministrativeMode");
                }
            }
        }

        public ReadOnlyObservableCollection<CostCenterViewModel> CostCenters { get; private set; }

        public CostCenterViewModel CreateItemInCostCenters(bool localInitialization)
        {
            CostCenterViewModel viewModel;

            // True builds the item locally with InitNew(EntityId, this); false lets
            // ViewModelService create it. Both are then added with this model as owner.
            if (localInitialization)
            {
                viewModel = new CostCenterViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<CostCenterViewModel>(this);
            }

            _costCenters.Add(this, viewModel);
            return viewModel;
        }

        public void RemoveItemFromCostCenters(CostCenterViewModel item)
        {
            _costCenters.Remove(item);
        }

        #region Fields

        private readonly ViewModelCollection<CostCenterViewModel> _costCenters =
            new ViewModelCollection<CostCenterViewModel>();
        private bool _isAdministrativeMode;

        #endregion

        public string LocalizedCostCenterHeaderLabel
        {
            // Localized again on every read, so the text follows the current localization state.
            get { return LocalizationManager.Instance.Localize("CostCentersView_GroupBoxHeader_CostCenter_StringFormat", true) as string; }
            // The assigned value is ignored; any assignment, even null, only makes bindings
            // re-read the localized text.
            set { FirePropertyChanged("LocalizedCostCenterHeaderLabel"); }
        }
        
        /// <summary>
        /// Typed as ViewModel rather than CostCenterViewModel, so any view model can be selected;
        /// changes are detected by reference.
        /// </summary>
        public ViewModel SelectedItem
        {
            get
            {
                return _selectedItem;
            }
            set
            {
                if (_selectedItem != value)
                {
                    _selectedItem = value;
                    FirePropertyChanged("SelectedItem");
                }
            }
        }

        private ViewModel _selectedItem;

        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> list = base.GetChildren();
            list.AddRange(_costCenters.Cast<ViewModel>()); //CostCenters
            return list;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Only the exact name "CostCenters" goes into the list; the parent link is set in
            // every case.
            if (propertyName == "CostCenters") //CostCenters
                _costCenters.Add((CostCenterViewModel)childViewModel);
            else
                base.AddChild(childViewModel, propertyName);
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Loads only the mode and the entries; SelectedItem is left as it was.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            CostCentersViewData data = (CostCentersViewData)viewData;

            IsAdministrativeMode = data.IsAdministrativeMode;

            _costCenters.CopyFromViewDataCollection<CostCenterViewData>(this, data.CostCenters);
        }

        /// <summary>
        /// Yields nothing when EntityId is null, otherwise that single id.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
