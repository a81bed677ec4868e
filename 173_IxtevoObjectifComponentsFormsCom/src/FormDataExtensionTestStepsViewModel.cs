/*
 * Holds the steps of a test case as a form data extension. A private ViewModelCollection is
 * exposed read-only as TestCaseSteps and is observed from construction. Steps arrive either in
 * bulk from view data in CopyFromViewData or one by one through AddChild under the name
 * "TestCaseSteps", and GetChildren returns them after the base children.
 */
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;


namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
    [ViewModel(typeof(FormDataExtensionTestStepsViewData))]
    public class FormDataExtensionTestStepsViewModel : FormDataExtensionViewModel
    {
        /// <summary>
        /// A read-only wrapper over _testCaseSteps, so it reflects every add and remove made to
        /// that collection.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> TestCaseSteps { get; private set; }
        /// <summary>
        /// Top level ancestor's full class name
        /// </summary>
        protected override string ParentTypeFullName => "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas.TestCaseDialogData";
        /// <summary>
        /// Field initializers run before the constructor body, so this collection already exists
        /// when it is wrapped and observed there.
        /// </summary>
        private ViewModelCollection<ViewModel> _testCaseSteps = new ViewModelCollection<ViewModel>();
    
        public FormDataExtensionTestStepsViewModel()
        {
            // The wrapper and ObserveChildren both take the same collection instance, so it must
            // not be replaced later.
            TestCaseSteps = new ReadOnlyObservableCollection<ViewModel>(_testCaseSteps);
            ObserveChildren(_testCaseSteps);
        }
    
        protected override void Validate()
        {
            base.Validate();
            ValidateTestCaseSteps();
        }
        
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            // Steps are appended after the base children, in collection order.
            children.AddRange(_testCaseSteps.Cast<ViewModel>());
            return children;
        }
    
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "TestCaseSteps")
            {
                // No duplicate check is made here; the same child passed twice would be added
                // twice.
                _testCaseSteps.Add(childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }
    
        protected override void CopyFromViewData(ViewData viewData)
        {
            base.CopyFromViewData(viewData);
            FormDataExtensionTestStepsViewData typedViewData = (FormDataExtensionTestStepsViewData)viewData;
            // Base data is copied first, then the steps collection is filled from the view data's
            // TestCaseSteps with this instance passed along.
            _testCaseSteps.CopyFromViewDataCollection(this, typedViewData.TestCaseSteps);
        }
        protected override void CopyToViewData(ViewData viewData)
        {
            base.CopyToViewData(viewData);
            // Only the base class writes anything on the way out.
            FormDataExtensionTestStepsViewData typedViewData = (FormDataExtensionTestStepsViewData)viewData;
        }
    
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Lazy iterator: this instance's EntityId first, when set, then the base ids.
            if (EntityId != null) yield return EntityId;
            foreach (var item in base.GetObservedEntityIds())
                yield return item;
        }
        private void ValidateTestCaseSteps()
        {
            string validationError = null;
            SetValidationError("TestCaseSteps", validationError);
        }
    }
}
