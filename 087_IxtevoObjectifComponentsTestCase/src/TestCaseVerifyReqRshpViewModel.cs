/*
 * Models a verify relationship between a test case and a requirement, bound to
 * TestCaseVerifyReqRshpViewData, with generic copy and delete commands and with generic plus
 * generic-dynamic deviance commands. CopyFromViewData loads the requirement name, the test case
 * id, the requirement id, and the requirement stereotype name, id and hierarchy through their
 * setters. CopyToViewData writes back only the requirement name and the two ids. The id setters
 * store and validate on every set but notify only when the id changes ignoring version. The
 * non-null ids are observed for changes, and RequirementId is the context for deviance commands.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels
{
    #region VerifyReqRshpModel

    [ViewModel(typeof(TestCaseVerifyReqRshpViewData))]
    [ViewModelCommandSettings(
        CopyCommandSupport = SupportedExtendedViewModelCommandKind.Generic,
        DeleteCommandSupport = SupportedExtendedViewModelCommandKind.Generic,
        DevianceCommandSupport = SupportedExtendedViewModelCommandKind.GenericDynamic | SupportedExtendedViewModelCommandKind.Generic
        )]
    public class TestCaseVerifyReqRshpViewModel : ValidatingViewModel
    {        
        private string _requirementName;
        public string RequirementName
        {
            get
            {
                return this._requirementName;
            }
            set
            {
                // Equal strings skip both validation and notification.
                if (this._requirementName != value)
                {
                    var oldValue = this._requirementName;
                    this._requirementName = value;
                    this.Validate();
                    this.FirePropertyChanged("RequirementName");
                }
            }
        }



        private EntityId _testCaseId;
        public EntityId TestCaseId
        {
            get
            {
                return this._testCaseId;
            }
            set
            {
                // The new id is stored and validated on every set. The change event fires only
                // when the identity, ignoring version, differs: null to X fires, while X at one
                // version replaced by X at another version does not.
                var oldValue = this._testCaseId;
                this._testCaseId = value;
                this.Validate();
                if ((oldValue == null && _testCaseId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(this._testCaseId)))
                    this.FirePropertyChanged("TestCaseId");
            }
        }
        

        
        protected override void CopyFromViewData(ViewData viewData)
        {
            var viewDataTyped = (TestCaseVerifyReqRshpViewData)viewData;


            // Except for the two internal stereotype setters, each assignment here runs Validate
            // when it changes the value, so one load can trigger several full validation passes.
            this.RequirementName = viewDataTyped.RequirementName;
            this.TestCaseId = viewDataTyped.TestCaseId;
            this.RequirementId = viewDataTyped.RequirementId;
            this.RequirementStereoTypeName = viewDataTyped.RequirementStereoTypeName;
            this.RequirementStereoTypeId = viewDataTyped.RequirementStereoTypeId;
            this.RequirementStereoTypeHierarchy = viewDataTyped.RequirementStereoTypeHierarchy;
        }
        


        /// <summary>
        /// Each null id is skipped, so zero to four ids are yielded, in this fixed order.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
                yield return this.EntityId;
            if (this.TestCaseId != null)
                yield return this.TestCaseId;
            if (this.RequirementId != null)
                yield return this.RequirementId;
            if (this.RequirementStereoTypeId != null)
                yield return this.RequirementStereoTypeId;
        }
        


        /// <summary>
        /// Six validators run on each call, refreshing the error entries of all six properties
        /// whichever one changed.
        /// </summary>
        protected override void Validate()
        {
            this.ValidateTestCaseId();
            this.ValidateRequirementId();
            this.ValidateRequirementName();
            this.ValidateRequirementStereoTypeName();
            this.ValidateRequirementStereoTypeId();
            this.ValidateRequirementStereoTypeHierarchy();
        }



        /// <summary>
        /// errorMessage is never assigned, so this clears any error for RequirementName; the other
        /// validators in this class follow the same pattern.
        /// </summary>
        private void ValidateRequirementName()
        {
            string errorMessage = null;

            this.SetValidationError("RequirementName", errorMessage);
        }
        
        private void ValidateServerElementId()
        {
            string errorMessage = null;

            this.SetValidationError("ServerElementId", errorMessage);
        }


        /// <summary>
        /// Only these three values go back to the view data; the stereotype name, id and hierarchy
        /// are loaded but not written here.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var viewDataTyped = (TestCaseVerifyReqRshpViewData)viewData;

            viewDataTyped.RequirementName = this.RequirementName;
            viewDataTyped.TestCaseId = this.TestCaseId;
            viewDataTyped.RequirementId = this.RequirementId;
        }



        private EntityId _requirementId;
        public EntityId RequirementId
        {
            get
            {
                return this._requirementId;
            }
            // Follows the same rule as TestCaseId: the id is always stored and validated, and a
            // change is announced only when the id changes ignoring version.
            set
            {
                var oldValue = this._requirementId;
                this._requirementId = value;
                this.Validate();
                if ((oldValue == null && _requirementId  != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(this._requirementId)))
                    this.FirePropertyChanged("RequirementId");
            }
        }
        

        
        private void ValidateRequirementId()
        {
            string errorMessage = null;

            this.SetValidationError("RequirementId", errorMessage);
        }



        private void ValidateTestCaseId()
        {
            string errorMessage = null;

            this.SetValidationError("TestCaseId", errorMessage);
        }

        private string _requirementStereoTypeName;
        public string RequirementStereoTypeName
        {
            get
            {
                return this._requirementStereoTypeName;
            }
            // The setter is internal and calls no Validate, so only this assembly can change the
            // value, and doing so leaves the validation state untouched.
            internal set
            {
                if (this._requirementStereoTypeName != value)
                {
                    this._requirementStereoTypeName = value;
                    this.FirePropertyChanged("RequirementStereoTypeName");
                }
            }
        }



        private EntityId _requirementStereoTypeId;
        public EntityId RequirementStereoTypeId
        {
            get
            {
                return this._requirementStereoTypeId;
            }
            // Follows the same identity-change rule as the other ids, but without a Validate call.
            internal set
            {
                var oldValue = this._requirementStereoTypeId;
                this._requirementStereoTypeId = value;
                if ((oldValue == null && _requirementStereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(this._requirementStereoTypeId)))
                    this.FirePropertyChanged("RequirementStereoTypeId");
            }
        }
        
        
        
        private void ValidateRequirementStereoTypeName()
        {
            string errorMessage = null;

            this.SetValidationError("RequirementStereoTypeName", errorMessage);
        }
        


        private void ValidateRequirementStereoTypeId()
        {
            string errorMessage = null;

            this.SetValidationError("RequirementStereoTypeId", errorMessage);
        }

        private string _requirementStereoTypeHierarchy;
        public string RequirementStereoTypeHierarchy
        {
            get
            {
                return this._requirementStereoTypeHierarchy;
            }
            // This stereotype setter is public and validates, unlike the name and id stereotype
            // setters above.
            set
            {
                if (this._requirementStereoTypeHierarchy != value)
                {
                    var oldValue = this._requirementStereoTypeHierarchy;
                    this._requirementStereoTypeHierarchy = value;
                    this.Validate();
                    this.FirePropertyChanged("RequirementStereoTypeHierarchy");
                }
            }
        }
        
        
        
        private void ValidateRequirementStereoTypeHierarchy()
        {
            string errorMessage = null;

            this.SetValidationError("RequirementStereoTypeHierarchy", errorMessage);
        }

        /// <summary>
        /// Yields exactly one value, RequirementId, even when it is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            yield return this.RequirementId;
        }
    }
    #endregion VerifyReqRshpModel
}
