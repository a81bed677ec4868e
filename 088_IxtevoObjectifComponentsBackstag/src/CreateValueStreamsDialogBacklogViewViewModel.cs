/*
 * Represents one backlog view node in the value-stream dialog, holding two child lists, context
 * elements and customized-view compositions, each behind a read-only wrapper. The constructor
 * builds those wrappers, then SubElements, which lists only the context elements, and then starts
 * observing both lists. CopyFromViewData fills the scalar fields and synchronizes both lists from
 * the view data. CopyToViewData sends back only the two lists.
 * CustomizedViewTypeHoldingContextElements and the filter predicate let callers find the node that
 * actually holds context elements and keep only the rows not marked as source.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{

    /// <summary>
    /// The ViewModel attribute pairs this class with CreateValueStreamsDialogBacklogViewViewData,
    /// which both copy methods cast to.
    /// </summary>
    [ViewModel(typeof(CreateValueStreamsDialogBacklogViewViewData))]
    public class CreateValueStreamsDialogBacklogViewViewModel : ValidatingViewModel
    {
        #region Public Properties

        // AUTO-GENERATED PROPERTIES
        private string _name;
        /// <summary>
        /// Only CopyFromViewData sets this, and it is never copied back to view data.
        /// </summary>
        public string Name
        {
            get { return _name; }
            internal set
            {
                if (_name != value)
                {
                    _name = value; // readonly property (set via Ria)
                    FirePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// The mutable backing list. Its field initializer runs before the constructor body, so the
        /// read-only ContextElements wrapper built there always has a list to wrap.
        /// </summary>
        private readonly ViewModelCollection<CreateValueStreamsDialogBacklogContextViewModel> _contextElements = new ViewModelCollection<CreateValueStreamsDialogBacklogContextViewModel>();
        public ReadOnlyObservableCollection<CreateValueStreamsDialogBacklogContextViewModel> ContextElements { get; private set; }

        /// <summary>
        /// When localInitialization is true, the item is built here and initialized with this
        /// node's EntityId and this node as parent. Otherwise ViewModelService initializes it.
        /// Either way it is added with this node as owner and then returned.
        /// </summary>
        public CreateValueStreamsDialogBacklogContextViewModel CreateItemInContextElements(bool localInitialization)
        {
            CreateValueStreamsDialogBacklogContextViewModel itemViewModel;
            if (localInitialization)
            {
                itemViewModel = new CreateValueStreamsDialogBacklogContextViewModel();
                itemViewModel.InitNew(EntityId, this);
            }
            else
            {
                itemViewModel = ViewModelService.InitViewModel<CreateValueStreamsDialogBacklogContextViewModel>(this);
            }

            _contextElements.Add(this, itemViewModel);
            return itemViewModel;
        }

        /// <summary>
        /// Goes through the backing list, since ContextElements itself is read-only.
        /// </summary>
        public void RemoveItemFromContextElements(CreateValueStreamsDialogBacklogContextViewModel item)
        {
            _contextElements.Remove(item);
        }

        // CUSTOM PROPERTIES
        public CreateValueStreamsDialogBacklogViewViewModel CustomizedViewTypeHoldingContextElements
        {
            // Follows only the first composition, and only one level: if that composition's
            // ChildCustomizedViewType has compositions of its own, they are not followed. With no
            // compositions the node returns itself.
            get
            {
                if (ChildCustomizedViewTypeCompositions.Any())
                    return ChildCustomizedViewTypeCompositions.First().ChildCustomizedViewType;
                return this;
            }
        }
        #endregion


        #region Validation

        /// <summary>
        /// Runs the six validators, each of which records a null error.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateContextElements();
            ValidateOwnerPath();
            ValidateStereoTypeHierarchy();
            ValidateChildCustomizedViewTypeCompositions();
            ValidateSubElementsSortCriteria();
        }

        private void ValidateName()
        {
            string error = null;
            SetValidationError("Name", error);
        }

        private void ValidateContextElements()
        {
            string error = null;
            SetValidationError("ContextElements", error);
        }

        #endregion


        #region Data -> View

        /// <summary>
        /// Extends the base child list with the context elements first and then the compositions.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var childViewModels = base.GetChildren();

            childViewModels.AddRange(_contextElements.Cast<ViewModel>());
            childViewModels.AddRange(_childCustomizedViewTypeCompositions.Cast<ViewModel>());

            return childViewModels;
        }

        /// <summary>
        /// Routes a child into the list named by propertyName and passes unknown names to the base
        /// class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(ContextElements):
                    _contextElements.Add((CreateValueStreamsDialogBacklogContextViewModel)childViewModel);
                    break;
                case nameof(ChildCustomizedViewTypeCompositions):
                    _childCustomizedViewTypeCompositions.Add((CreateValueStreamsDialogBacklogCompositionViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            // Runs for every case, including the default branch, and only after the child has been
            // stored.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Scalars are assigned through their setters, so each runs its own hook and validation,
        /// and then both lists are synchronized with this node as owner.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (CreateValueStreamsDialogBacklogViewViewData)viewData;

            Name = data.Name;
            OwnerPath = data.OwnerPath;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
            _contextElements.CopyFromViewDataCollection(this, data.ContextElements);
            _childCustomizedViewTypeCompositions.CopyFromViewDataCollection(this, data.ChildCustomizedViewTypeCompositions);
        }

        #endregion


        #region View -> Data

        /// <summary>
        /// Only the two collections go back; Name, OwnerPath and StereoTypeHierarchy are not
        /// written to the view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (CreateValueStreamsDialogBacklogViewViewData)viewData;

            data.ContextElements = _contextElements.GetViewDataCollection<CreateValueStreamsDialogBacklogContextViewData>();
            data.ChildCustomizedViewTypeCompositions = _childCustomizedViewTypeCompositions.GetViewDataCollection<CreateValueStreamsDialogBacklogCompositionViewData>();
        }

        #endregion


        #region Ria Context

        /// <summary>
        /// Yields at most one id, this node's own, and nothing when it is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }

        #endregion


        // CUSTOM CODE
        #region Public Properties

        private string _ownerPath;
        /// <summary>
        /// Data-property pattern: on a real change it stores the value, calls AssignDataProperty
        /// with new and old values, revalidates and notifies.
        /// </summary>
        public string OwnerPath
        {
            get { return _ownerPath; }
            set
            {
                if (_ownerPath != value)
                {
                    var oldValue = _ownerPath; // required for AssignDataProperty marco
                    _ownerPath = value;
                    AssignDataProperty(_ownerPath, oldValue, nameof(OwnerPath)); // required for AssignDataProperty marco
                    Validate();
                    FirePropertyChanged("OwnerPath");
                }
            }
        }

        private string _stereoTypeHierarchy;
        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    var oldValue = _stereoTypeHierarchy; // required for AssignDataProperty marco
                    _stereoTypeHierarchy = value;
                    AssignDataProperty(_stereoTypeHierarchy, oldValue, nameof(StereoTypeHierarchy)); // required for AssignDataProperty marco
                    Validate();
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        #endregion

        #region ChildCustomizedViewTypes

        /// <summary>
        /// Backing list for the compositions. CustomizedViewTypeHoldingContextElements reads only
        /// its first entry.
        /// </summary>
        private readonly ViewModelCollection<CreateValueStreamsDialogBacklogCompositionViewModel> _childCustomizedViewTypeCompositions = new ViewModelCollection<CreateValueStreamsDialogBacklogCompositionViewModel>();
        public ReadOnlyObservableCollection<CreateValueStreamsDialogBacklogCompositionViewModel> ChildCustomizedViewTypeCompositions { get; private set; }

        /// <summary>
        /// Same creation flow as CreateItemInContextElements, but for compositions.
        /// </summary>
        public CreateValueStreamsDialogBacklogCompositionViewModel CreateItemInChildCustomizedViewTypeCompositions(bool localInitialization)
        {
            CreateValueStreamsDialogBacklogCompositionViewModel itemViewModel;
            if (localInitialization)
            {
                itemViewModel = new CreateValueStreamsDialogBacklogCompositionViewModel();
                itemViewModel.InitNew(EntityId, this);
            }
            else
            {
                itemViewModel = ViewModelService.InitViewModel<CreateValueStreamsDialogBacklogCompositionViewModel>(this);
            }

            _childCustomizedViewTypeCompositions.Add(this, itemViewModel);
            return itemViewModel;
        }

        public void RemoveItemFromChildCustomizedViewTypeCompositions(CreateValueStreamsDialogBacklogCompositionViewModel item)
        {
            _childCustomizedViewTypeCompositions.Remove(item);
        }

        #endregion

        #region Validation

        private void ValidateOwnerPath()
        {
            string error = null;
            SetValidationError("OwnerPath", error);
        }

        private void ValidateStereoTypeHierarchy()
        {
            string error = null;
            SetValidationError("StereoTypeHierarchy", error);
        }

        private void ValidateChildCustomizedViewTypeCompositions()
        {
            string error = null;
            SetValidationError("ChildCustomizedViewTypeCompositions", error);
        }

        #endregion

        /// <summary>
        /// Created in the constructor and never reassigned afterwards.
        /// </summary>
        private ObservableCompositeList _subElements;
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;

        #region CustomSubElementsPublicProperties

        /// <summary>
        /// Both wrappers must exist before InitSubElements, which reads ContextElements; reversing
        /// the order would add a null list.
        /// </summary>
        public CreateValueStreamsDialogBacklogViewViewModel()
        {
            ContextElements = new ReadOnlyObservableCollection<CreateValueStreamsDialogBacklogContextViewModel>(_contextElements);
            ChildCustomizedViewTypeCompositions = new ReadOnlyObservableCollection<CreateValueStreamsDialogBacklogCompositionViewModel>(_childCustomizedViewTypeCompositions);

            InitSubElements();

            ObserveChildren(_contextElements);
            ObserveChildren(_childCustomizedViewTypeCompositions);
        }

        private void InitSubElements()
        {
            _subElements = new ObservableCompositeList();
            // Only the context elements are added, so compositions never appear in SubElements.
            _subElements.AddList(ContextElements);
        }

        public ObservableCompositeList SubElements => _subElements;

        /// <summary>
        /// Defaults to Name and only raises a change event. It is not validated on change and never
        /// copied to or from view data.
        /// </summary>
        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get => _subElementsSortCriteria;
            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged("SubElementsSortCriteria");
                }
            }
        }
        private void ValidateSubElementsSortCriteria()
        {
            var error = default(string);
            SetValidationError(nameof(SubElementsSortCriteria), error);
        }

        #endregion


        #region IsTargetContextElementFilterPredicate

        /// <summary>
        /// Returns the private method as a delegate that accepts any object.
        /// </summary>
        public Predicate<object> IsTargetContextElementFilterPredicate
        {
            get { return IsTargetContextElement; }
        }

        /// <summary>
        /// True only for a context-element view model whose IsSource is false. A source row, a null
        /// and any other type all give false.
        /// </summary>
        private bool IsTargetContextElement(object obj)
        {
            var vm = obj as CreateValueStreamsDialogBacklogContextViewModel;
            return vm != null && !vm.IsSource;
        }

        #endregion
    }
}
