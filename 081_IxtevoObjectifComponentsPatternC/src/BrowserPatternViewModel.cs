/*
 * Holds one pattern as the browser shows it, filled from and written back to
 * BrowserPatternViewData, with its pattern variations kept as child view models behind a read-only
 * collection. After the view data is copied in, the pattern is checked against the context element
 * of a pattern selection dialog, found as the top-most view model. Two flags record whether the
 * pattern may be applied as a refinement and as an extension, based on the context element's
 * access kind and stereotype hierarchy. IsConfigurationValid records whether the context element
 * already holds at least one variation for each variation point. Most public setters call
 * Validate, which passes a null message to SetValidationError for each property in turn.
 */
namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
    using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Interfaces;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    /// <summary>
    /// CopyFromViewData and CopyToViewData cast their argument to this view data type, so the
    /// attribute and those casts must name the same class.
    /// </summary>
    [ViewModel(typeof(BrowserPatternViewData))]
    public class BrowserPatternViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Backing list for AssetVariations, changed only by AddChild, CopyFromViewDataCollection,
        /// CreateItemInAssetVariations and RemoveItemFromAssetVariations; outside code sees it only
        /// through the read-only wrapper.
        /// </summary>
        private readonly ViewModelCollection<PatternVariationViewModel> _assetVariations = new ViewModelCollection<PatternVariationViewModel>();
        /// <summary>
        /// Written only by SetPatternUsageRights through the internal setter, and only when
        /// PatternKind is Extension or RefinementAndExtention.
        /// </summary>
        private bool _canBeExtensionPattern;
        /// <summary>
        /// Written only by SetPatternUsageRights, and only when PatternKind is Refinement or
        /// RefinementAndExtention.
        /// </summary>
        private bool _canBeRefinementPattern;
        /// <summary>
        /// Compared in HasValidStereoType against the context element's hierarchy when deciding
        /// CanBeRefinementPattern.
        /// </summary>
        private string _contextStereoTypeHierarchy;

        private EntityId _contextStereoTypeId;

        private string _contextStereoTypeName;

        private bool _isConfigurationValid;

        private bool _isExpanded;

        private string _name;

        /// <summary>
        /// Compared in HasValidStereoType against the context element's hierarchy when deciding
        /// CanBeExtensionPattern.
        /// </summary>
        private string _patternContextStereoTypeHierarchy;

        private PatternKind _patternKind;

        private string _rationale;

        private string _stereoTypeName;
        private EntityId _stereoTypeId;

        private string _stereoTypeHierarchy;

        /// <summary>
        /// Created once by InitSubElements from the constructor; no code here replaces it, so
        /// SubElements needs no change notification.
        /// </summary>
        private ObservableCompositeList _subElements;

        /// <summary>
        /// Starts at Unknown until a caller picks a sort order.
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Unknown;
        public BrowserPatternViewModel()
        {
            // The wrapper reads through to _assetVariations, so items added to the backing list
            // later show up here without the property being reassigned.
            AssetVariations = new ReadOnlyObservableCollection<PatternVariationViewModel>(_assetVariations);
            InitSubElements();
        }

        public ReadOnlyObservableCollection<PatternVariationViewModel> AssetVariations { get; private set; }

        public bool CanBeExtensionPattern
        {
            get => _canBeExtensionPattern;

            internal set
            {
                // Returning early on an equal value keeps listeners from getting a notification
                // when nothing changed.
                if (_canBeExtensionPattern == value)
                {
                    return;
                }

                _canBeExtensionPattern = value;
                FirePropertyChanged(nameof(CanBeExtensionPattern));
            }
        }

        public bool CanBeRefinementPattern
        {
            get => _canBeRefinementPattern;

            internal set
            {
                if (_canBeRefinementPattern == value)
                {
                    return;
                }

                _canBeRefinementPattern = value;
                FirePropertyChanged(nameof(CanBeRefinementPattern));
            }
        }

        public string ContextStereoTypeHierarchy
        {
            get => _contextStereoTypeHierarchy;

            set
            {
                if (_contextStereoTypeHierarchy != value)
                {
                    string old = _contextStereoTypeHierarchy;
                    _contextStereoTypeHierarchy = value;
                    // Validate runs before the notification, so listeners reacting to the change
                    // already see the validation state for the new value.
                    Validate();
                    FirePropertyChanged(nameof(ContextStereoTypeHierarchy));
                }
            }
        }

        public EntityId ContextStereoTypeId
        {
            get => _contextStereoTypeId;

            set
            {
                // Unlike the string setters, this always stores the value and validates, even when
                // it is equal. A notification fires only if the id changed when versions are
                // ignored: null to X fires, null to null does not, and X at one version to X at
                // another stores the new id silently.
                EntityId old = _contextStereoTypeId;
                _contextStereoTypeId = value;
                Validate();
                if (((old == null) && (_contextStereoTypeId != null))
                    || ((old != null) && !old.EqualsIgnoreVersion(_contextStereoTypeId)))
                {
                    FirePropertyChanged(nameof(ContextStereoTypeId));
                }
            }
        }

        public string ContextStereoTypeName
        {
            get => _contextStereoTypeName;

            internal set
            {
                // No Validate call here, unlike Name, because this value is only copied in from
                // view data.
                if (_contextStereoTypeName != value)
                {
                    _contextStereoTypeName = value;
                    FirePropertyChanged(nameof(ContextStereoTypeName));
                }
            }
        }

        public bool IsConfigurationValid
        {
            get => _isConfigurationValid;

            set
            {
                if (_isConfigurationValid != value)
                {
                    bool old = _isConfigurationValid;
                    _isConfigurationValid = value;
                    Validate();
                    FirePropertyChanged(nameof(IsConfigurationValid));
                }
            }
        }
        public bool IsExpanded
        {
            get => _isExpanded;

            set
            {
                if (_isExpanded == value)
                {
                    return;
                }

                _isExpanded = value;
                FirePropertyChanged(nameof(IsExpanded));
            }
        }
        public string Name
        {
            get => _name;

            set
            {
                if (_name != value)
                {
                    string old = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        public string PatternContextStereoTypeHierarchy
        {
            get => _patternContextStereoTypeHierarchy;

            set
            {
                if (_patternContextStereoTypeHierarchy != value)
                {
                    string old = _patternContextStereoTypeHierarchy;
                    _patternContextStereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged(nameof(PatternContextStereoTypeHierarchy));
                }
            }
        }

        public PatternKind PatternKind
        {
            get => _patternKind;

            set
            {
                if (_patternKind != value)
                {
                    PatternKind old = _patternKind;
                    _patternKind = value;
                    Validate();
                    FirePropertyChanged(nameof(PatternKind));
                }
            }
        }

        public string Rationale
        {
            get => _rationale;

            set
            {
                if (_rationale != value)
                {
                    string old = _rationale;
                    _rationale = value;
                    Validate();
                    FirePropertyChanged(nameof(Rationale));
                }
            }
        }

        /// <summary>
        /// Has only a getter, because the list instance never changes; changes inside it are
        /// reported by the list itself.
        /// </summary>
        public ObservableCompositeList SubElements => _subElements;

        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get => _subElementsSortCriteria;

            set
            {
                if (_subElementsSortCriteria == value)
                {
                    return;
                }

                _subElementsSortCriteria = value;
                FirePropertyChanged(nameof(SubElementsSortCriteria));
            }
        }

        public string StereoTypeHierarchy
        {
            get => _stereoTypeHierarchy;

            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    string old = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }

        public EntityId StereoTypeId
        {
            get => _stereoTypeId;

            set
            {
                // Same rules as ContextStereoTypeId: a version-only change is stored and validated
                // but raises no notification.
                EntityId old = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if (((old == null) && (_stereoTypeId != null))
                    || ((old != null) && !old.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        public string StereoTypeName
        {
            get => _stereoTypeName;

            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }

        /// <inheritdoc/>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Variations go into the local list rather than the base class, which is why
            // GetChildren must add them back itself.
            if (propertyName == nameof(AssetVariations))
            {
                _assetVariations.Add((PatternVariationViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // The parent is set in both branches, so variations and base-managed children alike
            // point back to this view model.
            childViewModel.SetParentViewModel(this);
        }

        /// <inheritdoc/>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // A view data object of any other type makes this cast throw an InvalidCastException.
            var inputViewData = (BrowserPatternViewData)viewData;
            // Each of these setters may notify, and most of them call Validate, so one copy runs
            // Validate several times.
            Rationale = inputViewData.Rationale;
            ContextStereoTypeName = inputViewData.ContextStereoTypeName;
            Name = inputViewData.Name;
            StereoTypeName = inputViewData.StereoTypeName;
            ContextStereoTypeId = inputViewData.ContextStereoTypeId;
            StereoTypeId = inputViewData.StereoTypeId;
            StereoTypeHierarchy = inputViewData.StereoTypeHierarchy;
            IsConfigurationValid = inputViewData.IsConfigurationValid;
            PatternKind = inputViewData.PatternKind;
            ContextStereoTypeHierarchy = inputViewData.ContextStereoTypeHierarchy;
            PatternContextStereoTypeHierarchy = inputViewData.PatternContextStereoTypeHierarchy;
            // Variations must be in place before the next call, because UpdateIsConfigurationValid
            // groups AssetVariations.
            _assetVariations.CopyFromViewDataCollection(this, inputViewData.AssetVariations);
            // Must stay last: it reads PatternKind, both context hierarchies and AssetVariations,
            // all set above, and it may overwrite the IsConfigurationValid just copied from the
            // view data.
            UpdateConfigurationAndSelectionProperties();
        }

        /// <inheritdoc/>
        protected override void CopyToViewData(ViewData viewData)
        {
            // Only the editable values and the variations are written back; names, hierarchies,
            // IsConfigurationValid and the two usage flags are not.
            var outputViewData = (BrowserPatternViewData)viewData;
            outputViewData.Rationale = Rationale;
            outputViewData.Name = Name;
            outputViewData.ContextStereoTypeId = ContextStereoTypeId;
            outputViewData.StereoTypeId = StereoTypeId;
            outputViewData.PatternKind = PatternKind;
            outputViewData.AssetVariations = _assetVariations.GetViewDataCollection<PatternVariationViewData>();
        }

        /// <summary>
        /// When localInitialization is true, the item is built here and initialised with this view
        /// model's EntityId and this as parent. Otherwise ViewModelService creates it with 0 and
        /// null. In both cases it is added to the list with this as owner.
        /// </summary>
        public PatternVariationViewModel CreateItemInAssetVariations(bool localInitialization)
        {
            PatternVariationViewModel newItem;
            if (localInitialization)
            {
                newItem = new PatternVariationViewModel();
                newItem.InitNew(EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<PatternVariationViewModel>(this, 0, null);
            }

            _assetVariations.Add(this, newItem);
            return newItem;
        }

        /// <inheritdoc/>
        protected override List<ViewModel> GetChildren()
        {
            // AddChild keeps variations out of the base class, so they are appended here for any
            // code that walks the children.
            List<ViewModel> list = base.GetChildren();
            list.AddRange(_assetVariations.Cast<ViewModel>());
            return list;
        }

        /// <inheritdoc/>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields at most three ids in the order EntityId, ContextStereoTypeId, StereoTypeId,
            // skipping any that are null.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (ContextStereoTypeId != null)
            {
                yield return ContextStereoTypeId;
            }

            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }

        private void InitSubElements()
        {
            _subElements = new ObservableCompositeList();
        }

        public void RemoveItemFromAssetVariations(PatternVariationViewModel item)
        {
            // Only removes the item from the list; nothing here changes its parent or reruns the
            // configuration check.
            _assetVariations.Remove(item);
        }

        /// <inheritdoc/>
#pragma warning disable SA1202 // Elements should be ordered by access
        protected override void Validate()
#pragma warning restore SA1202 // Elements should be ordered by access
        {
            // Each of these helpers passes a null message for its own property; a real check
            // belongs in the matching helper.
            ValidateRationale();
            ValidateContextStereoTypeName();
            ValidateName();
            ValidateStereoTypeName();
            ValidateContextStereoTypeId();
            ValidateStereoTypeId();
            ValidateStereoTypeHierarchy();
            ValidateSubElementsSortCriteria();
            ValidateIsExpanded();
            ValidateIsConfigurationValid();
            ValidateAssetVariations();
            ValidatePatternKind();
            ValidateContextStereoTypeHierarchy();
            ValidatePatternContextStereoTypeHierarchy();
            ValidateCanBeRefinementPattern();
            ValidateCanBeExtensionPattern();
        }

        private void ValidateAssetVariations()
        {
            string message = null;
            SetValidationError(nameof(AssetVariations), message);
        }

        private void ValidateCanBeExtensionPattern()
        {
            string message = null;
            SetValidationError(nameof(CanBeExtensionPattern), message);
        }

        private void ValidateCanBeRefinementPattern()
        {
            string message = null;
            SetValidationError(nameof(CanBeRefinementPattern), message);
        }

        private void ValidateContextStereoTypeHierarchy()
        {
            string message = null;
            SetValidationError(nameof(ContextStereoTypeHierarchy), message);
        }

        private void ValidateContextStereoTypeId()
        {
            string message = null;
            SetValidationError(nameof(ContextStereoTypeId), message);
        }

        private void ValidateContextStereoTypeName()
        {
            string message = null;
            SetValidationError(nameof(ContextStereoTypeName), message);
        }

        private void ValidateIsConfigurationValid()
        {
            string message = null;
            SetValidationError(nameof(IsConfigurationValid), message);
        }

        private void ValidateIsExpanded()
        {
            string message = null;
            SetValidationError(nameof(IsExpanded), message);
        }

        private void ValidateName()
        {
            string message = null;
            SetValidationError(nameof(Name), message);
        }


        private void ValidatePatternContextStereoTypeHierarchy()
        {
            string message = null;
            SetValidationError(nameof(PatternContextStereoTypeHierarchy), message);
        }

        private void ValidatePatternKind()
        {
            string message = null;
            SetValidationError(nameof(PatternKind), message);
        }

        private void ValidateRationale()
        {
            string message = null;
            SetValidationError(nameof(Rationale), message);
        }

        private void ValidateStereoTypeHierarchy()
        {
            string message = null;
            SetValidationError(nameof(StereoTypeHierarchy), message);
        }

        private void ValidateStereoTypeId()
        {
            string message = null;
            SetValidationError(nameof(StereoTypeId), message);
        }

        private void ValidateStereoTypeName()
        {
            string message = null;
            SetValidationError(nameof(StereoTypeName), message);
        }

        private void ValidateSubElementsSortCriteria()
        {
            string message = null;
            SetValidationError(nameof(SubElementsSortCriteria), message);
        }
        /// <summary>
        /// Sets the usage flags first and then the configuration state. A pattern without
        /// variations has nothing to match, so it counts as valid.
        /// </summary>
        internal void UpdateConfigurationAndSelectionProperties(ISelectPatternDialogModel selectPatternDialogModel)
        {
            SetPatternUsageRights(selectPatternDialogModel);

            if (AssetVariations.Any())
            {
                UpdateIsConfigurationValid(selectPatternDialogModel);
            }
            else
            {
                IsConfigurationValid = true;
            }
        }

        /// <summary>
        /// Parameterless form called from CopyFromViewData, which has no dialog at hand and must
        /// look it up.
        /// </summary>
        private void UpdateConfigurationAndSelectionProperties()
        {
            // This resolves to null when the top-most view model is not a pattern selection
            // dialog. There is then no context element to check against, so nothing is updated.
            var selectPatternDialogModel = TopMostViewModel as ISelectPatternDialogModel;
            if (selectPatternDialogModel == null)
            {
                return;
            }

            UpdateConfigurationAndSelectionProperties(selectPatternDialogModel);
        }

        private void UpdateIsConfigurationValid(ISelectPatternDialogModel model)
        {
            // Starts as valid and becomes invalid at the first variation point with no matching
            // variation; the loop then stops.
            bool isConfigurationValid = true;

            // Groups variations by their variation point. A group passes when any of its items has
            // an EntityId equal, ignoring version, to that of an entry in
            // ContextElementVariations. For example, with A1 and A2 under point P, B1 under Q, and
            // only A2 in the context, P passes, Q fails, and the result is false.
            var variationPoints = AssetVariations.GroupBy(av => av.VariationPointId);

            foreach (var variationPoint in variationPoints)
            {
                if (!(variationPoint.Any(item => model.ContextElementVariations.Any(variation => item.EntityId.EqualsIgnoreVersion(variation.EntityId)))))
                {
                    isConfigurationValid = false;
                    break;
                }
            }
            IsConfigurationValid = isConfigurationValid;
        }

        private void SetPatternUsageRights(ISelectPatternDialogModel model)
        {
            // RefinementAndExtention enters both blocks. For any other kind, the flag for a block
            // that is skipped keeps whatever value it had before.
            if (PatternKind == PatternKind.Refinement || PatternKind == PatternKind.RefinementAndExtention)
            {
                // Refinement needs Write access and a context element hierarchy matching
                // ContextStereoTypeHierarchy; extension below needs Create access and a match on
                // PatternContextStereoTypeHierarchy.
                CanBeRefinementPattern = HasRequiredAccessKind(model.ContextElementAccessKind, AccessKind.Write)
                    && HasValidStereoType(model.ContextElementStereoTypeHierarchy, ContextStereoTypeHierarchy);
            }

            if (PatternKind == PatternKind.Extension || PatternKind == PatternKind.RefinementAndExtention)
            {
                CanBeExtensionPattern = HasRequiredAccessKind(model.ContextElementAccessKind, AccessKind.Create)
                    && HasValidStereoType(model.ContextElementStereoTypeHierarchy, PatternContextStereoTypeHierarchy);
            }
        }

        private bool HasRequiredAccessKind(AccessKind contextElementAccessKind, AccessKind requiredAccessKind)
        {
            // AccessKind.None passes every check; any other value passes when it shares at least
            // one flag bit with the required kind.
            return contextElementAccessKind == AccessKind.None
                || (contextElementAccessKind & requiredAccessKind) > 0;
        }

        private bool HasValidStereoType(string contextElementStereoTypeHierarchy, string requiredStereoTypeHierarchy)
        {
            // A missing hierarchy on either side never matches.
            if (contextElementStereoTypeHierarchy == null || requiredStereoTypeHierarchy == null)
            {
                return false;
            }

            // Matches an exact hierarchy or one that ends in the required hierarchy after a "|"
            // separator. With context "A|B|C", required "B|C" or "C" match and "A|B" does not.
            // Context "A|XC" does not match "C", because the separator stops a partial segment
            // from matching.
            return contextElementStereoTypeHierarchy == requiredStereoTypeHierarchy
                || contextElementStereoTypeHierarchy.EndsWith("|" + requiredStereoTypeHierarchy);
        }
    }
}
