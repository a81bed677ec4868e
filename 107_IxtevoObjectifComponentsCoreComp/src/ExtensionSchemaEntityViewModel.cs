/*
 * Presents one entity node of an extension-schema tree for a checkbox-driven dialog, holding its
 * attributes and relations as child view models and copying its fields to and from an
 * ExtensionSchemaEntityViewData. Check state flows both ways: SetIsChecked pushes a value down to
 * attributes and, when unchecking, into related entities, while VerifyCheckState recomputes a
 * tri-state value from the children and passes it up through the parent relation.
 * GetParentEntityViewModel walks the tree upward and steps over relation nodes, so a node can
 * point at an ancestor by SubSchemaId instead of listing its own children. Setting that reference
 * clears references below and empties SubElements. Ancestors named in ReferenceableSubSchemaIds
 * are tracked in CheckedReferenceableSubSchemas through their PropertyChanged events.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon.JsonSchema;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// Each setter below follows the same order: store the value, raise dependent notifications,
    /// run Validate, then raise PropertyChanged for itself. Setters do nothing when the value is
    /// unchanged, except StereoTypeId, which always stores and validates.
    /// </summary>
    [ViewModel(typeof (ExtensionSchemaEntityViewData))]
    public class ExtensionSchemaEntityViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Localization key for the label that replaces the root schema id prefix in
        /// LocalizedReferencedSubSchemaId.
        /// </summary>
        private const string SchemaIdRootIdLocalizationKey = "ExtensionSchemaDialog_SchemaId_RootId";

        private readonly ViewModelCollection<ExtensionSchemaAttributeViewModel> _attributes = new ViewModelCollection<ExtensionSchemaAttributeViewModel>();

        /// <summary>
        /// Ancestors named in ReferenceableSubSchemaIds whose IsChecked is not false and that are
        /// not checked solely through this entity; kept current by
        /// ReferenceableSubSchemaOnIsCheckedChanged and exposed read-only.
        /// </summary>
        private readonly ObservableCollection<ExtensionSchemaEntityViewModel> _checkedReferenceableSubSchemas = new ObservableCollection<ExtensionSchemaEntityViewModel>();
        private readonly ViewModelCollection<ExtensionSchemaRelationViewModel> _relations = new ViewModelCollection<ExtensionSchemaRelationViewModel>();

        private string _entityOrWrapperType;
        private bool? _isChecked;
        private bool _isMultiple;
        private string _localizationKey;
        private string _name;
        private List<string> _referenceableSubSchemaIds;
        private string _referencedSubSchemaId;
        private string _sourceArtifactPropertyName;
        private EntityId _stereoTypeId;
        /// <summary>
        /// Replaced, not mutated, by InitSubElements, so bindings must re-read SubElements after a
        /// SubElements change notification.
        /// </summary>
        private ObservableCompositeList _subElements;
        private string _subSchemaId;
        private bool _supportsTempIdAttribute;
        private bool _supportsTempRefIdAttribute;

        public ExtensionSchemaEntityViewModel()
        {
            // The public collections are read-only wrappers over the private ones, so children are
            // added and removed only through this class.
            Attributes = new ReadOnlyObservableCollection<ExtensionSchemaAttributeViewModel>(_attributes);

            Relations = new ReadOnlyObservableCollection<ExtensionSchemaRelationViewModel>(_relations);

            CheckedReferenceableSubSchemas = new ReadOnlyObservableCollection<ExtensionSchemaEntityViewModel>(_checkedReferenceableSubSchemas);

            // Own notifications are watched so that LocalizedName and SubElements changes can be
            // forwarded to a parent relation.
            PropertyChanged += OnPropertyChanged;

            // No reference is set yet, so SubElements starts as attributes followed by relations.
            InitSubElements();
        }

        public ReadOnlyObservableCollection<ExtensionSchemaAttributeViewModel> Attributes { get; private set; }

        public ReadOnlyObservableCollection<ExtensionSchemaEntityViewModel> CheckedReferenceableSubSchemas { get; set; }

        public string DisplayName
        {
            get
            {
                // Uses the text after the last dot of the type: "A.B.Order" with localized name
                // "Order" yields "Order : [Order]". A type with no dot is shown whole.
                return LocalizedName + " : " +
                       $"[{EntityOrWrapperType.Split(new[] { '.' }).LastOrDefault()}]";
            }
        }

        public string EntityOrWrapperType
        {
            get => _entityOrWrapperType;

            set
            {
                if (_entityOrWrapperType != value)
                {
                    _entityOrWrapperType = value;

                    // Both derived display strings depend on this value, so their notifications go
                    // out before this property's own.
                    NotifyLocalizationAndDisplayNameChanged();
                    Validate();
                    FirePropertyChanged();
                }
            }
        }

        public string LocalizedName
        {
            get
            {
                var localization = LocalizationManager.Instance.LocalizeString(LocalizationKey, false, false, false);

                // A lookup that comes back empty or equal to the key is taken as untranslated, and
                // the raw Name is shown instead.
                if (!string.IsNullOrEmpty(localization) && !localization.Equals(LocalizationKey))
                {
                    return localization;
                }

                return Name;
            }
        }

        public bool? IsChecked
        {
            get => _isChecked;

            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;

                    Validate();
                    FirePropertyChanged();
                }
            }
        }

        public bool IsMultiple
        {
            get => _isMultiple;

            set
            {
                if (_isMultiple != value)
                {
                    _isMultiple = value;

                    Validate();
                    FirePropertyChanged();
                }
            }
        }

        public string LocalizationKey
        {
            get => _localizationKey;

            set
            {
                if (_localizationKey != value)
                {
                    _localizationKey = value;

                    NotifyLocalizationAndDisplayNameChanged();
                    Validate();
                    FirePropertyChanged();
                }
            }
        }

        public string LocalizedReferencedSubSchemaId
        {
            get
            {
                // Strips as many leading characters as the root schema id has and puts the
                // localized root label in their place. With a 10-character root id, a 14-character
                // reference keeps its last 4 characters. Only the prefix length is used; its text
                // is not compared.
                return string.IsNullOrEmpty(ReferencedSubSchemaId)
                    ? null
                    : $"{LocalizationService.Localize(SchemaIdRootIdLocalizationKey)}" +
                      new string(ReferencedSubSchemaId.Skip(JsonSchemaIdService.GetRootSchemaId().Length).ToArray());
            }
        }

        public string Name
        {
            get => _name;

            set
            {
                if (_name != value)
                {
                    _name = value;

                    NotifyLocalizationAndDisplayNameChanged();
                    Validate();
                    FirePropertyChanged();
                }
            }
        }

        public ReadOnlyObservableCollection<ExtensionSchemaRelationViewModel> Relations { get; private set; }

        public List<string> ReferenceableSubSchemaIds
        {
            get => _referenceableSubSchemaIds;

            set
            {
                if (_referenceableSubSchemaIds != value)
                {
                    _referenceableSubSchemaIds = value;

                    Validate();
                    FirePropertyChanged();
                }
            }
        }

        public ExtensionSchemaEntityViewModel ReferencedSubSchema
        {
            get
            {
                // Resolves the id against ancestors only, nearest first, so an id that matches no
                // ancestor yields null even if some other node carries it.
                if (string.IsNullOrEmpty(ReferencedSubSchemaId))
                {
                    return null;
                }

                var searchedParentViewModel = GetParentEntityViewModel();

                while (searchedParentViewModel != null)
                {
                    if (searchedParentViewModel.SubSchemaId == ReferencedSubSchemaId)
                    {
                        return searchedParentViewModel;
                    }

                    searchedParentViewModel = searchedParentViewModel.GetParentEntityViewModel();
                }

                return null;
            }
        }

        public string ReferencedSubSchemaId
        {
            get => _referencedSubSchemaId;

            set
            {
                if (_referencedSubSchemaId != value)
                {
                    _referencedSubSchemaId = value;

                    // An id that resolves to an ancestor leaves this node indeterminate (null).
                    // One that resolves to nothing, or was cleared, leaves it unchecked.
                    var tmpIsChecked = ReferencedSubSchema == null ? false : (bool?)null;
                    // First unchecks this node and everything under it without telling the parent:
                    // attributes become false, related entities are unchecked recursively and
                    // their references are cleared.
                    SetIsChecked(false, false, true);

                    // Then applies the final state to this node only and lets the parent relation
                    // re-verify its check state.
                    SetIsChecked(tmpIsChecked, true, false);

                    ResetSchemaReferencesInChildren();
                    // With a reference set, SubElements is rebuilt empty, so the node shows no
                    // attributes or relations of its own; clearing the reference brings them back.
                    InitSubElements();

                    // InitSubElements replaced the list and SetIsChecked may have changed several
                    // derived values, so each is announced explicitly.
                    FirePropertyChanged("IsChecked");
                    FirePropertyChanged("ReferencedSubSchema");
                    FirePropertyChanged("ReferencedSubSchemaParentLevel");
                    FirePropertyChanged("LocalizedReferencedSubSchemaId");
                    FirePropertyChanged("SubElements");
                    Validate();
                    FirePropertyChanged();
                }
            }
        }

        public int ReferencedSubSchemaParentLevel
        {
            get
            {
                if (string.IsNullOrEmpty(ReferencedSubSchemaId))
                {
                    return 0;
                }

                // Counts steps up the entity chain without counting relation nodes. A parent match
                // gives 1 and a grandparent match gives 2; no match or no reference gives 0.
                var parentLevel = 1;
                var searchedParentViewModel = GetParentEntityViewModel();

                while (searchedParentViewModel != null)
                {
                    if (searchedParentViewModel.SubSchemaId == ReferencedSubSchemaId)
                    {
                        return parentLevel;
                    }

                    parentLevel++;
                    searchedParentViewModel = searchedParentViewModel.GetParentEntityViewModel();
                }

                return 0;
            }
        }

        public string SourceArtifactPropertyName
        {
            get => _sourceArtifactPropertyName;

            set
            {
                if (_sourceArtifactPropertyName != value)
                {
                    _sourceArtifactPropertyName = value;

                    Validate();
                    FirePropertyChanged();
                }
            }
        }

        public EntityId StereoTypeId
        {
            get => _stereoTypeId;

            set
            {
                // The value is stored and validated every time, but a change is announced only
                // from null to non-null, or when EqualsIgnoreVersion reports a difference, so a
                // new version of the same id raises nothing.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;

                Validate();

                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged();
                }
            }
        }

        public ObservableCompositeList SubElements => _subElements;

        public string SubSchemaId
        {
            get => _subSchemaId;

            set
            {
                if (_subSchemaId != value)
                {
                    _subSchemaId = value;

                    Validate();
                    FirePropertyChanged();
                }
            }
        }

        public bool SupportsTempIdAttribute
        {
            get => _supportsTempIdAttribute;

            set
            {
                if (_supportsTempIdAttribute != value)
                {
                    _supportsTempIdAttribute = value;

                    Validate();
                    FirePropertyChanged();
                }
            }
        }

        public bool SupportsTempRefIdAttribute
        {
            get => _supportsTempRefIdAttribute;

            set
            {
                if (_supportsTempRefIdAttribute != value)
                {
                    _supportsTempRefIdAttribute = value;

                    Validate();
                    FirePropertyChanged();
                }
            }
        }

        #region ViewModel support

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Children are routed by the name of the property they belong to. The parent link is
            // set in every branch, and the upward walks in GetParentEntityViewModel depend on it.
            if (propertyName == "Attributes")
            {
                _attributes.Add((ExtensionSchemaAttributeViewModel)childViewModel);
            }
            else if (propertyName == "Relations")
            {
                _relations.Add((ExtensionSchemaRelationViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ExtensionSchemaEntityViewData)viewData;
            // Scalar fields are copied before the child collections. When ReferencedSubSchemaId
            // differs from its current value, its setter overwrites the IsChecked copied just
            // before and resets references only among relations already present.
            Name = data.Name;
            IsChecked = data.IsChecked;
            EntityOrWrapperType = data.EntityOrWrapperType;
            SourceArtifactPropertyName = data.SourceArtifactPropertyName;
            LocalizationKey = data.LocalizationKey;
            StereoTypeId = data.StereoTypeId;
            SubSchemaId = data.SubSchemaId;
            ReferenceableSubSchemaIds = data.ReferenceableSubSchemaIds;
            ReferencedSubSchemaId = data.ReferencedSubSchemaId;
            SupportsTempIdAttribute = data.SupportsTempIdAttribute;
            SupportsTempRefIdAttribute = data.SupportsTempRefIdAttribute;
            IsMultiple = data.IsMultiple;

            _attributes.CopyFromViewDataCollection(this, data.Attributes);
            _relations.CopyFromViewDataCollection(this, data.Relations);

            // Resolving referenceable ids walks ancestors, so it yields entries only once this
            // node has a parent chain; InitCheckedReferenceableSubSchemasDeep can repeat it later
            // across a whole subtree.
            if (ReferenceableSubSchemaIds != null && ReferenceableSubSchemaIds.Any())
            {
                InitCheckedReferenceableSubSchemas(ReferenceableSubSchemaIds);
            }
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (ExtensionSchemaEntityViewData)viewData;
            data.Name = Name;
            data.IsChecked = IsChecked;
            data.EntityOrWrapperType = EntityOrWrapperType;
            data.SourceArtifactPropertyName = SourceArtifactPropertyName;
            data.LocalizationKey = LocalizationKey;
            data.StereoTypeId = StereoTypeId;
            data.SubSchemaId = SubSchemaId;
            data.ReferenceableSubSchemaIds = ReferenceableSubSchemaIds;
            data.ReferencedSubSchemaId = ReferencedSubSchemaId;
            data.SupportsTempIdAttribute = SupportsTempIdAttribute;
            data.SupportsTempRefIdAttribute = SupportsTempRefIdAttribute;
            data.IsMultiple = IsMultiple;
            // Child view models are converted to their view data and wrapped in lazy collections.
            data.Attributes = new LazyViewDataCollection<ExtensionSchemaAttributeViewData>(_attributes.GetViewDataCollection<ExtensionSchemaAttributeViewData>().Items);
            data.Relations = new LazyViewDataCollection<ExtensionSchemaRelationViewData>(_relations.GetViewDataCollection<ExtensionSchemaRelationViewData>().Items);
        }

        #endregion

        #region API

        /// <summary>
        /// Local initialization builds the attribute here with this entity's EntityId and this node
        /// as parent; otherwise ViewModelService builds it. Either way it is added through the
        /// collection with this node as owner.
        /// </summary>
        public ExtensionSchemaAttributeViewModel CreateItemInAttributes(bool localInitialization)
        {
            ExtensionSchemaAttributeViewModel item;
            if (localInitialization)
            {
                item = new ExtensionSchemaAttributeViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ExtensionSchemaAttributeViewModel>(this, 0, null);
            }

            _attributes.Add(this, item);

            return item;
        }

        /// <summary>
        /// Takes the same two paths as CreateItemInAttributes, for relations.
        /// </summary>
        public ExtensionSchemaRelationViewModel CreateItemInRelations(bool localInitialization)
        {
            ExtensionSchemaRelationViewModel item;
            if (localInitialization)
            {
                item = new ExtensionSchemaRelationViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ExtensionSchemaRelationViewModel>(this, 0, null);
            }

            _relations.Add(this, item);

            return item;
        }

        protected override List<ViewModel> GetChildren()
        {
            // Base children come first, then attributes, then relations.
            var list = base.GetChildren();
            list.AddRange(_attributes.Cast<ViewModel>());
            list.AddRange(_relations.Cast<ViewModel>());

            return list;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields zero, one or two ids, skipping whichever is null.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }

        private void InitSubElements()
        {
            _subElements = new ObservableCompositeList();

            // Whitespace-only ids count as no reference here, while the other members test with
            // IsNullOrEmpty.
            if (string.IsNullOrWhiteSpace(ReferencedSubSchemaId))
            {
                _subElements.AddList(Attributes);
                _subElements.AddList(Relations);
            }
        }

        public void RemoveItemFromAggregations(ExtensionSchemaRelationViewModel item)
        {
            // Removes from the relations collection, the same as RemoveItemFromRelations.
            _relations.Remove(item);
        }

        public void RemoveItemFromAttributes(ExtensionSchemaAttributeViewModel item)
        {
            _attributes.Remove(item);
        }

        public void RemoveItemFromRelations(ExtensionSchemaRelationViewModel item)
        {
            _relations.Remove(item);
        }

        protected override void Validate()
        {
            // Runs every per-property check in a fixed order; each shown check passes a null error
            // to SetValidationError for its property.
            ValidateName();
            ValidateIsChecked();
            ValidateEntityOrWrapperType();
            ValidateSourceArtifactPropertyName();
            ValidateLocalizationKey();
            ValidateAttributes();
            ValidateRelations();
            ValidateStereoTypeId();
            ValidateSubSchemaId();
            ValidateReferenceableSubSchemaIds();
            ValidateReferencedSubSchemaId();
            ValidateCheckedReferenceableSubSchemas();
            ValidateSupportsTempIdAttribute();
            ValidateSupportsTempRefIdAttribute();
            ValidateIsMultiple();
        }

        private void ValidateAttributes()
        {
            var error = default(string);

            SetValidationError("Attributes", error);
        }

        private void ValidateCheckedReferenceableSubSchemas()
        {
            var error = default(string);

            SetValidationError("CheckedReferenceableSubSchemas", error);
        }

        private void ValidateEntityOrWrapperType()
        {
            var error = default(string);

            SetValidationError("EntityOrWrapperType", error);
        }

        private void ValidateIsChecked()
        {
            var error = default(string);

            SetValidationError("IsChecked", error);
        }

        private void ValidateIsMultiple()
        {
            var error = default(string);

            SetValidationError("IsMultiple", error);
        }

        private void ValidateLocalizationKey()
        {
            var error = default(string);

            SetValidationError("LocalizationKey", error);
        }

        private void ValidateName()
        {
            var error = default(string);

            SetValidationError("Name", error);
        }

        private void ValidateReferenceableSubSchemaIds()
        {
            var error = default(string);

            SetValidationError("ReferenceableSubSchemaIds", error);
        }

        private void ValidateReferencedSubSchemaId()
        {
            var error = default(string);

            SetValidationError("ReferencedSubSchemaId", error);
        }

        private void ValidateRelations()
        {
            var error = default(string);

            SetValidationError("Relations", error);
        }

        private void ValidateSourceArtifactPropertyName()
        {
            var error = default(string);

            SetValidationError("SourceArtifactPropertyName", error);
        }

        private void ValidateStereoTypeId()
        {
            var error = default(string);

            SetValidationError("StereoTypeId", error);
        }

        private void ValidateSubSchemaId()
        {
            var error = default(string);

            SetValidationError("SubSchemaId", error);
        }

        private void ValidateSupportsTempIdAttribute()
        {
            var error = default(string);

            SetValidationError("SupportsTempIdAttribute", error);
        }

        private void ValidateSupportsTempRefIdAttribute()
        {
            var error = default(string);

            SetValidationError("SupportsTempRefIdAttribute", error);
        }

        private void CheckAttributesIfNoneIsChecked()
        {
            if (HasAttributesChecked())
            {
                return;
            }

            // Used when a node is fully checked but none of its attributes are, so that at least
            // one attribute ends up checked. If any attribute is already checked, nothing changes.
            foreach (var attribute in Attributes)
            {
                attribute.IsChecked = true;
            }
        }

        private bool? GetPreferredState()
        {
            // Returns true only when at least one attribute exists and all are checked. With 3
            // attributes and 2 checked, the code falls through; the subtree then has a checked
            // attribute and so does the node itself, so the result is null (indeterminate).
            if (HasAttributesChecked())
            {
                if (Attributes.All(a => a.IsChecked))
                {
                    return true;
                }
            }

            // If no attribute anywhere below is checked, including those reached through the
            // referenced ancestor, the node is unchecked.
            if (!HasAttributesCheckedDeep())
            {
                return false;
            }

            // Checked attributes exist deeper, but if nothing directly under this node is checked
            // it still counts as unchecked.
            if (!HasAttributesChecked() && !HasRelationsChecked())
            {
                return false;
            }

            return null;
        }

        private bool HasAttributesChecked()
        {
            return Attributes.Any(a => a.IsChecked);
        }

        private bool HasAttributesCheckedDeep(ICollection<ExtensionSchemaEntityViewModel> visitedNodes = null)
        {
            if (HasAttributesChecked())
            {
                return true;
            }

            // The visited list is shared across the whole recursion and stops a referenced
            // ancestor from being followed twice. A reference points back up the tree, so without
            // the list the walk could loop.
            if (visitedNodes == null)
            {
                visitedNodes = new List<ExtensionSchemaEntityViewModel>();
            }

            var visited = visitedNodes.Contains(this);
            visitedNodes.Add(this);

            if (ReferencedSubSchema != null && !visited && ReferencedSubSchema.HasAttributesCheckedDeep(visitedNodes))
            {
                return true;
            }

            // Relations into entities whose IsChecked is false are skipped; true and null both
            // count.
            return Relations.Any(rel => rel.AssociatedEntity != null && rel.AssociatedEntity.IsChecked != false && rel.AssociatedEntity.HasAttributesCheckedDeep(visitedNodes));
        }

        internal bool HasDirectChildrenChecked()
        {
            return HasAttributesChecked() || HasRelationsChecked();
        }

        private bool HasRelationsChecked()
        {
            return Relations.Any(r => r.AssociatedEntity != null && r.AssociatedEntity.IsChecked != false);
        }

        private ExtensionSchemaEntityViewModel GetParentEntityViewModel(Predicate<ExtensionSchemaEntityViewModel> filter = null)
        {
            // The direct parent may be an entity or a relation. For a relation, that relation's
            // own parent entity is used, so relation nodes are skipped over.
            var result = ParentViewModel as ExtensionSchemaEntityViewModel;

            if (result == null)
            {
                var relation = ParentViewModel as ExtensionSchemaRelationViewModel;
                if (relation != null)
                {
                    result = relation.ParentViewModel as ExtensionSchemaEntityViewModel;
                }
            }

            // With a filter, the walk continues upward until an ancestor passes it or the chain
            // ends, in which case it returns null.
            if (result != null && filter != null && !filter(result))
            {
                return result.GetParentEntityViewModel(filter);
            }

            return result;
        }

        public void InitCheckedReferenceableSubSchemasDeep()
        {
            // Rebuilds this node's list, then recurses through each related entity, so the whole
            // subtree below is refreshed.
            if (ReferenceableSubSchemaIds?.Any() == true)
            {
                InitCheckedReferenceableSubSchemas(ReferenceableSubSchemaIds);
            }

            foreach (var relation in Relations)
            {
                relation.AssociatedEntity?.InitCheckedReferenceableSubSchemasDeep();
            }
        }

        private void InitCheckedReferenceableSubSchemas(IEnumerable<string> referenceableSubSchemaIds)
        {
            // Ids that match no ancestor are skipped silently.
            _checkedReferenceableSubSchemas.Clear();

            foreach (var referenceableSubSchemaId in referenceableSubSchemaIds)
            {
                var referencedSchema = GetParentEntityViewModel(parent => parent.SubSchemaId == referenceableSubSchemaId);
                if (referencedSchema != null)
                {
                    // An ancestor is listed only when it is checked or indeterminate, not already
                    // listed, and not checked merely because this node lies under it.
                    if (referencedSchema.IsChecked != false &&
                        !referencedSchema.IsEntityOnlyCheckedChild(this) &&
                        !_checkedReferenceableSubSchemas.Contains(referencedSchema))
                    {
                        _checkedReferenceableSubSchemas.Add(referencedSchema);
                    }

                    // Unsubscribing first keeps one handler per ancestor even when this runs
                    // repeatedly.
                    referencedSchema.PropertyChanged -= ReferenceableSubSchemaOnIsCheckedChanged;
                    referencedSchema.PropertyChanged += ReferenceableSubSchemaOnIsCheckedChanged;
                }
            }
        }

        private bool IsEntityOnlyCheckedChild(ExtensionSchemaEntityViewModel entityView)
        {
            // Returns true when this node, and every checked entity beneath it apart from the
            // given entity, has no checked attributes. This means the given entity's branch alone
            // keeps this node checked. An ancestor whose only checked content sits under
            // entityView returns true; a checked attribute on any other branch returns false.
            if (HasAttributesChecked())
            {
                return false;
            }

            foreach (var relation in Relations.Where(rel => rel.AssociatedEntity != null))
            {
                if (relation.AssociatedEntity != entityView && relation.AssociatedEntity.IsChecked != false)
                {
                    if (relation.AssociatedEntity != entityView && relation.AssociatedEntity.HasAttributesChecked())
                    {
                        return false;
                    }

                    if (!relation.AssociatedEntity.IsEntityOnlyCheckedChild(entityView))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        private void ReferenceableSubSchemaOnIsCheckedChanged(object sender, PropertyChangedEventArgs args)
        {
            // Listens only to IsChecked on referenced ancestors, and adds or removes the sender by
            // the same rule used when the list was built.
            var entity = (ExtensionSchemaEntityViewModel)sender;

            if (args.PropertyName != "IsChecked")
            {
                return;
            }

            if (entity.IsChecked != false && !entity.IsEntityOnlyCheckedChild(this))
            {
                if (!_checkedReferenceableSubSchemas.Contains(entity))
                {
                    _checkedReferenceableSubSchemas.Add(entity);
                }
            }
            else
            {
                _checkedReferenceableSubSchemas.Remove(entity);
            }
        }

        private void ResetSchemaReferencesInChildren()
        {
            foreach (var relation in Relations)
            {
                if (relation.AssociatedEntity != null)
                {
                    // Setting the child's id to null runs its setter when the value changes, which
                    // unchecks and rebuilds that child. The explicit recursion also reaches nodes
                    // whose own id was already null.
                    relation.AssociatedEntity.ReferencedSubSchemaId = null;
                    relation.AssociatedEntity.ResetSchemaReferencesInChildren();
                }
            }
        }

        public void SetIsChecked(bool? value, bool updateParent, bool updateChildren)
        {
            IsChecked = value;

            if (updateChildren)
            {
                foreach (var attribute in Attributes)
                {
                    // Attributes have only two states, so an indeterminate node checks all its
                    // attributes.
                    attribute.IsChecked = IsChecked ?? true;
                }

                // Related entities are pushed down only when unchecking; checking or making
                // indeterminate leaves them as they are.
                if (IsChecked == false)
                {
                    foreach (var relation in Relations)
                    {
                        relation.AssociatedEntity?.SetIsChecked(IsChecked, false, true);
                    }
                }

                if (value == false)
                {
                    ResetSchemaReferencesInChildren();
                }
            }

            if (updateParent)
            {
                // Upward propagation goes through the parent relation's VerifyCheckState.
                UpdateParentCheckState();
            }
        }

        private void UpdateParentCheckState()
        {
            // Only a relation parent is told; any other parent ends the upward chain here.
            if (ParentViewModel is ExtensionSchemaRelationViewModel relation)
            {
                relation.VerifyCheckState();
            }
        }

        private void UpdateSubRelationCheckState(ExtensionSchemaEntityViewModel entity)
        {
            // Entities whose lazy children are not loaded, or that are unchecked, are left alone.
            if (!entity.AreLazyChildrenLoaded || entity.IsChecked == false)
            {
                return;
            }

            // An indeterminate entity passes the walk further down, while a fully checked one
            // makes sure it has at least one checked attribute.
            if (entity.IsChecked == null)
            {
                entity.UpdateSubRelationsCheckState();
            }
            else
            {
                entity.CheckAttributesIfNoneIsChecked();
            }
        }

        private void UpdateSubRelationsCheckState()
        {
            if (!AreLazyChildrenLoaded || IsChecked == false)
            {
                return;
            }

            foreach (var relation in Relations)
            {
                if (relation.AssociatedEntity != null)
                {
                    UpdateSubRelationCheckState(relation.AssociatedEntity);
                }
            }
        }

        internal void VerifyCheckState()
        {
            // Recomputes this node's state from its children and applies it without cascading
            // either way, then handles each direction explicitly.
            var preferredState = GetPreferredState();

            SetIsChecked(preferredState, false, false);

            // An indeterminate node under a relation fixes up its checked descendants before the
            // parent is re-verified.
            if (ParentViewModel is ExtensionSchemaRelationViewModel && preferredState == null)
            {
                UpdateSubRelationsCheckState();
            }

            UpdateParentCheckState();

            // An unchecked node drops the schema references below it.
            if (preferredState == false)
            {
                ResetSchemaReferencesInChildren();
            }
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes during a refresh are not forwarded to the parent relation.
            if (IsRefreshing)
            {
                return;
            }

            switch (e.PropertyName)
            {
                // Only these two changes concern the parent relation: LocalizedName arrives
                // through NotifyLocalizationAndDisplayNameChanged, and SubElements comes from the
                // ReferencedSubSchemaId setter.
                case "LocalizedName":
                case "SubElements":
                    NotifyParentRelationOnPropertyChanged(e.PropertyName);
                    break;
            }
        }

        private void NotifyParentRelationOnPropertyChanged(string propertyName)
        {
            if (ParentViewModel is ExtensionSchemaRelationViewModel relation)
            {
                relation.AssociatedEntityPropertyChanged(propertyName);
            }
        }

        private void NotifyLocalizationAndDisplayNameChanged()
        {
            FirePropertyChanged("LocalizedName");
            FirePropertyChanged("DisplayName");
        }

        #endregion
    }
}
