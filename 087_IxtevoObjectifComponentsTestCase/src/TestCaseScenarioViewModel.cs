/*
 * Represents a test-case scenario: a name, a position with its position-element id, and a
 * collection of step view models. The steps live in a private ViewModelCollection that is exposed
 * read-only through TestCaseScenarioSteps, which is also the only list placed in the SubElements
 * composite. Steps are added through CreateItemInTestCaseScenarioSteps or AddChild and removed
 * through RemoveItemFromTestCaseScenarioSteps. CopyFromViewData loads the scalar values and then
 * the step collection from TestCaseScenarioViewData, and CopyToViewData writes them back, turning
 * each step into its own view data. The Name, Position and ElementPositionId setters rerun all
 * five checks.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels
{
    [ViewModel(typeof(TestCaseScenarioViewData))]
    public class TestCaseScenarioViewModel: ValidatingViewModel
    {
        string _name;
        /// <summary>
        /// Holds the steps; every change goes through this collection, and the public wrapper only
        /// reflects it.
        /// </summary>
        readonly ViewModelCollection<TestCaseScenarioStepViewModel> _testCaseScenarioSteps = 
                                    new ViewModelCollection<TestCaseScenarioStepViewModel>();
        public ReadOnlyObservableCollection<TestCaseScenarioStepViewModel> TestCaseScenarioSteps { get; private set; }

        public TestCaseScenarioViewModel()
        {
            // This must run before InitSubElements, which adds TestCaseScenarioSteps to the
            // composite list; if the order were swapped, the composite would receive null.
            TestCaseScenarioSteps = new ReadOnlyObservableCollection<TestCaseScenarioStepViewModel>(_testCaseScenarioSteps);
            InitSubElements();

            // 子として構築することで、SetParent も ConversationData の適用も自動化する。
            ObserveChildren(_testCaseScenarioSteps);
        }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name == value) return;
                _name = value;
                Validate();
                FirePropertyChanged("Name");
            }
        }

        ObservableCompositeList _subElements;
        public ObservableCompositeList SubElements { get { return _subElements; } }
        void InitSubElements()
        {
            // The composite is built in a local variable and assigned at the end, so _subElements
            // is set only once it already contains the steps list.
            var tmpSubElements = new ObservableCompositeList();
            tmpSubElements.AddList(TestCaseScenarioSteps);

            _subElements = tmpSubElements;
        }
        /// <summary>
        /// Defaults to sorting by position; the setter only notifies and does not run Validate.
        /// </summary>
        TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Position;
        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get
            {
                return _subElementsSortCriteria;
            }
            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged("SubElementsSortCriteria");
                }
            }

        }
        public TestCaseScenarioStepViewModel CreateItemInTestCaseScenarioSteps(bool localInitialization)
        {
            TestCaseScenarioStepViewModel item;
            // When localInitialization is true, the step is created here and initialised with this
            // scenario's EntityId and this model. Otherwise ViewModelService.InitViewModel builds
            // it with this scenario passed in, and in both cases the item is then added and
            // returned.
            if (localInitialization)
            {
                item = new TestCaseScenarioStepViewModel();
                item.InitNew(EntityId, this);
            }
            else
                item = ViewModelService.InitViewModel<TestCaseScenarioStepViewModel>(this);

            // This uses the Add overload that takes this scenario as its first argument, unlike
            // the single-argument Add used in AddChild.
            _testCaseScenarioSteps.Add(this, item);
            return item;
        }

        public void RemoveItemFromTestCaseScenarioSteps(TestCaseScenarioStepViewModel item)
        {
            // Removes the item from the backing collection; the read-only TestCaseScenarioSteps
            // wrapper reflects the change because it wraps that same collection.
            _testCaseScenarioSteps.Remove(item);
        }

        protected override void Validate()
        {
            ValidateName();
            ValidateTestCaseScenarioSteps();
            ValidateSubElementsSortCriteria();
            ValidatePosition();
            ValidateElementPositionId();
        }

        void ValidateName()
        {
            string errorMessage = null;
            SetValidationError("Name", errorMessage);
        }

        protected override List<ViewModel> GetChildren()
        {
            var basics = base.GetChildren();
            // Each step is reported as a child, in collection order, after the children the base
            // class returns.
            basics.AddRange(_testCaseScenarioSteps.Cast<ViewModel>());
            return basics;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                
                // A child added under the name TestCaseScenarioSteps is appended to the steps, and
                // any other name is handled by the base class; the parent is set afterwards in
                // both cases.
                case "TestCaseScenarioSteps": _testCaseScenarioSteps.Add((TestCaseScenarioStepViewModel)childViewModel); break;
                default: base.AddChild(childViewModel, propertyName); break;
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (TestCaseScenarioViewData)viewData;

            Name = data.Name;
            // The scalar values go through their setters first, each validating and notifying on
            // change, and only then is the step collection synchronised from the view data's
            // steps.
            Position = data.Position;
            ElementPositionId = data.ElementPositionId;
            _testCaseScenarioSteps.CopyFromViewDataCollection<TestCaseScenarioStepViewData>(this, data.TestCaseScenarioSteps);
        }
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (TestCaseScenarioViewData)viewData;
            data.Name = Name;
            data.Position = Position;
            data.ElementPositionId = ElementPositionId;
            // Replaces the view data's step list with one built from the current steps.
            data.TestCaseScenarioSteps = _testCaseScenarioSteps. GetViewDataCollection<TestCaseScenarioStepViewData>();
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields the scenario's own id and the position element's id, each only when it is
            // set.
            if (EntityId != null) yield return EntityId;
            if (ElementPositionId != null) yield return ElementPositionId;
        }

        void ValidateSubElementsSortCriteria()
        {
            string errorMessage = null;
            SetValidationError("SubElementsSortCriteria", errorMessage);
        }


        /// <summary>
        /// 要素定義順
        /// </summary>
        long _position;

        /// <summary>
        /// Position
        /// 要素定義順
        /// </summary>
        public long Position
        {
            get
            {
                return _position;
            }
            set
            {
                if (_position == value) return;
                _position = value;
                Validate();
                FirePropertyChanged("Position");
            }
        }

        /// <summary>
        /// Position oder 
        /// </summary>
        EntityId _elementPositionId;

        /// <summary>
        /// ElementPositionId
        /// Position oder 
        /// </summary>
        public EntityId ElementPositionId
        {
            get
            {
                return _elementPositionId;
            }
            set
            {
                // There is no early return: every assignment stores the id and revalidates, while
                // the event fires only for a change from null to an id or for an id that differs
                // ignoring version.
                var oldValue = _elementPositionId;
                _elementPositionId = value;
                Validate();
                if (oldValue == null && _elementPositionId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_elementPositionId))
                {
                    FirePropertyChanged("ElementPositionId");
                }
            }
        }

        void ValidatePosition()
        {
            string errorMessage = null;
            SetValidationError("Position", errorMessage);
        }

        void ValidateElementPositionId()
        {
            string errorMessage = null;
            SetValidationError("ElementPositionId", errorMessage);
        }

        void ValidateTestCaseScenarioSteps()
        {
            string errorMessage = null;
            SetValidationError("TestCaseScenarioSteps", errorMessage);
        }
    }
}
