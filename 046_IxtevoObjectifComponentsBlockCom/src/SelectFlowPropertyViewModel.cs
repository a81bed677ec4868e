/*
 * Holds one selectable flow property entry: its name, stereotype name, stereotype id and
 * stereotype hierarchy. All four setters are internal, so outside callers can read the values but
 * only this assembly can change them. CopyFromViewData fills the fields from a
 * SelectFlowPropertyViewData, and each setter raises a property-changed notification only when the
 * value really differs. GetObservedEntityIds reports the entity's own id and its stereotype id.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    [ViewModel(typeof(SelectFlowPropertyViewData))]
    public class SelectFlowPropertyViewModel : ViewModel
    {
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private string _stereoTypeHierarchy;

        public string Name
        {
            get => _name;
            internal set
            {
                // An unchanged string returns early, so copying the same view data again raises no
                // notification.
                if(_name == value)
                    return;
                _name = value;
                FirePropertyChanged("Name");
            }
        }

        public string StereoTypeName
        {
            get => _stereoTypeName;
            internal set
            {
                if(_stereoTypeName == value)
                    return;
                _stereoTypeName = value;
                FirePropertyChanged("StereoTypeName");
            }
        }

        public EntityId StereoTypeId
        {
            get => _stereoTypeId;
            internal set
            {
                // The old id is kept so the new one can be compared with it while ignoring
                // version, after the field has already been overwritten.
                var stereoTypeId = _stereoTypeId;
                _stereoTypeId = value;
                // The event fires when going from null to an id, or when a non-null old id differs
                // from the new one apart from version. Null to null fires nothing, and the same
                // entity with only a new version fires nothing.
                if(stereoTypeId == null && _stereoTypeId != null ||
                   stereoTypeId != null && !stereoTypeId.EqualsIgnoreVersion(_stereoTypeId))
                    FirePropertyChanged("StereoTypeId");
            }
        }

        #region Constructors
        public SelectFlowPropertyViewModel()
        {
        }
        #endregion

        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedViewData = (SelectFlowPropertyViewData)viewData;

            Name = typedViewData.Name;
            StereoTypeName = typedViewData.StereoTypeName;
            StereoTypeId = typedViewData.StereoTypeId;
            StereoTypeHierarchy = typedViewData.StereoTypeHierarchy;
        }

        /// <summary>
        /// Null ids are skipped, so an entry without a stereotype yields only its own id.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if(EntityId != null)
                yield return EntityId;

            if(StereoTypeId != null)
                yield return StereoTypeId;
        }

        public string StereoTypeHierarchy
        {
            get => _stereoTypeHierarchy;
            internal set
            {
                if(_stereoTypeHierarchy == value)
                    return;
                _stereoTypeHierarchy = value;
                FirePropertyChanged("StereoTypeHierarchy");
            }
        }
    }
}
