/*
 * Holds the display state of one block operation on a block node diagram: its name, its stereotype
 * name, id and hierarchy, and an optional child view model for the current element state.
 * CopyFromViewData fills every property through its setter, and each setter raises a change
 * notification only when the stored value really differs. GetObservedEntityIds reports the
 * operation's own id and its stereotype id. GetChildren and AddChild keep the element-state child
 * listed under this parent and linked back to it.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    /// <summary>
    /// View model for block operations shown on a block node diagram.
    /// </summary>
    [ViewModel( typeof( BlockNodeBlockOperationViewData ) )]
    [ViewModelCommandSettings( SupportedExtendedViewModelCommandKind.Dynamic | SupportedExtendedViewModelCommandKind.Generic )]
    public class BlockNodeBlockOperationViewModel : ViewModel
    {
        public string Name
        {
            get
            {
                return _name;
            }
            internal set
            {
                // Strings compare by value here, so assigning the same text again raises no
                // notification.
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
                // The old id is kept so it can be compared after the field is overwritten. The
                // field is always replaced, but the event fires only when the id really changes,
                // with the version ignored. For example, null to an id fires, null to null does
                // not, and two ids that differ only in version store the newer one without firing.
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
            // The cast throws InvalidCastException for any other view data type; the ViewModel
            // attribute declares BlockNodeBlockOperationViewData as this class's data.
            var typedViewData = (BlockNodeBlockOperationViewData)viewData;
            Name = typedViewData.Name;
            StereoTypeName = typedViewData.StereoTypeName;
            StereoTypeId = typedViewData.StereoTypeId;
            StereoTypeHierarchy = typedViewData.StereoTypeHierarchy;
            // The factory receives this as the parent. When the view data has no element state,
            // the child is cleared to null rather than left from an earlier copy.
            CurrentElementStateView = typedViewData.CurrentElementStateView != null ? ViewModelFactory.GetOrCreate<CurrentElementStateViewModel>( this, typedViewData.CurrentElementStateView ) : null;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // The sequence holds zero to two ids, and a null id is skipped rather than yielded.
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

        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            // Only the operation's own id is yielded here, without the null check used for
            // observed ids.
            yield return EntityId;
        }

        public CurrentElementStateViewModel CurrentElementStateView
        {
            get
            {
                return _currentElementStateView;
            }

            private set
            {
                // This compares references, so a distinct but equal instance still replaces the
                // child and fires the event.
                if ( !ReferenceEquals( _currentElementStateView, value ) )
                {
                    _currentElementStateView = value;
                    if ( _currentElementStateView != null )
                    {
                        // The new child is linked to this parent before the notification goes out.
                        // A null value only clears the field.
                        _currentElementStateView.SetParentViewModel( this );
                    }
                    FirePropertyChanged( "CurrentElementStateView" );
                }

            }
        }

        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();
            // The field is added even when it is null, so callers of GetChildren can receive a
            // null entry.
            result.Add( _currentElementStateView );
            return result;
        }
        protected override void AddChild( ViewModel childViewModel, string propertyName )
        {
            // The element-state child is written straight to the field, bypassing the setter, so
            // no CurrentElementStateView notification fires. Every other property name goes to the
            // base class. The parent link below is set in both cases.
            if (propertyName == "CurrentElementStateView")
            {
#pragma warning disable S4158
                // The cast throws if a child of another type arrives under this property name.
                _currentElementStateView = (CurrentElementStateViewModel)childViewModel;
#pragma warning restore S4158
            }
            else
            {
                base.AddChild( childViewModel, propertyName );
            }

            childViewModel.SetParentViewModel( this );
        }

        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private string _stereoTypeHierarchy;
        private CurrentElementStateViewModel _currentElementStateView;
    }
}
