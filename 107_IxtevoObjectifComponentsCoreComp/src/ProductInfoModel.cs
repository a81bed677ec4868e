namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels {
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.RiaFramework.RiaViewModel;

    /// <summary>
    /// ViewModel Definition for ProductInfoData
    /// </summary>
    [ViewModel(typeof(ProductInfoData))]
    public class ProductInfoModel : ValidatingViewModel {
        private string _currentName;

        private string _absolutePath;

        private string _releaseVersion;

        private readonly ViewModelCollection<ComponentInfoModel> _componentInfos = new ViewModelCollection<ComponentInfoModel>();

        private string _absoluteTmpPath;

        private readonly ViewModelCollection<DevTemplateInfoModel> _devTemplateInfos = new ViewModelCollection<DevTemplateInfoModel>();

        private readonly ViewModelCollection<TextFileInfoModel> _sqlScriptFileInfos = new ViewModelCollection<TextFileInfoModel>();

        private System.Guid _uuid;

        private string _releaseName;

        private string _currentVersion;

        private string _productName;

        private string _preConditionXml;

        private long _installerKind;

        private string _clientProductCode;

        private readonly ViewModelCollection<ProductionSnapshotInfoModel> _patchingSnapshotInfos = new ViewModelCollection<ProductionSnapshotInfoModel>();

        private ProductionSnapshotInfoModel _previousSnapshotInfo;

        private string _absoluteSetupPath;

        private ProductionSnapshotInfoModel _currentSnapshotInfo;

        private string _serverProductCode;

        private string _upgradeCode;

        private BinaryFileInfoModel _licenseFile;

        private System.Nullable<long> _licenseFirmCode;

        private System.Nullable<long> _licenseServerProductCode;

        private System.Nullable<long> _licenseClientProductCode;

        private string _webClientProductCode;

        private System.Nullable<long> _licenseWebClientProductCode;

        private readonly ViewModelCollection<BinaryFileInfoModel> _systemTemplateUpdateFileInfos = new ViewModelCollection<BinaryFileInfoModel>();

        private readonly ViewModelCollection<VariationConfigurationInfoModel> _consumedVariations = new ViewModelCollection<VariationConfigurationInfoModel>();

        private BinaryFileInfoModel _signCertificate;

        private BinaryFileInfoModel _licenseFileEN;

        private BinaryFileInfoModel _wixDialogBackground;

        private BinaryFileInfoModel _wixTopBanner;

        private readonly ViewModelCollection<ProductUserPropertyInfoModel> _userProperties = new ViewModelCollection<ProductUserPropertyInfoModel>();

        /// <summary>
        /// Initializes the viewmodel and sets the members to non null values
        /// </summary>
        public ProductInfoModel() {
            // The read-only wrappers are views over the private collections. Items added through
            // the fields show up in bindings, and callers can only change the contents through the
            // Create and Remove methods. The setters are private, so the wrappers are assigned
            // only here.
            ComponentInfos = new ReadOnlyObservableCollection<ComponentInfoModel>(_componentInfos);
            DevTemplateInfos = new ReadOnlyObservableCollection<DevTemplateInfoModel>(_devTemplateInfos);
            SqlScriptFileInfos = new ReadOnlyObservableCollection<TextFileInfoModel>(_sqlScriptFileInfos);
            PatchingSnapshotInfos = new ReadOnlyObservableCollection<ProductionSnapshotInfoModel>(_patchingSnapshotInfos);
            SystemTemplateUpdateFileInfos = new ReadOnlyObservableCollection<BinaryFileInfoModel>(_systemTemplateUpdateFileInfos);
            ConsumedVariations = new ReadOnlyObservableCollection<VariationConfigurationInfoModel>(_consumedVariations);
            UserProperties = new ReadOnlyObservableCollection<ProductUserPropertyInfoModel>(_userProperties);
        }

        /// <summary>
        /// <para>Aggregation relation navigations change this property during initialization by adding children to it's collections.</para>
        /// <para>Customizable sorting logic for collection is not supported during initialization.</para>
        /// </summary>
        public ReadOnlyObservableCollection<ComponentInfoModel> ComponentInfos {
            get;
            private set;
        }

        /// <summary>
        /// <para>Creates and adds a new item to the related collection in the view.</para>
        /// </summary>
        public ComponentInfoModel CreateItemInComponentInfoView(bool localInitialization) {
            ComponentInfoModel newItem;
            // If true, the item is built in place and initialised with this model's EntityId and
            // this model as parent. If false, ViewModelService creates it with the arguments 0 and
            // null.
            if (localInitialization) {
                newItem = new ComponentInfoModel();
                newItem.InitNew(EntityId, this);
            } else {
                newItem = ViewModelService.InitViewModel<ComponentInfoModel>(this, 0, null);
            }

            // This instance is passed along with the item so the collection records this model as
            // the item's owner.
            _componentInfos.Add(this, newItem);
            return newItem;
        }

        /// <summary>
        /// <para>Deletes the given item from the collection in the view.</para>
        /// </summary>
        public void RemoveItemFromComponentInfoView(ComponentInfoModel item) {
            _componentInfos.Remove(item);
        }

        /// <summary>
        /// Validates this viewmodel's state.
        /// </summary>
        protected override void Validate() {
            // Every validator runs on each call, so one field's setter refreshes the errors of all
            // fields.
            ValidateComponentInfos();
            ValidateCurrentName();
            ValidateAbsolutePath();
            ValidateReleaseVersion();
            ValidateAbsoluteTmpPath();
            ValidateDevTemplateInfos();
            ValidateSqlScriptFileInfos();
            ValidateUuid();
            ValidateReleaseName();
            ValidateCurrentVersion();
            ValidateProductName();
            ValidatePreConditionXml();
            ValidateInstallerKind();
            ValidateClientProductCode();
            ValidatePatchingSnapshotInfos();
            ValidatePreviousSnapshotInfo();
            ValidateAbsoluteSetupPath();
            ValidateCurrentSnapshotInfo();
            ValidateServerProductCode();
            ValidateUpgradeCode();
            ValidateLicenseFile();
            ValidateLicenseFirmCode();
            ValidateLicenseServerProductCode();
            ValidateLicenseClientProductCode();
            ValidateWebClientProductCode();
            ValidateLicenseWebClientProductCode();
            ValidateSystemTemplateUpdateFileInfos();
            ValidateConsumedVariations();
            ValidateSignCertificate();
            ValidateLicenseFileEN();
            ValidateWixDialogBackground();
            ValidateWixTopBanner();
            ValidateUserProperties();
        }

        /// <summary>
        /// Returns the viewmodel's children.
        /// </summary>
        protected override System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetChildren() {
            // The base class's children come first, then this class's collections and single
            // children in a fixed order.
            System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> children = base.GetChildren();
            children.AddRange(_componentInfos);
            children.AddRange(_devTemplateInfos);
            children.AddRange(_sqlScriptFileInfos);
            children.AddRange(_patchingSnapshotInfos);
            children.Add(_previousSnapshotInfo);
            children.Add(_currentSnapshotInfo);
            children.Add(_licenseFile);
            children.AddRange(_systemTemplateUpdateFileInfos);
            children.AddRange(_consumedVariations);
            children.Add(_signCertificate);
            children.Add(_licenseFileEN);
            children.Add(_wixDialogBackground);
            children.Add(_wixTopBanner);
            children.AddRange(_userProperties);
            return children;
        }

        /// <summary>
        /// Adds the childViewModel as a property of this view model.
        /// </summary>
        /// <param name="childViewModel">The child to add.</param>
        /// <param name="propertyName">The name of the property referencing the child.</param>
        protected override void AddChild(Ixtevo.RiaFramework.RiaViewModel.ViewModel childViewModel, string propertyName) {
            // The propertyName strings must match the public property names exactly. A name that
            // matches none of them falls through to the base class.
            if (propertyName == "ComponentInfos") {
                _componentInfos.Add((ComponentInfoModel)childViewModel);
            } else if (propertyName == "DevTemplateInfos") {
                _devTemplateInfos.Add((DevTemplateInfoModel)childViewModel);
            } else if (propertyName == "SqlScriptFileInfos") {
                _sqlScriptFileInfos.Add((TextFileInfoModel)childViewModel);
            } else if (propertyName == "PatchingSnapshotInfos") {
                _patchingSnapshotInfos.Add((ProductionSnapshotInfoModel)childViewModel);
            } else if (propertyName == "PreviousSnapshotInfo") {
                // Single-valued children are written to the field directly, not through the
                // property setter, so this path runs no Validate and fires no PropertyChanged.
                _previousSnapshotInfo = (ProductionSnapshotInfoModel)childViewModel;
            } else if (propertyName == "CurrentSnapshotInfo") {
                _currentSnapshotInfo = (ProductionSnapshotInfoModel)childViewModel;
            } else if (propertyName == "LicenseFile") {
                _licenseFile = (BinaryFileInfoModel)childViewModel;
            } else if (propertyName == "SystemTemplateUpdateFileInfos") {
                _systemTemplateUpdateFileInfos.Add((BinaryFileInfoModel)childViewModel);
            } else if (propertyName == "ConsumedVariations") {
                _consumedVariations.Add((VariationConfigurationInfoModel)childViewModel);
            } else if (propertyName == "SignCertificate") {
                _signCertificate = (BinaryFileInfoModel)childViewModel;
            } else if (propertyName == "LicenseFileEN") {
                _licenseFileEN = (BinaryFileInfoModel)childViewModel;
            } else if (propertyName == "WixDialogBackground") {
                _wixDialogBackground = (BinaryFileInfoModel)childViewModel;
            } else if (propertyName == "WixTopBanner") {
                _wixTopBanner = (BinaryFileInfoModel)childViewModel;
            } else if (propertyName == "UserProperties") {
                _userProperties.Add((ProductUserPropertyInfoModel)childViewModel);
            } else {
                base.AddChild(childViewModel, propertyName);
            }
            // The parent link is set for every child, including the ones handed to the base class.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Copies the viewdata values to this viewmodel.
        /// </summary>
        protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData) {
            // The cast throws InvalidCastException if the view data is not a ProductInfoData.
            ProductInfoData data = (ProductInfoData)viewData;
            // The assignments go through the public setters, so each changed value runs Validate
            // and raises PropertyChanged. A value equal to the current one is skipped.
            CurrentName = data.CurrentName;
            CurrentVersion = data.CurrentVersion;
            ReleaseName = data.ReleaseName;
            ReleaseVersion = data.ReleaseVersion;
            ProductName = data.ProductName;
            AbsolutePath = data.AbsolutePath;
            AbsoluteTmpPath = data.AbsoluteTmpPath;
            AbsoluteSetupPath = data.AbsoluteSetupPath;
            PreConditionXml = data.PreConditionXml;
            InstallerKind = data.InstallerKind;
            Uuid = data.Uuid;
            ClientProductCode = data.ClientProductCode;
            ServerProductCode = data.ServerProductCode;
            UpgradeCode = data.UpgradeCode;
            LicenseFirmCode = data.LicenseFirmCode;
            LicenseServerProductCode = data.LicenseServerProductCode;
            LicenseClientProductCode = data.LicenseClientProductCode;
            WebClientProductCode = data.WebClientProductCode;
            LicenseWebClientProductCode = data.LicenseWebClientProductCode;
            // Collections are filled after the scalar fields. This instance is passed as owner, so
            // the items it creates belong to this view model.
            _componentInfos.CopyFromViewDataCollection(this, data.ComponentInfos);
            _devTemplateInfos.CopyFromViewDataCollection(this, data.DevTemplateInfos);
            _sqlScriptFileInfos.CopyFromViewDataCollection(this, data.SqlScriptFileInfos);
            _patchingSnapshotInfos.CopyFromViewDataCollection(this, data.PatchingSnapshotInfos);
            // Null view data clears the property. Otherwise the factory returns an existing or new
            // model, and the setter attaches it to this view model.
            PreviousSnapshotInfo = (data.PreviousSnapshotInfo == null)?null:ViewModelFactory.GetOrCreate<ProductionSnapshotInfoModel>(this, data.PreviousSnapshotInfo);
            CurrentSnapshotInfo = (data.CurrentSnapshotInfo == null)?null:ViewModelFactory.GetOrCreate<ProductionSnapshotInfoModel>(this, data.CurrentSnapshotInfo);
            LicenseFile = (data.LicenseFile == null)?null:ViewModelFactory.GetOrCreate<BinaryFileInfoModel>(this, data.LicenseFile);
            _systemTemplateUpdateFileInfos.CopyFromViewDataCollection(this, data.SystemTemplateUpdateFileInfos);
            _consumedVariations.CopyFromViewDataCollection(this, data.ConsumedVariations);
            SignCertificate = (data.SignCertificate == null)?null:ViewModelFactory.GetOrCreate<BinaryFileInfoModel>(this, data.SignCertificate);
            LicenseFileEN = (data.LicenseFileEN == null)?null:ViewModelFactory.GetOrCreate<BinaryFileInfoModel>(this, data.LicenseFileEN);
            WixDialogBackground = (data.WixDialogBackground == null)?null:ViewModelFactory.GetOrCreate<BinaryFileInfoModel>(this, data.WixDialogBackground);
            WixTopBanner = (data.WixTopBanner == null)?null:ViewModelFactory.GetOrCreate<BinaryFileInfoModel>(this, data.WixTopBanner);
            _userProperties.CopyFromViewDataCollection(this, data.UserProperties);
        }

        /// <summary>
        /// Copies this viewmodel values to the viewdata.
        /// </summary>
        protected override void CopyToViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData) {
            // The cast throws InvalidCastException if the target is not a ProductInfoData.
            ProductInfoData data = (ProductInfoData)viewData;
            data.CurrentName = CurrentName;
            data.CurrentVersion = CurrentVersion;
            data.ReleaseName = ReleaseName;
            data.ReleaseVersion = ReleaseVersion;
            data.ProductName = ProductName;
            data.AbsolutePath = AbsolutePath;
            data.AbsoluteTmpPath = AbsoluteTmpPath;
            data.AbsoluteSetupPath = AbsoluteSetupPath;
            data.PreConditionXml = PreConditionXml;
            data.InstallerKind = InstallerKind;
            data.Uuid = Uuid;
            data.ClientProductCode = ClientProductCode;
            data.ServerProductCode = ServerProductCode;
            data.UpgradeCode = UpgradeCode;
            data.LicenseFirmCode = LicenseFirmCode;
            data.LicenseServerProductCode = LicenseServerProductCode;
            data.LicenseClientProductCode = LicenseClientProductCode;
            data.WebClientProductCode = WebClientProductCode;
            data.LicenseWebClientProductCode = LicenseWebClientProductCode;
            // Each collection is replaced with a fresh view-data collection built from the current
            // items, not merged into what the target held.
            data.ComponentInfos = _componentInfos.GetViewDataCollection<ComponentInfoData>();
            data.DevTemplateInfos = _devTemplateInfos.GetViewDataCollection<DevTemplateInfoData>();
            data.SqlScriptFileInfos = _sqlScriptFileInfos.GetViewDataCollection<TextFileInfoData>();
            data.PatchingSnapshotInfos = _patchingSnapshotInfos.GetViewDataCollection<ProductionSnapshotInfoData>();
            // A missing child is written as null, matching the null check on the way in in
            // CopyFromViewData.
            data.PreviousSnapshotInfo = (PreviousSnapshotInfo == null)?null:PreviousSnapshotInfo.GetViewData<ProductionSnapshotInfoData>();
            data.CurrentSnapshotInfo = (CurrentSnapshotInfo == null)?null:CurrentSnapshotInfo.GetViewData<ProductionSnapshotInfoData>();
            data.LicenseFile = (LicenseFile == null)?null:LicenseFile.GetViewData<BinaryFileInfoData>();
            data.SystemTemplateUpdateFileInfos = _systemTemplateUpdateFileInfos.GetViewDataCollection<BinaryFileInfoData>();
            data.ConsumedVariations = _consumedVariations.GetViewDataCollection<VariationConfigurationInfoData>();
            data.SignCertificate = (SignCertificate == null)?null:SignCertificate.GetViewData<BinaryFileInfoData>();
            data.LicenseFileEN = (LicenseFileEN == null)?null:LicenseFileEN.GetViewData<BinaryFileInfoData>();
            data.WixDialogBackground = (WixDialogBackground == null)?null:WixDialogBackground.GetViewData<BinaryFileInfoData>();
            data.WixTopBanner = (WixTopBanner == null)?null:WixTopBanner.GetViewData<BinaryFileInfoData>();
            data.UserProperties = _userProperties.GetViewDataCollection<ProductUserPropertyInfoData>();
        }

        /// <summary>
        /// Gets a list of entity ids, that this viewmodel needs to observe.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds() {
            // A view model without an EntityId observes nothing, and the sequence is then empty.
            if(this.EntityId != null) { yield return this.EntityId; }
        }

        /// <summary>
        /// <para>A mandatory name, used as a placeholder for the installer, its update, or placeholder for an installed product or update.</para>
        /// </summary>
        public string CurrentName {
            get {
                return _currentName;
            }
            set {
                // String comparison is by value, so assigning equal text does nothing. A change
                // between null and an empty string does count.
                if (_currentName != value) {
                    _currentName = value;
                    // Validate runs before FirePropertyChanged, so a listener that reacts to the
                    // change already sees the refreshed validation errors. Every setter in this
                    // class revalidates all fields, not only the one that changed.
                    Validate();
                    FirePropertyChanged(nameof(CurrentName));
                }
            }
        }

        /// <summary>
        /// Validates CurrentName.
        /// </summary>
        private void ValidateCurrentName() {
            string error = null;
            // A null error clears any earlier error recorded for this field. Each call overwrites
            // the previous result.
            SetValidationError(nameof(CurrentName), error);
        }

        /// <summary>
        /// <para>(Optional)</para>
        /// </summary>
        public string AbsolutePath {
            get {
                return _absolutePath;
            }
            set {
                if (_absolutePath != value) {
                    _absolutePath = value;
                    Validate();
                    FirePropertyChanged(nameof(AbsolutePath));
                }
            }
        }

        /// <summary>
        /// <para>(Optional) Stores the version specification, if the product install type is Release</para>
        /// </summary>
        public string ReleaseVersion {
            get {
                return _releaseVersion;
            }
            set {
                if (_releaseVersion != value) {
                    _releaseVersion = value;
                    Validate();
                    FirePropertyChanged(nameof(ReleaseVersion));
                }
            }
        }

        /// <summary>
        /// <para>Creates and adds a new item to the related collection in the view.</para>
        /// </summary>
        public ComponentInfoModel CreateItemInComponentInfoViews(bool localInitialization) {
            ComponentInfoModel newItem;
            // This does the same as CreateItemInComponentInfoView: a local build with this model's
            // EntityId, or creation through ViewModelService.
            if (localInitialization) {
                newItem = new ComponentInfoModel();
                newItem.InitNew(EntityId, this);
            } else {
                newItem = ViewModelService.InitViewModel<ComponentInfoModel>(this, 0, null);
            }

            _componentInfos.Add(this, newItem);
            return newItem;
        }

        /// <summary>
        /// <para>Deletes the given item from the collection in the view.</para>
        /// </summary>
        public void RemoveItemFromComponentInfoViews(ComponentInfoModel item) {
            _componentInfos.Remove(item);
        }

        /// <summary>
        /// <para>(Optional) The absolute file system path, where the temporary files will be stored.</para>
        /// </summary>
        public string AbsoluteTmpPath {
            get {
                return _absoluteTmpPath;
            }
            set {
                if (_absoluteTmpPath != value) {
                    _absoluteTmpPath = value;
                    Validate();
                    FirePropertyChanged(nameof(AbsoluteTmpPath));
                }
            }
        }

        /// <summary>
        /// <para>Aggregation relation navigations change this property during initialization by adding children to it's collections.</para>
        /// <para>Customizable sorting logic for collection is not supported during initialization.</para>
        /// </summary>
        public ReadOnlyObservableCollection<DevTemplateInfoModel> DevTemplateInfos {
            get;
            private set;
        }

        /// <summary>
        /// <para>Creates and adds a new item to the related collection in the view.</para>
        /// </summary>
        public DevTemplateInfoModel CreateItemInDevTemplateInfos(bool localInitialization) {
            DevTemplateInfoModel newItem;
            // If true, the item is built locally and given this model's EntityId and this model as
            // parent. Otherwise ViewModelService creates it.
            if (localInitialization) {
                newItem = new DevTemplateInfoModel();
                newItem.InitNew(EntityId, this);
            } else {
                newItem = ViewModelService.InitViewModel<DevTemplateInfoModel>(this, 0, null);
            }

            _devTemplateInfos.Add(this, newItem);
            return newItem;
        }

        /// <summary>
        /// <para>Deletes the given item from the collection in the view.</para>
        /// </summary>
        public void RemoveItemFromDevTemplateInfos(DevTemplateInfoModel item) {
            _devTemplateInfos.Remove(item);
        }

        /// <summary>
        /// Validates ReleaseVersion.
        /// </summary>
        private void ValidateReleaseVersion() {
            string error = null;
            SetValidationError(nameof(ReleaseVersion), error);
        }

        /// <summary>
        /// <para>Aggregation relation navigations change this property during initialization by adding children to it's collections.</para>
        /// <para>Customizable sorting logic for collection is not supported during initialization.</para>
        /// </summary>
        public ReadOnlyObservableCollection<TextFileInfoModel> SqlScriptFileInfos {
            get;
            private set;
        }

        /// <summary>
        /// <para>Creates and adds a new item to the related collection in the view.</para>
        /// </summary>
        public TextFileInfoModel CreateItemInSqlScriptFileInfos(bool localInitialization) {
            TextFileInfoModel newItem;
            // If true, the item is built locally and given this model's EntityId and this model as
            // parent. Otherwise ViewModelService creates it.
            if (localInitialization) {
                newItem = new TextFileInfoModel();
                newItem.InitNew(EntityId, this);
            } else {
                newItem = ViewModelService.InitViewModel<TextFileInfoModel>(this, 0, null);
            }

            _sqlScriptFileInfos.Add(this, newItem);
            return newItem;
        }

        /// <summary>
        /// <para>Deletes the given item from the collection in the view.</para>
        /// </summary>
        public void RemoveItemFromSqlScriptFileInfos(TextFileInfoModel item) {
            _sqlScriptFileInfos.Remove(item);
        }

        /// <summary>
        /// Validates AbsolutePath.
        /// </summary>
        private void ValidateAbsolutePath() {
            string error = null;
            SetValidationError(nameof(AbsolutePath), error);
        }

        /// <summary>
        /// Validates AbsoluteTmpPath.
        /// </summary>
        private void ValidateAbsoluteTmpPath() {
            string error = null;
            SetValidationError(nameof(AbsoluteTmpPath), error);
        }

        /// <summary>
        /// <para>Creates and adds a new item to the related collection in the view.</para>
        /// </summary>
        public ComponentInfoModel CreateItemInComponentInfos(bool localInitialization) {
            ComponentInfoModel newItem;
            // This adds to the same _componentInfos collection as the other two ComponentInfo
            // create methods.
            if (localInitialization) {
                newItem = new ComponentInfoModel();
                newItem.InitNew(EntityId, this);
            } else {
                newItem = ViewModelService.InitViewModel<ComponentInfoModel>(this, 0, null);
            }

            _componentInfos.Add(this, newItem);
            return newItem;
        }

        /// <summary>
        /// <para>Deletes the given item from the collection in the view.</para>
        /// </summary>
        public void RemoveItemFromComponentInfos(ComponentInfoModel item) {
            _componentInfos.Remove(item);
        }

        /// <summary>
        /// <para>A seed generatd uuid to identify the product.</para>
        /// </summary>
        public System.Guid Uuid {
            get {
                return _uuid;
            }
            set {
                // Guid compares by value, so setting an equal Guid triggers no validation and no
                // event.
                if (_uuid != value) {
                    _uuid = value;
                    Validate();
                    FirePropertyChanged(nameof(Uuid));
                }
            }
        }

        /// <summary>
        /// <para>(Optional) contains the verison name for a release install type, refers to series, ex.: 7.14</para>
        /// </summary>
        public string ReleaseName {
            get {
                return _releaseName;
            }
            set {
                if (_releaseName != value) {
                    _releaseName = value;
                    Validate();
                    FirePropertyChanged(nameof(ReleaseName));
                }
            }
        }

        /// <summary>
        /// <para>A mandatory version string to identify the instance of the program. The version string may uniquely identify a version in different forms. ex.: multi part numeric, mixed numeric, string with numeric, string with separator, date tagged, codename</para>
        /// </summary>
        public string CurrentVersion {
            get {
                return _currentVersion;
            }
            set {
                if (_currentVersion != value) {
                    _currentVersion = value;
                    Validate();
                    FirePropertyChanged(nameof(CurrentVersion));
                }
            }
        }

        /// <summary>
        /// Validates ReleaseName.
        /// </summary>
        private void ValidateReleaseName() {
            string error = null;
            SetValidationError(nameof(ReleaseName), error);
        }

        /// <summary>
        /// Validates CurrentVersion.
        /// </summary>
        private void ValidateCurrentVersion() {
            string error = null;
            SetValidationError(nameof(CurrentVersion), error);
        }

        /// <summary>
        /// <para>The family name of the product, the program.</para>
        /// </summary>
        public string ProductName {
            get {
                return _productName;
            }
            set {
                if (_productName != value) {
                    _productName = value;
                    Validate();
                    FirePropertyChanged(nameof(ProductName));
                }
            }
        }

        /// <summary>
        /// <para>(Optional)</para>
        /// </summary>
        public string PreConditionXml {
            get {
                return _preConditionXml;
            }
            set {
                if (_preConditionXml != value) {
                    _preConditionXml = value;
                    Validate();
                    FirePropertyChanged(nameof(PreConditionXml));
                }
            }
        }

        /// <summary>
        /// Validates PreConditionXml.
        /// </summary>
        private void ValidatePreConditionXml() {
            string error = null;
            SetValidationError(nameof(PreConditionXml), error);
        }

        /// <summary>
        /// <para>Stores the kind of installer (x86|x64).</para>
        /// </summary>
        public long InstallerKind {
            get {
                return _installerKind;
            }
            set {
                // Only a different number triggers validation and the event.
                if (_installerKind != value) {
                    _installerKind = value;
                    Validate();
                    FirePropertyChanged(nameof(InstallerKind));
                }
            }
        }

        /// <summary>
        /// Validates InstallerKind.
        /// </summary>
        private void ValidateInstallerKind() {
            string error = null;
            SetValidationError(nameof(InstallerKind), error);
        }

        /// <summary>
        /// <para>The product code for managed clients.</para>
        /// </summary>
        public string ClientProductCode {
            get {
                return _clientProductCode;
            }
            set {
                if (_clientProductCode != value) {
                    _clientProductCode = value;
                    Validate();
                    FirePropertyChanged(nameof(ClientProductCode));
                }
            }
        }

        /// <summary>
        /// <para>Aggregation relation navigations change this property during initialization by adding children to it's collections.</para>
        /// <para>Customizable sorting logic for collection is not supported during initialization.</para>
        /// </summary>
        public ReadOnlyObservableCollection<ProductionSnapshotInfoModel> PatchingSnapshotInfos {
            get;
            private set;
        }

        /// <summary>
        /// <para>Creates and adds a new item to the related collection in the view.</para>
        /// </summary>
        public ProductionSnapshotInfoModel CreateItemInProductionSnapshotInfos(bool localInitialization) {
            ProductionSnapshotInfoModel newItem;
            // The new item goes into _patchingSnapshotInfos, the same collection that
            // CreateItemInPatchingSnapshotInfos fills.
            if (localInitialization) {
                newItem = new ProductionSnapshotInfoModel();
                newItem.InitNew(EntityId, this);
            } else {
                newItem = ViewModelService.InitViewModel<ProductionSnapshotInfoModel>(this, 0, null);
            }

            _patchingSnapshotInfos.Add(this, newItem);
            return newItem;
        }

        /// <summary>
        /// <para>Deletes the given item from the collection in the view.</para>
        /// </summary>
        public void RemoveItemFromProductionSnapshotInfos(ProductionSnapshotInfoModel item) {
            _patchingSnapshotInfos.Remove(item);
        }

        /// <summary>
        /// <para>Creates and adds a new item to the related collection in the view.</para>
        /// </summary>
        public ProductionSnapshotInfoModel CreateItemInPatchingSnapshotInfos(bool localInitialization) {
            ProductionSnapshotInfoModel newItem;
            // If true, the item is built locally with this model's EntityId and this model as
            // parent. Otherwise ViewModelService creates it.
            if (localInitialization) {
                newItem = new ProductionSnapshotInfoModel();
                newItem.InitNew(EntityId, this);
            } else {
                newItem = ViewModelService.InitViewModel<ProductionSnapshotInfoModel>(this, 0, null);
            }

            _patchingSnapshotInfos.Add(this, newItem);
            return newItem;
        }

        /// <summary>
        /// <para>Deletes the given item from the collection in the view.</para>
        /// </summary>
        public void RemoveItemFromPatchingSnapshotInfos(ProductionSnapshotInfoModel item) {
            _patchingSnapshotInfos.Remove(item);
        }

        /// <summary>
        /// Validates CurrentSnapshotInfo.
        /// </summary>
        private void ValidateCurrentSnapshotInfo() {
            string error = null;
            SetValidationError(nameof(CurrentSnapshotInfo), error);
        }

        /// <summary>
        /// <para>The copy with previous snapshot data of the setup process</para>
        /// </summary>
        public ProductionSnapshotInfoModel PreviousSnapshotInfo {
            get {
                return _previousSnapshotInfo;
            }
            set {
                if (_previousSnapshotInfo != value) {
                    _previousSnapshotInfo = value;
                    // The parent link is set before Validate and the change event, so the new
                    // child is already attached when listeners see it. A null value only clears
                    // the reference.
                    if (_previousSnapshotInfo != null) { _previousSnapshotInfo.SetParentViewModel(this); }
                    Validate();
                    FirePropertyChanged(nameof(PreviousSnapshotInfo));
                }
            }
        }

        /// <summary>
        /// Validates PreviousSnapshotInfo.
        /// </summary>
        private void ValidatePreviousSnapshotInfo() {
            string error = null;
            SetValidationError(nameof(PreviousSnapshotInfo), error);
        }

        /// <summary>
        /// <para>(Optional) absolute file system path where the setup files will be stored.</para>
        /// </summary>
        public string AbsoluteSetupPath {
            get {
                return _absoluteSetupPath;
            }
            set {
                if (_absoluteSetupPath != value) {
                    _absoluteSetupPath = value;
                    Validate();
                    FirePropertyChanged(nameof(AbsoluteSetupPath));
                }
            }
        }

        /// <summary>
        /// <para>The copy with current snapshot data of the setup process</para>
        /// </summary>
        public ProductionSnapshotInfoModel CurrentSnapshotInfo {
            get {
                return _currentSnapshotInfo;
            }
            set {
                if (_currentSnapshotInfo != value) {
                    _currentSnapshotInfo = value;
                    // Same order as PreviousSnapshotInfo: attach the parent first, then validate,
                    // then notify.
                    if (_currentSnapshotInfo != null) { _currentSnapshotInfo.SetParentViewModel(this); }
                    Validate();
                    FirePropertyChanged(nameof(CurrentSnapshotInfo));
                }
            }
        }

        /// <summary>
        /// Validates Uuid.
        /// </summary>
        private void ValidateUuid() {
            string error = null;
            SetValidationError(nameof(Uuid), error);
        }

        /// <summary>
        /// Validates AbsoluteSetupPath.
        /// </summary>
        private void ValidateAbsoluteSetupPath() {
            string error = null;
            SetValidationError(nameof(AbsoluteSetupPath), error);
        }

        /// <summary>
        /// <para>The product code for server installations.</para>
        /// </summary>
        public string ServerProductCode {
            get {
                return _serverProductCode;
            }
            set {
                if (_serverProductCode != value) {
                    _serverProductCode = value;
                    Validate();
                    FirePropertyChanged(nameof(ServerProductCode));
                }
            }
        }

        /// <summary>
        /// Validates ClientProductCode.
        /// </summary>
        private void ValidateClientProductCode() {
            string error = null;
            SetValidationError(nameof(ClientProductCode), error);
        }

        /// <summary>
        /// Validates ServerProductCode.
        /// </summary>
        private void ValidateServerProductCode() {
            string error = null;
            SetValidationError(nameof(ServerProductCode), error);
        }

        /// <summary>
        /// <para>The upgrade code.</para>
        /// </summary>
        public string UpgradeCode {
            get {
                return _upgradeCode;
            }
            set {
                if (_upgradeCode != value) {
                    _upgradeCode = value;
                    Validate();
                    FirePropertyChanged(nameof(UpgradeCode));
                }
            }
        }

        /// <summary>
        /// Validates UpgradeCode.
        /// </summary>
        private void ValidateUpgradeCode() {
            string error = null;
            SetValidationError(nameof(UpgradeCode), error);
        }

        /// <summary>
        /// Validates ProductName.
        /// </summary>
        private void ValidateProductName() {
            string error = null;
            SetValidationError(nameof(ProductName), error);
        }

        /// <summary>
        /// Validates FamiliyName.
        /// </summary>
        private void ValidateFamiliyName() {
            string error = null;
            // The field name is passed as a literal string here, so it is not checked against any
            // member name at compile time.
            SetValidationError("FamiliyName", error);
        }

        /// <summary>
        /// Validates LicenseFile.
        /// </summary>
        private void ValidateLicenseFile() {
            string error = null;
            SetValidationError(nameof(LicenseFile), error);
        }

        /// <summary>
        /// <para>(Optional)</para>
        /// </summary>
        public BinaryFileInfoModel LicenseFile {
            get {
                return _licenseFile;
            }
            set {
                if (_licenseFile != value) {
                    _licenseFile = value;
                    // Attach the parent before validating and notifying, as the other single-file
                    // properties do. Assigning null clears the reference without attaching
                    // anything.
                    if (_licenseFile != null) { _licenseFile.SetParentViewModel(this); }
                    Validate();
                    FirePropertyChanged(nameof(LicenseFile));
                }
            }
        }

        /// <summary>
        /// <para>The Firmcode of the license info for kernel info Firmcode match check</para>
        /// </summary>
        public System.Nullable<long> LicenseFirmCode {
            get {
                return _licenseFirmCode;
            }
            set {
                System.Nullable<long> oldValue =_licenseFirmCode;
                System.Nullable<long> newValue = value;
                // A null and a stored zero both give 0 from GetValueOrDefault, so the HasValue
                // test is what tells them apart. For example, null to 0 counts as a change and
                // fires, while 5 to 5 does not. Keep both tests, or clearing a value that happened
                // to be zero would raise no event.
                if ((oldValue.GetValueOrDefault() != newValue.GetValueOrDefault() || oldValue.HasValue !=newValue.HasValue)) {
                    _licenseFirmCode = value;
                    Validate();
                    FirePropertyChanged(nameof(LicenseFirmCode));
                }
            }
        }

        /// <summary>
        /// <para>The ProductCode of the license info for product server module match check</para>
        /// </summary>
        public System.Nullable<long> LicenseServerProductCode {
            get {
                return _licenseServerProductCode;
            }
            set {
                System.Nullable<long> oldValue =_licenseServerProductCode;
                System.Nullable<long> newValue = value;
                // Same null-aware change test as LicenseFirmCode: a change between null and 0
                // fires, and an equal non-null value does nothing.
                if ((oldValue.GetValueOrDefault() != newValue.GetValueOrDefault() || oldValue.HasValue !=newValue.HasValue)) {
                    _licenseServerProductCode = value;
                    Validate();
                    FirePropertyChanged(nameof(LicenseServerProductCode));
                }
            }
        }

        /// <summary>
        /// <para>The ProductCode of the license info for ClientProductCode match check</para>
        /// </summary>
        public System.Nullable<long> LicenseClientProductCode {
            get {
                return _licenseClientProductCode;
            }
            set {
                System.Nullable<long> oldValue =_licenseClientProductCode;
                System.Nullable<long> newValue = value;
                // Same null-aware change test as LicenseFirmCode: a change between null and 0
                // fires, and an equal non-null value does nothing.
                if ((oldValue.GetValueOrDefault() != newValue.GetValueOrDefault() || oldValue.HasValue !=newValue.HasValue)) {
                    _licenseClientProductCode = value;
                    Validate();
                    FirePropertyChanged(nameof(LicenseClientProductCode));
                }
            }
        }

        /// <summary>
        /// Validates LicenseFirmCode.
        /// </summary>
        private void ValidateLicenseFirmCode() {
            string error = null;
            SetValidationError(nameof(LicenseFirmCode), error);
        }

        /// <summary>
        /// Validates LicenseServerProductCode.
        /// </summary>
        private void ValidateLicenseServerProductCode() {
            string error = null;
            SetValidationError(nameof(LicenseServerProductCode), error);
        }

        /// <summary>
        /// Validates LicenseClientProductCode.
        /// </summary>
        private void ValidateLicenseClientProductCode() {
            string error = null;
            SetValidationError(nameof(LicenseClientProductCode), error);
        }

        /// <summary>
        /// <para>The product code for web client installations.</para>
        /// </summary>
        public string WebClientProductCode {
            get {
                return _webClientProductCode;
            }
            set {
                if (_webClientProductCode != value) {
                    _webClientProductCode = value;
                    Validate();
                    FirePropertyChanged(nameof(WebClientProductCode));
                }
            }
        }

        /// <summary>
        /// Validates WebClientProductCode.
        /// </summary>
        private void ValidateWebClientProductCode() {
            string error = null;
            SetValidationError(nameof(WebClientProductCode), error);
        }

        /// <summary>
        /// <para>The ProductCode of the license info for WebClientProductCode match check</para>
        /// </summary>
        public System.Nullable<long> LicenseWebClientProductCode {
            get {
                return _licenseWebClientProductCode;
            }
            set {
                System.Nullable<long> oldValue =_licenseWebClientProductCode;
                System.Nullable<long> newValue = value;
                // Same null-aware change test as LicenseFirmCode: a change between null and 0
                // fires, and an equal non-null value does nothing.
                if ((oldValue.GetValueOrDefault() != newValue.GetValueOrDefault() || oldValue.HasValue !=newValue.HasValue)) {
                    _licenseWebClientProductCode = value;
                    Validate();
                    FirePropertyChanged(nameof(LicenseWebClientProductCode));
                }
            }
        }

        /// <summary>
        /// Validates LicenseWebClientProductCode.
        /// </summary>
        private void ValidateLicenseWebClientProductCode() {
            string error = null;
            SetValidationError(nameof(LicenseWebClientProductCode), error);
        }

        /// <summary>
        /// <para>Aggregation relation navigations change this property during initialization by adding children to it's collections.</para>
        /// <para>Customizable sorting logic for collection is not supported during initialization.</para>
        /// </summary>
        public ReadOnlyObservableCollection<BinaryFileInfoModel> SystemTemplateUpdateFileInfos {
            get;
            private set;
        }

        /// <summary>
        /// <para>Creates and adds a new item to the related collection in the view.</para>
        /// </summary>
        public BinaryFileInfoModel CreateItemInSystemTemplateUpdateFileInfos(bool localInitialization) {
            BinaryFileInfoModel newItem;
            // If true, the item is built locally with this model's EntityId and this model as
            // parent. Otherwise ViewModelService creates it.
            if (localInitialization) {
                newItem = new BinaryFileInfoModel();
                newItem.InitNew(EntityId, this);
            } else {
                newItem = ViewModelService.InitViewModel<BinaryFileInfoModel>(this, 0, null);
            }

            _systemTemplateUpdateFileInfos.Add(this, newItem);
            return newItem;
        }

        /// <summary>
        /// <para>Deletes the given item from the collection in the view.</para>
        /// </summary>
        public void RemoveItemFromSystemTemplateUpdateFileInfos(BinaryFileInfoModel item) {
            _systemTemplateUpdateFileInfos.Remove(item);
        }

        /// <summary>
        /// <para>Aggregation relation navigations change this property during initialization by adding children to it's collections.</para>
        /// <para>Customizable sorting logic for collection is not supported during initialization.</para>
        /// </summary>
        public ReadOnlyObservableCollection<VariationConfigurationInfoModel> ConsumedVariations {
            get;
            private set;
        }

        /// <summary>
        /// <para>Creates and adds a new item to the related collection in the view.</para>
        /// </summary>
        public VariationConfigurationInfoModel CreateItemInConsumedVariations(bool localInitialization) {
            VariationConfigurationInfoModel newItem;
            // If true, the item is built locally with this model's EntityId and this model as
            // parent. Otherwise ViewModelService creates it.
            if (localInitialization) {
                newItem = new VariationConfigurationInfoModel();
                newItem.InitNew(EntityId, this);
            } else {
                newItem = ViewModelService.InitViewModel<VariationConfigurationInfoModel>(this, 0, null);
            }

            _consumedVariations.Add(this, newItem);
            return newItem;
        }

        /// <summary>
        /// <para>Deletes the given item from the collection in the view.</para>
        /// </summary>
        public void RemoveItemFromConsumedVariations(VariationConfigurationInfoModel item) {
            _consumedVariations.Remove(item);
        }

        /// <summary>
        /// Validates ComponentInfos.
        /// </summary>
        private void ValidateComponentInfos() {
            string error = null;
            SetValidationError(nameof(ComponentInfos), error);
        }

        /// <summary>
        /// Validates DevTemplateInfos.
        /// </summary>
        private void ValidateDevTemplateInfos() {
            string error = null;
            SetValidationError(nameof(DevTemplateInfos), error);
        }

        /// <summary>
        /// Validates SqlScriptFileInfos.
        /// </summary>
        private void ValidateSqlScriptFileInfos() {
            string error = null;
            SetValidationError(nameof(SqlScriptFileInfos), error);
        }

        /// <summary>
        /// Validates PatchingSnapshotInfos.
        /// </summary>
        private void ValidatePatchingSnapshotInfos() {
            string error = null;
            SetValidationError(nameof(PatchingSnapshotInfos), error);
        }

        /// <summary>
        /// Validates SystemTemplateUpdateFileInfos.
        /// </summary>
        private void ValidateSystemTemplateUpdateFileInfos() {
            string error = null;
            SetValidationError(nameof(SystemTemplateUpdateFileInfos), error);
        }

        /// <summary>
        /// Validates ConsumedVariations.
        /// </summary>
        private void ValidateConsumedVariations() {
            string error = null;
            SetValidationError(nameof(ConsumedVariations), error);
        }

        /// <summary>
        /// <para>(Optional)</para>
        /// </summary>
        public BinaryFileInfoModel SignCertificate {
            get {
                return _signCertificate;
            }
            set {
                if (_signCertificate != value) {
                    _signCertificate = value;
                    // Attach the parent before validating and notifying. Null only clears the
                    // reference.
                    if (_signCertificate != null) { _signCertificate.SetParentViewModel(this); }
                    Validate();
                    FirePropertyChanged(nameof(SignCertificate));
                }
            }
        }

        /// <summary>
        /// Validates SignCertificate.
        /// </summary>
        private void ValidateSignCertificate() {
            string error = null;
            SetValidationError(nameof(SignCertificate), error);
        }

        /// <summary>
        /// <para>(Optional)</para>
        /// </summary>
        public BinaryFileInfoModel LicenseFileEN {
            get {
                return _licenseFileEN;
            }
            set {
                if (_licenseFileEN != value) {
                    _licenseFileEN = value;
                    // Attach the parent before validating and notifying. Null only clears the
                    // reference.
                    if (_licenseFileEN != null) { _licenseFileEN.SetParentViewModel(this); }
                    Validate();
                    FirePropertyChanged(nameof(LicenseFileEN));
                }
            }
        }

        /// <summary>
        /// <para>(Optional)</para>
        /// </summary>
        public BinaryFileInfoModel WixDialogBackground {
            get {
                return _wixDialogBackground;
            }
            set {
                if (_wixDialogBackground != value) {
                    _wixDialogBackground = value;
                    // Attach the parent before validating and notifying. Null only clears the
                    // reference.
                    if (_wixDialogBackground != null) { _wixDialogBackground.SetParentViewModel(this); }
                    Validate();
                    FirePropertyChanged(nameof(WixDialogBackground));
                }
            }
        }

        /// <summary>
        /// <para>(Optional)</para>
        /// </summary>
        public BinaryFileInfoModel WixTopBanner {
            get {
                return _wixTopBanner;
            }
            set {
                if (_wixTopBanner != value) {
                    _wixTopBanner = value;
                    // Attach the parent before validating and notifying. Null only clears the
                    // reference.
                    if (_wixTopBanner != null) { _wixTopBanner.SetParentViewModel(this); }
                    Validate();
                    FirePropertyChanged(nameof(WixTopBanner));
                }
            }
        }

        /// <summary>
        /// Validates LicenseFileEN.
        /// </summary>
        private void ValidateLicenseFileEN() {
            string error = null;
            SetValidationError(nameof(LicenseFileEN), error);
        }

        /// <summary>
        /// Validates WixDialogBackground.
        /// </summary>
        private void ValidateWixDialogBackground() {
            string error = null;
            SetValidationError(nameof(WixDialogBackground), error);
        }

        /// <summary>
        /// Validates WixTopBanner.
        /// </summary>
        private void ValidateWixTopBanner() {
            string error = null;
            SetValidationError(nameof(WixTopBanner), error);
        }

        /// <summary>
        /// <para>Aggregation relation navigations change this property during initialization by adding children to it's collections.</para>
        /// <para>Customizable sorting logic for collection is not supported during initialization.</para>
        /// </summary>
        public ReadOnlyObservableCollection<ProductUserPropertyInfoModel> UserProperties {
            get;
            private set;
        }

        /// <summary>
        /// <para>Creates and adds a new item to the related collection in the view.</para>
        /// </summary>
        public ProductUserPropertyInfoModel CreateItemInUserProperties(bool localInitialization) {
            ProductUserPropertyInfoModel newItem;
            // If true, the item is built locally with this model's EntityId and this model as
            // parent. Otherwise ViewModelService creates it.
            if (localInitialization) {
                newItem = new ProductUserPropertyInfoModel();
                newItem.InitNew(EntityId, this);
            } else {
                newItem = ViewModelService.InitViewModel<ProductUserPropertyInfoModel>(this, 0, null);
            }

            _userProperties.Add(this, newItem);
            return newItem;
        }

        /// <summary>
        /// <para>Deletes the given item from the collection in the view.</para>
        /// </summary>
        public void RemoveItemFromUserProperties(ProductUserPropertyInfoModel item) {
            _userProperties.Remove(item);
        }

        /// <summary>
        /// Validates UserProperties.
        /// </summary>
        private void ValidateUserProperties() {
            string error = null;
            SetValidationError(nameof(UserProperties), error);
        }
    }
}
