/*
 * Holds an editable view model for one component info record. It mirrors the scalar fields of
 * ComponentInfoData and keeps two child collections of variation view models. CopyFromViewData
 * loads values through the public setters, and CopyToViewData writes them back to a data object.
 * Setters store the value, rerun Validate across every field, and only then raise PropertyChanged,
 * so listeners read the state after validation. Child variations live in private collections that
 * are exposed as read-only views and change only through the Create, Remove and AddChild methods.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels {
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    
    
    /// <summary>
    /// The attribute pairs this model with ComponentInfoData. Both Copy methods cast their ViewData
    /// argument to that type, so passing any other ViewData subclass throws InvalidCastException.
    /// </summary>
    [ViewModelAttribute(typeof(ComponentInfoData))]
    public class ComponentInfoModel : ValidatingViewModel {
        /// <summary>
        /// Backing store for ConsumedVariations. It is readonly, so the read-only wrapper built in
        /// the constructor stays attached to this same instance for the model's whole lifetime.
        /// </summary>
        private readonly ViewModelCollection<VariationConfigurationInfoModel> _consumedVariations = new ViewModelCollection<VariationConfigurationInfoModel>();
        
        /// <summary>
        /// Backing store for AssignedVariations, wrapped the same way in the constructor.
        /// </summary>
        private readonly ViewModelCollection<VariationInfoModel> _assignedVariations = new ViewModelCollection<VariationInfoModel>();
        
        private bool _canInstallMultipleVersions;
        
        private string _componentInstallPath;
        
        private string _name;
        
        private EntityId _componentEntityId;
        
        private string _absolutePath;
        
        private string _modelPath;
        
        private string _componentVersion;
        
        private string _stereotypeName;
        
        private string _deploymentTargetKind;
        
        private string _componentRegistryPath;
        
        private string _language;
        
        private EntityId _snapshotForContent;
        
        private bool _isResourceComponent;
        
        private bool _hasOnlyAssemblyReferences;
        
        private string _componentKind;
        
        private List<Guid> _projectFilter;
        
        private bool _isAppComponent;
        
        private bool _disableOptimization;
        
        private bool _isEmbededInteropComponent;
        
        public ComponentInfoModel() {
			// ReadOnlyObservableCollection forwards change notifications from the wrapped
			// collection. Binders therefore see items added by CreateItem or AddChild but cannot
			// add or remove items themselves.
			ConsumedVariations = new ReadOnlyObservableCollection<VariationConfigurationInfoModel>(_consumedVariations);
			AssignedVariations = new ReadOnlyObservableCollection<VariationInfoModel>(_assignedVariations);
        }
        
        /// <summary>
        /// Runs every field validator in a fixed sequence. Each setter calls this, so a single
        /// assignment re-evaluates all fields, not only the one that changed.
        /// </summary>
        protected override void Validate() {
			this.ValidateCanInstallMultipleVersions();
			this.ValidateComponentInstallPath();
			this.ValidateName();
			this.ValidateComponentEntityId();
			this.ValidateAbsolutePath();
			this.ValidateModelPath();
			this.ValidateComponentVersion();
			this.ValidateStereotypeName();
			this.ValidateDeploymentTargetKind();
			this.ValidateComponentRegistryPath();
			this.ValidateLanguage();
			this.ValidateSnapshotForContent();
			this.ValidateIsResourceComponent();
			this.ValidateHasOnlyAssemblyReferences();
			this.ValidateProjectFilter();
			this.ValidateComponentKind();
			this.ValidateConsumedVariations();
			this.ValidateAssignedVariations();
			this.ValidateIsAppComponent();
			this.ValidateDisableOptimization();
			this.ValidateIsEmbededInteropComponent();
        }
        
        /// <summary>
        /// Assigns through the public setters rather than the fields. Each differing value
        /// therefore triggers Validate and a PropertyChanged event, and the two EntityId setters
        /// validate even when their value is unchanged.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData) {
            var data = ((ComponentInfoData)(viewData));
            Name = data.Name;
            ModelPath = data.ModelPath;
            AbsolutePath = data.AbsolutePath;
            ComponentVersion = data.ComponentVersion;
            StereotypeName = data.StereotypeName;
            DeploymentTargetKind = data.DeploymentTargetKind;
            CanInstallMultipleVersions = data.CanInstallMultipleVersions;
            ComponentEntityId = data.ComponentEntityId;
            ComponentInstallPath = data.ComponentInstallPath;
            ComponentRegistryPath = data.ComponentRegistryPath;
            Language = data.Language;
            SnapshotForContent = data.SnapshotForContent;
            IsResourceComponent = data.IsResourceComponent;
            HasOnlyAssemblyReferences = data.HasOnlyAssemblyReferences;
            ProjectFilter = data.ProjectFilter;
            ComponentKind = data.ComponentKind;
            IsAppComponent = data.IsAppComponent;
            DisableOptimization = data.DisableOptimization;
            IsEmbededInteropComponent = data.IsEmbededInteropComponent;
			// Collections are filled after all scalar fields, with this model passed along to the
			// collection as the owner of the child models it builds.
			_consumedVariations.CopyFromViewDataCollection(this, data.ConsumedVariations);
			_assignedVariations.CopyFromViewDataCollection(this, data.AssignedVariations);
        }
        
        /// <summary>
        /// Writes the same fields back. ProjectFilter is a List, so the data object receives the
        /// same list instance rather than a copy, and later edits to that list are visible from
        /// both sides.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData) {
            var data = ((ComponentInfoData)(viewData));
            data.Name = Name;
            data.ModelPath = ModelPath;
            data.AbsolutePath = AbsolutePath;
            data.ComponentVersion = ComponentVersion;
            data.StereotypeName = StereotypeName;
            data.DeploymentTargetKind = DeploymentTargetKind;
            data.CanInstallMultipleVersions = CanInstallMultipleVersions;
            data.ComponentEntityId = ComponentEntityId;
            data.ComponentInstallPath = ComponentInstallPath;
            data.ComponentRegistryPath = ComponentRegistryPath;
            data.Language = Language;
            data.SnapshotForContent = SnapshotForContent;
            data.IsResourceComponent = IsResourceComponent;
            data.HasOnlyAssemblyReferences = HasOnlyAssemblyReferences;
            data.ProjectFilter = ProjectFilter;
            data.ComponentKind = ComponentKind;
            data.IsAppComponent = IsAppComponent;
            data.DisableOptimization = DisableOptimization;
            data.IsEmbededInteropComponent = IsEmbededInteropComponent;
			// Rebuilds the data-side collections from the current child models, typed to each
			// collection's own data class.
			data.ConsumedVariations = _consumedVariations.GetViewDataCollection<VariationConfigurationInfoData>();
			data.AssignedVariations = _assignedVariations.GetViewDataCollection<VariationInfoData>();
        }
        
        /// <summary>
        /// Lazily yields up to three ids: the model's own EntityId from the base, then
        /// ComponentEntityId, then SnapshotForContent. Any id that is null is skipped, so with only
        /// EntityId set the sequence has one element.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            if ((EntityId != null)) {
                yield return EntityId;
            }
            if ((ComponentEntityId != null)) {
                yield return ComponentEntityId;
            }
            if ((SnapshotForContent != null)) {
                yield return SnapshotForContent;
            }
        }
        
        public bool CanInstallMultipleVersions {
            get {
                return _canInstallMultipleVersions;
            }
            set {
					// Pattern shared by the simple setters: skip if unchanged, store, validate
					// every field, then notify. A PropertyChanged handler that reads validation
					// errors thus sees the state for the new value. Strings compare by value here
					// because string overloads the inequality operator.
					if ((_canInstallMultipleVersions != value)) {
						var old = _canInstallMultipleVersions;
						_canInstallMultipleVersions = value;
						this.Validate();
						FirePropertyChanged("CanInstallMultipleVersions");
					}
            }
        }
        
        public string ComponentInstallPath {
            get {
                return _componentInstallPath;
            }
            set {
					if ((_componentInstallPath != value)) {
						var old = _componentInstallPath;
						_componentInstallPath = value;
						this.Validate();
						FirePropertyChanged("ComponentInstallPath");
					}
            }
        }
        
        public string Name {
            get {
                return _name;
            }
            set {
					if ((_name != value)) {
						var old = _name;
						_name = value;
						this.Validate();
						FirePropertyChanged("Name");
					}
            }
        }
        
        public EntityId ComponentEntityId {
            get {
                return _componentEntityId;
            }
            set {
					// Unlike the other setters, this one has no early equality check. The field is
					// always replaced and Validate always runs, even when the same id is assigned
					// again.
					var old = _componentEntityId;
					_componentEntityId = value;
					this.Validate();
					// Notifies only on a change the comparison counts as meaningful: from null to
					// non-null, or to an id that EqualsIgnoreVersion does not match. Assigning
					// null over null fires nothing. If EqualsIgnoreVersion treats two ids
					// differing only in version as equal, the field is updated without an event.
					// Whether clearing a non-null id fires depends on what EqualsIgnoreVersion
					// returns for null.
					if (((old == null) 
                                && (_componentEntityId != null)) 
								|| ((old != null) 
                                && !old.EqualsIgnoreVersion(_componentEntityId))) {
						FirePropertyChanged("ComponentEntityId");
					}
            }
        }
        
        /// <summary>
        /// Each validator passes a null error for its own key to SetValidationError. Validate calls
        /// this one for Name.
        /// </summary>
        private void ValidateName() {
			const string error = null;
			SetValidationError("Name", error);
        }
        
        public string AbsolutePath {
            get {
                return _absolutePath;
            }
            set {
					if ((_absolutePath != value)) {
						var old = _absolutePath;
						_absolutePath = value;
						this.Validate();
						FirePropertyChanged("AbsolutePath");
					}
            }
        }
        
        public string ModelPath {
            get {
                return _modelPath;
            }
            set {
					if ((_modelPath != value)) {
						var old = _modelPath;
						_modelPath = value;
						this.Validate();
						FirePropertyChanged("ModelPath");
					}
            }
        }
        
        private void ValidatePath() {
			const string error = null;
			SetValidationError("Path", error);
        }
        
        private void ValidateIsRelativePath() {
			const string error = null;
			SetValidationError("IsRelativePath", error);
        }
        
        public string ComponentVersion {
            get {
                return _componentVersion;
            }
            set {
					if ((_componentVersion != value)) {
						var old = _componentVersion;
						_componentVersion = value;
						this.Validate();
						FirePropertyChanged("ComponentVersion");
					}
            }
        }
        
        private void ValidateVersion() {
			const string error = null;
			SetValidationError("Version", error);
        }
        
        private void ValidateAbsolutePath() {
			const string error = null;
			SetValidationError("AbsolutePath", error);
        }
        
        private void ValidateRelativePath() {
			const string error = null;
			SetValidationError("RelativePath", error);
        }
        
        private void ValidateComponentVersion() {
			const string error = null;
			SetValidationError("ComponentVersion", error);
        }
        
        private void ValidateModelPath() {
			const string error = null;
			SetValidationError("ModelPath", error);
        }
        
        public string StereotypeName {
            get {
                return _stereotypeName;
            }
            set {
					if ((_stereotypeName != value)) {
						var old = _stereotypeName;
						_stereotypeName = value;
						this.Validate();
						FirePropertyChanged("StereotypeName");
					}
            }
        }
        
        private void ValidateStereotypeName() {
			const string error = null;
			SetValidationError("StereotypeName", error);
        }
        
        public string DeploymentTargetKind {
            get {
                return _deploymentTargetKind;
            }
            set {
					if ((_deploymentTargetKind != value)) {
						var old = _deploymentTargetKind;
						_deploymentTargetKind = value;
						this.Validate();
						FirePropertyChanged("DeploymentTargetKind");
					}
            }
        }
        
        private void ValidateDeploymentTargetKind() {
			const string error = null;
			SetValidationError("DeploymentTargetKind", error);
        }
        
        private void ValidateCanInstallMultipleVersions() {
			const string error = null;
			SetValidationError("CanInstallMultipleVersions", error);
        }
        
        private void ValidateComponentInstallPath() {
			const string error = null;
			SetValidationError("ComponentInstallPath", error);
        }
        
        private void ValidateComponentEntityId() {
			const string error = null;
			SetValidationError("ComponentEntityId", error);
        }
        
        public string ComponentRegistryPath {
            get {
                return _componentRegistryPath;
            }
            set {
					if ((_componentRegistryPath != value)) {
						var old = _componentRegistryPath;
						_componentRegistryPath = value;
						this.Validate();
						FirePropertyChanged("ComponentRegistryPath");
					}
            }
        }
        
        private void ValidateComponentRegistryPath() {
			const string error = null;
			SetValidationError("ComponentRegistryPath", error);
        }
        
        public string Language {
            get {
                return _language;
            }
            set {
					if ((_language != value)) {
						var old = _language;
						_language = value;
						this.Validate();
						FirePropertyChanged("Language");
					}
            }
        }
        
        private void ValidateLanguage() {
			const string error = null;
			SetValidationError("Language", error);
        }
        
        public EntityId SnapshotForContent {
            get {
                return _snapshotForContent;
            }
            set {
					// Follows the same rules as ComponentEntityId: always stores the value and
					// validates, but notifies only when the null and EqualsIgnoreVersion test
					// finds a change.
					var old = _snapshotForContent;
					_snapshotForContent = value;
					this.Validate();
					if (((old == null) 
                                && (_snapshotForContent != null)) 
								|| ((old != null) 
                                && !old.EqualsIgnoreVersion(_snapshotForContent))) {
						FirePropertyChanged("SnapshotForContent");
					}
            }
        }
        
        private void ValidateContentFromProductVersion() {
			const string error = null;
			SetValidationError("ContentFromProductVersion", error);
        }
        
        private void ValidateSnapshotForContent() {
			const string error = null;
			SetValidationError("SnapshotForContent", error);
        }
        
        public bool IsResourceComponent {
            get {
                return _isResourceComponent;
            }
            set {
					if ((_isResourceComponent != value)) {
						var old = _isResourceComponent;
						_isResourceComponent = value;
						this.Validate();
						FirePropertyChanged("IsResourceComponent");
					}
            }
        }
        
        private void ValidateIsResourceComponent() {
			const string error = null;
			SetValidationError("IsResourceComponent", error);
        }
        
        public bool HasOnlyAssemblyReferences {
            get {
                return _hasOnlyAssemblyReferences;
            }
            set {
					if ((_hasOnlyAssemblyReferences != value)) {
						var old = _hasOnlyAssemblyReferences;
						_hasOnlyAssemblyReferences = value;
						this.Validate();
						FirePropertyChanged("HasOnlyAssemblyReferences");
					}
            }
        }
        
        private void ValidateHasOnlyAssemblyReferences() {
			const string error = null;
			SetValidationError("HasOnlyAssemblyReferences", error);
        }
        
        public string ComponentKind {
            get {
                return _componentKind;
            }
            set {
					if ((_componentKind != value)) {
						var old = _componentKind;
						_componentKind = value;
						this.Validate();
						FirePropertyChanged("ComponentKind");
					}
            }
        }
        
        public List<Guid> ProjectFilter {
            get {
                return _projectFilter;
            }
            set {
					// Compares list references, not contents. Adding Guids to the current list
					// raises no PropertyChanged, while assigning a new list with equal contents
					// does.
					if ((_projectFilter != value)) {
						var old = _projectFilter;
						_projectFilter = value;
						this.Validate();
						FirePropertyChanged("ProjectFilter");
					}
            }
        }
        
        private void ValidateProjectFilter() {
			const string error = null;
			SetValidationError("ProjectFilter", error);
        }
        
        private void ValidateComponentKind() {
			const string error = null;
			SetValidationError("ComponentKind", error);
        }
        
        /// <summary>
        /// Read-only view assigned once in the constructor. The private setter is not reassigned
        /// anywhere else in this class.
        /// </summary>
        public ReadOnlyObservableCollection<VariationConfigurationInfoModel> ConsumedVariations { get; private set; }
        
        /// <summary>
        /// When localInitialization is true, the child is built here and InitNew receives this
        /// model's EntityId and this as the parent. When it is false, creation is delegated to
        /// ViewModelService.InitViewModel. Both paths then add through the two-argument Add that
        /// takes this model, so the new item appears in ConsumedVariations and in GetChildren.
        /// </summary>
        public VariationConfigurationInfoModel CreateItemInConsumedVariations(bool localInitialization) {
			VariationConfigurationInfoModel item;
			if (localInitialization) {
				item = new VariationConfigurationInfoModel();
				item.InitNew(EntityId, this);
			}
			else {
				item = ViewModelService.InitViewModel<VariationConfigurationInfoModel>(this);
			}
			_consumedVariations.Add(this, item);
			return item;
        }
        
        /// <summary>
        /// Removes only through the backing collection, and the read-only wrapper reflects the
        /// removal. No SetParentViewModel call is made here.
        /// </summary>
        public void RemoveItemFromConsumedVariations(VariationConfigurationInfoModel item) {
			_consumedVariations.Remove(item);
        }
        
        /// <summary>
        /// Appends the consumed variations and then the assigned ones after the base children, so
        /// callers walking the list see them in that order.
        /// </summary>
        protected override List<ViewModel> GetChildren() {
            var children = base.GetChildren();
			children.AddRange(_consumedVariations.Cast<ViewModel>());
			children.AddRange(_assignedVariations.Cast<ViewModel>());
            return children;
        }
        
        /// <summary>
        /// Routes a child by its property name string. Names must match exactly, including case, or
        /// the child goes to the base class. The casts throw InvalidCastException when the child's
        /// type does not fit the named collection.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName) {
			if ((propertyName == "ConsumedVariations")) {
				_consumedVariations.Add((VariationConfigurationInfoModel)(childViewModel));
			}
			else if ((propertyName == "AssignedVariations")) {
				_assignedVariations.Add((VariationInfoModel)(childViewModel));
			}
			else {
                base.AddChild(childViewModel, propertyName);
            }
            // Runs for every branch, including the base one, so each child added here ends with
            // this model as its parent.
            childViewModel.SetParentViewModel(this);
        }
        
        public ReadOnlyObservableCollection<VariationInfoModel> AssignedVariations { get; private set; }
        
        /// <summary>
        /// Uses the same two creation paths as CreateItemInConsumedVariations, but the item lands
        /// in AssignedVariations.
        /// </summary>
        public VariationInfoModel CreateItemInAssignedVariations(bool localInitialization) {
			VariationInfoModel item;
			if (localInitialization) {
				item = new VariationInfoModel();
				item.InitNew(EntityId, this);
			}
			else {
				item = ViewModelService.InitViewModel<VariationInfoModel>(this);
			}
			_assignedVariations.Add(this, item);
			return item;
        }
        
        /// <summary>
        /// Mirrors RemoveItemFromConsumedVariations for the assigned collection.
        /// </summary>
        public void RemoveItemFromAssignedVariations(VariationInfoModel item) {
			_assignedVariations.Remove(item);
        }
        
        /// <summary>
        /// Called from Validate for the collection key. It looks at none of the items in the
        /// collection.
        /// </summary>
        private void ValidateConsumedVariations() {
			const string error = null;
			SetValidationError("ConsumedVariations", error);
        }
        
        private void ValidateAssignedVariations() {
			const string error = null;
			SetValidationError("AssignedVariations", error);
        }
        
        public bool IsAppComponent {
            get {
                return _isAppComponent;
            }
            set {
					// Same skip, store, validate, notify order as the other boolean setters.
					// Setting the current value again does nothing.
					if ((_isAppComponent != value)) {
						var old = _isAppComponent;
						_isAppComponent = value;
						this.Validate();
						FirePropertyChanged("IsAppComponent");
					}
            }
        }
        
        private void ValidateIsAppComponent() {
			const string error = null;
			SetValidationError("IsAppComponent", error);
        }
        
        public bool DisableOptimization {
            get {
                return _disableOptimization;
            }
            set {
					if ((_disableOptimization != value)) {
						var old = _disableOptimization;
						_disableOptimization = value;
						this.Validate();
						FirePropertyChanged("DisableOptimization");
					}
            }
        }
        
        private void ValidateDisableOptimization() {
			const string error = null;
			SetValidationError("DisableOptimization", error);
        }
        
        public bool IsEmbededInteropComponent {
            get {
                return _isEmbededInteropComponent;
            }
            set {
					if ((_isEmbededInteropComponent != value)) {
						var old = _isEmbededInteropComponent;
						_isEmbededInteropComponent = value;
						this.Validate();
						FirePropertyChanged("IsEmbededInteropComponent");
					}
            }
        }
        
        /// <summary>
        /// Last validator in the sequence Validate runs, so any error state it sets is in place
        /// before the setter that triggered validation raises PropertyChanged.
        /// </summary>
        private void ValidateIsEmbededInteropComponent() {
			const string error = null;
			SetValidationError("IsEmbededInteropComponent", error);
        }
    }
}
