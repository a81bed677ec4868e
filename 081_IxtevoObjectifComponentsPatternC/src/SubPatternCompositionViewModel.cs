/*
 * View model for one node of a pattern's composition tree: a sub-pattern with its own pattern
 * elements and nested sub-patterns. CopyFromViewData fills the scalar properties, syncs both child
 * collections and sorts them, elements by position then name and sub-patterns by name. SubElements
 * merges both collections into one observable list for tree views. The recursive
 * SetHistoryEntries, TryCollectDefaultTargetElements and SelfAndChildrenAreValid walk the same
 * tree depth first, handling this node's elements before descending into its sub-patterns.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels
{
    [ViewModel(typeof (SubPatternCompositionViewData))]
    public class SubPatternCompositionViewModel : ValidatingViewModel
    {
        string _name;
        EntityId _childPatternId;
        /// <summary>
        /// Composite view over PatternElements and SubPatterns. It is built once in the constructor
        /// and never replaced, so its property raises no change notification.
        /// </summary>
        ObservableCompositeList _subElements;
        TreeViewSortCriteria _subElementsSortCriteria;
        string _stereoTypeHierarchy;
        string _contextStereoTypeName;
        EntityId _contextStereoTypeId;

        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

        /// <summary>
        /// Field initializers create _subPatterns and _patternElements before this body runs, so
        /// the wrappers can be built here. InitSubElements must come after them, since it adds the
        /// wrappers to the composite list.
        /// </summary>
        public SubPatternCompositionViewModel()
        {
            SubPatterns = new ReadOnlyObservableCollection<SubPatternCompositionViewModel>(_subPatterns);
            PatternElements = new ReadOnlyObservableCollection<PatternElementViewModel>(_patternElements);

            InitSubElements();
        }

        void InitSubElements()
        {
            var list = new ObservableCompositeList();
            list.AddList(PatternElements);
            list.AddList(SubPatterns);

            _subElements = list;
        }

        /// <summary>
        /// Notifies only on an actual change and, unlike Name, does not call Validate.
        /// </summary>
        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get { return _subElementsSortCriteria; }
            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged("SubElementsSortCriteria");
                }
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    string oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Same rule as the other id setters: it always validates, and it notifies only on a
        /// null-to-value change or a change beyond version.
        /// </summary>
        public EntityId ChildPatternId
        {
            get { return _childPatternId; }
            set
            {
                var oldValue = _childPatternId;
                _childPatternId = value;
                Validate();
                if ((oldValue == null && _childPatternId != null)
                    || (oldValue != null && (oldValue.EqualsIgnoreVersion(_childPatternId)) == false))
                    FirePropertyChanged("ChildPatternId");
            }
        }

        public ReadOnlyObservableCollection<SubPatternCompositionViewModel> SubPatterns { get; private set; }

        /// <summary>
        /// Local initialization builds the child and initializes it with this node's EntityId and
        /// this node as parent; otherwise ViewModelService creates it. The result is added with
        /// this node as owner, so the caller gets a child already listed under SubPatterns.
        /// </summary>
        public SubPatternCompositionViewModel CreateItemInSubPatterns(bool localInitialization)
        {
            SubPatternCompositionViewModel result;
            if (localInitialization)
            {
                result = new SubPatternCompositionViewModel();
                result.InitNew(EntityId, this);
            }
            else
                result = ViewModelService.InitViewModel<SubPatternCompositionViewModel>(this);
            _subPatterns.Add(this, result);
            return result;
        }

        public void RemoveItemFromSubPatterns(SubPatternCompositionViewModel item)
        {
            _subPatterns.Remove(item);
        }

        /// <summary>
        /// Sets errors for every property in a fixed order. Setters call it after storing their
        /// value, so the checks see the new values.
        /// </summary>
        protected override void Validate()
        {
            ValidateChildPatternId();
            ValidateSubPatterns();
            ValidatePatternElements();
            ValidateSubElementsSortCriteria();

            ValidateStereoTypeHierarchy();

            ValidateName();

            ValidateContextStereoTypeName();
            ValidateContextStereoTypeId();
        }

        void ValidateChildPatternName()
        {
            string error = null;
            SetValidationError("ChildPatternName", error);
        }

        void ValidateChildPatternId()
        {
            string error = null;
            SetValidationError("ChildPatternId", error);
        }

        /// <summary>
        /// Private backing lists behind the read-only SubPatterns and PatternElements. They are
        /// readonly, so the wrappers and SubElements never go stale.
        /// </summary>
        readonly ViewModelCollection<SubPatternCompositionViewModel> _subPatterns = new ViewModelCollection<SubPatternCompositionViewModel>();
        readonly ViewModelCollection<PatternElementViewModel> _patternElements = new ViewModelCollection<PatternElementViewModel>();

        /// <summary>
        /// Adds the sub-patterns and then the elements to the base children, giving the framework
        /// every child of this node.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();

            result.AddRange(_subPatterns.Cast<ViewModel>());
            result.AddRange(_patternElements.Cast<ViewModel>());

            return result;
        }

        /// <summary>
        /// Routes a child by the property it belongs to, and an unknown name goes to the base.
        /// Every child, routed or not, gets this node as parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "SubPatterns")
                _subPatterns.Add((SubPatternCompositionViewModel) childViewModel);
            else if (propertyName == "PatternElements")
                _patternElements.Add((PatternElementViewModel) childViewModel);
            else
                base.AddChild(childViewModel, propertyName);

            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Scalars go through the setters, so each assignment re-runs Validate. The collections are
        /// synced afterwards and then sorted in place.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var patternViewData = (SubPatternCompositionViewData) viewData;

            ChildPatternId = patternViewData.ChildPatternId;
            StereoTypeHierarchy = patternViewData.StereoTypeHierarchy;

            Name = patternViewData.Name;

            ContextStereoTypeName = patternViewData.ContextStereoTypeName;
            ContextStereoTypeId = patternViewData.ContextStereoTypeId;
            
            _subPatterns.CopyFromViewDataCollection(this, patternViewData.SubPatterns);
            _patternElements.CopyFromViewDataCollection(this, patternViewData.PatternElements);

            // Elements are ordered by Position, with ties broken by Name. Positions 2, 1, 1 with
            // names B, C, A end up as (1, A), (1, C), (2, B).
            ObservableCollectionSortExtension.Sort(_patternElements,
                (x, y) =>
                {
                    int compare = Comparer<Int64>.Default.Compare(x.Position, y.Position);
                    if (compare == 0)
                        return Comparer<string>.Default.Compare(x.Name, y.Name);
                    return compare;
                });

            // Sub-patterns sort by name alone, using the default string comparer.
            ObservableCollectionSortExtension.Sort(_subPatterns,
                (x, y) => { return Comparer<string>.Default.Compare(x.Name, y.Name); });
        }

        /// <summary>
        /// Sends back the child-pattern id and both child collections; the name and stereotype
        /// values are not written.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var patternViewData = (SubPatternCompositionViewData) viewData;
            patternViewData.ChildPatternId = ChildPatternId;
            patternViewData.SubPatterns = _subPatterns.GetViewDataCollection<SubPatternCompositionViewData>();
            patternViewData.PatternElements = _patternElements.GetViewDataCollection<PatternElementViewData>();
        }

        /// <summary>
        /// Watches up to three entities, skipping null ids: this node, its child pattern and its
        /// context stereotype.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
            if (ChildPatternId != null)
                yield return ChildPatternId;
            if (ContextStereoTypeId != null)
                yield return ContextStereoTypeId;
        }
        public ReadOnlyObservableCollection<PatternElementViewModel> PatternElements { get; private set; }

        /// <summary>
        /// Works like CreateItemInSubPatterns but for pattern elements. A new element is not
        /// re-sorted here, because this class sorts only in CopyFromViewData.
        /// </summary>
        public PatternElementViewModel CreateItemInPatternElements(bool localInitialization)
        {
            PatternElementViewModel result;
            if (localInitialization)
            {
                result = new PatternElementViewModel();
                result.InitNew(EntityId, this);
            }
            else
                result = ViewModelService.InitViewModel<PatternElementViewModel>(this);
            _patternElements.Add(this, result);
            return result;
        }

        public void RemoveItemFromPatternElements(PatternElementViewModel item)
        {
            _patternElements.Remove(item);
        }
        /// <summary>
        /// Follows the same pattern as Name: compare, store, validate, then notify.
        /// </summary>
        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    string oldValue = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        void ValidateSubElementsSortCriteria()
        {
            string error = null;
            SetValidationError("SubElementsSortCriteria", error);
        }

        void ValidateStereoTypeHierarchy()
        {
            string error = null;
            SetValidationError("StereoTypeHierarchy", error);
        }

        void ValidateName()
        {
            string error = null;
            SetValidationError("Name", error);
        }

        /// <summary>
        /// Each read calls PropagateDialogValidation before returning the base result.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                PropagateDialogValidation();
                return base.IsValid;
            }
        }

        /// <summary>
        /// Checks this node with base.IsValid, which skips the propagation step, then each
        /// element's BaseIsValid, then each sub-pattern recursively. The first failing level
        /// returns false.
        /// </summary>
        public bool SelfAndChildrenAreValid
        {
            get
            {
                if (!base.IsValid)
                    return false;
                if (PatternElements.Count(pe => pe.BaseIsValid == false) > 0)
                    return false;
                if (SubPatterns.Count(sp => sp.SelfAndChildrenAreValid == false) > 0)
                    return false;
                return true;
            }
        }
        public string ContextStereoTypeName
        {
            get { return _contextStereoTypeName; }
            set
            {
                if (_contextStereoTypeName != value)
                {
                    string oldValue = _contextStereoTypeName;
                    _contextStereoTypeName = value;
                    Validate();
                    FirePropertyChanged("ContextStereoTypeName");
                }
            }
        }

        void ValidateContextStereoTypeName()
        {
            string error = null;
            SetValidationError("ContextStereoTypeName", error);
        }

        void ValidateContextStereoTypeId()
        {
            string error = null;
            SetValidationError("ContextStereoTypeId", error);
        }

        public EntityId ContextStereoTypeId
        {
            get { return _contextStereoTypeId; }
            set
            {
                var oldValue = _contextStereoTypeId;
                _contextStereoTypeId = value;
                Validate();
                if ((oldValue == null && _contextStereoTypeId != null)
                    || (oldValue != null && (oldValue.EqualsIgnoreVersion(_contextStereoTypeId)) == false))
                    FirePropertyChanged("ContextStereoTypeId");
            }
        }

        void ValidateSubPatterns()
        {
            string error = null;
            SetValidationError("SubPatterns", error);
        }

        void ValidatePatternElements()
        {
            string error = null;
            SetValidationError("PatternElements", error);
        }

        /// <summary>
        /// Recursively resets history state for the whole subtree. An element is visible unless
        /// extend-by-pattern mode is on and the element is a pattern-context element. With the mode
        /// on, a context element gets false; with the mode off, every element gets true.
        /// </summary>
        internal void SetHistoryEntries(bool applyExtendByPattern, bool saveSelection)
        {
            foreach (var patternElement in PatternElements)
            {
                patternElement.InitActiveHistoryEntries(applyExtendByPattern, saveSelection);
                patternElement.IsVisibleInHierarchy = (applyExtendByPattern == false || patternElement.IsPatternContextElement == false);
                patternElement.CheckContextElement(applyExtendByPattern);
            }

            foreach (var subPattern in SubPatterns)
                subPattern.SetHistoryEntries(applyExtendByPattern, saveSelection);
        }

        /// <summary>
        /// Returns false as soon as one element or nested sub-pattern fails, and entries that
        /// earlier elements already added to the dictionary are not removed here. True means every
        /// element in the subtree succeeded.
        /// </summary>
        internal bool TryCollectDefaultTargetElements(bool applyExtendByPattern,
            IDictionary<PatternElementViewModel, EntityId> patternElementToDefaultTargetId)
        {
            foreach (var childPatternElement in PatternElements)
            {
                if (!childPatternElement.TrySetNewTargetIdOnApplyPatternWithoutDialog(applyExtendByPattern,
                    patternElementToDefaultTargetId))
                    return false;
            }

            foreach (var subPattern in SubPatterns)
            {
                if (!subPattern.TryCollectDefaultTargetElements(applyExtendByPattern, patternElementToDefaultTargetId))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// These fixed values let a sub-pattern row sit in the same tree as elements: always
        /// visible and never counted as a pattern element.
        /// </summary>
        public bool IsVisibleInHierarchy => true;
        public bool IsPatternElement => false;
    }
}
