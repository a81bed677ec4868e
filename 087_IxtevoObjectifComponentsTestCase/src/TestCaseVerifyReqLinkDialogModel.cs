/*
 * Models a dialog for linking a test case to a requirement it verifies, wrapping a single
 * TestCaseVerifyReqRshpDialogModel as SemanticElement. CopyFromViewData resolves that child
 * through ViewModelFactory, and CopyToViewData writes the child's view data back, so the dialog
 * round-trips through TestCaseVerifyReqLinkDialogData. Setting the child parents it to this
 * dialog, validates and raises a change event. Read-only state is taken from the child.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels
{
    #region VerifyReqLinkDialogModel

    [ViewModel(typeof(TestCaseVerifyReqLinkDialogData))]
    public class TestCaseVerifyReqLinkDialogModel : ValidatingViewModel
    {
        private TestCaseVerifyReqRshpDialogModel _semanticElement;
        public TestCaseVerifyReqRshpDialogModel SemanticElement
        {
            get
            {
                return this._semanticElement;
            }
            set
            {
                // The comparison is by reference, so assigning the same instance does nothing.
                if (this._semanticElement != value)
                {
                    this._semanticElement = value;

                    if (this._semanticElement != null)
                        this._semanticElement.SetParentViewModel(this);

                    this.Validate();
                    this.FirePropertyChanged("SemanticElement");
                }
            }
        }
        
        /// <summary>
        /// Computed on each read from the child; it is false when no SemanticElement is set.
        /// </summary>
        public bool IsReadOnly
        {
            get { return (SemanticElement != null && SemanticElement.IsReadOnly); }
        }
        
        /// <summary>
        /// Only SemanticElement is validated, and its validator clears the entry because
        /// errorMessage stays null.
        /// </summary>
        protected override void Validate()
        {
            this.ValidateSemanticElement();
        }



        private void ValidateSemanticElement()
        {
            string errorMessage = null;

            this.SetValidationError("SemanticElement", errorMessage);
        }

        /// <summary>
        /// Adds the wrapped child so framework traversals of this dialog reach it.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var viewModels = base.GetChildren();
            viewModels.Add(this._semanticElement);
            return viewModels;
        }



        /// <summary>
        /// Unlike the setter, the SemanticElement case here skips Validate and the change event.
        /// The child is parented to this dialog in every case.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "SemanticElement":
                    this._semanticElement = (TestCaseVerifyReqRshpDialogModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }



        protected override void CopyFromViewData(ViewData viewData)
        {
            var viewDataTyped = (TestCaseVerifyReqLinkDialogData)viewData;


            this.SemanticElement = viewDataTyped.SemanticElement != null ? ViewModelFactory.GetOrCreate<TestCaseVerifyReqRshpDialogModel>(this, viewDataTyped.SemanticElement) : null;
        }



        protected override void CopyToViewData(ViewData viewData)
        {
            var viewDataTyped = (TestCaseVerifyReqLinkDialogData)viewData;


            // The child's view data is requested typed as TestCaseVerifyReqRshpDialogData; a
            // missing child writes null.
            viewDataTyped.SemanticElement = this.SemanticElement != null ? this.SemanticElement.GetViewData<TestCaseVerifyReqRshpDialogData>() : null;
        }
        



        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
                yield return this.EntityId;
        }
    }

    #endregion VerifyReqLinkDialogModel
}
