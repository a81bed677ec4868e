/*
 * Holds the display values of a block aggregation. CopyFromViewData moves the stereotype
 * hierarchy, stereotype name, stereotype id and name out of a BlockAggregationViewData into
 * properties. Each property raises a property-changed notification only when its value changes.
 * GetObservedEntityIds then yields this model's own EntityId and the stereotype id copied last,
 * skipping whichever is null, so the ids it reports follow each copy.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;                                                                                            
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    [ViewModel(typeof(BlockAggregationViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class BlockAggregationViewModel : ViewModel
    {
        private string _stereoTypeName;

        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }

            // The setter is internal, so only code in this assembly, such as CopyFromViewData, can
            // assign it; ordinary string equality decides whether listeners hear of the change.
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
            get
            {
                return _stereoTypeId;
            }

            internal set
            {
                EntityId oldValue = _stereoTypeId;
                // The field is stored before the comparison, so a new value that
                // EqualsIgnoreVersion reports as equal to the old one is kept without any
                // notification.
                _stereoTypeId = value;
                // Going from null to an id fires; null to null fires nothing; from a non-null old
                // id it fires only when EqualsIgnoreVersion returns false against the new value.
                if (((oldValue == null) &&
                     (_stereoTypeId != null)) ||
                    ((oldValue != null) &&
                     (!(oldValue.EqualsIgnoreVersion(_stereoTypeId)))))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        private string _name;

        public string Name
        {
            get
            {
                return _name;
            }

            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var dataViewData = (BlockAggregationViewData)viewData;
            // Each assignment fires its own notification as it is reached, in this order, before
            // the next value is copied.
            StereoTypeHierarchy = dataViewData.StereoTypeHierarchy;
            StereoTypeName = dataViewData.StereoTypeName;
            StereoTypeId = dataViewData.StereoTypeId;
            Name = dataViewData.Name;
        }

        /// <summary>
        /// Yields zero, one or two ids; with EntityId set and StereoTypeId null, for example, only
        /// EntityId comes back.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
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

        private string _stereoTypeHierarchy;

        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }

            internal set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }

    }
}
