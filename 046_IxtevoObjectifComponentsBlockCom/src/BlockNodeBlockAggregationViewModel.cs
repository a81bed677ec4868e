/*
 * A view model that mirrors one block aggregation for display: the part role name, the part
 * cardinality, a stereotype and a server element. Values arrive only through CopyFromViewData,
 * because every setter is internal. Each setter raises PropertyChanged only when the stored value
 * really changes. Id-typed properties are compared without regard to version. GetObservedEntityIds
 * reports this model's own id plus the stereotype and server element ids, so that changes to those
 * entities can reach this instance.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    /// <summary>
    /// The attribute pairs this model with BlockNodeBlockAggregationViewData, which is the type
    /// that CopyFromViewData casts its argument to.
    /// </summary>
    [ViewModel(typeof(BlockNodeBlockAggregationViewData))]
    public class BlockNodeBlockAggregationViewModel : ViewModel
    {
        private string _partRoleName;

        public string PartRoleName
        {
            get => _partRoleName;

            // The internal setter keeps the property read-only outside this assembly. Assigning an
            // equal string, including null over null, raises no PropertyChanged.
            internal set
            {
                if (_partRoleName != value)
                {
                    _partRoleName = value;
                    FirePropertyChanged(nameof(PartRoleName));
                }
            }
        }

        private string _partCardinality;

        public string PartCardinality
        {
            get => _partCardinality;

            internal set
            {
                if (_partCardinality != value)
                {
                    _partCardinality = value;
                    FirePropertyChanged(nameof(PartCardinality));
                }
            }
        }

        #region CopyFromViewData
        /// <summary>
        /// Copy the properties of the provided ViewData to this ViewModel.
        /// </summary>
        /// <param name="viewData">The ViewData to copy the data from.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // This is a direct cast, so any other ViewData type throws InvalidCastException here
            // before any property is touched.
            var blockNodeBlockAggregationViewData = (BlockNodeBlockAggregationViewData)viewData;
            // Each assignment goes through its property setter, so only values that differ raise
            // notifications. Copying the same ViewData a second time raises none.
            PartRoleName = blockNodeBlockAggregationViewData.PartRoleName;
            PartCardinality = blockNodeBlockAggregationViewData.PartCardinality;
            StereoTypeName = blockNodeBlockAggregationViewData.StereoTypeName;
            StereoTypeId = blockNodeBlockAggregationViewData.StereoTypeId;
            ServerElementName = blockNodeBlockAggregationViewData.ServerElementName;
            ServerElementId = blockNodeBlockAggregationViewData.ServerElementId;
            StereoTypeHierarchy = blockNodeBlockAggregationViewData.StereoTypeHierarchy;
        }
        #endregion

        private string _stereoTypeName;

        public string StereoTypeName
        {
            get => _stereoTypeName;

            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }

        private EntityId _stereoTypeId;

        public EntityId StereoTypeId
        {
            get => _stereoTypeId;

            internal set
            {
                // The new id is always stored. A notification fires only when the id goes from
                // null to non-null, or when the old id differs from the new one ignoring version.
                // An id that matches except for its version therefore replaces the old one
                // silently, and null over null raises nothing.
                var old = _stereoTypeId;

                _stereoTypeId = value;

                if ((old == null && _stereoTypeId != null) || (old != null && !old.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        #region GetObservedEntityIds
        /// <summary>
        /// Provide the Ids of all elements observed by this ViewModel instance.
        /// </summary>
        /// <returns>List of Ids of observed elements.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Ids are yielded in a fixed order: own id, then stereotype, then server element. Null
            // ids are skipped, so the sequence holds zero to three entries.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (StereoTypeId != null)
                yield return StereoTypeId;
            if (ServerElementId != null)
                yield return ServerElementId;
        }
        #endregion


        public BlockNodeBlockAggregationViewModel()
        {
        }

        private string _serverElementName;

        public string ServerElementName
        {
            get => _serverElementName;

            internal set
            {
                if (_serverElementName != value)
                {
                    _serverElementName = value;
                    FirePropertyChanged(nameof(ServerElementName));
                }
            }
        }

        private string _stereoTypeHierarchy;

        public string StereoTypeHierarchy
        {
            get => _stereoTypeHierarchy;

            internal set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }

        private EntityId _serverElementId;

        public EntityId ServerElementId
        {
            get => _serverElementId;

            internal set
            {
                // Same rule as StereoTypeId: the id is always stored, but a change that only bumps
                // the version raises no notification.
                var old = _serverElementId;

                _serverElementId = value;

                if ((old == null && _serverElementId != null) || (old != null && !old.EqualsIgnoreVersion(_serverElementId)))
                {
                    FirePropertyChanged(nameof(ServerElementId));
                }
            }
        }
    }
}
