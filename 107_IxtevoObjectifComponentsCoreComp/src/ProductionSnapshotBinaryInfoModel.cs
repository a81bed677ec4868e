/*
 * Mirrors a production snapshot's binary information between ProductionSnapshotBinaryInfoData and
 * bindable properties. CopyFromViewData reads the product image id, three output ids and the
 * snapshot binary entity id, and CopyToViewData writes the same five values back. Each setter
 * announces a change only when the value actually differs, and the model observes both its own
 * entity and the snapshot binary entity.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// Contains information about the binary data of a production snapshot.
    /// </summary>
    [ViewModel(typeof(ProductionSnapshotBinaryInfoData))]
    public class ProductionSnapshotBinaryInfoModel : ViewModel
    {
        public ProductionSnapshotBinaryInfoModel()
        {
        }

        string _productImageId;

        public string ProductImageId
        {
            get { 
                return _productImageId; 
            }
            // String ids are compared by value, so assigning an equal string again raises no
            // notification. The same holds for the three output ids below.
            internal set {
                if (_productImageId != value)
                {
                    _productImageId = value;
                    FirePropertyChanged("ProductImageId");
                }
            }
        }

        string _wixClientOutputId;

        public string WixClientOutputId
        {
            get { 
                return _wixClientOutputId; 
            }
            internal set {
                if (_wixClientOutputId != value)
                {
                    _wixClientOutputId = value;
                    FirePropertyChanged("WixClientOutputId");
                }
            }
        }

        string _wixServerOutputId;

        public string WixServerOutputId
        {
            get { 
                return _wixServerOutputId; 
            }
            internal set {
                if (_wixServerOutputId != value)
                {
                    _wixServerOutputId = value;
                    FirePropertyChanged("WixServerOutputId");
                }
            }
        }

        string _wixWebClientOutputId;

        public string WixWebClientOutputId
        {
            get { 
                return _wixWebClientOutputId; 
            }
            internal set {
                if (_wixWebClientOutputId != value)
                {
                    _wixWebClientOutputId = value;
                    FirePropertyChanged("WixWebClientOutputId");
                }
            }
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            ProductionSnapshotBinaryInfoData data = (ProductionSnapshotBinaryInfoData)viewData;
            ProductImageId = data.ProductImageId;
            WixClientOutputId = data.WixClientOutputId;
            WixServerOutputId = data.WixServerOutputId;
            WixWebClientOutputId = data.WixWebClientOutputId;
            // Assigning through the setters means each changed value raises its own change
            // notification while the data is copied in.
            SnapshotBinaryEntityId = data.SnapshotBinaryEntityId;
        }

        /// <summary>
        /// Writes back exactly the five fields that CopyFromViewData reads, so a round trip carries
        /// the same values.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ProductionSnapshotBinaryInfoData data = (ProductionSnapshotBinaryInfoData)viewData;
            data.ProductImageId = ProductImageId;
            data.WixClientOutputId = WixClientOutputId;
            data.WixServerOutputId = WixServerOutputId;
            data.WixWebClientOutputId = WixWebClientOutputId;
            data.SnapshotBinaryEntityId = SnapshotBinaryEntityId;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields the model's own id and the snapshot binary id, skipping either when null, so
            // changes to the binary entity are observed too.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (SnapshotBinaryEntityId != null)
            {
                yield return SnapshotBinaryEntityId;
            }
        }

        EntityId _snapshotBinaryEntityId;

        public EntityId SnapshotBinaryEntityId
        {
            get { 
                return _snapshotBinaryEntityId; 
            }
            internal set {
                // The new id is stored before comparing. Null to an id fires, and so does an id
                // that differs beyond its version, while a new version of the same entity is
                // stored without notification.
                EntityId oldValue = _snapshotBinaryEntityId;
                _snapshotBinaryEntityId = value;
                if (oldValue == null && _snapshotBinaryEntityId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_snapshotBinaryEntityId))
                {
                    FirePropertyChanged("SnapshotBinaryEntityId");
                }
            }
        }
    }
}
