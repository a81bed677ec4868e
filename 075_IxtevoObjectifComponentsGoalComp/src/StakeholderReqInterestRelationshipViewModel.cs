/*
 * Holds one relationship between a stakeholder and a target element: a name, stereotype data, a
 * weight and a query-only flag. Setters that change a value rerun Validate for all seven
 * properties before they notify listeners. Weight is the only property whose validator can report
 * an error; that check is delegated to StakeholderReqInterestRshipValidator. CopyFromViewData and
 * CopyToViewData move values to and from StakeholderReqInterestRelationshipViewData, and
 * GetObservedEntityIds lists the non-null ids involved.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Validation;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    [ViewModel(typeof(StakeholderReqInterestRelationshipViewData))]
    public class StakeholderReqInterestRelationshipViewModel: ValidatingViewModel
    {   
        /// <summary>
        /// EntityId fields here use the EqualsIgnoreVersion notification rule; the other fields use
        /// plain inequality.
        /// </summary>
        private string _name;
        private string _stereoTypeName;
        private EntityId _stakeholderId;
        private EntityId _stereoTypeId;
        private long _weight;
        private bool _isQueryOnly;
        private EntityId _targetElementId;

        public string Name{
            get{
                return _name;
            }
            set{
                if (_name!=value) {
                  string oldValue = _name;
                  _name = value;
                   Validate();
                  FirePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// This internal setter skips Validate and only notifies, and CopyToViewData does not write
        /// the value back.
        /// </summary>
        public string StereoTypeName{
            get{
                return _stereoTypeName;
            }
            internal set{
                if (_stereoTypeName!=value) {
                   _stereoTypeName = value;
                  FirePropertyChanged("StereoTypeName");
                }
            }
        }

        /// <summary>
        /// Always stores and revalidates, but it notifies only when null becomes non-null or when
        /// EqualsIgnoreVersion reports a different id. Null to null stays silent.
        /// </summary>
        public EntityId StakeholderId{
            get{
                return _stakeholderId;
            }
            set{
                EntityId oldValue = _stakeholderId;
                _stakeholderId = value;
               Validate();
               if ((oldValue == null && _stakeholderId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stakeholderId)))
                {
                   FirePropertyChanged("StakeholderId");
                }
            }
        }

        /// <summary>
        /// Same id rule as StakeholderId.
        /// </summary>
        public EntityId StereoTypeId{
            get{
                return _stereoTypeId;
            }
            set{
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
               Validate();
               if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                   FirePropertyChanged("StereoTypeId");
                }
            }
        }

        /// <summary>
        /// A changed weight triggers Validate, which re-runs the weight check below against the new
        /// value.
        /// </summary>
        public long Weight{
            get{
                return _weight;
            }
            set{
                if (_weight!=value) {
                  long oldValue = _weight;
                  _weight = value;
                   Validate();
                  FirePropertyChanged("Weight");
                }
            }
        }

        /// <summary>
        /// Runs all seven validators; only ValidateWeight can produce a non-null error.
        /// </summary>
        protected override void Validate() {
        	// Simple properties
         ValidateName();
         ValidateStereoTypeName();
         ValidateStakeholderId();
         ValidateStereoTypeId();
         ValidateWeight();
         ValidateIsQueryOnly();
         ValidateTargetElementId();
        }

        private void ValidateName() {
            string error = null;
            SetValidationError("Name", error);
        }

        private void ValidateStereoTypeName() {
            string error = null;
            SetValidationError("StereoTypeName", error);
        }

        private void ValidateStakeholderId() {
            string error = null;
            SetValidationError("StakeholderId", error);
        }
        private void ValidateStereoTypeId() {
            string error = null;
            SetValidationError("StereoTypeId", error);
        }
       /// <summary>
       /// The out parameter overwrites the initial null, and whatever the validator returns, a
       /// message or null, is stored under "Weight". Since every changing setter calls Validate,
       /// the weight error is recomputed from _weight even when another property changes.
       /// </summary>
       private void ValidateWeight() {
            string error = null;
           StakeholderReqInterestRshipValidator.ValidateWeight(_weight, out error);
           SetValidationError("Weight", error);
        }
	
        /// <summary>
        /// Copies through the setters, so each changed value revalidates and notifies; a wrong
        /// view-data type throws InvalidCastException at the cast.
        /// </summary>
        protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData) {
            StakeholderReqInterestRelationshipViewData data = (StakeholderReqInterestRelationshipViewData)viewData;
            this.Name = data.Name;
            this.StereoTypeName = data.StereoTypeName;
            this.StakeholderId = data.StakeholderId;
            this.StereoTypeId = data.StereoTypeId;
            this.Weight = data.Weight;
            this.IsQueryOnly = data.IsQueryOnly;
            this.TargetElementId = data.TargetElementId;
        }

        /// <summary>
        /// Writes every property except StereoTypeName.
        /// </summary>
        protected override void CopyToViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData) {
            StakeholderReqInterestRelationshipViewData data = (StakeholderReqInterestRelationshipViewData)viewData;
            data.Name = this.Name;
            data.StakeholderId = this.StakeholderId;
            data.StereoTypeId = this.StereoTypeId;
            data.Weight = this.Weight;
            data.TargetElementId = this.TargetElementId;
            data.IsQueryOnly = this.IsQueryOnly;
        }

        /// <summary>
        /// Yields up to four ids in order (own, stakeholder, stereotype, target element), skipping
        /// nulls.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds() {
            if (this.EntityId != null) {
                yield return this.EntityId;
            }
            if (this.StakeholderId != null) {
                yield return this.StakeholderId;
            }
            if (this.StereoTypeId != null) {
                yield return this.StereoTypeId;
            }
            if (this.TargetElementId != null) {
                yield return this.TargetElementId;
            }
        }

        /// <summary>
        /// The bool setter ignores equal values, so setting the same flag again neither revalidates
        /// nor notifies.
        /// </summary>
        public bool IsQueryOnly{
            get{
                return _isQueryOnly;
            }
            set{
                if (_isQueryOnly!=value) {
                  bool oldValue = _isQueryOnly;
                  _isQueryOnly = value;
                   Validate();
                  FirePropertyChanged("IsQueryOnly");
                }
            }
        }
	
        private void ValidateIsQueryOnly() {
            string error = null;
            SetValidationError("IsQueryOnly", error);
        }

        private void ValidateTargetElementId() {
            string error = null;
            SetValidationError("TargetElementId", error);
        }

        /// <summary>
        /// Same id rule as StakeholderId, so a null-to-null assignment raises no event.
        /// </summary>
        public EntityId TargetElementId{
            get{
                return _targetElementId;
            }
            set{
                EntityId oldValue = _targetElementId;
                _targetElementId = value;
               Validate();
               if ((oldValue == null && _targetElementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_targetElementId)))
                {
                   FirePropertyChanged("TargetElementId");
                }
            }
        }
    }
}
