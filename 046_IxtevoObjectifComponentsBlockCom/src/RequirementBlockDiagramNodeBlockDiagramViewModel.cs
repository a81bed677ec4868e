/*
 * Holds a block diagram node's requirement data: a name, a stereotype name and a stereotype id,
 * each with an internal setter that raises a change notification. CopyFromViewData fills all three
 * from RequirementBlockDiagramNodeBlockDiagramViewData, and the model observes both its own entity
 * and the stereotype entity.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    [ViewModel(typeof(RequirementBlockDiagramNodeBlockDiagramViewData))]
    public class RequirementBlockDiagramNodeBlockDiagramViewModel : ViewModel
    {
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;

        public RequirementBlockDiagramNodeBlockDiagramViewModel()
        {
        }

        public string Name
        {
            get
            {
                return this._name;
            }

            internal set
            {
                if (this._name != value)
                {
                    this._name = value;
                    FirePropertyChanged("Name");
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
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        public EntityId StereoTypeId
        {
            get
            {
                return this._stereoTypeId;
            }

            internal set
            {
                // The value is always stored. A notification fires only when the id goes from null
                // to non-null, or when the old id is non-null and EqualsIgnoreVersion reports a
                // difference. Replacing an id with the same entity at another version is therefore
                // silent, and null to null raises nothing.
                var oldValue = this._stereoTypeId;
                this._stereoTypeId = value;
                if ((oldValue == null && this._stereoTypeId != null)
                  || (oldValue != null && !oldValue.EqualsIgnoreVersion(this._stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            RequirementBlockDiagramNodeBlockDiagramViewData typedViewData = (RequirementBlockDiagramNodeBlockDiagramViewData)viewData;

            this.Name = typedViewData.Name;
            this.StereoTypeName = typedViewData.StereoTypeName;
            this.StereoTypeId = typedViewData.StereoTypeId;
        }

        /// <summary>
        /// Yields its own entity id and then the stereotype id, skipping either one when it is
        /// null, so a node with both set yields two ids.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }
    }
}
