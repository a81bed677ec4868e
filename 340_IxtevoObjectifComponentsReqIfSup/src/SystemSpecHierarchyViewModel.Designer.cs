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
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
    using RiaViewModel = Ixtevo.RiaFramework.RiaViewModel;
    using RiaViewData = Ixtevo.RiaFramework.RiaViewData;
    using CoreViewServices = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

    
    [RiaViewModel.ViewModelAttribute(typeof(SystemSpecHierarchyViewData))]
    [RiaViewModel.ViewModelCommandSettingsAttribute(SupportedExtendedViewModelCommandKind.Dynamic)]
    public class SystemSpecHierarchyViewModel : RiaViewModel.ValidatingViewModel {
        
        private bool _isExpanded;
        
        private string _name;
        
        private string _stereoTypeName;
        
        private RiaViewData.EntityId _stereoTypeId;
        
        private string _stereoTypeHierarchy;
        
        private CoreViewServices.ObservableCompositeList _subElements;

        private long _position;

        private RiaViewData.EntityId _elementPositionId;

        private RiaViewData.EntityId _requirementId;
        
        public bool IsExpanded {
            get {
                return this._isExpanded;
            }
            set {
                if ((this._isExpanded != value)) {
                    this._isExpanded = value;
                    this.FirePropertyChanged("IsExpanded");
                }
            }
        }
        
        private void InitSubElements() {
            this._subElements = new CoreViewServices.ObservableCompositeList();
            this._subElements.AddList(this.SpecHierarchies);
        }
        
        protected override IEnumerable<RiaViewData.EntityId> GetDevianceCommandContextEntityIds() {
            if ((this.RequirementId != null)) {
                yield return this.RequirementId;
            }
        }
        
        public CoreViewServices.ObservableCompositeList SubElements {
            get {
                return this._subElements;
            }
        }
        
        public CoreViewServices.Enumerations.TreeViewSortCriteria SubElementsSortCriteria {
            get {
                return this._subElementsSortCriteria;
            }
            set {
                if ((this._subElementsSortCriteria != value)) {
                    this._subElementsSortCriteria = value;
                    this.FirePropertyChanged("SubElementsSortCriteria");
                }
            }
        }
        
        public string Name {
            get {
                return this._name;
            }
            set {
                if ((this._name != value)) {
                    this._name = value;
                    this.Validate();
                    this.FirePropertyChanged("Name");
                }
            }
        }
        
        public string StereoTypeName {
            get {
                return this._stereoTypeName;
            }
            internal set {
                if ((this._stereoTypeName != value)) {
                    this._stereoTypeName = value;
                    this.FirePropertyChanged("StereoTypeName");
                }
            }
        }
        
        public RiaViewData.EntityId StereoTypeId {
            get {
                return this._stereoTypeId;
            }
            set {
                RiaViewData.EntityId oldValue = this._stereoTypeId;
                this._stereoTypeId = value;
                this.Validate();
                if ((((oldValue == null) 
                            && (value != null)) 
                            || ((oldValue != null) 
                            && (oldValue.EqualsIgnoreVersion(value) == false)))) {
                    this.FirePropertyChanged("StereoTypeId");
                }
            }
        }
        
        public string StereoTypeHierarchy {
            get {
                return this._stereoTypeHierarchy;
            }
            set {
                if ((this._stereoTypeHierarchy != value)) {
                    this._stereoTypeHierarchy = value;
                    this.Validate();
                    this.FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }
        
        public ReadOnlyObservableCollection<SystemSpecHierarchyViewModel> SpecHierarchies {
            get;
            private set;
        }
        
        public SystemSpecHierarchyViewModel CreateItemInSpecHierarchies(bool localInitialization) {
            SystemSpecHierarchyViewModel result;
            if (localInitialization) {
                result = new SystemSpecHierarchyViewModel();
                result.InitNew(this.EntityId, this);
            }
            else {
                result = ViewModelService.InitViewModel<SystemSpecHierarchyViewModel>(this);
            }
            this._specHierarchies.Add(this, result);
            return result;
        }
        
        public void RemoveItemFromSpecHierarchies(SystemSpecHierarchyViewModel item) {
            this._specHierarchies.Remove(item);
        }
        
        private readonly ViewModelCollection<SystemSpecHierarchyViewModel> _specHierarchies = new ViewModelCollection<SystemSpecHierarchyViewModel>();
        
        private CoreViewServices.Enumerations.TreeViewSortCriteria _subElementsSortCriteria = CoreViewServices.Enumerations.TreeViewSortCriteria.Position;

        public SystemSpecHierarchyViewModel() {
            this.SpecHierarchies = new ReadOnlyObservableCollection<SystemSpecHierarchyViewModel>(this._specHierarchies);
            this.InitSubElements();
            this.ObserveChildren(this._specHierarchies);
        }
        
        protected override void Validate() {
            this.ValidateName();
            this.ValidateStereoTypeName();
            this.ValidateStereoTypeId();
            this.ValidateStereoTypeHierarchy();
            this.ValidateSpecHierarchies();
            this.ValidateSubElementsSortCriteria();
            this.ValidateIsExpanded();
            this.ValidatePosition();
            this.ValidateElementPositionId();
            this.ValidateRequirementId();
        }
        
        private void ValidateName() {
            string result = null;
            this.SetValidationError("Name", result);
        }
        
        private void ValidateStereoTypeName() {
            string result = null;
            this.SetValidationError("StereoTypeName", result);
        }
        
        private void ValidateStereoTypeId() {
            string result = null;
            this.SetValidationError("StereoTypeId", result);
        }
        
        private void ValidateStereoTypeHierarchy() {
            string result = null;
            this.SetValidationError("StereoTypeHierarchy", result);
        }
        
        private void ValidateSpecHierarchies() {
            string result = null;
            this.SetValidationError("SpecHierarchies", result);
        }
        
        protected override System.Collections.Generic.List<ViewModel> GetChildren() {
            System.Collections.Generic.List<ViewModel> result = base.GetChildren();
            result.AddRange(this._specHierarchies.Cast<ViewModel>());
            return result;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName) {
            if (propertyName == "SpecHierarchies") {
                this._specHierarchies.Add((SystemSpecHierarchyViewModel)childViewModel);
            }
            else {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(RiaViewData.ViewData viewData) {
            SystemSpecHierarchyViewData data = ((SystemSpecHierarchyViewData)(viewData));
            this.Name = data.Name;
            this.StereoTypeName = data.StereoTypeName;
            this.StereoTypeId = data.StereoTypeId;
            this.StereoTypeHierarchy = data.StereoTypeHierarchy;
            this.Position = data.Position;
            this.ElementPositionId = data.ElementPositionId;
            this.RequirementId = data.RequirementId;
            this._specHierarchies.CopyFromViewDataCollection<SystemSpecHierarchyViewData>(this, data.SpecHierarchies);
        }

        protected override void CopyToViewData(RiaViewData.ViewData viewData) {
            SystemSpecHierarchyViewData data = ((SystemSpecHierarchyViewData)(viewData));
            data.Name = this.Name;
            data.StereoTypeId = this.StereoTypeId;
            data.Position = this.Position;
            data.ElementPositionId = this.ElementPositionId;
            data.SpecHierarchies = this._specHierarchies.GetViewDataCollection<SystemSpecHierarchyViewData>();
        }
        
        protected override IEnumerable<RiaViewData.EntityId> GetObservedEntityIds() {
            if ((this.EntityId != null)) {
                yield return this.EntityId;
            }
            if ((this.StereoTypeId != null)) {
                yield return this.StereoTypeId;
            }
            if ((this.ElementPositionId != null)) {
                yield return this.ElementPositionId;
            }
            if ((this.RequirementId != null)) {
                yield return this.RequirementId;
            }
        }
        
        private void ValidateSubElementsSortCriteria() {
            string result = null;
            this.SetValidationError("SubElementsSortCriteria", result);
        }
        
        private void ValidateIsExpanded() {
            string result = null;
            this.SetValidationError("IsExpanded", result);
        }
        
        public long Position {
            get {
                return this._position;
            }
            set {
                if ((this._position != value)) {
                    this._position = value;
                    this.Validate();
                    this.FirePropertyChanged("Position");
                }
            }
        }

        public RiaViewData.EntityId ElementPositionId {
            get {
                return this._elementPositionId;
            }
            set {
                RiaViewData.EntityId oldValue = this._elementPositionId;
                this._elementPositionId = value;
                this.Validate();
                if ((((oldValue == null) 
                            && (value != null)) 
                            || ((oldValue != null) 
                            && (oldValue.EqualsIgnoreVersion(value) == false)))) {
                    this.FirePropertyChanged("ElementPositionId");
                }
            }
        }
        
        private void ValidatePosition() {
            string result = null;
            this.SetValidationError("Position", result);
        }
        
        private void ValidateElementPositionId() {
            string result = null;
            this.SetValidationError("ElementPositionId", result);
        }
        public RiaViewData.EntityId RequirementId {
            get {
                return this._requirementId;
            }
            internal set {
                RiaViewData.EntityId oldValue = this._requirementId;
                this._requirementId = value;
                if ((((oldValue == null) 
                            && (value != null)) 
                            || ((oldValue != null) 
                            && (oldValue.EqualsIgnoreVersion(value) == false)))) {
                    this.FirePropertyChanged("RequirementId");
                }
            }
        }
        
        private void ValidateRequirementId() {
            string result = null;
            this.SetValidationError("RequirementId", result);
        }
    }
}
