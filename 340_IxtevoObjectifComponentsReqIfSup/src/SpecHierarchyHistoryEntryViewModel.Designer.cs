namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels {
    using System.Collections;
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Enumerations;
    using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
    using RiaViewModel = Ixtevo.RiaFramework.RiaViewModel;
    using RiaViewData = Ixtevo.RiaFramework.RiaViewData;
    using CoreViewModels = Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    
    
    [RiaViewModel.ViewModelAttribute(typeof(SpecHierarchyHistoryEntryViewData))]
    public class SpecHierarchyHistoryEntryViewModel : RiaViewModel.ViewModel {
        private CoreViewModels.ElementHistoryEntryViewModel _elementHistoryEntryView;
        public CoreViewModels.ElementHistoryEntryViewModel ElementHistoryEntryView {
            get {
                return this._elementHistoryEntryView;
            }
            private set {
                if ((this._elementHistoryEntryView != value)) {
                    this._elementHistoryEntryView = value;
                    if ((this._elementHistoryEntryView != null)) {
                        this._elementHistoryEntryView.SetParentViewModel(this);
                    }
                    this.FirePropertyChanged("ElementHistoryEntryView");
                }
            }
        }
        
        public SpecHierarchyHistoryEntryViewModel() {
        }
        
        protected override System.Collections.Generic.List<ViewModel> GetChildren() {
            System.Collections.Generic.List<ViewModel> result = base.GetChildren();
            result.Add(this._elementHistoryEntryView);
            return result;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName) {
            if (propertyName == "ElementHistoryEntryView") {
                this._elementHistoryEntryView = ((CoreViewModels.ElementHistoryEntryViewModel)(childViewModel));
            }
            else {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(RiaViewData.ViewData viewData) {
            SpecHierarchyHistoryEntryViewData data = ((SpecHierarchyHistoryEntryViewData)(viewData));
            this.ElementHistoryEntryView = ((data.ElementHistoryEntryView != null) ? ViewModelFactory.GetOrCreate<CoreViewModels.ElementHistoryEntryViewModel>(this, ((RiaViewData.ViewData)(data.ElementHistoryEntryView))) : null);
        }
        
        protected override IEnumerable<RiaViewData.EntityId> GetObservedEntityIds() {
            if ((this.EntityId != null)) {
                yield return this.EntityId;
            }
        }
    }
}
