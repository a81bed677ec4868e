/*
 * Backs a labeled form control for the steps of a test case and holds one
 * FormDataExtensionTestStepsViewModel child. View data comes in through CopyFromViewData, which
 * builds or reuses the child via ViewModelFactory and assigns it through the
 * TestStepsDataExtension setter. It goes back out through CopyToViewData, which asks the child for
 * its own view data. The framework also reaches the child through AddChild and GetChildren under
 * the name "TestStepsDataExtension".
 */
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Linq;


namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
    /// <summary>
    /// The control depends on the TestCase type named in the string, and TestCaseSteps is its one
    /// supported pseudo property.
    /// </summary>
    [ViewModel(typeof(FormControlTestStepsViewData))]
    [FormControl(usability: UsabilityKind.Enabled, weight: 9223372036854775807L, supportedPseudoProperties: new[] {"TestCaseSteps"}, toolboxGroup: ToolboxGroupKind.Relationship, dependingObjectifType: "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase", controlContextAvailability: FormControlContextAvailabilityKind.All)]
    public class FormControlTestStepsViewModel : FormControlLabeledViewModel
    {
        // Filled either by the setter or directly by AddChild; null when the view data has no
        // extension.
        private FormDataExtensionTestStepsViewModel _testStepsDataExtension;
        /// <summary>
        /// Gets or sets the TestStepsDataExtension.
        /// </summary>
        public FormDataExtensionTestStepsViewModel  TestStepsDataExtension
        {
            get
            {
                return _testStepsDataExtension;
            }
            set
            {
                // Reference comparison guards the block. The parent is set before Validate and the
                // change event, and assigning null only clears the field.
                if (_testStepsDataExtension != value)
                {
                    _testStepsDataExtension = value;
                    if(_testStepsDataExtension != null) _testStepsDataExtension.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged(nameof(TestStepsDataExtension));
                }
            }
        }
    
        protected override void Validate()
        {
            // Base validation runs first; the extension step passes a null error for its name.
            base.Validate();
            ValidateTestStepsDataExtension();
        }
        private void ValidateTestStepsDataExtension()
        {
            string validationError = null;
            SetValidationError("TestStepsDataExtension", validationError);
        }
        
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            // The child is added even when it is null, so the list can then hold a null entry.
            children.Add(_testStepsDataExtension);
            return children;
        }
    
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "TestStepsDataExtension")
            {
                // Direct field assignment skips the setter, so neither Validate nor a change event
                // runs. The parent link below is set for every child, whichever branch took it.
                _testStepsDataExtension = (FormDataExtensionTestStepsViewModel)childViewModel;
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
            FormControlTestStepsViewData typedViewData = (FormControlTestStepsViewData)viewData;
            // A null extension in the view data clears the property; otherwise the factory returns
            // a view model for it with this control as parent.
            TestStepsDataExtension = typedViewData.TestStepsDataExtension != null ? ViewModelFactory.GetOrCreate<FormDataExtensionTestStepsViewModel>(this, typedViewData.TestStepsDataExtension) : null;
        }
        protected override void CopyToViewData(ViewData viewData)
        {
            base.CopyToViewData(viewData);
            FormControlTestStepsViewData typedViewData = (FormControlTestStepsViewData)viewData;
            // Mirrors CopyFromViewData: null is written for a missing child, otherwise the child's
            // own FormDataExtensionTestStepsViewData.
            typedViewData.TestStepsDataExtension = TestStepsDataExtension != null ? TestStepsDataExtension.GetViewData<FormDataExtensionTestStepsViewData>() : null;
        }
    
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Lazy iterator yielding this control's EntityId first, when set, then each id from
            // the base.
            if (EntityId != null) yield return EntityId;
            foreach (var item in base.GetObservedEntityIds())
                yield return item;
        }
        /// <summary>
        /// Is visible label choosen by default when the control is added to the pane. (null - no label visible by default)
        /// </summary>
        public override global::Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums.LabelLocationKind? GetInitialVisibleLabel => global::Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums.LabelLocationKind.Top;
        // A new list is built on every read.
        public override List<string> FrequentlyUsedCollectionProperties => new List<string>
        {
            "Labels.Left",
            "Labels.Top",
        };
        public override string DefaultPropertyFromCollectionProperties => "Labels.Top";
        public override Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums.StretchingKind PreferedStretching => Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums.StretchingKind.Both;
    }
}
