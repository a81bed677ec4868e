/*
 * Defines the state half of a view model that is bound to ProductionSnapshotInfoData through the
 * ViewModel attribute and describes a production snapshot: installer, patch and output files for
 * server, Windows client and web client, a product image, version, component paths and binary
 * info. File entries and binary info are child view models, tracked for the base class through
 * GetChildren and AddChild and re-parented to this model whenever they are assigned. Every setter
 * runs the full Validate from the other half before raising its change event, so validation
 * results are always refreshed ahead of listeners. Snapshot id changes are compared while ignoring
 * the entity version.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(ProductionSnapshotInfoData))]
    public partial class ProductionSnapshotInfoModel : ValidatingViewModel
    {
        /// <summary>
        /// Eleven of these fields hold child view models and are reported by GetChildren; the
        /// snapshot id, version string and path list are plain values and are not.
        /// </summary>
        private EntityId _snapshotEntityId;
        private TextFileInfoModel _wixClientInstallerFile;
        private TextFileInfoModel _wixServerInstallerFile;
        private BinaryFileInfoModel _wixServerOutputFile;
        private BinaryFileInfoModel _wixClientOutputFile;
        private TextFileInfoModel _wixServerPatchFile;
        private TextFileInfoModel _wixClientPatchFile;
        private BinaryFileInfoModel _productImage;
        private string _productVersion;
        private List<string> _componentsPaths;
        private BinaryFileInfoModel _wixWebClientOutputFile;
        private TextFileInfoModel _wixWebClientInstallerFile;
        private TextFileInfoModel _wixWebClientPatchFile;
        private ProductionSnapshotBinaryInfoModel _productionSnapshotBinaryInfo;

        /// <summary>
        /// Parameterless so the framework's factory can create the model before filling it through
        /// CopyFromViewData.
        /// </summary>
        public ProductionSnapshotInfoModel() : base() { }

        public EntityId SnapshotEntityId
        {
            get { return _snapshotEntityId; }
            set
            {
                // The old id is kept only to decide whether to raise the change event; the new
                // value is stored in every case, even when equal.
                var oldEntityId = _snapshotEntityId;
                _snapshotEntityId = value;

                // Runs before the change check, so validation is refreshed even when the event is
                // suppressed.
                Validate();
                // Fires for null to non-null, or when the old id differs from the new one ignoring
                // version; null to null stays silent. Example: replacing an id with the same
                // entity at a newer version stores the new instance but raises no event.
                if ((oldEntityId == null && _snapshotEntityId != null) || (oldEntityId != null && !oldEntityId.EqualsIgnoreVersion(_snapshotEntityId)))
                    FirePropertyChanged("SnapshotEntityId");

            }
        }

        /// <summary>
        /// Starts from the base class list and appends the eleven child fields in a fixed order;
        /// fields left unassigned are added as null entries.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();

            // The snapshot id, version and path list are left out because they are not ViewModel
            // instances.
            children.Add(_wixClientInstallerFile);
            children.Add(_wixServerInstallerFile);
            children.Add(_wixServerOutputFile);
            children.Add(_wixClientOutputFile);
            children.Add(_wixServerPatchFile);
            children.Add(_wixClientPatchFile);
            children.Add(_productImage);
            children.Add(_wixWebClientOutputFile);
            children.Add(_wixWebClientInstallerFile);
            children.Add(_wixWebClientPatchFile);
            children.Add(_productionSnapshotBinaryInfo);

            return children;
        }

        /// <summary>
        /// Lets the base class attach a child by property name; the field is written directly, so
        /// unlike the public setters no Validate runs and no change event fires.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                // The string must match the property name exactly; a mismatched case falls through
                // to the default branch.
                case "WixClientInstallerFile":
                    // The cast throws InvalidCastException if the base supplies a child of another
                    // model type for this name.
                    _wixClientInstallerFile = (TextFileInfoModel)childViewModel;
                    break;
                case "WixServerInstallerFile":
                    _wixServerInstallerFile = (TextFileInfoModel)childViewModel;
                    break;
                case "WixServerOutputFile":
                    _wixServerOutputFile = (BinaryFileInfoModel)childViewModel;
                    break;
                case "WixClientOutputFile":
                    _wixClientOutputFile = (BinaryFileInfoModel)childViewModel;
                    break;
                case "WixServerPatchFile":
                    _wixServerPatchFile = (TextFileInfoModel)childViewModel;
                    break;
                case "WixClientPatchFile":
                    _wixClientPatchFile = (TextFileInfoModel)childViewModel;
                    break;
                case "ProductImage":
                    _productImage = (BinaryFileInfoModel)childViewModel;
                    break;
                case "WixWebClientOutputFile":
                    _wixWebClientOutputFile = (BinaryFileInfoModel)childViewModel;
                    break;
                case "WixWebClientInstallerFile":
                    _wixWebClientInstallerFile = (TextFileInfoModel)childViewModel;
                    break;
                case "WixWebClientPatchFile":
                    _wixWebClientPatchFile = (TextFileInfoModel)childViewModel;
                    break;
                case "ProductionSnapshotBinaryInfo":
                    _productionSnapshotBinaryInfo = (ProductionSnapshotBinaryInfoModel)childViewModel;
                    break;
                // Names not handled here are passed to the base implementation.
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // Runs after every branch, including the base fallback, so any child added this way
            // gets this model as its parent.
            childViewModel.SetParentViewModel(this);
        }

        #region WIX - Server
        /// <summary>
        /// All child properties below share one pattern: skip same-reference assignments, store,
        /// adopt the new child, validate, then notify.
        /// </summary>
        public TextFileInfoModel WixServerInstallerFile
        {
            get => _wixServerInstallerFile;
            set
            {
                // Reference equality, not value equality: assigning a different instance with
                // identical content still counts as a change.
                if (ReferenceEquals(_wixServerInstallerFile, value)) return;
                _wixServerInstallerFile = value;
                // Null-conditional, so clearing the property with null just stores null and skips
                // the parent assignment.
                _wixServerInstallerFile?.SetParentViewModel(this);
                // Validation runs before the event, so handlers reading validation state see
                // results for the new value.
                Validate();

                FirePropertyChanged("WixServerInstallerFile");
            }
        }

        public TextFileInfoModel WixServerPatchFile
        {
            get => _wixServerPatchFile;
            set
            {
                if (ReferenceEquals(_wixServerPatchFile, value)) return;
                _wixServerPatchFile = value;
                _wixServerPatchFile?.SetParentViewModel(this);
                Validate();

                FirePropertyChanged("WixServerPatchFile");
            }
        }

        public BinaryFileInfoModel WixServerOutputFile
        {
            get => _wixServerOutputFile;
            set
            {
                if (ReferenceEquals(_wixServerOutputFile, value)) return;
                _wixServerOutputFile = value;
                _wixServerOutputFile?.SetParentViewModel(this);
                Validate();

                FirePropertyChanged("WixServerOutputFile");
            }
        }
        #endregion

        #region WIX - Windows Client
        public TextFileInfoModel WixClientInstallerFile
        {
            get => _wixClientInstallerFile;
            set
            {
                if (ReferenceEquals(_wixClientInstallerFile, value)) return;
                _wixClientInstallerFile = value;
                _wixClientInstallerFile?.SetParentViewModel(this);
                Validate();

                FirePropertyChanged("WixClientInstallerFile");
            }
        }

        public TextFileInfoModel WixClientPatchFile
        {
            get => _wixClientPatchFile;
            set
            {
                if (ReferenceEquals(_wixClientPatchFile, value)) return;
                _wixClientPatchFile = value;
                _wixClientPatchFile?.SetParentViewModel(this);
                Validate();

                FirePropertyChanged("WixClientPatchFile");
            }
        }

        public BinaryFileInfoModel WixClientOutputFile
        {
            get => _wixClientOutputFile;
            set
            {
                if (ReferenceEquals(_wixClientOutputFile, value)) return;
                _wixClientOutputFile = value;
                _wixClientOutputFile?.SetParentViewModel(this);
                Validate();

                FirePropertyChanged("WixClientOutputFile");
            }
        }
        #endregion

        /// <summary>
        /// Same pattern as the file properties, applied to the product image binary.
        /// </summary>
        public BinaryFileInfoModel ProductImage
        {
            get => _productImage;
            set
            {
                if (ReferenceEquals(_productImage, value)) return;
                _productImage = value;
                _productImage?.SetParentViewModel(this);
                Validate();

                FirePropertyChanged("ProductImage");
            }
        }

        /// <summary>
        /// The version is a plain string, so no parent assignment is involved.
        /// </summary>
        public string ProductVersion
        { 
            get => _productVersion; 
            set 
            {
                // String == compares content, so assigning an equal string, such as a fresh "1.0"
                // over "1.0", returns early with no validation or event.
                if (_productVersion == value) return;
                _productVersion = value;
                Validate();

                FirePropertyChanged("ProductVersion");
            }
        }

        /// <summary>
        /// The list itself is not a view model, so it has no parent and is not reported by
        /// GetChildren.
        /// </summary>
        public List<string> ComponentsPaths
        {
            get => _componentsPaths;
            set
            {
                // Only a new list reference counts as a change; adding or removing items on the
                // current list triggers neither Validate nor FirePropertyChanged.
                if (ReferenceEquals(_componentsPaths, value)) return;
                _componentsPaths = value;
                Validate();

                FirePropertyChanged("ComponentsPaths");
            }
        }

        /// <summary>
        /// Web client output binary, following the shared child pattern.
        /// </summary>
        public BinaryFileInfoModel WixWebClientOutputFile
        {
            get => _wixWebClientOutputFile;
            set
            {
                if (ReferenceEquals(_wixWebClientOutputFile, value)) return;
                _wixWebClientOutputFile = value;
                _wixWebClientOutputFile?.SetParentViewModel(this);
                Validate();

                FirePropertyChanged("WixWebClientOutputFile");
            }
        }

        public TextFileInfoModel WixWebClientInstallerFile
        {
            get => _wixWebClientInstallerFile;
            set
            {
                if (ReferenceEquals(_wixWebClientInstallerFile, value)) return;
                _wixWebClientInstallerFile = value;
                _wixWebClientInstallerFile?.SetParentViewModel(this);
                Validate();

                FirePropertyChanged("WixWebClientInstallerFile");
            }
        }

        public TextFileInfoModel WixWebClientPatchFile
        {
            get => _wixWebClientPatchFile;
            set
            {
                if (ReferenceEquals(_wixWebClientPatchFile, value)) return;
                _wixWebClientPatchFile = value;
                _wixWebClientPatchFile?.SetParentViewModel(this);
                Validate();

                FirePropertyChanged("WixWebClientPatchFile");
            }
        }

        /// <summary>
        /// The nested binary info child follows the same pattern and is the last field reported by
        /// GetChildren.
        /// </summary>
        public ProductionSnapshotBinaryInfoModel ProductionSnapshotBinaryInfo
        {
            get => _productionSnapshotBinaryInfo;
            set
            {
                if (ReferenceEquals(_productionSnapshotBinaryInfo, value)) return;
                _productionSnapshotBinaryInfo = value;
                _productionSnapshotBinaryInfo?.SetParentViewModel(this);
                Validate();

                FirePropertyChanged("ProductionSnapshotBinaryInfo");
            }
        }
    }
}
