/*
 * Presents a derived requirement whose setters are all internal, so code outside the assembly can
 * only read it. CopyFromViewData fills every field from a DerivedRequirementViewData, and each
 * setter raises a change event only when the stored value differs. CurrentWorkload has no storage
 * of its own: it picks either the fixed planned workload or the accumulated one. The setters of
 * its three inputs also raise a CurrentWorkload change event next to their own. The class derives
 * from ViewModel rather than ValidatingViewModel, so no Validate runs here, and CopyFromViewData
 * is the only override that moves data.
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
    /// CopyFromViewData casts its argument to the type named here, so any other ViewData type
    /// throws InvalidCastException.
    /// </summary>
    [ViewModel(typeof(global::Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.DerivedRequirementViewData))]
    [ViewModelCommandSettings(RiaFramework.RiaViewModel.SupportedExtendedViewModelCommandKind.None, RiaFramework.RiaViewModel.SupportedExtendedViewModelCommandKind.Generic)]
    public class DerivedRequirementViewModel : ViewModel
    {
        #region Storage
                                
        private System.String _requirementName = null;
                                
        private EntityId _requirementId = null;
                                
        private System.String _requirementIdentifier = null;
                                
        private System.String _requirementStereoTypeName = null;
                                
        private EntityId _requirementStereoTypeId = null;
                                
        private System.String _requirementStereoTypeHierarchy = null;
                                
        /// <summary>
        /// The workloads start at 0 and RequirementIsFixed starts at false, so before any load
        /// CurrentWorkload returns the accumulated value, which is 0.
        /// </summary>
        private System.Int64 _requirementPlannedWorkload = 0;
                                
        private System.Boolean _requirementIsFixed = false;
                                
        private System.Int64 _requirementAccumulatedPlannedWorkload = 0;
                                
        /// <summary>
        /// No member in this class reads this count other than its own property.
        /// </summary>
        private System.Int64 _requirementContainedReqsCount = 0;
        #endregion
        #region View model properties
                                
        public string RequirementName
        {
            get
            {
                return this._requirementName;
            }
            internal set
            {
                // String != compares by value, so reloading the same name raises nothing.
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
                // EqualsIgnoreVersion reports equal to the old one stays silent.
                if ((backup_ == null && this._requirementId != null) || (backup_ != null && backup_.EqualsIgnoreVersion(this._requirementId) == false))
                {
                    this.FirePropertyChanged(nameof(this.RequirementId));
                }
            }
        }

        /// <summary>
        /// Setters only raise events for changed values, so a reload with equal data is silent.
        /// CurrentWorkload's change is raised by the setters of its inputs.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // A null viewData passes the cast and then throws NullReferenceException on the next
            // line.
            var specificViewData_ = (global::Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.DerivedRequirementViewData)viewData;
            this.RequirementName = specificViewData_.RequirementName;
            this.RequirementId = specificViewData_.RequirementId;
            this.RequirementIdentifier = specificViewData_.RequirementIdentifier;
            this.RequirementStereoTypeName = specificViewData_.RequirementStereoTypeName;
            this.RequirementStereoTypeId = specificViewData_.RequirementStereoTypeId;
            this.RequirementStereoTypeHierarchy = specificViewData_.RequirementStereoTypeHierarchy;
            // RequirementPlannedWorkload is assigned before RequirementIsFixed and the accumulated
            // workload, so a CurrentWorkload value read while its event from this line is raised
            // still uses the previous values of those two.
            this.RequirementPlannedWorkload = specificViewData_.RequirementPlannedWorkload;
            this.RequirementIsFixed = specificViewData_.RequirementIsFixed;
            this.RequirementAccumulatedPlannedWorkload = specificViewData_.RequirementAccumulatedPlannedWorkload;
            this.RequirementContainedReqsCount = specificViewData_.RequirementContainedReqsCount;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Null ids are skipped, giving zero to three entries in this order.
            if (this.EntityId != null) yield return this.EntityId;
            if (this.RequirementId != null) yield return this.RequirementId;
            if (this.RequirementStereoTypeId != null) yield return this.RequirementStereoTypeId;
            yield break;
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
                                
        public string RequirementStereoTypeName
        {
            get
            {
                return this._requirementStereoTypeName;
            }
            internal set
            {
                if (this._requirementStereoTypeName != value)
                {
                    this._requirementStereoTypeName = value;
                    this.FirePropertyChanged(nameof(this.RequirementStereoTypeName));
                }
            }
        }
        /// <summary>
        /// ID of the StereoType
        /// </summary>
        public EntityId RequirementStereoTypeId
        {
            get
            {
                return this._requirementStereoTypeId;
            }
            internal set
            {
                var backup_ = this._requirementStereoTypeId;
                this._requirementStereoTypeId = value;
                if ((backup_ == null && this._requirementStereoTypeId != null) || (backup_ != null && backup_.EqualsIgnoreVersion(this._requirementStereoTypeId) == false))
                {
                    this.FirePropertyChanged(nameof(this.RequirementStereoTypeId));
                }
            }
        }
                                
        public string RequirementStereoTypeHierarchy
        {
            get
            {
                return this._requirementStereoTypeHierarchy;
            }
            internal set
            {
                if (this._requirementStereoTypeHierarchy != value)
                {
                    this._requirementStereoTypeHierarchy = value;
                    this.FirePropertyChanged(nameof(this.RequirementStereoTypeHierarchy));
                }
            }
        }

        /// <summary>
        /// Planned Workload. Only evaluated if RequirementIsFixed is true.
        /// </summary>
        public long RequirementPlannedWorkload
        {
            get
            {
                return this._requirementPlannedWorkload;
            }
            internal set
            {
                // Integer compare, so assigning the same workload, for example 40 over 40, raises
                // neither event.
                if (this._requirementPlannedWorkload != value)
                {
                    this._requirementPlannedWorkload = value;
                    this.FirePropertyChanged(nameof(this.RequirementPlannedWorkload));
                    // Also raised when RequirementIsFixed is false, although CurrentWorkload then
                    // returns the accumulated value and has not changed.
                    this.FirePropertyChanged(nameof(this.CurrentWorkload));
                }
            }
        }
                                
        /// <summary>
        /// Selects which workload CurrentWorkload returns; changing it also raises a change
        /// event for CurrentWorkload.
        /// </summary>
        public bool RequirementIsFixed
        {
            get
            {
                return this._requirementIsFixed;
            }
            internal set
            {
                if (this._requirementIsFixed != value)
                {
                    this._requirementIsFixed = value;
                    this.FirePropertyChanged(nameof(this.RequirementIsFixed));
                    // Raised even when both workloads are equal. For example, with 8 and 8,
                    // CurrentWorkload stays 8 whichever way the flag is set.
                    this.FirePropertyChanged(nameof(this.CurrentWorkload));
                }
            }
        }
                                
        public long RequirementAccumulatedPlannedWorkload
        {
            get
            {
                return this._requirementAccumulatedPlannedWorkload;
            }
            internal set
            {
                if (this._requirementAccumulatedPlannedWorkload != value)
                {
                    this._requirementAccumulatedPlannedWorkload = value;
                    this.FirePropertyChanged(nameof(this.RequirementAccumulatedPlannedWorkload));
                    // Also raised when RequirementIsFixed is true, although CurrentWorkload then
                    // returns the planned value, which is unchanged.
                    this.FirePropertyChanged(nameof(this.CurrentWorkload));
                }
            }
        }
                                
        public long RequirementContainedReqsCount
        {
            get
            {
                return this._requirementContainedReqsCount;
            }
            internal set
            {
                if (this._requirementContainedReqsCount != value)
                {
                    // CurrentWorkload does not depend on this count, so only its own event is
                    // raised.
                    this._requirementContainedReqsCount = value;
                    this.FirePropertyChanged(nameof(this.RequirementContainedReqsCount));
                }
            }
        }

        /// <summary>
        /// Workload for this (Sub-)Requirement. Takes RequirementIsFixed into account to select between RequirementPlannedWorkload and RequirementAccumulatedPlannedWorkload
        /// </summary>
        public long CurrentWorkload
        {
            get
            {
                // Example: with planned 5 and accumulated 12, a false flag returns 12 and a true
                // flag returns 5.
                if (RequirementIsFixed == false)
                    return RequirementAccumulatedPlannedWorkload;
                else
                    return RequirementPlannedWorkload;
            }
        }
        #endregion

        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            // Yields RequirementId with no null check, so the single element is null until an id
            // is loaded.
            yield return this.RequirementId;
        }
    }
}
