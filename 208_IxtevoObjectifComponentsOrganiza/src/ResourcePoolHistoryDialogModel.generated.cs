/*
 * Backs a dialog that lists history entries. It holds a name, status fields for a running
 * operation, and an ordered collection of ResourcePoolHistoryEntryViewModel children. The
 * constructor calls InitFields, which exposes the private collection as the read-only
 * HistoryEntries property. Entries arrive in three ways: AddChild, when the framework attaches
 * children by property name; CreateItemInHistoryEntries; or CopyFromViewData, which syncs the
 * collection from the view data. GetChildren reports the same entries back, so walks over the view
 * model tree include them.
 */
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels
{
    /// <summary>View model for ResourcePoolHistoryDialogData</summary>
    [ViewModel( typeof( ResourcePoolHistoryDialogData ) )]
    public partial class ResourcePoolHistoryDialogModel : ViewModel
    {
        #region Properties

        /// <summary>
        /// The operation status fields are written only through their properties. CopyFromViewData
        /// leaves them untouched, so they keep whatever was last assigned.
        /// </summary>
        private bool _operationSucceeded;
        private bool _operationFailed;
        private string _operationStatus;
        private bool _isRevisionCommandWorking;
        private string _name;

        #region Child properties with backing field


        #region Element, multiple
        /// <inheritdoc cref = "ResourcePoolHistoryDialogData"/>
        public ReadOnlyObservableCollection<Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.ResourcePoolHistoryEntryViewModel> HistoryEntries
        {
            // Assigned once, by InitFields during construction, and read-only to outside code
            // afterwards.
            get;
            private set;
        }

        /// <summary>
        /// The field initializer runs before the constructor body, so this collection already
        /// exists when InitFields wraps it.
        /// </summary>
        private readonly ViewModelCollection<Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.ResourcePoolHistoryEntryViewModel>
                        _historyEntries = new ViewModelCollection<Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.ResourcePoolHistoryEntryViewModel>();
        #endregion Element, multiple


        #endregion Child properties with backing field

        #region Properties with ViewData counterparts

        /// <inheritdoc cref = "ResourcePoolHistoryDialogData"/>
        public bool OperationSucceeded
        {
            get
            {
                return _operationSucceeded;
            }
            
            // There is no equality check here. Every assignment raises the event, so setting
            // OperationSucceeded to true twice notifies twice.
            set
            {
                _operationSucceeded = value;
                FirePropertyChanged("OperationSucceeded");
            }
        }

        /// <inheritdoc cref = "ResourcePoolHistoryDialogData"/>
        public bool OperationFailed
        {
            get
            {
                return _operationFailed;
            }
            
            set
            {
                _operationFailed = value;
                FirePropertyChanged("OperationFailed");
            }
        }

        /// <inheritdoc cref = "ResourcePoolHistoryDialogData"/>
        public string OperationStatus
        {
            get
            {
                return _operationStatus;
            }
            
            set
            {
                _operationStatus = value;
                FirePropertyChanged("OperationStatus");
            }
        }

        /// <inheritdoc cref = "ResourcePoolHistoryDialogData"/>
        public bool IsRevisionCommandWorking
        {
            get
            {
                return _isRevisionCommandWorking;
            }
            
            set
            {
                // Unlike the three status properties above, this one notifies only on an actual
                // change.
                if ( _isRevisionCommandWorking != value)
                {
                    bool oldValue = _isRevisionCommandWorking;
                    _isRevisionCommandWorking = value;
                    FirePropertyChanged("IsRevisionCommandWorking");
                }
            }
        }

        /// <inheritdoc cref = "ResourcePoolHistoryDialogData"/>
        public string Name
        {
            get
            {
                return _name;
            }
            
            // The internal setter limits writes to this assembly. CopyFromViewData assigns it, and
            // an event fires only when the string differs.
            internal set
            {
                if ( _name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }

        #endregion Properties with ViewData counterparts

        #endregion Properties

        #region Child properties with backing field
        /// <inheritdoc />
        protected override List<ViewModel> GetChildren()
        {
            // Starts from the base children and appends the history entries in collection order.
            List<ViewModel> childViewModels = base.GetChildren();

            childViewModels.AddRange ( _historyEntries.Cast<ViewModel>() );

            return childViewModels;
        }

        /// <inheritdoc />
        protected override void AddChild(ViewModel childViewModel, string propertyName )
        {
            // Routes by the property name the framework supplies. HistoryEntries children go into
            // the collection, and anything else goes to the base class. A HistoryEntries child of
            // another type makes the cast throw InvalidCastException.
            if ( propertyName == "HistoryEntries")
            {
                _historyEntries.Add ( ( ResourcePoolHistoryEntryViewModel ) childViewModel );
            }
            else
            {
                base.AddChild ( childViewModel, propertyName );
            }

            // The parent is set on both branches, after the child has been stored.
            childViewModel.SetParentViewModel ( this );
        }

        #region Element, multiple
        partial
        void InitFields();

        /// <summary>
        /// Creates a brand-new item in the HistoryEntries collection.</summary>
        /// <param name="localInitialization">
        /// An indicator whether the initialization should be on a client or server side</param>
        public ResourcePoolHistoryEntryViewModel CreateItemInHistoryEntries(bool localInitialization )
        {
            ResourcePoolHistoryEntryViewModel item;

            // When true, the entry is built here and initialized with this model's EntityId and
            // this model as owner. When false, ViewModelService creates and initializes it,
            // receiving this model and 0.
            if ( localInitialization)
            {
                item = new ResourcePoolHistoryEntryViewModel();
                item.InitNew(this.EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ResourcePoolHistoryEntryViewModel>(this, 0);
            }

            // Both paths store the item through the Add overload that also receives this model.
            // The item is returned so the caller can fill it in.
            _historyEntries.Add(this, item);
            return item;
        }

        /// <summary>
        /// Removes an item from the HistoryEntries collection.</summary>
        /// <param name="item">
        /// The item to remove.</param>
        public void RemoveItemFromHistoryEntries(Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.ResourcePoolHistoryEntryViewModel item)
        {
            // Removal goes to the backing collection, and HistoryEntries shows it because it wraps
            // that same collection.
            _historyEntries.Remove ( item );
        }
        #endregion Element, multiple

        #endregion Child properties with backing field

        /// <summary>
        /// Initialize a new ResourcePoolHistoryDialogModel instance.</summary>
        public ResourcePoolHistoryDialogModel()
        {
            // Runs in the constructor so that HistoryEntries is set before any binding, AddChild
            // or CopyFromViewData uses the model.
            InitFields();
        }

        /// <inheritdoc />
        protected override void CopyFromViewData(RiaFramework.RiaViewData.ViewData viewData )
        {
            Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas.ResourcePoolHistoryDialogData data =  ( Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas.ResourcePoolHistoryDialogData ) viewData;

            // Only Name and the entry collection are copied. Name goes through its setter, so an
            // event fires only when the name differs.
            this.Name = data.Name;

            // Syncs the backing collection against data.HistoryEntries, passing this model as
            // owner.
            this._historyEntries.CopyFromViewDataCollection ( this, data.HistoryEntries );
        }

        /// <inheritdoc />
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Lazy iterator that yields this model's entity id when it has one, and nothing
            // otherwise.
            if ( this.EntityId != null)
            {
                yield return this.EntityId;
            }
        }
    }
}
