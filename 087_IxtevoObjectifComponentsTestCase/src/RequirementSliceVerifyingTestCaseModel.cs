/*
 * Presents one test case that verifies a requirement slice as an editable, validating view model
 * bound to RequirementSliceVerifyingTestCaseData. CopyFromViewData loads the source test case
 * name, the source test case id and the stereotype hierarchy through the property setters, so each
 * loaded value is validated and announced. CopyToViewData writes back only the name and the id.
 * Every setter calls Validate, which refreshes the validation entry of all three properties. The
 * source test case id is also reported as an observed entity and as the context for deviance
 * commands.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels
{
    #region RequirementSliceVerifyingTestCaseModel

    /// <summary>
    /// Binds this model to its view data type and allows both generic and dynamic delete commands.
    /// </summary>
    [ViewModel(typeof(RequirementSliceVerifyingTestCaseData))]
    [ViewModelCommandSettings(DeleteCommandSupport = SupportedExtendedViewModelCommandKind.Generic | SupportedExtendedViewModelCommandKind.Dynamic)]
    public class RequirementSliceVerifyingTestCaseModel : ValidatingViewModel
    {        
        private string _sourceTestCaseName;
        public string SourceTestCaseName
        {
            get
            {
                return this._sourceTestCaseName;
            }
            set
            {
                // Equal strings, including two nulls, return early, so neither validation nor
                // notification runs.
                if (this._sourceTestCaseName != value)
                {
                    var oldValue = this._sourceTestCaseName;
                    this._sourceTestCaseName = value;
                    this.Validate();
                    this.FirePropertyChanged("SourceTestCaseName");
                }
            }
        }



        private EntityId _sourceTestCaseId;
        public EntityId SourceTestCaseId
        {
            get
            {
                return this._sourceTestCaseId;
            }
            set
            {
                var oldValue = this._sourceTestCaseId;
                this._sourceTestCaseId = value;
                this.Validate();
                // The new id is stored and Validate runs on every set, but the change event fires
                // only when the identity changes ignoring version. Null to X fires, while X at one
                // version replaced by X at another version stores the new id silently.
                if ((oldValue == null && _sourceTestCaseId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(this._sourceTestCaseId)))
                    this.FirePropertyChanged("SourceTestCaseId");
            }
        }
        
        /// <summary>
        /// All three validators run whichever property changed, so a single setter refreshes the
        /// error entry of every property.
        /// </summary>
        protected override void Validate()
        {
            this.ValidateSourceTestCaseName();
            this.ValidateSourceTestCaseId();
            this.ValidateStereoTypeHierarchy();
        }

        /// <summary>
        /// errorMessage is never assigned, so this clears any error recorded for
        /// SourceTestCaseName; the other validators in this class follow the same pattern.
        /// </summary>
        private void ValidateSourceTestCaseName()
        {
            string errorMessage = null;

            this.SetValidationError("SourceTestCaseName", errorMessage);
        }
        


        private void ValidateSourceTestCaseId()
        {
            string errorMessage = null;

            this.SetValidationError("SourceTestCaseId", errorMessage);
        }



        protected override void CopyFromViewData(ViewData viewData)
        {
            var viewDataTyped = (RequirementSliceVerifyingTestCaseData)viewData;


            // Assigning through the setters rather than the fields means each loaded value is
            // validated and raised to bound views when it differs.
            this.SourceTestCaseName = viewDataTyped.SourceTestCaseName;
            this.SourceTestCaseId = viewDataTyped.SourceTestCaseId;
            this.StereoTypeHierarchy = viewDataTyped.StereoTypeHierarchy;
        }



        /// <summary>
        /// Only the name and the id go back to the view data; StereoTypeHierarchy is loaded but not
        /// written here.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var viewDataTyped = (RequirementSliceVerifyingTestCaseData)viewData;

            viewDataTyped.SourceTestCaseName = this.SourceTestCaseName;
            viewDataTyped.SourceTestCaseId = this.SourceTestCaseId;
        }
        



        /// <summary>
        /// Null ids are skipped, so this yields zero, one or two ids.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
                yield return this.EntityId;
            if (this.SourceTestCaseId != null)
                yield return this.SourceTestCaseId;
        }

        private string _stereoTypeHierarchy;
        public string StereoTypeHierarchy
        {
            get
            {
                return this._stereoTypeHierarchy;
            }
            set
            {
                if (this._stereoTypeHierarchy != value)
                {
                    var oldValue = this._stereoTypeHierarchy;
                    this._stereoTypeHierarchy = value;
                    this.Validate();
                    this.FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        private void ValidateStereoTypeHierarchy()
        {
            string errorMessage = null;

            this.SetValidationError("StereoTypeHierarchy", errorMessage);
        }

        /// <summary>
        /// Yields exactly one value, which is null when no source test case is set.
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            yield return SourceTestCaseId;
        }

    }
    #endregion RequirementSliceVerifyingTestCaseModel
}
