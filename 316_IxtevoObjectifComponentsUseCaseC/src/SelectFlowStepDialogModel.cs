/*
 * Backs a dialog for picking one flow step from a list. The private _flowSteps collection is the
 * single store: the constructor wraps it in the read-only FlowSteps view and registers that view
 * in the SubElements composite list. Steps reach it through AddChild under the FlowSteps property
 * name, through CopyFromViewData, or through AddSteps. GetChildren appends the same steps to the
 * base children so the framework treats them as child models. SelectedStep holds the chosen step.
 */
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    /// <summary>
    /// ViewModel for selecting a step.
    /// </summary>
    [ViewModel(typeof(SelectFlowStepDialogData))]
    public class SelectFlowStepDialogModel
        : ViewModel
    {
        #region Constructors

        /// <summary>Initializes a new instance.</summary>
        public SelectFlowStepDialogModel()
        {
            // FlowSteps must exist before InitSubElements runs, because that method adds
            // this.FlowSteps to the composite list; reversing these lines would pass null. The
            // _flowSteps field initializer has already run here.
            FlowSteps = new ReadOnlyObservableCollection<UseCaseFlowStepViewModel>(_flowSteps);
            // Reset is enabled by default; callers may switch it off afterwards.
            CanReset = true;
            InitSubElements();
        }
        #endregion
        #region Properties

        /// <summary>
        /// Indicates whether the "Reset" button should be shown.
        /// </summary>
        public bool CanReset { get; set; }

        public bool IsResumeStepSelect { get; set; }

        /// <summary>
        /// Composite list of the sub elements.
        /// </summary>
        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }
        /// <summary>
        /// Adds the read-only wrapper rather than a copy, and the wrapper reflects every later
        /// change to _flowSteps.
        /// </summary>
        private void InitSubElements()
        {
            _subElements = new ObservableCompositeList();
            _subElements.AddList(this.FlowSteps);
        }

        /// <summary>
        /// Indicates how the current children should be sorted.
        /// </summary>
        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get
            {
                return _subElementsSortCriteria;
            }
            set
            {
                // Notifies only on a real change; the field starts at Position.
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged(nameof(SubElementsSortCriteria));
                }
            }
        }
        /// <summary>
        /// Collection of flow steps that will be classified.
        /// </summary>
        public ReadOnlyObservableCollection<UseCaseFlowStepViewModel> FlowSteps { get; private set; }

        #endregion Properties

        protected override List<ViewModel> GetChildren()
        {
            // Base children come first, followed by every flow step in collection order.
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_flowSteps.Cast<ViewModel>());
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // A child under the FlowSteps name goes into the step list, any other property name is
            // passed to the base class; in both cases this model then becomes the child's parent.
            if (propertyName == nameof(FlowSteps))
            {
                _flowSteps.Add((UseCaseFlowStepViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException for other view data. Name is set first, then
            // the step collection is synchronised from the view data list.
            SelectFlowStepDialogData viewDataTyped = (SelectFlowStepDialogData)viewData;

            Name = viewDataTyped.Name;

            // Lists have to be copied in their own set operation.
            _flowSteps.CopyFromViewDataCollection(this, viewDataTyped.FlowSteps);
        }

        public string Name
        {
            get { return _name; }
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }

        public UseCaseFlowStepViewModel SelectedStep
        {
            get => _selectedStep;
            set
            {
                // Reference comparison, so reassigning the same step does nothing.
                if(value != _selectedStep)
                {
                    _selectedStep = value;
                    FirePropertyChanged("SelectedStep", false);
                }
            }
        }

        /// <summary>
        /// Steps are appended directly to _flowSteps without SetParentViewModel, unlike AddChild; a
        /// null sequence throws when enumerated.
        /// </summary>
        public void AddSteps(IEnumerable<UseCaseFlowStepViewModel> steps)
        {
            foreach (UseCaseFlowStepViewModel step in steps)
            {
                _flowSteps.Add(step);
            }
        }

        /// <summary>
        /// Public route to the internal Name setter, which notifies only when the name differs.
        /// </summary>
        public void SetName(string name)
        {
            Name = name;
        }

        #region Fields

        private ObservableCompositeList _subElements;
        private string _name;
        private UseCaseFlowStepViewModel _selectedStep;
        private readonly ViewModelCollection<UseCaseFlowStepViewModel> _flowSteps = new ViewModelCollection<UseCaseFlowStepViewModel>();
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Position;
        #endregion
    }
}
