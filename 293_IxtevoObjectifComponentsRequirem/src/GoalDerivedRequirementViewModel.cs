/*
 * Presents a requirement's name, identifier, id and stereotype data loaded from a
 * GoalDerivedRequirementViewData. Every setter is internal and raises a change event only when the
 * value changes: strings are compared by value and ids through EqualsIgnoreVersion. The class
 * derives from ViewModel, runs no validation and only loads data in. GetObservedEntityIds lists
 * the non-null ids, and GetDevianceCommandContextEntityIds yields RequirementId.
 */
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    #region Partial classes

    #endregion

    /// <summary>
    /// CopyFromViewData casts to the type named here, so any other ViewData type throws
    /// InvalidCastException.
    /// </summary>
    [ViewModel(typeof(global::Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.GoalDerivedRequirementViewData))]
    [ViewModelCommandSettings(RiaFramework.RiaViewModel.SupportedExtendedViewModelCommandKind.None, RiaFramework.RiaViewModel.SupportedExtendedViewModelCommandKind.Generic)]
    public class GoalDerivedRequirementViewModel : ViewModel
    {
        #region Storage
                                
        private System.String _requirementIdentifier = null;
                                
        private System.String _requirementName = null;
                                
        private System.String _stereoTypeName = null;
                                
        private EntityId _requirementId = null;
                                
        private EntityId _stereoTypeId = null;
                                
        private System.String _stereoTypeHierarchy = null;
        #endregion

        protected override void CopyFromViewData(ViewData viewData)
        {
            // A null viewData passes the cast and then throws NullReferenceException on the first
            // member read.
            var specificViewData_ = (global::Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.GoalDerivedRequirementViewData)viewData;
            // Because each setter checks for a change first, reloading identical data raises no
            // events at all.
            this.RequirementName = specificViewData_.RequirementName;
            this.RequirementId = specificViewData_.RequirementId;
            this.RequirementIdentifier = specificViewData_.RequirementIdentifier;
            this.StereoTypeName = specificViewData_.StereoTypeName;
            this.StereoTypeId = specificViewData_.StereoTypeId;
            this.StereoTypeHierarchy = specificViewData_.StereoTypeHierarchy;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Null ids are skipped, giving zero to three entries in this order.
            if (this.EntityId != null) yield return this.EntityId;
            if (this.RequirementId != null) yield return this.RequirementId;
            if (this.StereoTypeId != null) yield return this.StereoTypeId;
            yield break;
        }
        #region View model properties
                                
        public string RequirementName
        {
            get
            {
                return this._requirementName;
            }
            internal set
            {
                // String != compares by value, so the same name raises nothing.
                if (this._requirementName != value)
                {
                    this._requirementName = value;
                    this.FirePropertyChanged(nameof(this.RequirementName));
                }
            }
        }
                                
        public EntityId RequirementId
        {
            get
            {
                return this._requirementId;
            }
            internal set
            {
                // Keeps the old id so it can be compared after the field is overwritten.
                var backup_ = this._requirementId;
                this._requirementId = value;
                // Null to an id raises the event, null to null stays silent, and an id that
                // EqualsIgnoreVersion reports equal stays silent.
                if ((backup_ == null && this._requirementId != null) || (backup_ != null && backup_.EqualsIgnoreVersion(this._requirementId) == false))
                {
                    this.FirePropertyChanged(nameof(this.RequirementId));
                }
            }
        }
                                
        public string RequirementIdentifier
        {
            get
            {
                return this._requirementIdentifier;
            }
            internal set
            {
                if (this._requirementIdentifier != value)
                {
                    this._requirementIdentifier = value;
                    this.FirePropertyChanged(nameof(this.RequirementIdentifier));
                }
            }
        }
                                
        public string StereoTypeName
        {
            get
            {
                return this._stereoTypeName;
            }
            internal set
            {
                if (this._stereoTypeName != value)
                {
                    this._stereoTypeName = value;
                    this.FirePropertyChanged(nameof(this.StereoTypeName));
                }
            }
        }
        /// <summary>
        /// StereoType of the Requirement.
        /// </summary>
        public EntityId StereoTypeId
        {
            get
            {
                return this._stereoTypeId;
            }
            internal set
            {
                var backup_ = this._stereoTypeId;
                this._stereoTypeId = value;
                // Same change test as RequirementId: an id reported equal, or null replacing null,
                // raises no event.
                if ((backup_ == null && this._stereoTypeId != null) || (backup_ != null && backup_.EqualsIgnoreVersion(this._stereoTypeId) == false))
                {
                    this.FirePropertyChanged(nameof(this.StereoTypeId));
                }
            }
        }
                                
        public string StereoTypeHierarchy
        {
            get
            {
                return this._stereoTypeHierarchy;
            }
            internal set
            {
                // Raises its event only when the hierarchy string differs by value.
                if (this._stereoTypeHierarchy != value)
                {
                    this._stereoTypeHierarchy = value;
                    this.FirePropertyChanged(nameof(this.StereoTypeHierarchy));
                }
            }
        }
        #endregion
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            // No null check, so the single element is null until RequirementId is loaded.
            yield return this.RequirementId;
        }

    }
}
