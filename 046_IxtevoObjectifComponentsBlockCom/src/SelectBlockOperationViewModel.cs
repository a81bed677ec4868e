/*
 * Holds the name and stereotype details of one block operation listed in a selection dialog.
 * CopyFromViewData fills them through setters that notify only on real changes, and the operation
 * and stereotype ids are reported as observed. This view model has no child view models.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    /// <summary>
    /// View model for a block operation shown on a block selection dialog.
    /// </summary>
    [ViewModel( typeof( SelectBlockOperationViewData ) )]
    public class SelectBlockOperationViewModel : ViewModel
    {
        public string Name
        {
            get
            {
                return _name;
            }
            internal set
            {
                // Strings compare by value, so assigning the same text again does not notify.
                if ( _name != value )
                {
                    _name = value;
                    FirePropertyChanged( "Name" );
                }
            }
        }

        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }
            internal set
            {
                if ( _stereoTypeName != value )
                {
                    _stereoTypeName = value;
                    FirePropertyChanged( "StereoTypeName" );
                }
            }
        }

        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            internal set
            {
                // The field is always overwritten, but the event fires only when the id differs
                // with the version ignored. For example, null to an id fires, while a version bump
                // of the same id stays silent.
                var currentValue = _stereoTypeId;
                _stereoTypeId = value;
                if ( ( currentValue == null && _stereoTypeId != null ) || ( currentValue != null && !currentValue.EqualsIgnoreVersion( _stereoTypeId ) ) )
                {
                    FirePropertyChanged( "StereoTypeId" );
                }
            }
        }
        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }
            internal set
            {
                if ( _stereoTypeHierarchy != value )
                {
                    _stereoTypeHierarchy = value;
                    FirePropertyChanged( "StereoTypeHierarchy" );
                }
            }
        }

        protected override void CopyFromViewData( ViewData viewData )
        {
            // The cast throws InvalidCastException if the data is not a
            // SelectBlockOperationViewData.
            var operationData = (SelectBlockOperationViewData)viewData;
            Name = operationData.Name;
            StereoTypeName = operationData.StereoTypeName;
            StereoTypeId = operationData.StereoTypeId;
            StereoTypeHierarchy = operationData.StereoTypeHierarchy;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // The sequence holds up to two ids, the own id first, and nulls are skipped.
            if ( EntityId != null )
            {
                yield return EntityId;
            }
#pragma warning disable S3776
            if ( StereoTypeId != null )
            {
                yield return StereoTypeId;
            }
#pragma warning restore S3776
        }
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private string _stereoTypeHierarchy;
    }
}
