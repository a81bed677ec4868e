/*
 * Shows a read-only view of a generalisation set: its name, its stereotype name and id, and its
 * stereotype hierarchy, all filled from GeneralisationSetViewData. Every setter is internal and
 * raises a change notification only when its value changes, without any validation step.
 * GetObservedEntityIds reports the set's own id and its stereotype id so that the framework can
 * follow those entities.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    [ViewModel(typeof(GeneralisationSetViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class GeneralisationSetViewModel : ViewModel
    {
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private string _stereoTypeHierarchy;
        
        public GeneralisationSetViewModel() { }
        
        public string Name
        {
            get => _name;
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged(nameof(Name));
                }
            }
        }
        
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
        
        public EntityId StereoTypeId
        {
            get => _stereoTypeId;
            // Always stores the id but notifies only when it differs apart from its version, so
            // version-only updates stay silent.
            internal set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }
        
        protected override void CopyFromViewData(ViewData viewData)
        {
            var viewDataTyped = (GeneralisationSetViewData)viewData;
            // Each assignment goes through an internal setter, so only values that actually
            // changed raise notifications.
            StereoTypeHierarchy = viewDataTyped.StereoTypeHierarchy;
            Name = viewDataTyped.Name;
            StereoTypeName = viewDataTyped.StereoTypeName;
            StereoTypeId = viewDataTyped.StereoTypeId;
        }

        /// <summary>
        /// Yields the non-null ids in order: this set's id, then its stereotype id.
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
    }
}
