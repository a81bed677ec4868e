namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels {
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Enumerations;
    using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
    using RiaViewModel = Ixtevo.RiaFramework.RiaViewModel;
    using RiaViewData = Ixtevo.RiaFramework.RiaViewData;
    
    
    [RiaViewModel.ViewModelAttribute(typeof(SpecHierarchyHistoryDialogData))]
    public class SpecHierarchyHistoryDialogModel : RiaViewModel.ViewModel {
        
        private bool _operationSucceeded;
        
        private bool _operationFailed;
        
        private string _operationStatus;
        
        private bool _isRevisionCommandWorking;
        private string _name;

        public bool OperationSucceeded {
            get {
                return this._operationSucceeded;
            }
            set {
                this._operationSucceeded = value;
                this.FirePropertyChanged("OperationSucceeded");
            }
        }
        
        public bool OperationFailed {
            get {
                return this._operationFailed;
            }
            set {
                this._operationFailed = value;
                this.FirePropertyChanged("OperationFailed");
            }
        }
        
        public string OperationStatus {
            get {
                return this._operationStatus;
            }
            set {
                this._operationStatus = value;
                this.FirePropertyChanged("OperationStatus");
            }
        }

        public bool IsRevisionCommandWorking {
            get {
                return this._isRevisionCommandWorking;
            }
            set {
                if ((this._isRevisionCommandWorking != value)) {
                    this._isRevisionCommandWorking = value;
                    this.FirePropertyChanged("IsRevisionCommandWorking");
                }
            }
        }

        public string Name {
            get {
                return this._name;
            }
            internal set {
                if ((this._name != value)) {
                    this._name = value;
                    this.FirePropertyChanged("Name");
                }
            }
        }

        public ReadOnlyObservableCollection<SpecHierarchyHistoryEntryViewModel> HistoryEntryView {
            get;
            private set;
        }
        
        public SpecHierarchyHistoryEntryViewModel CreateItemInHistoryEntryView(bool localInitialization) {
            SpecHierarchyHistoryEntryViewModel result;
            if (localInitialization) {
                result = new SpecHierarchyHistoryEntryViewModel();
                result.InitNew(this.EntityId, this);
            }
            else {
                result = ViewModelService.InitViewModel<SpecHierarchyHistoryEntryViewModel>(this);
            }
            this._historyEntryView.Add(this, result);
            return result;
        }
        
        public void RemoveItemFromHistoryEntryView(SpecHierarchyHistoryEntryViewModel item) {
            this._historyEntryView.Remove(item);
        }
        
        private readonly ViewModelCollection<SpecHierarchyHistoryEntryViewModel> _historyEntryView = new ViewModelCollection<SpecHierarchyHistoryEntryViewModel>();
        
        public SpecHierarchyHistoryDialogModel() {
            this.HistoryEntryView = new ReadOnlyObservableCollection<SpecHierarchyHistoryEntryViewModel>(this._historyEntryView);
        }
        
        protected override System.Collections.Generic.List<ViewModel> GetChildren() {
            System.Collections.Generic.List<ViewModel> result = base.GetChildren();
            result.AddRange(this._historyEntryView.Cast<ViewModel>());
            return result;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName) {
            if (propertyName == "HistoryEntryView") {
                this._historyEntryView.Add((SpecHierarchyHistoryEntryViewModel)childViewModel);
            }
            else {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(RiaViewData.ViewData viewData) {
            SpecHierarchyHistoryDialogData data = ((SpecHierarchyHistoryDialogData)(viewData));
            this.Name = data.Name;
            this._historyEntryView.CopyFromViewDataCollection<SpecHierarchyHistoryEntryViewData>(this, data.HistoryEntryView);
        }
        
        protected override IEnumerable<RiaViewData.EntityId> GetObservedEntityIds() {
            if ((this.EntityId != null)) {
                yield return this.EntityId;
            }
        }
    }
}
