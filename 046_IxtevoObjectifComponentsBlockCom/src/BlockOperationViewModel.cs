/*
 * Holds the display state of one block operation on a block diagram: its name, stereotype name, id
 * and hierarchy, the name and id of its source code, and an optional current element-state child.
 * CopyFromViewData sets each property through its own setter. Each setter touches only its own
 * field, so the copy order affects only the order of notifications, not the result.
 * GetObservedEntityIds reports up to three ids, and GetChildren and AddChild keep the
 * element-state child attached to this parent.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    /// <summary>
    /// View model for block operations shown on a block diagram.
    /// </summary>
    [ViewModel( typeof( BlockOperationViewData ) )]
    [ViewModelCommandSettings( SupportedExtendedViewModelCommandKind.Dynamic | SupportedExtendedViewModelCommandKind.Generic )]
    public class BlockOperationViewModel : ViewModel
    {
        public string Name
        {
            get
            {
                return _name;
            }
            internal set
            {
                // Value comparison means assigning the same text again raises no notification.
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
                // The new id is always stored, but the event fires only when it changes with the
                // version ignored. For example, replacing an id with the same id at a newer
                // version updates the field silently.
                var currentValue = _stereoTypeId;
                _stereoTypeId = value;
                if ( ( currentValue == null && _stereoTypeId != null ) || ( currentValue != null && !currentValue.EqualsIgnoreVersion( _stereoTypeId ) ) )
                {
                    FirePropertyChanged( "StereoTypeId" );
                }
            }
        }

        protected override void CopyFromViewData( ViewData viewData )
        {
            // The cast throws InvalidCastException for any view data that is not a
            // BlockOperationViewData.
            var typedViewData = (BlockOperationViewData)viewData;
            StereoTypeHierarchy = typedViewData.StereoTypeHierarchy;
            SourceCodeName = typedViewData.SourceCodeName;
            Name = typedViewData.Name;
            StereoTypeName = typedViewData.StereoTypeName;
            SourceCodeId = typedViewData.SourceCodeId;
            StereoTypeId = typedViewData.StereoTypeId;
            // The factory receives this as the parent. Missing element-state data sets the child
            // to null instead of keeping an earlier one.
            CurrentElementStateView = typedViewData.CurrentElementStateView != null ? ViewModelFactory.GetOrCreate<CurrentElementStateViewModel>( this, typedViewData.CurrentElementStateView ) : null;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // The ids are yielded in the order own, source code, then stereotype, and nulls are
            // skipped, so the sequence holds zero to three ids.
            if ( EntityId != null )
            {
                yield return EntityId;
            }
            if ( SourceCodeId != null )
            {
                yield return SourceCodeId;
            }
#pragma warning disable S3776
            if ( StereoTypeId != null )
            {
                yield return StereoTypeId;
            }
#pragma warning restore S3776
        }

        public string SourceCodeName
        {
            get
            {
                return _sourceCodeName;
            }
            internal set
            {
                if ( _sourceCodeName != value )
                {
                    _sourceCodeName = value;
                    FirePropertyChanged( "SourceCodeName" );
                }
            }
        }

        public EntityId SourceCodeId
        {
            get
            {
                return _sourceCodeId;
            }
            internal set
            {
                // This follows the same version-ignoring change test as StereoTypeId. Unlike the
                // dialog model, no CanOpen flag is derived from the id here.
                var currentValue = _sourceCodeId;
                _sourceCodeId = value;
                if ( ( currentValue == null && _sourceCodeId != null ) || ( currentValue != null && !currentValue.EqualsIgnoreVersion( _sourceCodeId ) ) )
                {
                    FirePropertyChanged( "SourceCodeId" );
                }
            }
        }
        public CurrentElementStateViewModel CurrentElementStateView
        {
            get
            {
                return _currentElementStateView;
            }

            private set
            {
                // This compares references. A new child is linked to this parent before the event
                // fires, and null just clears the field.
                if ( !ReferenceEquals( _currentElementStateView, value ) )
                {
                    _currentElementStateView = value;
                    if ( _currentElementStateView != null )
                    {
                        _currentElementStateView.SetParentViewModel( this );
                    }
                    FirePropertyChanged( "CurrentElementStateView" );
                }

            }
        }

        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();
            // The field is added even when it is null, so the list can carry a null entry.
            result.Add( _currentElementStateView );
            return result;
        }
        protected override void AddChild( ViewModel childViewModel, string propertyName )
        {
            // The child is written straight to the field, bypassing the setter, so no notification
            // fires. Other property names go to the base class, and every child gets this as its
            // parent.
            if (propertyName == "CurrentElementStateView")
            {
#pragma warning disable S4158
                _currentElementStateView = (CurrentElementStateViewModel)childViewModel;
#pragma warning restore S4158
            }
            else
            {
                base.AddChild( childViewModel, propertyName );
            }

            childViewModel.SetParentViewModel( this );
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

        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private string _sourceCodeName;
        private EntityId _sourceCodeId;
        private CurrentElementStateViewModel _currentElementStateView;
        private string _stereoTypeHierarchy;
    }
}
