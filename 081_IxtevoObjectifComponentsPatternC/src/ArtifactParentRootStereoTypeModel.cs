/*
 * Holds two strings, a hierarchical stereotype id and a stereotype hierarchy, as an editable view
 * model bound to ArtifactParentRootStereoTypeData. CopyFromViewData pushes both values through the
 * public setters, so each load runs Validate and raises one change notification per value that
 * actually changed. Validate calls both per-property validators in turn. The model reports only
 * its own EntityId as observed.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels
{
    [ViewModel(typeof(ArtifactParentRootStereoTypeData))]
    public class ArtifactParentRootStereoTypeModel : ValidatingViewModel
    {
        private string _hierarchicalStereoTypeId;

        public string HierarchicalStereoTypeId
        {
            get
            {
                return this._hierarchicalStereoTypeId;
            }
            // Assigning an equal value does nothing. On a change the field is stored first, then
            // Validate runs, then the notification fires, so listeners already see validation
            // state that reflects the new value.
            set
            {
                if (this._hierarchicalStereoTypeId != value)
                {
                    string hierarchicalStereoTypeId = this._hierarchicalStereoTypeId;
                    this._hierarchicalStereoTypeId = value;
                    this.Validate();
                    FirePropertyChanged("HierarchicalStereoTypeId");
                }
            }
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
                    string stereoTypeHierarchy = this._stereoTypeHierarchy;
                    this._stereoTypeHierarchy = value;
                    this.Validate();
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        protected override void Validate()
        {
            this.ValidateHierarchicalStereoTypeId();
            this.ValidateStereoTypeHierarchy();
        }

        /// <summary>
        /// Always passes a null message for this property.
        /// </summary>
        private void ValidateHierarchicalStereoTypeId()
        {
            string instMessage = null;
            this.SetValidationError("HierarchicalStereoTypeId", instMessage);
        }

        private void ValidateStereoTypeHierarchy()
        {
            string instMessage = null;
            this.SetValidationError("StereoTypeHierarchy", instMessage);
        }

        /// <summary>
        /// The cast throws if the view data is not ArtifactParentRootStereoTypeData. Values go
        /// through the setters rather than the fields, so validation and notifications run on load.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ArtifactParentRootStereoTypeData artifactParentRootStereoTypeData = (ArtifactParentRootStereoTypeData)viewData;
            this.HierarchicalStereoTypeId = artifactParentRootStereoTypeData.HierarchicalStereoTypeId;
            this.StereoTypeHierarchy = artifactParentRootStereoTypeData.StereoTypeHierarchy;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            ArtifactParentRootStereoTypeData artifactParentRootStereoTypeData = (ArtifactParentRootStereoTypeData)viewData;
        }

        /// <summary>
        /// Yields EntityId only when it is set, so a model without an id observes nothing.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
