/*
 * Holds the owning stereotype's name, id and hierarchy text for one aggregation, all filled from
 * StereoTypeAggregationViewData. Every setter is internal and raises its own change event. The
 * observed ids include the owner stereotype as well as this aggregation, so both are reported to
 * the framework whenever they are set.
 */
using Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDatas;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewModels
{
    [ViewModel(typeof(StereoTypeAggregationViewData))]
    public class StereoTypeAggregationViewModel : ViewModel
    {
        public string OwnerStereoTypeName
        {
            get { return _ownerStereoTypeName; }
            internal set
            {
                if (_ownerStereoTypeName != value)
                {
                    _ownerStereoTypeName = value;
                    FirePropertyChanged("OwnerStereoTypeName");
                }
            }
        }

        /// <summary>
        /// The new id is always stored, but the event compares while ignoring the version: a change
        /// from null to an id fires, while the same id with only a new version is stored silently.
        /// </summary>
        public EntityId OwnerStereoTypeId
        {
            get { return _ownerStereoTypeId; }
            internal set
            {
                var oldValue = _ownerStereoTypeId;
                _ownerStereoTypeId = value;
                if ((oldValue == null && _ownerStereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_ownerStereoTypeId)))
                {
                    FirePropertyChanged("OwnerStereoTypeId");
                }
            }
        }

        public string OwnerStereoTypeHierarchy
        {
            get { return _ownerStereoTypeHierarchy; }
            internal set
            {
                if (_ownerStereoTypeHierarchy != value)
                {
                    _ownerStereoTypeHierarchy = value;
                    FirePropertyChanged("OwnerStereoTypeHierarchy");
                }
            }
        }

        private string _ownerStereoTypeName;
        private EntityId _ownerStereoTypeId;
        private string _ownerStereoTypeHierarchy;

        public StereoTypeAggregationViewModel()
        {
        }

        /// <summary>
        /// The cast throws for any other data type. The fields are copied in the order hierarchy,
        /// name, id, and each setter decides for itself whether to fire an event.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var realViewData = (StereoTypeAggregationViewData) viewData;
            OwnerStereoTypeHierarchy = realViewData.OwnerStereoTypeHierarchy;
            OwnerStereoTypeName = realViewData.OwnerStereoTypeName;
            OwnerStereoTypeId = realViewData.OwnerStereoTypeId;
        }

        /// <summary>
        /// Yields zero, one or two ids: this aggregation's id and the owner stereotype's id, each
        /// only when it is not null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (OwnerStereoTypeId != null)
            {
                yield return OwnerStereoTypeId;
            }
        }
    }
}
