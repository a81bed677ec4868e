/*
 * Backs a dialog step where the user picks elements for a ReqIF export, using the
 * ValidatingViewModel base. CopyFromViewData loads the export ids and the package tree from a view
 * data object. It also flags the step as failed when any locked id lacks read access. A static
 * PropertyChanged handler pushes each package's three-state mark down to its children once they
 * finish lazy loading. CopyToViewData writes back only the export data child and the
 * ElementsToExport list. Validate runs after each change to the list properties and the export
 * data child, but only LockedElementIds can produce an error.
 */
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels {
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    
    
    /// <summary>
    /// The attribute ties this view model to its view data type, the type that CopyFromViewData and
    /// CopyToViewData cast their argument to.
    /// </summary>
    [ViewModelAttribute(typeof(Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas.ReqIfExportDialogSelectElementsViewData))]
    public class ReqIfExportDialogSelectElementsViewModel : ValidatingViewModel {
        
        /// <summary>
        /// Static, so it is shared by every dialog instance. It holds nodes that reported loading
        /// their lazy children and still wait for their next Synchronized state.
        /// </summary>
        private static readonly HashSet<ViewModel> _updateOnSynchronized = new HashSet<ViewModel>();
        
        /// <summary>
        /// Built once in the constructor, with Packages as its only member list, so it shows the
        /// same items as Packages.
        /// </summary>
        private Objectif.Components.CoreComponent.CoreViewServices.ObservableCompositeList _subElements;
        
        /// <summary>
        /// Ids checked for read access. If any fails the check, the load reports a failure and
        /// validation reports an error.
        /// </summary>
        private System.Collections.Generic.List<EntityId> _lockedElementIds;
        
        private System.Collections.Generic.List<EntityId> _elementsToExport;
        
        private ReqIfFileExportDataViewModel _reqIfFileExportDataView;
        
        private string _operationStatus;
        
        private bool _operationSucceeded;
        
        private bool _operationFailed;
        
        /// <summary>
        /// The mutable backing store for Packages; only this class adds to it, through AddChild and
        /// CopyFromViewDataCollection.
        /// </summary>
        private ViewModelCollection<ViewModel> _packages = new ViewModelCollection<ViewModel>();
        
        /// <summary>
        /// Starts as Unknown; the setter raises a change only when the value actually differs.
        /// </summary>
        private Objectif.Components.CoreComponent.CoreViewServices.Enumerations.TreeViewSortCriteria _subElementsSortCriteria = Objectif.Components.CoreComponent.CoreViewServices.Enumerations.TreeViewSortCriteria.Unknown;
        
        public ReadOnlyObservableCollection<ViewModel> Packages {
            get;
        private set;
        }
        
        public Objectif.Components.CoreComponent.CoreViewServices.ObservableCompositeList SubElements {
            get {
                return this._subElements;
            }
        }
        
        private void InitSubElements() {
            this._subElements = new Objectif.Components.CoreComponent.CoreViewServices.ObservableCompositeList();
            this._subElements.AddList(this.Packages);
        }
        
        public Objectif.Components.CoreComponent.CoreViewServices.Enumerations.TreeViewSortCriteria SubElementsSortCriteria {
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
        
        /// <summary>
        /// The read-only wrapper must exist before InitSubElements runs, because that method adds
        /// this.Packages to the composite list; in the reverse order it would add null.
        /// </summary>
        public ReqIfExportDialogSelectElementsViewModel() {
            this.Packages = new ReadOnlyObservableCollection<ViewModel>(this._packages);
            this.InitSubElements();
            this.ObserveChildren(this._packages);
        }
        
        /// <summary>
        /// Runs every validator in turn, and each one resets its property's error. Only
        /// ValidateLockedElementIds can set a non-null error; the others always clear theirs.
        /// </summary>
        protected override void Validate() {
            this.ValidatePackages();
            this.ValidateSubElementsSortCriteria();
            this.ValidateLockedElementIds();
            this.ValidateElementsToExport();
            this.ValidateReqIfFileExportDataView();
            this.ValidateHasNavigatedBack();
            this.ValidateLastReqIfExchange();
            this.ValidateMarkLockedElements();
            this.ValidateOperationStatus();
            this.ValidateOperationSucceeded();
            this.ValidateOperationFailed();
        }
        
        private void ValidatePackages() {
            string validationError = null;
            this.SetValidationError("Packages", validationError);
        }
        
        /// <summary>
        /// Extends the base list with the export data child and every package, so tree walks over
        /// GetChildren reach both.
        /// </summary>
        protected override System.Collections.Generic.List<ViewModel> GetChildren() {
            System.Collections.Generic.List<ViewModel> children = base.GetChildren();
            children.Add(this._reqIfFileExportDataView);
            children.AddRange(this._packages.Cast<ViewModel>());
            return children;
        }
        
        /// <summary>
        /// Routes a child by the property it belongs to: the export data slot is replaced, packages
        /// are appended, and any other name goes to the base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName) {
            if ((propertyName == "ReqIfFileExportDataView")) {
                this._reqIfFileExportDataView = ((ReqIfFileExportDataViewModel)(childViewModel));
            }
            else {
                if ((propertyName == "Packages")) {
                    this._packages.Add(childViewModel);
                }
                else {
                    base.AddChild(childViewModel, propertyName);
                }
            }
            // The parent link is set for every routed child, including those handled by the base
            // class.
            childViewModel.SetParentViewModel(this);
        }
        
        /// <summary>
        /// Each setter used here may run Validate, so LockedElementIds already carries its
        /// validation error before the access check below sets the failure status.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData) {
            Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas.ReqIfExportDialogSelectElementsViewData data = ((Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas.ReqIfExportDialogSelectElementsViewData)(viewData));
            this.LockedElementIds = data.LockedElementIds;
            this.ElementsToExport = data.ElementsToExport;
            // GetOrCreate may return an instance already known for this view data instead of a new
            // one; a null view data clears the child.
            this.ReqIfFileExportDataView = ((data.ReqIfFileExportDataView is null) ? null : ViewModelFactory.GetOrCreate<ReqIfFileExportDataViewModel>(this, data.ReqIfFileExportDataView));
            this._packages.CopyFromViewDataCollection(this, data.Packages);
            // This uses the same read-access test as ValidateLockedElementIds. For example, ids
            // where one reports HasReadAccessKind() false mark the operation failed and show the
            // localized message. A null or empty list leaves both status properties untouched.
            if (((this.LockedElementIds != null) 
                        && this.LockedElementIds.Any((cur) => (cur.HasReadAccessKind() == false)))) {
                this.OperationFailed = true;
                this.OperationStatus = Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize("ReqIfSupportComponent_Exceptions_NotEnoughAccesRights").ToString();
            }
            // Only the top-level packages get the handler here; deeper nodes are subscribed by the
            // handler itself once their lazy children exist.
            foreach (ViewModel packag in this._packages) {
                packag.PropertyChanged += ViewModelPropertyChanged;
            }
        }
        
        /// <summary>
        /// Static handler shared by every instance: a package or child that finishes loading lazy
        /// children pushes its checkbox state down once. "AreLazyChildrenLoaded" only marks the
        /// node; the copy happens on the next "ViewModelState" change to Synchronized, when the
        /// loaded children exist.
        /// </summary>
        private static void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e) {
            ViewModel model = ((ViewModel)(sender));
            if ((e.PropertyName == "AreLazyChildrenLoaded")) {
                // The node is remembered until its own next Synchronized state, when the copy runs.
                _updateOnSynchronized.Add(model);
                return;
            }
            // A Synchronized state change on a node that never reported lazy loading is ignored.
            if (((e.PropertyName == "ViewModelState") 
                        && (_updateOnSynchronized.Contains(model) && (model.ViewModelState == ViewModelState.Synchronized)))) {
                foreach (ViewModel child in model.GetAllChildren()) {
                    // A null mark means mixed state, so children keep their own marks; only a
                    // definite true or false is copied down.
                    if (model.IsMarkedThreeState.HasValue) {
                        child.IsMarkedThreeState = model.IsMarkedThreeState;
                    }
                    // Subscribing each child lets its own lazy load be handled the same way later,
                    // so the copy spreads one level per load.
                    child.PropertyChanged += ViewModelPropertyChanged;
                }
                // Removing the node makes the copy run once per lazy load, not on every later
                // synchronization.
                _updateOnSynchronized.Remove(model);
            }
        }
        
        /// <summary>
        /// Sets the mark depth-first on every descendant, skipping null children and their
        /// subtrees.
        /// </summary>
        private static void UpdateAllChildren(ViewModel model, bool? isChecked) {
            foreach (ViewModel child in model.GetAllChildren()) {
                if ((child != null)) {
                    child.IsMarkedThreeState = isChecked;
                    UpdateAllChildren(child, isChecked);
                }
            }
        }
        
        /// <summary>
        /// Recomputes the ancestors' marks from the bottom up. The walk stops at a node with no
        /// parent or at an ExportPackagesDialogModel parent, which is never changed.
        /// </summary>
        private static void UpdateParent(ViewModel model) {
            ViewModel parent = model.ParentViewModel;
            if (((parent != null) 
                        && (parent is Objectif.Components.ReplicationComponent.ReplicationViewModels.ExportPackagesDialogModel) == false)) {
                // Null children are dropped before counting. If a parent has no non-null children,
                // the first All test is true and the parent becomes false.
                System.Collections.Generic.IEnumerable<ViewModel> allChildren = parent.GetAllChildren().Where((c) => (c != null)).ToList();
                // For example, children marked false and false set the parent to false, true and
                // true set it to true, and true and false set it to null (mixed).
                if (allChildren.All((c) => (c.IsMarkedThreeState == false))) {
                    parent.IsMarkedThreeState = false;
                }
                else {
                    if (allChildren.All((c) => (c.IsMarkedThreeState == true))) {
                        parent.IsMarkedThreeState = true;
                    }
                    else {
                        parent.IsMarkedThreeState = null;
                    }
                }
                // Recursion goes on with the updated parent, so a change reaches the top of the
                // tree in one call.
                UpdateParent(parent);
            }
        }
        
        /// <summary>
        /// LockedElementIds, the status flags and the packages are not written back; only the
        /// export data child and the export list travel out.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData) {
            Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas.ReqIfExportDialogSelectElementsViewData data = ((Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas.ReqIfExportDialogSelectElementsViewData)(viewData));
            data.ReqIfFileExportDataView = ((this.ReqIfFileExportDataView is null) ? null : this.ReqIfFileExportDataView.GetViewData<Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas.ReqIfFileExportDataViewData>());
            data.ElementsToExport = this._elementsToExport;
        }
        
        /// <summary>
        /// Yields this view model's own EntityId when it has one, and an empty sequence otherwise.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds() {
            if ((this.EntityId != null)) {
                yield return this.EntityId;
            }
        }
        
        private void ValidateLockedElementIds() {
            string validationError = null;
            if (((this.LockedElementIds != null) 
                        && this.LockedElementIds.Any((cur) => (cur.HasReadAccessKind() == false)))) {
                validationError = "Some elements have not enough rights to be exported";
            }
            this.SetValidationError("LockedElementIds", validationError);
        }
        
        /// <summary>
        /// The setter compares references, so changing the items in the same list neither
        /// revalidates nor raises a change.
        /// </summary>
        public System.Collections.Generic.List<EntityId> LockedElementIds {
            get {
                return this._lockedElementIds;
            }
            set {
                if ((this._lockedElementIds != value)) {
                    this._lockedElementIds = value;
                    this.Validate();
                    this.FirePropertyChanged("LockedElementIds");
                }
            }
        }
        
        public System.Collections.Generic.List<EntityId> ElementsToExport {
            get {
                return this._elementsToExport;
            }
            set {
                if ((this._elementsToExport != value)) {
                    this._elementsToExport = value;
                    this.Validate();
                    this.FirePropertyChanged("ElementsToExport");
                }
            }
        }
        
        private void ValidateSubElementsSortCriteria() {
            string validationError = null;
            this.SetValidationError("SubElementsSortCriteria", validationError);
        }
        
        private void ValidateElementsToExport() {
            string validationError = null;
            this.SetValidationError("ElementsToExport", validationError);
        }
        
        /// <summary>
        /// A non-null new value takes this instance as its parent before validation and
        /// notification run.
        /// </summary>
        public ReqIfFileExportDataViewModel ReqIfFileExportDataView {
            get {
                return this._reqIfFileExportDataView;
            }
            set {
                if ((this._reqIfFileExportDataView != value)) {
                    this._reqIfFileExportDataView = value;
                    if ((this._reqIfFileExportDataView != null)) {
                        this._reqIfFileExportDataView.SetParentViewModel(this);
                    }
                    this.Validate();
                    this.FirePropertyChanged("ReqIfFileExportDataView");
                }
            }
        }
        
        private void ValidateReqIfFileExportDataView() {
            string validationError = null;
            this.SetValidationError("ReqIfFileExportDataView", validationError);
        }
        
        public bool HasNavigatedBack {
            get;
            set;
        }
        
        public ReqIfExchangeInfoViewModel LastReqIfExchange {
            get;
            set;
        }
        
        public bool MarkLockedElements {
            get;
            set;
        }
        
        private void ValidateHasNavigatedBack() {
            string validationError = null;
            this.SetValidationError("HasNavigatedBack", validationError);
        }
        
        private void ValidateLastReqIfExchange() {
            string validationError = null;
            this.SetValidationError("LastReqIfExchange", validationError);
        }
        
        private void ValidateMarkLockedElements() {
            string validationError = null;
            this.SetValidationError("MarkLockedElements", validationError);
        }
        
        /// <summary>
        /// This setter and the two flag setters below have no equality check, so they raise
        /// PropertyChanged on every assignment, even with the same value.
        /// </summary>
        public string OperationStatus {
            get {
                return this._operationStatus;
            }
            set {
                this._operationStatus = value;
                this.FirePropertyChanged("OperationStatus");
            }
        }
        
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
        
        private void ValidateOperationStatus() {
            string validationError = null;
            this.SetValidationError("OperationStatus", validationError);
        }
        
        private void ValidateOperationSucceeded() {
            string validationError = null;
            this.SetValidationError("OperationSucceeded", validationError);
        }
        
        private void ValidateOperationFailed() {
            string validationError = null;
            this.SetValidationError("OperationFailed", validationError);
        }
    }
}
