/*
 * Models one entity node of a selection tree for a query. The node owns child entity nodes and
 * property nodes, copies its values to and from a SelectQueryHierarchyEntityViewData, and keeps a
 * three-state check box (true, false, null for partly checked) in step with its children and
 * ancestors. A node may point at a matching ancestor as its referenced parent; it then shows no
 * sub elements and derives a level and a slash-separated name path by walking ParentViewModel
 * upward. CopyFromViewData fills values and children before InitParentProperties resolves that
 * reference from a stored identifier, so the ancestor links must already exist.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;




namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels
{
    /// <summary>
    /// Binds this view model to SelectQueryHierarchyEntityViewData, the type that CopyFromViewData
    /// and CopyToViewData cast their argument to.
    /// </summary>
    [ViewModel(typeof (SelectQueryHierarchyEntityViewData))]
    public class SelectQueryHierarchyEntityViewModel : ValidatingViewModel
    {
        #region Members

        /// <summary>
        /// Writable backing list for child entity nodes. Other code reads it only through the
        /// SubEntities wrapper and changes it through AddChild or the Create, Add and Remove
        /// methods, which pass this node as the parent.
        /// </summary>
        private readonly ViewModelCollection<SelectQueryHierarchyEntityViewModel> _subEntities =
            new ViewModelCollection<SelectQueryHierarchyEntityViewModel>();
        /// <summary>
        /// Writable backing list for property nodes, exposed read-only as Properties; like
        /// _subEntities it feeds both SubElements and GetChildren.
        /// </summary>
        private readonly ViewModelCollection<SelectQueryHierarchyPropertyViewModel> _properties =
            new ViewModelCollection<SelectQueryHierarchyPropertyViewModel>();
        /// <summary>
        /// Ancestors with the same stereotype and type names as this node, nearest first.
        /// UpdateReferenceableParentEntities clears and rebuilds it on each call.
        /// </summary>
        private readonly ViewModelCollection<SelectQueryHierarchyEntityViewModel> _referenceableParentEntities
            = new ViewModelCollection<SelectQueryHierarchyEntityViewModel>();

        /// <summary>
        /// Three-state check value: true is checked, false is unchecked, and null is the partly
        /// checked state that appears when some children are checked.
        /// </summary>
        private bool? _isChecked = null;

        private bool _isMultiple = false;

        private string _navigationPath = null;

        private string _entityOrWrapperTypeFullName = null;

        private EntityId _stereoTypeId = null;

        private string _stereoTypeName = null;

        private string _localizationKey = null;

        private string _sourceArtifactPropertyName = null;

        private bool _isExpanded = false;

        private string _entityIdentifier = null;

        private string _referencedParentEntityIdentifier = null;

        private bool _isRow = false;

        /// <summary>
        /// Composite list of _properties followed by _subEntities, or an empty list while a
        /// referenced parent is set. InitSubElements replaces the instance instead of editing it,
        /// so bindings need a SubElements notification after each rebuild.
        /// </summary>
        private ObservableCompositeList _subElements;

        /// <summary>
        /// Ancestor chosen as the referenced parent. It is assigned through the
        /// ReferencedParentEntity property so that the level, the path name and the identifier are
        /// recomputed together.
        /// </summary>
        private SelectQueryHierarchyEntityViewModel _referencedParentEntity;

        /// <summary>
        /// Number of entity ancestors up to and including the referenced parent, or 0 when there is
        /// none; InitReferencedParentEntityProperties computes it as an int.
        /// </summary>
        private long _referencedParentEntityLevel;

        private string _referencedParentEntityLocalizedName;

        private long? _stereoTypeCustomColor = null;

        private string _entityDescription = null;

        private bool _canBeDerived = false;

        private bool _isDerived = false;

        private string _derivedEntityOrWrapperTypeFullName = null;

        private string _derivedStereoTypeName = null;

        private EntityId _derivedStereoTypeId = null;

        private long? _derivedStereoTypeCustomColor = null;

        #endregion
        /// <summary>
        /// The read-only wrappers are built over the backing lists before InitSubElements runs.
        /// ReferencedParentEntity is still null at that point, so SubElements starts out with both
        /// lists attached.
        /// </summary>
        public SelectQueryHierarchyEntityViewModel()
        {
            SubEntities = new ReadOnlyObservableCollection<SelectQueryHierarchyEntityViewModel>(_subEntities);
            Properties = new ReadOnlyObservableCollection<SelectQueryHierarchyPropertyViewModel>(_properties);
            InitSubElements();
            ReferenceableParentEntities = new ReadOnlyObservableCollection<SelectQueryHierarchyEntityViewModel>(_referenceableParentEntities);
        }

        /// <summary>
        /// Runs on every setter change. Each call records an error string for one property name
        /// through SetValidationError, and each validator shown passes null, so no property is
        /// flagged.
        /// </summary>
        protected override void Validate()
        {
            ValidateIsChecked();
            ValidateIsMultiple();
            ValidateNavigationPath();
            ValidateEntityOrWrapperTypeFullName();
            ValidateStereoTypeId();
            ValidateStereoTypeName();
            ValidateLocalizationKey();
            ValidateSourceArtifactPropertyName();
            ValidateIsExpanded();
            ValidateEntityIdentifier();
            ValidateReferencedParentEntityIdentifier();
            ValidateIsRow();
            // SubEntities and Properties are validated here as whole collections; no child node is
            // validated from this method.
            ValidateSubEntities();
            ValidateProperties();
            ValidateReferenceableParentEntities();
            ValidateReferencedParentEntity();
            ValidateReferencedParentEntityLevel();
            ValidateReferencedParentEntityLocalizedName();
            ValidateStereoTypeCustomColor();
            ValidateEntityDescription();
            ValidateCanBeDerived();
            ValidateIsDerived();
            ValidateDerivedEntityOrWrapperTypeFullName();
            ValidateDerivedStereoTypeId();
            ValidateDerivedStereoTypeName();
            ValidateDerivedStereoTypeCustomColor();
        }

        #region Validation of Check Box
        private void ValidateIsChecked()
        {
            string isCheckedValidationError = null;
            SetValidationError("IsChecked", isCheckedValidationError);
        }

        private void ValidateIsMultiple()
        {
            string isMultipleValidationError = null;
            SetValidationError("IsMultiple", isMultipleValidationError);
        }

        #endregion

        #region Validation of Members
        private void ValidateNavigationPath()
        {
            string navigationPathValidationError = null;
            SetValidationError("NavigationPath", navigationPathValidationError);
        }

        private void ValidateEntityOrWrapperTypeFullName()
        {
            string typeFullNameValidationError = null;
            SetValidationError("EntityOrWrapperTypeFullName", typeFullNameValidationError);
        }

        private void ValidateStereoTypeId()
        {
            string stereoTypeIdValidationError = null;
            SetValidationError("StereoTypeId", stereoTypeIdValidationError);
        }

        private void ValidateStereoTypeName()
        {
            string stereoTypeNameValidationError = null;
            SetValidationError("StereoTypeName", stereoTypeNameValidationError);
        }

        private void ValidateLocalizationKey()
        {
            string localizationKeyValidationError = null;
            SetValidationError("LocalizationKey", localizationKeyValidationError);
        }

        private void ValidateSourceArtifactPropertyName()
        {
            string sourceArtifactPropertyNameValidationError = null;
            SetValidationError("SourceArtifactPropertyName", sourceArtifactPropertyNameValidationError);
        }

        #endregion Validation of Members

        #region Validation of Data

        private void ValidateIsExpanded()
        {
            string isExpandedValidationError = null;
            SetValidationError("IsExpanded", isExpandedValidationError);
        }

        private void ValidateEntityIdentifier()
        {
            string entityIdentifierValidationError = null;
            SetValidationError("EntityIdentifier", entityIdentifierValidationError);
        }

        private void ValidateReferencedParentEntityIdentifier()
        {
            string referencedParentEntityIdentifierValidationError = null;
            SetValidationError("ReferencedParentEntityIdentifier", referencedParentEntityIdentifierValidationError);
        }

        private void ValidateIsRow()
        {
            string isRowValidationError = null;
            SetValidationError("IsRow", isRowValidationError);
        }

        private void ValidateStereoTypeCustomColor()
        {
            string stereoTypeCustomColorValidationError = null;
            SetValidationError("StereoTypeCustomColor", stereoTypeCustomColorValidationError);
        }

        private void ValidateEntityDescription()
        {
            string entityDescriptionValidationError = null;
            SetValidationError("EntityDescription", entityDescriptionValidationError);
        }

        private void ValidateCanBeDerived()
        {
            string canBeDerivedValidationError = null;
            SetValidationError("CanBeDerived", canBeDerivedValidationError);
        }

        private void ValidateIsDerived()
        {
            string isDerivedValidationError = null;
            SetValidationError("IsDerived", isDerivedValidationError);
        }

        private void ValidateDerivedEntityOrWrapperTypeFullName()
        {
            string derivedEntityOrWrapperTypeFullNameValidationError = null;
            SetValidationError("DerivedEntityOrWrapperTypeFullName", derivedEntityOrWrapperTypeFullNameValidationError);
        }

        private void ValidateDerivedStereoTypeName()
        {
            string derivedStereoTypeNameValidationError = null;
            SetValidationError("DerivedStereoTypeName", derivedStereoTypeNameValidationError);
        }

        private void ValidateDerivedStereoTypeId()
        {
            string derivedStereoTypeIdValidationError = null;
            SetValidationError("DerivedStereoTypeId", derivedStereoTypeIdValidationError);
        }

        private void ValidateDerivedStereoTypeCustomColor()
        {
            string derivedStereoTypeCustomColorValidationError = null;
            SetValidationError("DerivedStereoTypeCustomColor", derivedStereoTypeCustomColorValidationError);
        }

        #endregion Validation of Data

        #region Validation of Aggregation

        private void ValidateSubEntities()
        {
            string subEntitiesValidationError = null;
            SetValidationError("SubEntities", subEntitiesValidationError);
        }

        private void ValidateProperties()
        {
            string propertiesValidationError = null;
            SetValidationError("Properties", propertiesValidationError);
        }

        #endregion Validation of Aggregation

        /// <summary>
        /// Appends the child entities and then the properties after whatever the base class
        /// reports. The referenceable parents are not added because they are ancestors, not
        /// children.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> childs = base.GetChildren();
            childs.AddRange(_subEntities.Cast<ViewModel>());
            childs.AddRange(_properties.Cast<ViewModel>());
            return childs;
        }

        /// <summary>
        /// Routes a child to a list by its property name string. A child of the wrong type for that
        /// name fails at the cast. Each branch, including the base fallback, ends with the child's
        /// parent link set to this node.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "SubEntities")
            {
                _subEntities.Add((SelectQueryHierarchyEntityViewModel) childViewModel);
            }
            else if (propertyName == "Properties")
            {
                _properties.Add((SelectQueryHierarchyPropertyViewModel) childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // Linking the parent is what lets the child's ancestor walks (check-state updates,
            // referenced-parent lookup) reach this node.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Copies all scalar values first, then fills both child collections, then resolves the
        /// referenced parent. The resolution walks ParentViewModel, so it finds a match only if
        /// this node's ancestors are already linked when the copy runs.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var viewDataClass = (SelectQueryHierarchyEntityViewData) viewData;

            #region Copy values from viewdata
            IsChecked = viewDataClass.IsChecked;
            IsMultiple = viewDataClass.IsMultiple;
            NavigationPath = viewDataClass.NavigationPath;
            EntityOrWrapperTypeFullName = viewDataClass.EntityOrWrapperTypeFullName;
            StereoTypeId = viewDataClass.StereoTypeId;
            StereoTypeName = viewDataClass.StereoTypeName;
            LocalizationKey = viewDataClass.LocalizationKey;
            SourceArtifactPropertyName = viewDataClass.SourceArtifactPropertyName;
            IsExpanded = viewDataClass.IsExpanded;
            EntityIdentifier = viewDataClass.EntityIdentifier;
            ReferencedParentEntityIdentifier = viewDataClass.ReferencedParentEntityIdentifier;
            IsRow = viewDataClass.IsRow;
            StereoTypeCustomColor = viewDataClass.StereoTypeCustomColor;
            EntityDescription = viewDataClass.EntityDescription;
            CanBeDerived = viewDataClass.CanBeDerived;
            IsDerived = viewDataClass.IsDerived;
            DerivedEntityOrWrapperTypeFullName = viewDataClass.DerivedEntityOrWrapperTypeFullName;
            DerivedStereoTypeId = viewDataClass.DerivedStereoTypeId;
            DerivedStereoTypeName = viewDataClass.DerivedStereoTypeName;
            DerivedStereoTypeCustomColor = viewDataClass.DerivedStereoTypeCustomColor;

            // Passes this node along with the incoming child data; by now this node's names and
            // identifiers already hold the copied values.
            _subEntities.CopyFromViewDataCollection(this, viewDataClass.SubEntities);

            _properties.CopyFromViewDataCollection(this, viewDataClass.Properties);

            // referenced parent entities
            this.InitParentProperties();

            // A description is derived only when the view data carried none, so a stored
            // description is kept as it is.
            if (EntityDescription == null)
            {
                SetEntityDescription();
            }
            #endregion Copy values from viewdata
        }

        /// <summary>
        /// The order matters. The referenceable list is rebuilt first, then the identifier is
        /// resolved to an ancestor, and then SubElements is announced because setting the reference
        /// may have replaced that list. AddItemToSubEntities calls this right after attaching an
        /// item.
        /// </summary>
        internal void InitParentProperties()
        {
            UpdateReferenceableParentEntities();
            SetReferencedParentEntityByIdentifier();
            FirePropertyChanged("SubElements");
        }

        /// <summary>
        /// Rebuilds the list of ancestors this node may reference. The list stays empty when no
        /// SelectQueryHierarchyDialogModel is found, so in other hosts no referenced parent can be
        /// offered.
        /// </summary>
        internal void UpdateReferenceableParentEntities()
        {
            _referenceableParentEntities.Clear();

            // find the dialog this child viewmodel was initialized in
            var hierarchyDialog = GetThisOrParentViewModelOfType<SelectQueryHierarchyDialogModel>();
            // dialog not found -> no referenceable parents
            if (hierarchyDialog == null) return;

            // Walks every ancestor up to the top. Non-entity ancestors are skipped but do not stop
            // the walk, so entities above a non-entity node are still considered.
            for (var current = ParentViewModel; current != null; current = current.ParentViewModel)
            {
                // All four names must match, with string == used as an ordinal comparison in which
                // two nulls are equal. For example, a node whose derived names are both null
                // matches an ancestor whose derived names are also null.
                if (current is SelectQueryHierarchyEntityViewModel entity
                    && entity.StereoTypeName == StereoTypeName
                    && entity.EntityOrWrapperTypeFullName == EntityOrWrapperTypeFullName
                    && entity.DerivedStereoTypeName == DerivedStereoTypeName
                    && entity.DerivedEntityOrWrapperTypeFullName == DerivedEntityOrWrapperTypeFullName)
                {
                    _referenceableParentEntities.Add(entity);
                }
            }
        }

        #region Validation of Method Links

        private void ValidateReferenceableParentEntities()
        {
            string referenceableParentEntitiesValidationError = null;
            SetValidationError("ReferenceableParentEntities", referenceableParentEntitiesValidationError);
        }


        private void ValidateReferencedParentEntity()
        {
            string referencedParentEntityValidationError = null;
            SetValidationError("ReferencedParentEntity", referencedParentEntityValidationError);
        }

        private void ValidateReferencedParentEntityLevel()
        {
            string referencedParentEntityLevelValidationError = null;
            SetValidationError("ReferencedParentEntityLevel", referencedParentEntityLevelValidationError);
        }

        private void ValidateReferencedParentEntityLocalizedName()
        {
            string referencedParentEntityLocalizedNameValidationError = null;
            SetValidationError("ReferencedParentEntityLocalizedName", referencedParentEntityLocalizedNameValidationError);
        }

        
        #endregion Validation of Method Links

        /// <summary>
        /// Derives the level and the path text for the current reference. Example: this → P1 → P2
        /// (referenced) → P3 → dialog, all entities except the dialog. P1 gives level 1, P2 gives
        /// level 2 and starts the path "P2", P3 leaves the level and gives "P3/P2", and the dialog
        /// is ignored. The result is level 2 and the name "P3/P2". If the reference is not an
        /// ancestor, the level counts every entity ancestor and the name stays empty.
        /// </summary>
        private void InitReferencedParentEntityProperties()
        {
            var referencedParentEntityLevel = 0;
            var referencedParentEntityLocalizedName = "";
            if (ReferencedParentEntity != null)
            {
                var pathStartFound = false;
                for (var current = ParentViewModel; current != null; current = current.ParentViewModel)
                {
                    // Counting stops once the referenced parent has been seen; the referenced
                    // parent itself is counted because the check runs before pathStartFound is
                    // set.
                    if (current is SelectQueryHierarchyEntityViewModel && !pathStartFound) {
                        referencedParentEntityLevel++;
                    }
                    if (current == ReferencedParentEntity)
                    {
                        pathStartFound = true;
                    }

                    // The path collects the referenced parent and every entity above it, each
                    // prepended, so the text reads from the topmost entity down to the referenced
                    // one.
                    if (pathStartFound && current is SelectQueryHierarchyEntityViewModel)
                    {
                        // No separator is added in front of a blank accumulated name. For example,
                        // if P2's localized name is blank, P3 yields just "P3" rather than "P3/".
                        if (!string.IsNullOrWhiteSpace(referencedParentEntityLocalizedName))
                        {
                            referencedParentEntityLocalizedName = "/" + referencedParentEntityLocalizedName;
                        }

                        referencedParentEntityLocalizedName = ((SelectQueryHierarchyEntityViewModel) current).LocalizedName + referencedParentEntityLocalizedName;
                    }

                }
            }

            // Both values go through private setters, which raise change notifications only when
            // the value actually differs.
            ReferencedParentEntityLevel = referencedParentEntityLevel;
            ReferencedParentEntityLocalizedName = referencedParentEntityLocalizedName;
            // The identifier is rewritten from the object. Clearing the reference therefore clears
            // the identifier, and choosing an ancestor stores its EntityIdentifier for
            // CopyToViewData.
            ReferencedParentEntityIdentifier = ReferencedParentEntity?.EntityIdentifier;
        }

        /// <summary>
        /// Maps the stored identifier to the nearest entity ancestor with an equal
        /// EntityIdentifier; a blank identifier or no match gives null. If the reference was
        /// already null, the setter sees no change and the unmatched identifier is kept. Otherwise
        /// InitReferencedParentEntityProperties clears it.
        /// </summary>
        private void SetReferencedParentEntityByIdentifier()
        {
            SelectQueryHierarchyEntityViewModel newReferencedEntity = null;

            if (!string.IsNullOrWhiteSpace(ReferencedParentEntityIdentifier))
            {
                for (var current = ParentViewModel; current != null; current = current.ParentViewModel)
                {
                    if (current is SelectQueryHierarchyEntityViewModel && ((SelectQueryHierarchyEntityViewModel)current).EntityIdentifier == ReferencedParentEntityIdentifier)
                    {
                        newReferencedEntity = (SelectQueryHierarchyEntityViewModel) current;
                        break;
                    }
                }
            }

            ReferencedParentEntity = newReferencedEntity;
        }

        /// <summary>
        /// Writes back only scalar values. The referenced parent travels as
        /// ReferencedParentEntityIdentifier, and this method writes neither child collection.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var viewDataClass = (SelectQueryHierarchyEntityViewData) viewData;

            #region Copy values to viewdata
            viewDataClass.IsChecked = IsChecked;
            viewDataClass.IsMultiple = IsMultiple;
            viewDataClass.NavigationPath = NavigationPath;
            viewDataClass.EntityOrWrapperTypeFullName = EntityOrWrapperTypeFullName;
            viewDataClass.StereoTypeId = StereoTypeId;
            viewDataClass.StereoTypeName = StereoTypeName;
            viewDataClass.LocalizationKey = LocalizationKey;
            viewDataClass.SourceArtifactPropertyName = SourceArtifactPropertyName;
            viewDataClass.IsExpanded = IsExpanded;
            viewDataClass.EntityIdentifier = EntityIdentifier;
            viewDataClass.ReferencedParentEntityIdentifier = ReferencedParentEntityIdentifier;
            viewDataClass.IsRow = IsRow;
            viewDataClass.StereoTypeCustomColor = StereoTypeCustomColor;
            viewDataClass.EntityDescription = EntityDescription;
            viewDataClass.CanBeDerived = CanBeDerived;
            viewDataClass.IsDerived = IsDerived;
            viewDataClass.DerivedEntityOrWrapperTypeFullName = DerivedEntityOrWrapperTypeFullName;
            viewDataClass.DerivedStereoTypeId = DerivedStereoTypeId;
            viewDataClass.DerivedStereoTypeName = DerivedStereoTypeName;
            viewDataClass.DerivedStereoTypeCustomColor = DerivedStereoTypeCustomColor;



            #endregion Copy values to viewdata

        }

        /// <summary>
        /// Yields up to three ids, in the order entity, stereotype and derived stereotype, skipping
        /// any that are null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
            if (StereoTypeId != null)
                yield return StereoTypeId;
            if (DerivedStereoTypeId != null)
                yield return DerivedStereoTypeId;
        }

        #region Check Box manipulation

        /// <summary>
        /// Handles a user click on the check box. Inside the properties dialog a click always
        /// unchecks the node and its subtree. Elsewhere a root always becomes checked, and a child
        /// cycles true → null → true while it has checked children, or true → false → true when it
        /// has none.
        /// </summary>
        public void ToggleSelection()
        {
            if (IsSelectPropertiesDialog)
            {
                SetIsChecked(false, true, true);
                return;
            }

            // The final branch below only covers IsChecked == false, so when no branch applies
            // this default false is used.
            bool? newCheckedState = false;
            if (!(ParentViewModel is SelectQueryHierarchyEntityViewModel))
            {
                // root entities are always checked
                newCheckedState = true;
            }
            else if (IsChecked == null)
            {
                // change from intermediate to (un)checked
                newCheckedState = HasDirectChildrenChecked();
            }
            else if (IsChecked.Value)
            {
                // change from checked to intermediate or unchecked
                newCheckedState = HasDirectChildrenChecked() ? null : false;
            }
            else if (IsChecked == false)
            {
                // change from unchecked to checked
                newCheckedState = true;
            }

            // The parent chain is updated after the new state, so ancestors recompute from the
            // changed children.
            SetIsChecked(newCheckedState, true, true);
        }

        /// <summary>
        /// Sets the check state and optionally cascades down and up. With raiseChangedEvents false
        /// only the field is written, which skips Validate and the IsChecked notification. Only
        /// false cascades to children; true and null leave the subtree unchanged.
        /// </summary>
        internal void SetIsChecked(bool? value, bool updateParent = true, bool propagateDown = true, bool raiseChangedEvents = true)
        {
            if (raiseChangedEvents)
            {
                IsChecked = value;
            }
            else
            {
                _isChecked = value;
            }

            if (propagateDown)
            {
                // unchecked -> uncheck all subelements
                if (value == false)
                {
                    foreach (var subEntity in SubEntities)
                    {
                        // Children are unchecked with updateParent false, so no child triggers an
                        // upward update for each sibling; this call updates the parent once at the
                        // end.
                        subEntity.SetIsChecked(false, false, true);
                    }

                    foreach (var property in Properties)
                    {
                        // Properties are unchecked through their own setter, with no further
                        // cascade from here.
                        property.IsChecked = false;
                    }
                }

            }

            if (updateParent)
            {
                UpdateParentCheckState();
            }
        }

        /// <summary>
        /// Only an entity parent is updated; at a root, or under a dialog model, the upward chain
        /// stops here.
        /// </summary>
        private void UpdateParentCheckState() 
        {
            var hierarchyParent = ParentViewModel as SelectQueryHierarchyEntityViewModel;
            hierarchyParent?.UpdateCheckState();
        }

        /// <summary>
        /// Recomputes this node from its direct children and then recurses upward, even when
        /// nothing changed. In the properties dialog a node is never true: it becomes null if any
        /// child is checked and false otherwise. Elsewhere an unchecked node with checked children
        /// becomes null (or true at the root), a null node without checked children becomes true,
        /// and a true node stays true.
        /// </summary>
        internal void UpdateCheckState()
        {
            if (IsSelectPropertiesDialog)
            {
                IsChecked = HasDirectChildrenChecked() ? null : false;
                return;
            }

            if (HasDirectChildrenChecked())
            {
                // unchecked -> intermediate
                // a root entity becomes checked instead
                if (IsChecked == false)
                {
                    IsChecked = ParentViewModel is SelectQueryHierarchyEntityViewModel ? null : true;
                }
            }
            else
            {
                // intermediate -> checked
                if (IsChecked == null)
                {
                    IsChecked = true;
                }
            }

            UpdateParentCheckState();
        }

        /// <summary>
        /// Counts a property as checked when it is true, and a sub entity when it is true or null.
        /// Before the lazy children are loaded this returns false, whatever the unloaded children
        /// would hold.
        /// </summary>
        public bool HasDirectChildrenChecked()
        {
            if (AreLazyChildrenLoaded)
            {
                return Properties.Any(a => a.IsChecked) || SubEntities.Any(e => e.IsChecked != false);
            }

            return false;
        }

        /// <summary>
        /// True when this node or any ancestor is a SelectQueryHierarchyPropertiesDialogModel;
        /// ToggleSelection and UpdateCheckState switch their rules on it.
        /// </summary>
        private bool IsSelectPropertiesDialog => GetThisOrParentViewModelOfType<SelectQueryHierarchyPropertiesDialogModel>() != null;

        /// <summary>
        /// Chooses the hosting dialog: first the properties dialog, then the hierarchy dialog, and
        /// otherwise the top-most view model, so the result is never null as long as
        /// TopMostViewModel is set.
        /// </summary>
        public ViewModel DialogModel
        {
            get
            {
                ViewModel dialog = GetThisOrParentViewModelOfType<SelectQueryHierarchyPropertiesDialogModel>();
                if (dialog == null)
                    dialog = GetThisOrParentViewModelOfType<SelectQueryHierarchyDialogModel>();
                if (dialog == null)
                    dialog = TopMostViewModel;
                return dialog;
            }
        }

        #endregion

        #region Methods
        #region Aggregated SubEntities
        public ReadOnlyObservableCollection<SelectQueryHierarchyEntityViewModel> SubEntities { get; private set; }

        /// <summary>
        /// Creates a child entity either locally, through InitNew with this node's EntityId and
        /// this node as owner, or through ViewModelService. Either way it is added with this node
        /// as parent. The new item's referenced-parent data is not resolved here, unlike in
        /// AddItemToSubEntities.
        /// </summary>
        public SelectQueryHierarchyEntityViewModel CreateItemInSubEntities(bool localInitialization)
        {
            SelectQueryHierarchyEntityViewModel returnValue;

            if (localInitialization)
            {
                returnValue = new SelectQueryHierarchyEntityViewModel();
                returnValue.InitNew(EntityId, this);
            }
            else
            {
                returnValue = ViewModelService.InitViewModel<SelectQueryHierarchyEntityViewModel>(this, 0);
            }

            _subEntities.Add(this, returnValue);
            return returnValue;
        }

        /// <summary>
        /// Attaches an existing item and then resolves its referenceable and referenced parents.
        /// The order is needed because those lookups walk upward from the item and must already see
        /// this node.
        /// </summary>
        public void AddItemToSubEntities(SelectQueryHierarchyEntityViewModel item)
        {
            _subEntities.Add(this, item);
            item.InitParentProperties();
            FirePropertyChanged("SubElements");
        }

        /// <summary>
        /// Only removes the item; the check state of this node and its ancestors is not recomputed,
        /// and no SubElements notification is raised.
        /// </summary>
        public void RemoveItemFromSubEntities(SelectQueryHierarchyEntityViewModel item)
        {
            _subEntities.Remove(item);
        }



        #endregion Aggregated SubEntities

        #region Aggregated Properties
        public ReadOnlyObservableCollection<SelectQueryHierarchyPropertyViewModel> Properties { get; private set; }

        /// <summary>
        /// Same creation paths as CreateItemInSubEntities, for a property node.
        /// </summary>
        public SelectQueryHierarchyPropertyViewModel CreateItemInProperties(bool localInitialization)
        {
            SelectQueryHierarchyPropertyViewModel returnValue;

            if (localInitialization)
            {
                returnValue = new SelectQueryHierarchyPropertyViewModel();
                returnValue.InitNew(EntityId, this);
            }
            else
            {
                returnValue = ViewModelService.InitViewModel<SelectQueryHierarchyPropertyViewModel>(this, 0);
            }

            _properties.Add(this, returnValue);
            return returnValue;
        }

        /// <summary>
        /// Removes the property without recomputing this node's check state.
        /// </summary>
        public void RemoveItemFromProperties(SelectQueryHierarchyPropertyViewModel item)
        {
            _properties.Remove(item);
        }



        #endregion Aggregated Properties



        #endregion Methods

        public ReadOnlyObservableCollection<SelectQueryHierarchyEntityViewModel> ReferenceableParentEntities { get; private set; }
        /// <summary>
        /// Setting a different reference recomputes the level, the path name and the identifier,
        /// then rebuilds SubElements. The rebuild reads the new reference, so the field must be
        /// assigned first. Setting the same object does nothing.
        /// </summary>
        public SelectQueryHierarchyEntityViewModel ReferencedParentEntity
        {
            get
            {
                return _referencedParentEntity;
            }
            set
            {
                if (_referencedParentEntity != value)
                {
                    _referencedParentEntity = value;
                    InitReferencedParentEntityProperties();
                    InitSubElements();
                    FirePropertyChanged("ReferencedParentEntity");
                    FirePropertyChanged("SubElements");
                }
            }
        }

        /// <summary>
        /// Constant 1 for every entity node.
        /// </summary>
        public long DialogSortPosition
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// Number of upwards parent entities up to the referenced parent entity
        /// Note: Shortest relative path from this entity: 1 = (parent)  2 = (parent of parent)
        /// </summary>
        public long ReferencedParentEntityLevel
        {
            get
            {
                return _referencedParentEntityLevel;
            }
            // Private setter: only InitReferencedParentEntityProperties writes the level, and the
            // value is 0 when no reference is set.
            private set
            {
                if (_referencedParentEntityLevel != value)
                {
                    _referencedParentEntityLevel = value;
                    FirePropertyChanged("ReferencedParentEntityLevel");
                }
            }
        }

        /// <summary>
        /// Localized display string of relative navigation path that specifies parent column for this entity.
        /// Note: Shortest relative path from this entity.
        /// </summary>
        public string ReferencedParentEntityLocalizedName
        {
            get
            {
                return _referencedParentEntityLocalizedName;
            }
            // Private setter: written only by InitReferencedParentEntityProperties; the value is
            // an empty string when no reference is set or the path collected only blank names.
            private set
            {
                if (_referencedParentEntityLocalizedName != value)
                {
                    _referencedParentEntityLocalizedName = value;
                    FirePropertyChanged("ReferencedParentEntityLocalizedName");
                }
            }
        }

        public ObservableCompositeList SubElements
        {
            get
            {
                return _subElements;
            }
        }

        /// <summary>
        /// Builds a new composite list on each call. With a referenced parent set the list stays
        /// empty, and with no reference it holds the properties first, then the sub entities.
        /// </summary>
        private void InitSubElements()
        {
            _subElements = new ObservableCompositeList();

            // only add the own contents if no referenced parent is specified
            // otherwise, the same values are shown twice
            if (ReferencedParentEntity == null)
            {
                _subElements.AddList(_properties);
                _subElements.AddList(_subEntities);
            }
        }

        /// <summary>
        /// Formats "localized : [type]". Example: the localized name "Orders" with the stereotype
        /// name "Order" gives "Orders : [Order]". When the stereotype name is blank or equals the
        /// localized text, the localized type full name is used instead. The result is null only
        /// when both parts are blank; a blank localized part alone yields " : [type]".
        /// </summary>
        public string Name
        {
            get
            {
                var localized = LocalizedName;
                var type = !string.IsNullOrWhiteSpace(EntityOrDerivedStereoTypeName) && localized != EntityOrDerivedStereoTypeName
                    ? EntityOrDerivedStereoTypeName
                    : LocalizeTypeName(EntityOrDerivedTypeFullName);
                return string.IsNullOrWhiteSpace(localized) && string.IsNullOrWhiteSpace(type) ? null : $"{localized} : [{type}]";
            }
        }

        /// <summary>
        /// Falls back to NavigationPath when localization yields null, an empty string, or the key
        /// itself unchanged.
        /// </summary>
        public string LocalizedName
        {
            get
            {
                var localized = LocalizationManager.Instance.LocalizeString(LocalizationKey, false, false, false);
                return !string.IsNullOrEmpty(localized) && !localized.Equals(LocalizationKey) ? localized : NavigationPath;
            }
        }

        /// <summary>
        /// A non-blank derived type name wins over the base type name.
        /// </summary>
        public string EntityOrDerivedTypeFullName
        {
            get
            {
                return string.IsNullOrWhiteSpace(DerivedEntityOrWrapperTypeFullName)
                    ? EntityOrWrapperTypeFullName
                    : DerivedEntityOrWrapperTypeFullName;
            }
        }

        /// <summary>
        /// Chosen by whether the derived type name is blank, not by DerivedStereoTypeId itself. A
        /// node with a derived type name but no derived stereotype id therefore returns null.
        /// </summary>
        public EntityId EntityOrDerivedStereoTypeId
        {
            get
            {
                return string.IsNullOrWhiteSpace(DerivedEntityOrWrapperTypeFullName) ? StereoTypeId : DerivedStereoTypeId;
            }
        }
        /// <summary>
        /// Uses the same switch as EntityOrDerivedStereoTypeId, so the stereotype id and name
        /// always come from the same side.
        /// </summary>
        public string EntityOrDerivedStereoTypeName
        {
            get
            {
                return string.IsNullOrWhiteSpace(DerivedEntityOrWrapperTypeFullName) ? StereoTypeName : DerivedStereoTypeName;
            }
        }


        /// <summary>
        /// A blank type name gives an empty string without calling the localization manager.
        /// </summary>
        private string LocalizeTypeName(string typeName) => string.IsNullOrWhiteSpace(typeName) ? string.Empty : LocalizationManager.Instance.LocalizeString(typeName, false, false, false);

        /// <summary>
        /// Looks up "&lt;LocalizationKey&gt;|Description" with the effective type full name passed
        /// in as the second argument. A result equal to that type name is dropped, so the type name
        /// is never stored as a description. A blank type name gives no description.
        /// </summary>
        private void SetEntityDescription()
        {
            if (!string.IsNullOrWhiteSpace(EntityOrDerivedTypeFullName))
            {
                EntityDescription = LocalizationExtension.GetLocalizedString($"{LocalizationKey}|Description", EntityOrDerivedTypeFullName);
                if (EntityDescription == EntityOrDerivedTypeFullName)
                {
                    EntityDescription = null;
                }
            }
            else
            {
                EntityDescription = null;
            }
        }

        #region Properties
        /// <summary>
        /// Any change, including to or from null, runs Validate before the IsChecked notification.
        /// SetIsChecked can bypass this setter by writing the field directly.
        /// </summary>
        public bool? IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                if (_isChecked != value)
                {
                    var oldValue = _isChecked;
                    _isChecked = value;
                    
                    Validate();
                    FirePropertyChanged("IsChecked");
                }
            }
        }

        public bool IsMultiple
        {
            get
            {
                return _isMultiple;
            }
            set
            {
                if (_isMultiple != value)
                {
                    var oldValue = _isMultiple;
                    _isMultiple = value;
                    
                    Validate();
                    FirePropertyChanged("IsMultiple");
                }
            }
        }

        /// <summary>
        /// Also announces Name and DisplayName, because LocalizedName falls back to the navigation
        /// path.
        /// </summary>
        public string NavigationPath
        {
            get
            {
                return _navigationPath;
            }
            set
            {
                if (_navigationPath != value)
                {
                    var oldValue = _navigationPath;
                    _navigationPath = value;
                    FirePropertyChanged("Name");
                    FirePropertyChanged("DisplayName");
                    Validate();
                    FirePropertyChanged("NavigationPath");
                }
            }
        }

        /// <summary>
        /// Announces LocalizedName and Name before validating; Name shows the localized type name
        /// when no stereotype name applies.
        /// </summary>
        public string EntityOrWrapperTypeFullName
        {
            get
            {
                return _entityOrWrapperTypeFullName;
            }
            set
            {
                if (_entityOrWrapperTypeFullName != value)
                {
                    var oldValue = _entityOrWrapperTypeFullName;
                    _entityOrWrapperTypeFullName = value;
                    FirePropertyChanged("LocalizedName");
                    FirePropertyChanged("Name");
                    Validate();
                    FirePropertyChanged("EntityOrWrapperTypeFullName");
                }
            }
        }

        /// <summary>
        /// Always stores the value and runs Validate, but raises the notification only when the id
        /// differs under EqualsIgnoreVersion. A new version of the same id is therefore stored
        /// silently, and null to null raises nothing.
        /// </summary>
        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                
                Validate();
                if ((oldValue == null && _stereoTypeId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }
            set
            {
                if (_stereoTypeName != value)
                {
                    var oldValue = _stereoTypeName;
                    _stereoTypeName = value;
                    
                    Validate();
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        public string LocalizationKey
        {
            get
            {
                return _localizationKey;
            }
            set
            {
                if (_localizationKey != value)
                {
                    var oldValue = _localizationKey;
                    _localizationKey = value;
                    
                    Validate();
                    FirePropertyChanged("LocalizationKey");
                }
            }
        }

        public string SourceArtifactPropertyName
        {
            get
            {
                return _sourceArtifactPropertyName;
            }
            set
            {
                if (_sourceArtifactPropertyName != value)
                {
                    var oldValue = _sourceArtifactPropertyName;
                    _sourceArtifactPropertyName = value;
                    
                    Validate();
                    FirePropertyChanged("SourceArtifactPropertyName");
                }
            }
        }
        #endregion

        #region Data
        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                if (_isExpanded != value)
                {
                    var oldValue = _isExpanded;
                    _isExpanded = value;
                    
                    Validate();
                    FirePropertyChanged("IsExpanded");
                }
            }
        }

        public string EntityIdentifier
        {
            get
            {
                return _entityIdentifier;
            }
            set
            {
                if (_entityIdentifier != value)
                {
                    var oldValue = _entityIdentifier;
                    _entityIdentifier = value;
                    
                    Validate();
                    FirePropertyChanged("EntityIdentifier");
                }
            }
        }

        /// <summary>
        /// Assigning this string does not look up the ancestor;
        /// SetReferencedParentEntityByIdentifier does that when InitParentProperties runs.
        /// </summary>
        public string ReferencedParentEntityIdentifier
        {
            get
            {
                return _referencedParentEntityIdentifier;
            }
            set
            {
                if (_referencedParentEntityIdentifier != value)
                {
                    var oldValue = _referencedParentEntityIdentifier;
                    _referencedParentEntityIdentifier = value;
                    
                    Validate();
                    FirePropertyChanged("ReferencedParentEntityIdentifier");
                }
            }
        }

        public bool IsRow
        {
            get
            {
                return _isRow;
            }
            set
            {
                if (_isRow != value)
                {
                    var oldValue = _isRow;
                    _isRow = value;
                    
                    Validate();
                    FirePropertyChanged("IsRow");
                }
            }
        }

        public long? StereoTypeCustomColor
        {
            get
            {
                return _stereoTypeCustomColor;
            }
            set
            {
                if (_stereoTypeCustomColor != value)
                {
                    var oldValue = _stereoTypeCustomColor;
                    _stereoTypeCustomColor = value;
                    
                    Validate();
                    FirePropertyChanged("StereoTypeCustomColor");
                }
            }
        }



        /// <summary>
        /// Set from the view data or derived by SetEntityDescription; null means no description is
        /// shown.
        /// </summary>
        public string EntityDescription
        {
            get
            {
                return _entityDescription;
            }
            set
            {
                if (_entityDescription != value)
                {
                    var oldValue = _entityDescription;
                    _entityDescription = value;
                    
                    Validate();
                    FirePropertyChanged("EntityDescription");
                }
            }
        }

        public bool CanBeDerived
        {
            get
            {
                return _canBeDerived;
            }
            set
            {
                if (_canBeDerived != value)
                {
                    var oldValue = _canBeDerived;
                    _canBeDerived = value;
                    
                    Validate();
                    FirePropertyChanged("CanBeDerived");
                }
            }
        }

        public bool IsDerived
        {
            get
            {
                return _isDerived;
            }
            set
            {
                if (_isDerived != value)
                {
                    var oldValue = _isDerived;
                    _isDerived = value;
                    
                    Validate();
                    FirePropertyChanged("IsDerived");
                }
            }
        }

        /// <summary>
        /// Announces LocalizedName and Name, because a non-blank value switches
        /// EntityOrDerivedTypeFullName and both stereotype accessors to the derived side.
        /// </summary>
        public string DerivedEntityOrWrapperTypeFullName
        {
            get
            {
                return _derivedEntityOrWrapperTypeFullName;
            }
            set
            {
                if (_derivedEntityOrWrapperTypeFullName != value)
                {
                    var oldValue = _derivedEntityOrWrapperTypeFullName;
                    _derivedEntityOrWrapperTypeFullName = value;
                    FirePropertyChanged("LocalizedName");
                    FirePropertyChanged("Name");
                    Validate();
                    FirePropertyChanged("DerivedEntityOrWrapperTypeFullName");
                }
            }
        }

        public string DerivedStereoTypeName
        {
            get
            {
                return _derivedStereoTypeName;
            }
            set
            {
                if (_derivedStereoTypeName != value)
                {
                    var oldValue = _derivedStereoTypeName;
                    _derivedStereoTypeName = value;
                    
                    Validate();
                    FirePropertyChanged("DerivedStereoTypeName");
                }
            }
        }

        /// <summary>
        /// Uses the same version-insensitive change check as StereoTypeId; it is read through
        /// EntityOrDerivedStereoTypeId only when a derived type name is set.
        /// </summary>
        public EntityId DerivedStereoTypeId
        {
            get
            {
                return _derivedStereoTypeId;
            }
            set
            {
                var oldValue = _derivedStereoTypeId;
                _derivedStereoTypeId = value;
                
                Validate();
                if ((oldValue == null && _derivedStereoTypeId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_derivedStereoTypeId)))
                {
                    FirePropertyChanged("DerivedStereoTypeId");
                }
            }
        }

        /// <summary>
        /// Notifies only on an actual change, including a change to or from null.
        /// </summary>
        public long? DerivedStereoTypeCustomColor
        {
            get
            {
                return _derivedStereoTypeCustomColor;
            }
            set
            {
                if (_derivedStereoTypeCustomColor != value)
                {
                    var oldValue = _derivedStereoTypeCustomColor;
                    _derivedStereoTypeCustomColor = value;
                    
                    Validate();
                    FirePropertyChanged("DerivedStereoTypeCustomColor");
                }
            }
        }

        #endregion
    }
}
