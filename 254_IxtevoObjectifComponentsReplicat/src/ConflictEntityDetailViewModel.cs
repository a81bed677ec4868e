/*
 * Shows one conflict entry in detail: its scalar state, its attributes, its references and any
 * nested sub-conflicts of the same type. Each list is held privately as a ViewModelCollection and
 * exposed through a read-only wrapper that is built once in the constructor. Items enter a list
 * either through the CreateItemIn methods, from view data through CopyFromViewData, or when
 * children are restored through AddChild. GetChildren reports them in a fixed order.
 * SelectedAttribute drives the computed CanCompareRtf flag, and the revision ids raise change
 * events only when the id changes, ignoring version.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationConstants;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
    // NOTE: This file is generated! Do not change it manually.
    [ViewModel(typeof(ConflictEntityDetailViewData))]
    public class ConflictEntityDetailViewModel : ViewModel
    {
        private string                    _name;
        private ConflictKind              _conflictKind;
        private string                    _conflictDescription;
        private bool                      _isInvalid;
        private ImportType                _importType;
        private bool                      _isXmiMergeMode;
        private ConflictEntityAttributeViewModel _selectedAttribute;
        private string                    _nameLocalizationKey;
        private string                    _localizedName;
        private bool                      _isDisabledWithInsufficientRights;
        private AccessKind                _existingOrCalculatedAccessKind;
        private EntityId                  _revisionEntityId;
        private EntityId                  _revisionOrEntityId;


        /// <summary>
        /// A plain auto-property with no change notification, and CopyFromViewData does not fill
        /// it, so callers set it and bound views are not told.
        /// </summary>
        public System.Guid ConflictInfoUuid { get; set; }

        /// <summary>
        /// Also a plain auto-property that raises no event and is left untouched by
        /// CopyFromViewData.
        /// </summary>
        public ConflictEntityViewModel ConflictEntity { get; set; }


        /// <summary>
        /// The mutable backing list; outside code sees it only through Attributes and changes it
        /// only through the Create, Remove and copy methods.
        /// </summary>
        private readonly ViewModelCollection<ConflictEntityAttributeViewModel> _attributes = new ViewModelCollection<ConflictEntityAttributeViewModel>();
        private readonly ViewModelCollection<ConflictEntityAttributeViewModel> _references = new ViewModelCollection<ConflictEntityAttributeViewModel>();
        /// <summary>
        /// Nested details of the same type, so a conflict can form a tree of any depth.
        /// </summary>
        private readonly ViewModelCollection<ConflictEntityDetailViewModel> _subConflicts = new ViewModelCollection<ConflictEntityDetailViewModel>();

        /// <summary>
        /// The read-only wrappers are built once over the private lists, so later adds and removes
        /// show through them without the properties being reassigned.
        /// </summary>
        public ConflictEntityDetailViewModel()
        {
            Attributes = new ReadOnlyObservableCollection<ConflictEntityAttributeViewModel>(_attributes);
            References = new ReadOnlyObservableCollection<ConflictEntityAttributeViewModel>(_references);
            SubConflicts = new ReadOnlyObservableCollection<ConflictEntityDetailViewModel>(_subConflicts);
        }
        public string Name
        {
            get { return _name; }
            internal set
            {
                if (_name != value) { _name = value; FirePropertyChanged("Name"); }
            }
        }

        public ConflictKind ConflictKind
        {
            get { return _conflictKind; }
            internal set
            {
                if (_conflictKind != value) { _conflictKind = value; FirePropertyChanged("ConflictKind"); }
            }
        }

        public string ConflictDescription
        {
            get { return _conflictDescription; }
            internal set
            {
                if (_conflictDescription != value) { _conflictDescription = value; FirePropertyChanged("ConflictDescription"); }
            }
        }

        public ReadOnlyObservableCollection<ConflictEntityAttributeViewModel> Attributes { get; private set; }
        /// <summary>
        /// With localInitialization the item is built and initialized in place with this instance's
        /// EntityId and this as parent; otherwise the view model service creates it, passing 0 and
        /// null. Either way it is appended and returned.
        /// </summary>
        public ConflictEntityAttributeViewModel CreateItemInAttributes(bool localInitialization)
        {
            ConflictEntityAttributeViewModel vm;

            if (localInitialization)
            {
                vm = new ConflictEntityAttributeViewModel();
                vm.InitNew(EntityId, this);
            }
            else
            {
                vm = ViewModelService.InitViewModel< ConflictEntityAttributeViewModel >(this, 0, null);
            }

            // The two-argument Add passes this instance along with the item, unlike the
            // one-argument Add used by AddChild.
            _attributes.Add(this, vm);
            return vm;
        }

        public void RemoveItemFromAttributes(ConflictEntityAttributeViewModel item)
        {
            _attributes.Remove(item);
        }

        public ReadOnlyObservableCollection<ConflictEntityAttributeViewModel> References { get; private set; }
        /// <summary>
        /// Follows the same two creation paths as CreateItemInAttributes, but adds to the
        /// references list.
        /// </summary>
        public ConflictEntityAttributeViewModel CreateItemInReferences(bool localInitialization)
        {
            ConflictEntityAttributeViewModel vm;

            if (localInitialization)
            {
                vm = new ConflictEntityAttributeViewModel();
                vm.InitNew(EntityId, this);
            }
            else
            {
                vm = ViewModelService.InitViewModel< ConflictEntityAttributeViewModel >(this, 0, null);
            }

            _references.Add(this, vm);
            return vm;
        }

        public void RemoveItemFromReferences(ConflictEntityAttributeViewModel item)
        {
            _references.Remove(item);
        }

        public ReadOnlyObservableCollection<ConflictEntityDetailViewModel> SubConflicts { get; private set; }
        /// <summary>
        /// Creates a nested detail of this same type, by the same two paths, and appends it to the
        /// sub-conflicts list.
        /// </summary>
        public ConflictEntityDetailViewModel CreateItemInSubConflicts(bool localInitialization)
        {
            ConflictEntityDetailViewModel vm;

            if (localInitialization)
            {
                vm = new ConflictEntityDetailViewModel();
                vm.InitNew(EntityId, this);
            }
            else
            {
                vm = ViewModelService.InitViewModel< ConflictEntityDetailViewModel >(this, 0, null);
            }

            _subConflicts.Add(this, vm);
            return vm;
        }

        public void RemoveItemFromSubConflicts(ConflictEntityDetailViewModel item)
        {
            _subConflicts.Remove(item);
        }
        /// <summary>
        /// Returns the base children first, then all attributes, all references and all
        /// sub-conflicts, each group in list order.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();

            children.AddRange(_attributes.Cast<ViewModel>());
            children.AddRange(_references.Cast<ViewModel>());
            children.AddRange(_subConflicts.Cast<ViewModel>());

            return children;
        }

        /// <summary>
        /// Restores a child into the list named by propertyName using the plain Add; any other name
        /// goes to the base class. In every case the child is then parented to this instance.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "Attributes":
                    _attributes.Add((ConflictEntityAttributeViewModel)childViewModel);
                    break;
                case "References":
                    _references.Add((ConflictEntityAttributeViewModel)childViewModel);
                    break;
                case "SubConflicts":
                    _subConflicts.Add((ConflictEntityDetailViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Copies the scalars first and then syncs the three lists from the matching view-data
        /// collections. ConflictInfoUuid, ConflictEntity, IsXmiMergeMode and SelectedAttribute are
        /// not among the values copied.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ConflictEntityDetailViewData data = (ConflictEntityDetailViewData)viewData;

            Name = data.Name;
            ConflictKind = data.ConflictKind;
            ConflictDescription = data.ConflictDescription;
            IsInvalid = data.IsInvalid;
            ImportType = data.ImportType;
            NameLocalizationKey = data.NameLocalizationKey;
            IsDisabledWithInsufficientRights = data.IsDisabledWithInsufficientRights;
            ExistingOrCalculatedAccessKind = data.ExistingOrCalculatedAccessKind;
            RevisionEntityId = data.RevisionEntityId;
            RevisionOrEntityId = data.RevisionOrEntityId;

            // Each list is synced with this instance passed along, in the order attributes,
            // references, sub-conflicts.
            _attributes.CopyFromViewDataCollection(this, data.Attributes);
            _references.CopyFromViewDataCollection(this, data.References);
            _subConflicts.CopyFromViewDataCollection(this, data.SubConflicts);
        }

        /// <summary>
        /// Yields up to three ids in a fixed order, skipping any that are null; no duplicate check
        /// is made, so an id held by two properties is yielded twice.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (RevisionEntityId != null)
            {
                yield return RevisionEntityId;
            }
            if (RevisionOrEntityId != null)
            {
                yield return RevisionOrEntityId;
            }
        }
        public bool IsInvalid
        {
            get { return _isInvalid; }
            internal set
            {
                if (_isInvalid != value) { _isInvalid = value; FirePropertyChanged("IsInvalid"); }
            }
        }

        public ImportType ImportType
        {
            get { return _importType; }
            internal set
            {
                if (_importType != value) { _importType = value; FirePropertyChanged("ImportType"); }
            }
        }

        public bool IsXmiMergeMode
        {
            get { return _isXmiMergeMode; }
            internal set
            {
                if (_isXmiMergeMode != value) { _isXmiMergeMode = value; FirePropertyChanged("IsXmiMergeMode"); }
            }
        }
        /// <summary>
        /// Has no backing field and is worked out on each read, so the SelectedAttribute setter
        /// raises its change event on its behalf.
        /// </summary>
        public bool CanCompareRtf
        {
            get
            {
                // For example, with no attribute selected the result is false; with a selected
                // attribute whose source and target are both rich text, it is true.
                return SelectedAttribute != null
                   && SelectedAttribute.HasComparableRtfValues();
            }
        }

        public ConflictEntityAttributeViewModel SelectedAttribute
        {
            get { return _selectedAttribute; }
            // Compares by reference. It raises both events because CanCompareRtf depends on the
            // selection and cannot notify by itself.
            set
            {
                if (!ReferenceEquals(_selectedAttribute, value))
                {
                    _selectedAttribute = value;
                    FirePropertyChanged("SelectedAttribute");
                    FirePropertyChanged("CanCompareRtf");
                }
            }
        }
        public string NameLocalizationKey
        {
            get { return _nameLocalizationKey; }
            internal set
            {
                if (_nameLocalizationKey != value) { _nameLocalizationKey = value; FirePropertyChanged("NameLocalizationKey"); }
            }
        }

        /// <summary>
        /// Read-only and lazily filled: when the cached value is null, empty or whitespace, it is
        /// rebuilt from NameLocalizationKey and the raw name. A non-blank result is then kept for
        /// later reads and raises no event.
        /// </summary>
        public string LocalizedName
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_localizedName))
                {
                    _localizedName = NameLocalizationKey.GetLocalizedString(_name);
                }
                return _localizedName;
            }
        }

        public bool IsDisabledWithInsufficientRights
        {
            get { return _isDisabledWithInsufficientRights; }
            internal set
            {
                if (_isDisabledWithInsufficientRights != value) { _isDisabledWithInsufficientRights = value; FirePropertyChanged("IsDisabledWithInsufficientRights"); }
            }
        }

        public AccessKind ExistingOrCalculatedAccessKind
        {
            get { return _existingOrCalculatedAccessKind; }
            internal set
            {
                if (_existingOrCalculatedAccessKind != value) { _existingOrCalculatedAccessKind = value; FirePropertyChanged("ExistingOrCalculatedAccessKind"); }
            }
        }

        public EntityId RevisionEntityId
        {
            get { return _revisionEntityId; }
            // The new id is always stored, but the event fires only when the id moves from null to
            // a value, or differs from the old one when version is ignored. Replacing an id by the
            // same id with a new version updates the field silently.
            internal set
            {
                EntityId old = _revisionEntityId;
                _revisionEntityId = value;
                if ((old == null && _revisionEntityId != null) || (old != null && !old.EqualsIgnoreVersion(_revisionEntityId)))
                {
                    FirePropertyChanged("RevisionEntityId");
                }
            }
        }

        public EntityId RevisionOrEntityId
        {
            get { return _revisionOrEntityId; }
            // Follows the same rule as RevisionEntityId: the value is always stored, and the event
            // is raised only for a change of id that ignores version.
            internal set
            {
                EntityId old = _revisionOrEntityId;
                _revisionOrEntityId = value;
                if ((old == null && _revisionOrEntityId != null) || (old != null && !old.EqualsIgnoreVersion(_revisionOrEntityId)))
                {
                    FirePropertyChanged("RevisionOrEntityId");
                }
            }
        }
   }
}
