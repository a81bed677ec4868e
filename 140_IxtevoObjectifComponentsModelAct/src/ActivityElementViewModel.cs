/*
 * Mirrors an ActivityElementViewData in a view model. CopyFromViewData pushes six view-data values
 * through the internal setters, and each setter raises a property-changed notification only when
 * its stored value really changes. GetObservedEntityIds then reports the element's own id plus the
 * stereotype and refining diagram ids that are currently set.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels
{
    //-A
    //+P=ModelActivityViewDatas.ActivityElementViewData
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    [ViewModelAttribute(typeof(ActivityElementViewData))]
    public class ActivityElementViewModel : ViewModel
    {
        public ActivityElementViewModel()
        {
        }

        /// <summary>
        /// Every value goes through its property setter rather than straight into the field, so
        /// only the properties whose values differ raise notifications.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // This is a hard cast, so view data of any other type throws InvalidCastException
            // before any property is touched.
            var data = (ActivityElementViewData)viewData;
            Name = data.Name;
            StereoTypeName = data.StereoTypeName;
            StereoTypeId = data.StereoTypeId;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
            RefiningActivityDiagramId = data.RefiningActivityDiagramId;
            HasDerivedBlocks = data.HasDerivedBlocks;
        }

        /// <summary>
        /// This is a lazy iterator, so the ids are read when the caller enumerates, not when it
        /// calls the method. Null ids are skipped, giving between zero and three results; for
        /// example, an element with no stereotype and no refining diagram yields only its own
        /// EntityId.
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
            if (RefiningActivityDiagramId != null)
            {
                yield return RefiningActivityDiagramId;
            }
        }

        #region Name

        /// <summary>
        /// Name
        /// </summary>
        //+M=VK|D=ViewData.Name
        public string Name
        {
            get { return _name; }
            internal set
            {
                // String != compares by value, so assigning an equal string raises no
                // notification.
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }

        private string _name;

        #endregion Name

        #region StereoTypeName

        /// <summary>
        /// StereoTypeName
        /// </summary>
        //+M=VK|D=ViewData.StereoTypeName
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        private string _stereoTypeName;

        #endregion StereoTypeName

        #region StereoTypeId

        /// <summary>
        /// StereoTypeId
        /// </summary>
        //+M=VK|D=ViewData.StereoTypeId
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            internal set
            {
                // The new value is stored before the comparison, so a value that counts as
                // unchanged still replaces the field.
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                // Changes are detected ignoring version: null to an id fires, and null to null
                // does not. If the old id equals the new one apart from its version, no
                // notification is raised, even though the field now holds the newer id.
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        private EntityId _stereoTypeId;

        #endregion StereoTypeId

        #region StereoTypeHierarchy

        /// <summary>
        /// StereoTypeHierarchy
        /// </summary>
        //+M=VK|D=ViewData.StereoTypeHierarchy
        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            internal set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        private string _stereoTypeHierarchy;

        #endregion StereoTypeHierarchy

        #region RefiningActivityDiagramId

        /// <summary>
        /// RefiningActivityDiagramId
        /// </summary>
        //+M=VK|D=ViewData.RefiningActivityDiagramId
        public EntityId RefiningActivityDiagramId
        {
            get { return _refiningActivityDiagramId; }
            internal set
            {
                // The same version-insensitive rule as StereoTypeId applies: the field is always
                // overwritten, but notification depends on the EqualsIgnoreVersion comparison
                // against the previous id.
                EntityId oldValue = _refiningActivityDiagramId;
                _refiningActivityDiagramId = value;
                // Listeners therefore see no change when only the refining diagram's version
                // moves, while GetObservedEntityIds still returns the updated id.
                if ((oldValue == null && _refiningActivityDiagramId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_refiningActivityDiagramId)))
                {
                    FirePropertyChanged("RefiningActivityDiagramId");
                }
            }
        }

        private EntityId _refiningActivityDiagramId;

        #endregion RefiningActivityDiagramId

        #region HasDerivedBlocks

        /// <summary>
        /// HasDerivedBlocks
        /// </summary>
        //+M=VK|D=ViewData.HasDerivedBlocks
        public bool HasDerivedBlocks
        {
            get { return _hasDerivedBlocks; }
            internal set
            {
                // The bool comparison keeps repeated copies of the same flag silent.
                if (_hasDerivedBlocks != value)
                {
                    _hasDerivedBlocks = value;
                    FirePropertyChanged("HasDerivedBlocks");
                }
            }
        }

        private bool _hasDerivedBlocks;

        #endregion HasDerivedBlocks
    }
}
