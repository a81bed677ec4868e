/*
 * Holds one node of a tree of replication conflicts for display and selection, copied to and from
 * ConflictEntityViewData. Scalar properties follow one setter pattern (compare, store, Validate,
 * notify), while four child collections are kept in private ViewModelCollections and exposed only
 * through read-only wrappers. CopyFromViewData fills the node and its collections, then registers
 * the node with the nearest ConflictBrowserViewModel ancestor and pushes the multi-variant flag up
 * to ancestor conflict nodes; that ancestor must already be reachable through ParentViewModel, or
 * the copy throws. Derived flags such as IsElementDisabled and IsVisible have no setters, so a
 * constructor handler re-announces them when their inputs change. UpdateChildEntities pushes an
 * import mark down the tree, and the obsolete UpdateParents folds child marks back up into a
 * tri-state value.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationConstants;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
    /// <summary>
    /// Maps this view model to ConflictEntityViewData, the type that CopyFromViewData and
    /// CopyToViewData cast their argument to; passing any other ViewData type makes those casts
    /// throw.
    /// </summary>
    [ViewModel(typeof(ConflictEntityViewData))]
    public class ConflictEntityViewModel : ValidatingViewModel
    {
        private Guid _conflictInfoUuid;
        private ConflictKind _conflictKind;
        /// <summary>
        /// Backing store for DependingDeleteConflicts; items enter through AddChild,
        /// CreateItemInDependingDeleteConflicts or CopyFromViewData and leave through
        /// RemoveItemFromDependingDeleteConflicts.
        /// </summary>
        private readonly ViewModelCollection<DeleteConflictEntityViewModel> _dependingDeleteConflicts = new ViewModelCollection<DeleteConflictEntityViewModel>();
        /// <summary>
        /// A plain list with no change notification, and it is neither copied from nor written to
        /// the view data. IsElementDisabled reads its count, so code that fills it must call
        /// UpdateIsElementDisabled for the UI to see the new state.
        /// </summary>
        private readonly IList<string> _dependingSubtreeDisableConflicts = new List<string>();
        private string _description;
        private string _entityType;
        private AccessKind _existingOrCalculatedAccessKind;
        /// <summary>
        /// Also a plain list outside the view data round trip; HasExternalSubtreeConflicts is
        /// derived from its count and is re-announced only by UpdateIsElementDisabled.
        /// </summary>
        private readonly IList<string> _externalSubtreeConflicts = new List<string>();
        private bool _hasMultiVariantsInHierarchy;
        private string _hierarchicalEntityId;
        private EntityId _identifier;
        private bool _isDisabledWithInsufficientRights;
        private bool _isExpanded;
        private bool _isInvalid;
        /// <summary>
        /// Tri-state import mark. Null is the mixed state that UpdateParents produces when children
        /// disagree, and UpdateChildEntities treats a null request as false.
        /// </summary>
        private bool? _isMarkedForImport;
        private bool _isSelectionDisabled;
        private bool _isVariantDisabled;
        private readonly ViewModelCollection<DeleteConflictEntityViewModel> _internalDeleteConflicts = new ViewModelCollection<DeleteConflictEntityViewModel>();
        /// <summary>
        /// Cache filled lazily by LocalizedName; it stays null until that getter runs.
        /// </summary>
        private string _localizedName;
        private string _localizedStereoTypeName;
        private MultiVariantKind _multiVariantKind;
        private string _name;
        private string _nameLocalizationKey;
        private long _referencesCount;
        private string _parentXmiId;
        private readonly ViewModelCollection<ReferencedEntityViewModel> _referencedEntities = new ViewModelCollection<ReferencedEntityViewModel>();
        private readonly List<string> _referencingEntities = new List<string>();
        private SelectionState _selectionState;
        private string _stereoTypeLocalizationKey;
        private string _stereoTypeHierarchy;
        private string _stereoTypeName;
        private readonly ViewModelCollection<ConflictEntityViewModel> _subConflictEntities = new ViewModelCollection<ConflictEntityViewModel>();
        /// <summary>
        /// Assigned once by InitSubElements in the constructor and never replaced, so bindings to
        /// SubElements keep the same instance.
        /// </summary>
        private ObservableCompositeList _subElements;
        private TreeViewSortCriteria _subElementsSortCriteria;
        private string _xmiId;

        public ConflictEntityViewModel()
        {
            // The read-only wrappers are created before anything else so that outside code can
            // bind to the collections but can change them only through AddChild, the CreateItemIn
            // and RemoveItemFrom methods, or a copy from view data.
            SubConflictEntities = new ReadOnlyObservableCollection<ConflictEntityViewModel>(_subConflictEntities);
            InternalDeleteConflicts = new ReadOnlyObservableCollection<DeleteConflictEntityViewModel>(_internalDeleteConflicts);
            DependingDeleteConflicts = new ReadOnlyObservableCollection<DeleteConflictEntityViewModel>(_dependingDeleteConflicts);
            ReferencedEntities = new ReadOnlyObservableCollection<ReferencedEntityViewModel>(_referencedEntities);

            InitSubElements();

            // Goes through the setter, so Validate and a change notification run only if None
            // differs from the field's default value.
            MultiVariantKind = MultiVariantKind.None;

            // IsElementDisabled and IsVisible are computed getters without setters, so this
            // handler raises their change notifications whenever one of their input properties
            // announces a change. ConflictKind and the string lists are not inputs here; changes
            // to them reach the UI only through UpdateIsElementDisabled.
            PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(IsInvalid) || e.PropertyName == nameof(SelectionState) || e.PropertyName == nameof(IsVariantDisabled) || e.PropertyName == nameof(IsDisabledWithInsufficientRights))
                {
                    FirePropertyChanged(nameof(IsElementDisabled));
                }

                // IsVisible reads only ExistingOrCalculatedAccessKind, yet it is also re-announced
                // when IsDisabledWithInsufficientRights changes.
                if (e.PropertyName == nameof(ExistingOrCalculatedAccessKind) || e.PropertyName == nameof(IsDisabledWithInsufficientRights))
                {
                    FirePropertyChanged(nameof(IsVisible));
                }
            };
        }

        /// <summary>
        /// The conflictInfoUuid.
        /// </summary>
        public Guid ConflictInfoUuid
        {
            get { return _conflictInfoUuid; }
            set
            {
                // The same pattern recurs in the other field-backed setters, except Identifier,
                // IsExpanded and SubElementsSortCriteria. Assigning an equal value does nothing. A
                // new value is stored, Validate runs over every property, and only then is the
                // change announced.
                if (_conflictInfoUuid != value)
                {
                    _ = _conflictInfoUuid;

                    _conflictInfoUuid = value;

                    Validate();

                    FirePropertyChanged(nameof(ConflictInfoUuid));
                }
            }
        }

        /// <summary>
        /// The conflictKind.
        /// </summary>
        public ConflictKind ConflictKind
        {
            get { return _conflictKind; }
            set
            {
                if (_conflictKind != value)
                {
                    _ = _conflictKind;

                    _conflictKind = value;

                    Validate();

                    FirePropertyChanged(nameof(ConflictKind));
                }
            }
        }

        /// <summary>
        /// The dependingDeleteConflicts.
        /// </summary>
        public ReadOnlyObservableCollection<DeleteConflictEntityViewModel> DependingDeleteConflicts { get; private set; }

        /// <summary>
        /// The dependingSubtreeDisableConflicts.
        /// </summary>
        public IList<string> DependingSubtreeDisableConflicts
        {
            get { return _dependingSubtreeDisableConflicts; }
        }

        /// <summary>
        /// The description.
        /// </summary>
        public string Description
        {
            get { return _description; }
            set
            {
                if (_description != value)
                {
                    _ = _description;

                    _description = value;

                    Validate();

                    FirePropertyChanged(nameof(Description));
                }
            }
        }

        /// <summary>
        /// The entityType.
        /// </summary>
        public string EntityType
        {
            get { return _entityType; }
            set
            {
                if (_entityType != value)
                {
                    _ = _entityType;

                    _entityType = value;

                    Validate();

                    FirePropertyChanged(nameof(EntityType));
                }
            }
        }

        /// <summary>
        /// The existingOrCalculatedAccessKind.
        /// </summary>
        public AccessKind ExistingOrCalculatedAccessKind
        {
            get { return _existingOrCalculatedAccessKind; }
            set
            {
                if (_existingOrCalculatedAccessKind != value)
                {
                    _ = _existingOrCalculatedAccessKind;

                    _existingOrCalculatedAccessKind = value;

                    Validate();

                    FirePropertyChanged(nameof(ExistingOrCalculatedAccessKind));
                }
            }
        }

        /// <summary>
        /// The externalSubtreeConflicts.
        /// </summary>
        public IList<string> ExternalSubtreeConflicts
        {
            get { return _externalSubtreeConflicts; }
        }

        /// <summary>
        /// The HasExternalSubtreeConflicts.
        /// </summary>
        public bool HasExternalSubtreeConflicts
        {
            get
            {
                // Computed from the plain list on each read and re-announced only by
                // UpdateIsElementDisabled. For example, adding one entry to an empty
                // ExternalSubtreeConflicts changes this to true without any notification.
                return _externalSubtreeConflicts.Count > 0;
            }
        }

        /// <summary>
        /// The hasMultiVariantsInHierarchy.
        /// </summary>
        public bool HasMultiVariantsInHierarchy
        {
            get { return _hasMultiVariantsInHierarchy; }
            set
            {
                if (_hasMultiVariantsInHierarchy != value)
                {
                    _ = _hasMultiVariantsInHierarchy;

                    _hasMultiVariantsInHierarchy = value;

                    Validate();

                    FirePropertyChanged(nameof(HasMultiVariantsInHierarchy));
                }
            }
        }

        /// <summary>
        /// The identifier.
        /// </summary>
        public EntityId Identifier
        {
            get { return _identifier; }
            set
            {
                // Unlike the other setters, this one always stores the value and runs Validate,
                // even when the identifiers are equal.
                EntityId oldValue = _identifier;
                _identifier = value;

                Validate();

                // The change is announced when the identifier goes from null to non-null, or when
                // the old identifier differs from the new one ignoring version. Replacing an
                // identifier with the same entity at a newer version stores it but raises no
                // notification.
                if (oldValue == null && _identifier != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_identifier))
                {
                    FirePropertyChanged(nameof(Identifier));
                }
            }
        }

        /// <summary>
        /// The isDisabledWithInsufficientRights.
        /// </summary>
        public bool IsDisabledWithInsufficientRights
        {
            get { return _isDisabledWithInsufficientRights; }
            set
            {
                if (_isDisabledWithInsufficientRights != value)
                {
                    _ = _isDisabledWithInsufficientRights;

                    _isDisabledWithInsufficientRights = value;

                    Validate();

                    FirePropertyChanged(nameof(IsDisabledWithInsufficientRights));
                }
            }
        }

        /// <summary>
        /// The IsElementDisabled.
        /// </summary>
        public bool IsElementDisabled
        {
            get
            {
                // Rule order: invalid data, insufficient rights (both via IsInvalidForSelection)
                // or a disabled variant disable the node whatever its conflict kind. Otherwise
                // only a DeletedInSource node can be disabled.
                if(IsInvalidForSelection() || IsVariantDisabled) 
                {
                    return true;
                }

                // For example, a DeletedInSource node with SelectionState VERSION_NOT_SELECTED is
                // disabled, as is one with any entry in DependingSubtreeDisableConflicts. An
                // Attribute node that is valid and not variant-disabled is never disabled,
                // whatever its SelectionState.
                return ConflictKind == ConflictKind.DeletedInSource && (SelectionState == SelectionState.SUBTREE_NOT_SELECTED 
                                                                       || SelectionState == SelectionState.VERSION_NOT_SELECTED
                                                                       || DependingSubtreeDisableConflicts.Count > 0);
            }
        }

        /// <summary>
        /// The isExpanded.
        /// </summary>
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                // No equality check and no Validate call: every assignment raises a change
                // notification, even when the value is the same.
                _isExpanded = value;

                FirePropertyChanged(nameof(IsExpanded));
            }
        }

        /// <summary>
        /// The isInvalid.
        /// </summary>
        public bool IsInvalid
        {
            get { return _isInvalid; }
            set
            {
                if (_isInvalid != value)
                {
                    _ = _isInvalid;

                    _isInvalid = value;

                    Validate();

                    FirePropertyChanged(nameof(IsInvalid));
                }
            }
        }

        /// <summary>
        /// Written through this setter by CopyFromViewData, then reset to false by
        /// InitOnCopyFromViewData. It is also changed by UpdateChildEntities on children and by
        /// UpdateParents on the parent.
        /// </summary>
        public bool? IsMarkedForImport
        {
            get { return _isMarkedForImport; }
            set
            {
                if (_isMarkedForImport != value)
                {
                    _ = _isMarkedForImport;

                    _isMarkedForImport = value;

                    Validate();

                    FirePropertyChanged(nameof(IsMarkedForImport));
                }
            }
        }

        /// <summary>
        /// Always true for this view model, whatever its state.
        /// </summary>
        public override bool IsManualRefreshDisabled
        {
            get { return true; }
        }

        /// <summary>
        /// The isSelectionDisabled.
        /// </summary>
        public bool IsSelectionDisabled
        {
            get { return _isSelectionDisabled; }
            set
            {
                if (_isSelectionDisabled != value)
                {
                    _ = _isSelectionDisabled;

                    _isSelectionDisabled = value;

                    Validate();

                    FirePropertyChanged(nameof(IsSelectionDisabled));
                }
            }
        }

        /// <summary>
        /// The isVariantDisabled.
        /// </summary>
        public bool IsVariantDisabled
        {
            get { return _isVariantDisabled; }
            set
            {
                if (_isVariantDisabled != value)
                {
                    _ = _isVariantDisabled;

                    _isVariantDisabled = value;

                    Validate();

                    FirePropertyChanged(nameof(IsVariantDisabled));
                }
            }
        }

        /// <summary>
        /// The IsVisible.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                // Visible for every access kind except None. The value is computed on each read,
                // and the constructor handler announces its changes.
                return ExistingOrCalculatedAccessKind != AccessKind.None;
            }
        }

        /// <summary>
        /// The internalDeleteConflicts.
        /// </summary>
        public ReadOnlyObservableCollection<DeleteConflictEntityViewModel> InternalDeleteConflicts { get; private set; }

        /// <summary>
        /// The hierarchicalEntityId.
        /// </summary>
        public string HierarchicalEntityId
        {
            get { return _hierarchicalEntityId; }
            set
            {
                if (_hierarchicalEntityId != value)
                {
                    _ = _hierarchicalEntityId;

                    _hierarchicalEntityId = value;

                    Validate();

                    FirePropertyChanged(nameof(HierarchicalEntityId));
                }
            }
        }

        /// <summary>
        /// The localizedName.
        /// </summary>
        public string LocalizedName
        {
            get
            {
                // The localized text is computed once and then reused. It is recomputed only while
                // the cache is null or whitespace, so later changes to Name or NameLocalizationKey
                // do not refresh it, and no change notification is raised for LocalizedName.
                if (string.IsNullOrWhiteSpace(_localizedName))
                {
                    // The key's GetLocalizedString extension receives the raw Name. If the lookup
                    // returns whitespace, the lookup is repeated on every read.
                    _localizedName = NameLocalizationKey.GetLocalizedString(_name);
                }

                return _localizedName;
            }
        }

        /// <summary>
        /// The localizedStereoTypeName.
        /// </summary>
        public string LocalizedStereoTypeName
        {
            get
            {
                // Same lazy caching as LocalizedName, built from StereoTypeLocalizationKey and the
                // raw stereotype name and never invalidated by their setters.
                if (string.IsNullOrWhiteSpace(_localizedStereoTypeName))
                {
                    _localizedStereoTypeName = StereoTypeLocalizationKey.GetLocalizedString(_stereoTypeName);
                }

                return _localizedStereoTypeName;
            }
        }

        /// <summary>
        /// The multiVariantKind.
        /// </summary>
        public MultiVariantKind MultiVariantKind
        {
            get { return _multiVariantKind; }
            set
            {
                if (_multiVariantKind != value)
                {
                    _ = _multiVariantKind;

                    _multiVariantKind = value;

                    Validate();

                    FirePropertyChanged(nameof(MultiVariantKind));
                }
            }
        }

        /// <summary>
        /// The nameLocalizationKey.
        /// </summary>
        public string NameLocalizationKey
        {
            get { return _nameLocalizationKey; }
            set
            {
                if (_nameLocalizationKey != value)
                {
                    _ = _nameLocalizationKey;

                    _nameLocalizationKey = value;

                    Validate();

                    FirePropertyChanged(nameof(NameLocalizationKey));
                }
            }
        }

        /// <summary>
        /// The name.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _ = _name;

                    _name = value;

                    Validate();

                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        /// <summary>
        /// The parentXmiId.
        /// </summary>
        public string ParentXmiId
        {
            get { return _parentXmiId; }
            set
            {
                if (_parentXmiId != value)
                {
                    _ = _parentXmiId;

                    _parentXmiId = value;

                    Validate();

                    FirePropertyChanged(nameof(ParentXmiId));
                }
            }
        }

        /// <summary>
        /// The referencedEntities.
        /// </summary>
        public ReadOnlyObservableCollection<ReferencedEntityViewModel> ReferencedEntities { get; private set; }

        /// <summary>
        /// The referencesCount.
        /// </summary>
        public long ReferencesCount
        {
            get { return _referencesCount; }
            set
            {
                if (_referencesCount != value)
                {
                    _ = _referencesCount;

                    _referencesCount = value;

                    Validate();

                    FirePropertyChanged(nameof(ReferencesCount));
                }
            }
        }

        /// <summary>
        /// The referencingEntities.
        /// </summary>
        public List<string> ReferencingEntities
        {
            get { return _referencingEntities; }
        }

        /// <summary>
        /// The selectionState.
        /// </summary>
        public SelectionState SelectionState
        {
            get { return _selectionState; }
            set
            {
                if (_selectionState != value)
                {
                    _ = _selectionState;

                    _selectionState = value;

                    Validate();

                    FirePropertyChanged(nameof(SelectionState));
                }
            }
        }

        /// <summary>
        /// The stereoTypeLocalizationKey.
        /// </summary>
        public string StereoTypeLocalizationKey
        {
            get { return _stereoTypeLocalizationKey; }
            set
            {
                if (_stereoTypeLocalizationKey != value)
                {
                    _ = _stereoTypeLocalizationKey;

                    _stereoTypeLocalizationKey = value;

                    Validate();

                    FirePropertyChanged(nameof(StereoTypeLocalizationKey));
                }
            }
        }

        /// <summary>
        /// The stereoTypeHierarchy.
        /// </summary>
        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _ = _stereoTypeHierarchy;

                    _stereoTypeHierarchy = value;

                    Validate();

                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }

        /// <summary>
        /// The stereoTypeName.
        /// </summary>
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            set
            {
                if (_stereoTypeName != value)
                {
                    _ = _stereoTypeName;

                    _stereoTypeName = value;

                    Validate();

                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }

        /// <summary>
        /// The subElementsSortCriteria.
        /// </summary>
        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get { return _subElementsSortCriteria; }
            set
            {
                // Unlike most setters, this one does not call Validate, although Validate does
                // include ValidateSubElementsSortCriteria.
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;

                    FirePropertyChanged(nameof(SubElementsSortCriteria));
                }
            }
        }

        public ReadOnlyObservableCollection<ConflictEntityViewModel> SubConflictEntities { get; private set; }

        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

        /// <summary>
        /// Set to true around each child's update in UpdateChildEntities and on the parent in
        /// UpdateParents, then reset to false. It is not copied to or from the view data.
        /// </summary>
        internal bool SuspendUpdate { get; set; }

        /// <summary>
        /// The xmiId.
        /// </summary>
        public string XmiId
        {
            get { return _xmiId; }
            set
            {
                if (_xmiId != value)
                {
                    _ = _xmiId;

                    _xmiId = value;

                    Validate();

                    FirePropertyChanged(nameof(XmiId));
                }
            }
        }

        /// <summary>
        /// Routes a child created by the framework into the collection whose property name matches.
        /// The cast throws if the child's type does not fit that collection, and unknown names fall
        /// through to the base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(SubConflictEntities):
                    _subConflictEntities.Add((ConflictEntityViewModel)childViewModel);
                    break;
                case nameof(InternalDeleteConflicts):
                    _internalDeleteConflicts.Add((DeleteConflictEntityViewModel)childViewModel);
                    break;
                case nameof(DependingDeleteConflicts):
                    _dependingDeleteConflicts.Add((DeleteConflictEntityViewModel)childViewModel);
                    break;
                case nameof(ReferencedEntities):
                    _referencedEntities.Add((ReferencedEntityViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            // The parent link is set for every routed child, including the default case, so
            // children can later walk up to this node, for example in GetConflictBrowserViewModel.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // Scalars are assigned through their setters, so each differing value triggers
            // Validate and a change notification one by one.
            ConflictEntityViewData entity = (ConflictEntityViewData)viewData;
            Name = entity.Name;
            StereoTypeHierarchy = entity.StereoTypeHierarchy;
            Identifier = entity.Identifier;
            StereoTypeName = entity.StereoTypeName;
            Description = entity.Description;
            ConflictInfoUuid = entity.ConflictInfoUuid;
            ConflictKind = entity.ConflictKind;
            IsMarkedForImport = entity.IsMarkedForImport;
            HierarchicalEntityId = entity.HierarchicalEntityId;
            EntityType = entity.EntityType;
            IsInvalid = entity.IsInvalid;
            ReferencesCount = entity.ReferencesCount;
            SelectionState = entity.SelectionState;
            ParentXmiId = entity.ParentXmiId;
            XmiId = entity.XmiId;
            MultiVariantKind = entity.MultiVariantKind;
            HasMultiVariantsInHierarchy = entity.HasMultiVariantsInHierarchy;
            IsVariantDisabled = entity.IsVariantDisabled;
            IsSelectionDisabled = entity.IsSelectionDisabled;
            NameLocalizationKey = entity.NameLocalizationKey;
            StereoTypeLocalizationKey = entity.StereoTypeLocalizationKey;
            IsDisabledWithInsufficientRights = entity.IsDisabledWithInsufficientRights;
            ExistingOrCalculatedAccessKind = entity.ExistingOrCalculatedAccessKind;
            // Each collection is rebuilt from its view data counterpart, with this node passed as
            // the owner.
            _subConflictEntities.CopyFromViewDataCollection(this, entity.SubConflictEntities);
            _internalDeleteConflicts.CopyFromViewDataCollection(this, entity.InternalDeleteConflicts);
            _dependingDeleteConflicts.CopyFromViewDataCollection(this, entity.DependingDeleteConflicts);
            _referencedEntities.CopyFromViewDataCollection(this, entity.ReferencedEntities);

            // Must run last. It needs ConflictKind and MultiVariantKind already copied, and it
            // needs this node attached below a ConflictBrowserViewModel; otherwise
            // GetConflictBrowserViewModel throws.
            InitOnCopyFromViewData();
        }

        /// <summary>
        /// Writes the round-tripped state back. IsExpanded, SubElementsSortCriteria, SuspendUpdate
        /// and the three string lists are not written, so they live only on the view model side.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ConflictEntityViewData entity = (ConflictEntityViewData)viewData;
            entity.Name = Name;
            entity.StereoTypeHierarchy = StereoTypeHierarchy;
            entity.Identifier = Identifier;
            entity.StereoTypeName = StereoTypeName;
            entity.Description = Description;
            entity.ConflictInfoUuid = ConflictInfoUuid;
            entity.ConflictKind = ConflictKind;
            entity.IsMarkedForImport = IsMarkedForImport;
            entity.HierarchicalEntityId = HierarchicalEntityId;
            entity.EntityType = EntityType;
            entity.IsInvalid = IsInvalid;
            entity.ReferencesCount = ReferencesCount;
            entity.SelectionState = SelectionState;
            entity.ParentXmiId = ParentXmiId;
            entity.XmiId = XmiId;
            entity.MultiVariantKind = MultiVariantKind;
            entity.HasMultiVariantsInHierarchy = HasMultiVariantsInHierarchy;
            entity.IsVariantDisabled = IsVariantDisabled;
            entity.IsSelectionDisabled = IsSelectionDisabled;
            entity.NameLocalizationKey = NameLocalizationKey;
            entity.StereoTypeLocalizationKey = StereoTypeLocalizationKey;
            entity.IsDisabledWithInsufficientRights = IsDisabledWithInsufficientRights;
            entity.ExistingOrCalculatedAccessKind = ExistingOrCalculatedAccessKind;
            // Each child collection is converted back into a view data collection of the matching
            // item type.
            entity.SubConflictEntities = _subConflictEntities.GetViewDataCollection<ConflictEntityViewData>();
            entity.InternalDeleteConflicts = _internalDeleteConflicts.GetViewDataCollection<DeleteConflictEntityViewData>();
            entity.DependingDeleteConflicts = _dependingDeleteConflicts.GetViewDataCollection<DeleteConflictEntityViewData>();
            entity.ReferencedEntities = _referencedEntities.GetViewDataCollection<ReferencedEntityViewData>();
        }

        /// <summary>
        /// With localInitialization the item is constructed here and initialized against this
        /// node's EntityId and this node as parent; otherwise ViewModelService creates it for this
        /// parent. In both cases it is added through the Add overload that also receives this node.
        /// The three sibling CreateItemIn methods below follow the same steps for their own
        /// collections.
        /// </summary>
        public DeleteConflictEntityViewModel CreateItemInDependingDeleteConflicts(bool localInitialization)
        {
            DeleteConflictEntityViewModel item;
            if (localInitialization)
            {
                item = new DeleteConflictEntityViewModel();

                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<DeleteConflictEntityViewModel>(this, 0, null);
            }

            _dependingDeleteConflicts.Add(this, item);

            return item;
        }

        public DeleteConflictEntityViewModel CreateItemInInternalDeleteConflicts(bool localInitialization)
        {
            DeleteConflictEntityViewModel item;
            if (localInitialization)
            {
                item = new DeleteConflictEntityViewModel();

                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<DeleteConflictEntityViewModel>(this, 0, null);
            }

            _internalDeleteConflicts.Add(this, item);

            return item;
        }

        public ReferencedEntityViewModel CreateItemInReferencedEntities(bool localInitialization)
        {
            ReferencedEntityViewModel item;
            if (localInitialization)
            {
                item = new ReferencedEntityViewModel();

                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ReferencedEntityViewModel>(this, 0, null);
            }

            _referencedEntities.Add(this, item);

            return item;
        }

        /// <summary>
        /// Creates a nested conflict node. Unlike a node filled through CopyFromViewData, it is not
        /// registered with the browser collections and does not update ancestor multi-variant flags
        /// here.
        /// </summary>
        public ConflictEntityViewModel CreateItemInSubConflictEntities(bool localInitialization)
        {
            ConflictEntityViewModel item;
            if (localInitialization)
            {
                item = new ConflictEntityViewModel();

                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ConflictEntityViewModel>(this, 0, null);
            }

            _subConflictEntities.Add(this, item);

            return item;
        }

        /// <summary>
        /// Children are returned in a fixed order: the base class's children, then sub conflicts,
        /// internal delete conflicts, depending delete conflicts and referenced entities.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> result = base.GetChildren();

            result.AddRange(_subConflictEntities.Cast<ViewModel>());
            result.AddRange(_internalDeleteConflicts.Cast<ViewModel>());
            result.AddRange(_dependingDeleteConflicts.Cast<ViewModel>());
            result.AddRange(_referencedEntities.Cast<ViewModel>());

            return result;
        }

        /// <summary>
        /// Yields EntityId first, then Identifier, skipping whichever is null, so the sequence
        /// holds zero, one or two ids.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (Identifier != null)
            {
                yield return Identifier;
            }
        }

        /// <summary>
        /// Removes only from the backing collection. The item's parent link, which AddChild set, is
        /// not touched here; the same holds for the three removal methods below.
        /// </summary>
        public void RemoveItemFromDependingDeleteConflicts(DeleteConflictEntityViewModel item)
        {
            _dependingDeleteConflicts.Remove(item);
        }

        public void RemoveItemFromInternalDeleteConflicts(DeleteConflictEntityViewModel item)
        {
            _internalDeleteConflicts.Remove(item);
        }

        public void RemoveItemFromReferencedEntities(ReferencedEntityViewModel item)
        {
            _referencedEntities.Remove(item);
        }

        public void RemoveItemFromSubConflictEntities(ConflictEntityViewModel item)
        {
            _subConflictEntities.Remove(item);
        }

        /// <summary>
        /// SubElements is built from _subConflictEntities alone; no other list is added to it in
        /// this class.
        /// </summary>
        private void InitSubElements()
        {
            ObservableCompositeList subElements = new ObservableCompositeList();
            subElements.AddList(_subConflictEntities);

            _subElements = subElements;
        }

        /// <summary>
        /// Runs one helper per property, in this order, on every change from a validating setter.
        /// Each helper shown passes a null result to SetValidationError under its property's name.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateStereoTypeHierarchy();
            ValidateIdentifier();
            ValidateStereoTypeName();
            ValidateDescription();
            ValidateConflictInfoUuid();
            ValidateSubConflictEntities();
            ValidateConflictKind();
            ValidateIsMarkedForImport();
            ValidateHierarchicalEntityId();
            ValidateSubElementsSortCriteria();
            ValidateEntityType();
            ValidateIsInvalid();
            ValidateSuspendUpdate();
            ValidateReferencesCount();
            ValidateSelectionState();
            ValidateInternalDeleteConflicts();
            ValidateIsExpanded();
            ValidateParentXmiId();
            ValidateXmiId();
            ValidateMultiVariantKind();
            ValidateHasMultiVariantsInHierarchy();
            ValidateIsVariantDisabled();
            ValidateDependingDeleteConflicts();
            ValidateIsSelectionDisabled();
            ValidateNameLocalizationKey();
            ValidateStereoTypeLocalizationKey();
            ValidateIsDisabledWithInsufficientRights();
            ValidateExistingOrCalculatedAccessKind();
            ValidateReferencedEntities();
        }

        private void ValidateConflictInfoUuid()
        {
            string result = null;

            SetValidationError(nameof(ConflictInfoUuid), result);
        }

        private void ValidateConflictKind()
        {
            string result = null;

            SetValidationError(nameof(ConflictKind), result);
        }

        private void ValidateDependingDeleteConflicts()
        {
            string result = null;

            SetValidationError(nameof(DependingDeleteConflicts), result);
        }

        private void ValidateDescription()
        {
            string result = null;

            SetValidationError(nameof(Description), result);
        }

        private void ValidateIsDisabledWithInsufficientRights()
        {
            string result = null;

            SetValidationError(nameof(IsDisabledWithInsufficientRights), result);
        }

        private void ValidateEntityType()
        {
            string result = null;

            SetValidationError(nameof(EntityType), result);
        }

        private void ValidateExistingOrCalculatedAccessKind()
        {
            string result = null;

            SetValidationError(nameof(ExistingOrCalculatedAccessKind), result);
        }

        private void ValidateHasMultiVariantsInHierarchy()
        {
            string result = null;

            SetValidationError(nameof(HasMultiVariantsInHierarchy), result);
        }

        private void ValidateHierarchicalEntityId()
        {
            string result = null;

            SetValidationError(nameof(HierarchicalEntityId), result);
        }

        private void ValidateIdentifier()
        {
            string result = null;

            SetValidationError(nameof(Identifier), result);
        }

        private void ValidateInternalDeleteConflicts()
        {
            string result = null;

            SetValidationError(nameof(InternalDeleteConflicts), result);
        }

        private void ValidateIsExpanded()
        {
            string result = null;
            SetValidationError(nameof(IsExpanded), result);
        }

        private void ValidateIsInvalid()
        {
            string result = null;

            SetValidationError(nameof(IsInvalid), result);
        }

        private void ValidateIsMarkedForImport()
        {
            string result = null;

            SetValidationError(nameof(IsMarkedForImport), result);
        }

        private void ValidateIsVariantDisabled()
        {
            string result = null;

            SetValidationError(nameof(IsVariantDisabled), result);
        }

        private void ValidateMultiVariantKind()
        {
            string result = null;

            SetValidationError(nameof(MultiVariantKind), result);
        }

        private void ValidateName()
        {
            string result = null;

            SetValidationError(nameof(Name), result);
        }

        private void ValidateNameLocalizationKey()
        {
            string result = null;

            SetValidationError(nameof(NameLocalizationKey), result);
        }

        private void ValidateParentXmiId()
        {
            string result = null;

            SetValidationError(nameof(ParentXmiId), result);
        }

        private void ValidateReferencedEntities()
        {
            string result = null;

            SetValidationError(nameof(ReferencedEntities), result);
        }

        private void ValidateReferencesCount()
        {
            string result = null;

            SetValidationError(nameof(ReferencesCount), result);
        }

        private void ValidateIsSelectionDisabled()
        {
            string result = null;

            SetValidationError(nameof(IsSelectionDisabled), result);
        }

        private void ValidateSelectionState()
        {
            string result = null;

            SetValidationError(nameof(SelectionState), result);
        }

        private void ValidateStereoTypeHierarchy()
        {
            string result = null;

            SetValidationError(nameof(StereoTypeHierarchy), result);
        }

        private void ValidateStereoTypeLocalizationKey()
        {
            string result = null;

            SetValidationError(nameof(StereoTypeLocalizationKey), result);
        }

        private void ValidateStereoTypeName()
        {
            string result = null;

            SetValidationError(nameof(StereoTypeName), result);
        }

        private void ValidateSubConflictEntities()
        {
            string result = null;

            SetValidationError(nameof(SubConflictEntities), result);
        }

        private void ValidateSubElementsSortCriteria()
        {
            string result = null;

            SetValidationError(nameof(SubElementsSortCriteria), result);
        }

        private void ValidateSuspendUpdate()
        {
            string result = null;

            SetValidationError(nameof(SuspendUpdate), result);
        }

        private void ValidateXmiId()
        {
            string result = null;

            SetValidationError(nameof(XmiId), result);
        }

        /// <summary>
        /// Walks ParentViewModel links starting with this node itself. For example, a node under
        /// another conflict node under the browser reaches the browser after two steps. If the
        /// chain ends at null first, a plain Exception is thrown.
        /// </summary>
        public ConflictBrowserViewModel GetConflictBrowserViewModel()
        {
            ViewModel parent = this;
            while (parent != null && !(parent is ConflictBrowserViewModel))
            {
                parent = parent.ParentViewModel;
            }

            if (parent == null)
            {
                throw new Exception("Couldn't find ConflictBrowserViewModel.");
            }

            return parent as ConflictBrowserViewModel;
        }

        /// <summary>
        /// True when the data is marked invalid or the user lacks rights. UpdateChildEntities uses
        /// this to leave such children's import mark unchanged, and IsElementDisabled uses it as
        /// its first test.
        /// </summary>
        public bool IsInvalidForSelection()
        {
            return IsInvalid || IsDisabledWithInsufficientRights;
        }

        /// <summary>
        /// Sets HasMultiVariantsInHierarchy to true on the given node and on each further ancestor,
        /// as long as that ancestor is a ConflictEntityViewModel, and stops at the first one that
        /// is not, such as the browser, or at null. For example, with browser over A over B over C
        /// and C being ManyToOne, B and then A are set, while C and the browser are not.
        /// </summary>
        private static void SetParentContainsManyToOne(ViewModel parent)
        {
            if (!(parent is ConflictEntityViewModel parentConflictEntityViewModel))
            {
                return;
            }

            parentConflictEntityViewModel.HasMultiVariantsInHierarchy = true;
            SetParentContainsManyToOne(parentConflictEntityViewModel.ParentViewModel);
        }

        /// <summary>
        /// A null request clears this node's own mark and then proceeds as false. A true or false
        /// request leaves this node's own mark as it is and applies only to descendants.
        /// </summary>
        public void UpdateChildEntities(bool? markForImport)
        {
            if(markForImport == null)
            {
                IsMarkedForImport = false;
                markForImport = false;
            }

            // Recurses to full depth. For example, calling this with true over children C1 (valid)
            // and C2 (IsInvalid) marks C1 true and leaves C2's mark unchanged, but C2's own
            // children are still processed with true.
            foreach (ConflictEntityViewModel child in SubConflictEntities)
            {
                // The child is flagged for the duration of its own update and its whole subtree's
                // update, and the flag is reset once the recursion returns.
                child.SuspendUpdate = true;
                if (!child.IsInvalidForSelection())
                {
                    child.IsMarkedForImport = markForImport;
                }

                child.UpdateChildEntities(markForImport);
                child.SuspendUpdate = false;
            }
        }

        /// <summary>
        /// Re-announces the two derived values that depend on the plain string lists and on
        /// ConflictKind, none of which raise notifications themselves.
        /// </summary>
        internal void UpdateIsElementDisabled()
        {
            FirePropertyChanged(nameof(IsElementDisabled));
            FirePropertyChanged(nameof(HasExternalSubtreeConflicts));
        }

        [Obsolete]
        public void UpdateParents()
        {
            if(!(ParentViewModel is ConflictEntityViewModel parent))
            {
                return;
            }

            parent.SuspendUpdate = true;

            // Aggregates the children into a tri-state mark: all false gives false, all true gives
            // true, and any mix gives null. With no children, the first All call is true for the
            // empty sequence, so the parent becomes false.
            if(parent.SubConflictEntities.All(c => c.IsMarkedForImport == false))
            {
                parent.IsMarkedForImport = false;
            }
            else if(parent.SubConflictEntities.All(c => c.IsMarkedForImport == true))
            {
                parent.IsMarkedForImport = true;
            }
            else
            {
                parent.IsMarkedForImport = null;
            }

            // Continues upward while the parent is itself a conflict node. The parent stays
            // flagged with SuspendUpdate until every higher ancestor has been updated.
            parent.UpdateParents();
            parent.SuspendUpdate = false;
        }

        private void InitOnCopyFromViewData()
        {
            // Overrides the IsMarkedForImport value that CopyFromViewData has just copied, so a
            // node filled from view data starts unmarked.
            IsMarkedForImport = false;

            AddInstanceToBrowserCollections();
            UpdateHasMultiVariantsInHierarchyFlag();
        }

        private void AddInstanceToBrowserCollections()
        {
            // Throws if no ConflictBrowserViewModel ancestor exists, so the parent chain must
            // already be in place when the view data is copied.
            ConflictBrowserViewModel conflictBrowser = GetConflictBrowserViewModel();

            // Every node filled from view data is added to the plain list. Only the three kinds
            // below also go into kind-specific lists, and any other ConflictKind ends up in the
            // plain list alone.
            conflictBrowser.PlainConflictEntityViewModels.Add(this);

            switch (ConflictKind)
            {
                case ConflictKind.DeletedInSource:
                    conflictBrowser.DeleteConflictEntityViewModels.Add(this);
                    break;
                // DeletedInTarget nodes count as added and can be referenced. Attribute nodes
                // count as changed and can also be referenced. DeletedInSource nodes go only into
                // the delete list, not into the referenceable list.
                case ConflictKind.DeletedInTarget:
                    conflictBrowser.AddedConflictEntityViewModels.Add(this);
                    conflictBrowser.AvailableReferencedConflictEntityViewModels.Add(this);
                    break;
                case ConflictKind.Attribute:
                    conflictBrowser.ChangedConflictEntityViewModels.Add(this);
                    conflictBrowser.AvailableReferencedConflictEntityViewModels.Add(this);
                    break;
            }
        }

        /// <summary>
        /// VariantSingleFiltered and ManyToOne both flag every conflict-node ancestor, starting
        /// with the parent, not this node. Other kinds, None among them, change nothing, and
        /// nothing here resets an ancestor flag to false.
        /// </summary>
        private void UpdateHasMultiVariantsInHierarchyFlag()
        {
            switch (MultiVariantKind)
            {
                case MultiVariantKind.VariantSingleFiltered:
                    SetParentContainsManyToOne(ParentViewModel);
                    break;

                case MultiVariantKind.ManyToOne:
                    SetParentContainsManyToOne(ParentViewModel);
                    break;
            }
        }
    }
}
