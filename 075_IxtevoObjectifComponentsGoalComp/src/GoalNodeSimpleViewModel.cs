/*
 * Holds the drawable state of a goal node, copied from GoalNodeSimpleViewData by CopyFromViewData.
 * That state is its z-index, expanded flag, X, Y, width, height, and stereotype name, id and
 * optional custom color. Every property has an internal setter that stores the value and raises
 * PropertyChanged only on a real change, so a full copy of unchanged data notifies nobody.
 * GetObservedEntityIds reports the node's own id and, when one is set, its stereotype id.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    /// <summary>
    /// represents goal node in a goal diagram having view data without description
    /// </summary>
    [ViewModel(typeof(GoalNodeSimpleViewData))]
    public class GoalNodeSimpleViewModel : ViewModel
    {
        /// <summary>
        /// These backing fields are written only through the internal setters below, which keeps
        /// every change paired with its notification.
        /// </summary>
        private long _zIndex;
        private bool _isExpanded;
        private double _width;
        private double _x;
        private double _y;
        private double _height;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private long? _stereoTypeCustomColor;

        public long ZIndex 
        { 
            get { return _zIndex; }
            internal set
            {
                // Plain value comparison, so re-assigning the current z-index, say 3 over 3,
                // raises nothing.
                if (_zIndex != value)
                {
                    _zIndex = value;
                    FirePropertyChanged(nameof(ZIndex));
                }
            }
        }

        public bool IsExpanded 
        { 
            get { return _isExpanded; }
            internal set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    FirePropertyChanged(nameof(IsExpanded));
                }
            }
        }

        public double Width 
        { 
            get { return _width; }
            internal set
            {
                // Double inequality applies to all four geometry setters. NaN never equals itself,
                // so assigning NaN raises an event every time. 0.0 and -0.0 compare equal, so
                // switching between them is silent.
                if (_width != value)
                {
                    _width = value;
                    FirePropertyChanged(nameof(Width));
                }
            }
        }

        public double X 
        { 
            get { return _x; }
            internal set
            {
                if (_x != value)
                {
                    _x = value;
                    FirePropertyChanged(nameof(X));
                }
            }
        }

        public double Y 
        { 
            get { return _y; }
            internal set
            {
                if (_y != value)
                {
                    _y = value;
                    FirePropertyChanged(nameof(Y));
                }
            }
        }

        public double Height 
        { 
            get { return _height; }
            internal set
            {
                if (_height != value)
                {
                    _height = value;
                    FirePropertyChanged(nameof(Height));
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
                    FirePropertyChanged( nameof( StereoTypeName ) );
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
                // The new id is stored before comparing, so one that EqualsIgnoreVersion counts as
                // equal still replaces the held instance without notice. Null to a value fires,
                // null to null does not.
                var lastValue = _stereoTypeId;
                _stereoTypeId = value;
                if ( lastValue == null && _stereoTypeId != null
                     || lastValue != null && !lastValue.EqualsIgnoreVersion( _stereoTypeId ) )
                {
                    FirePropertyChanged( nameof( StereoTypeId ) );
                }
            }
        }

        public long? StereoTypeCustomColor 
        { 
            get
            {
                return _stereoTypeCustomColor;
            }

            internal set
            {
                // Lifted comparison on long?: null against null counts as equal, while null
                // against any number does not. Setting a first color and clearing one both raise
                // the event.
                if ( _stereoTypeCustomColor != value )
                {
                    _stereoTypeCustomColor = value;
                    FirePropertyChanged( nameof( StereoTypeCustomColor ) );
                }
            }
        }

        /// <summary>
        /// This property is only for internal usage.
        /// </summary>
        public GoalNodeSimpleViewModel()
        { // do nothing
        }
        
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException for any other view data type. Properties are
            // copied one by one, so listeners may see, for example, X updated while Y still holds
            // its old value.
            var typedViewData = (GoalNodeSimpleViewData)viewData;
            
            ZIndex = typedViewData.ZIndex;
            IsExpanded = typedViewData.IsExpanded;
            Width = typedViewData.Width;
            X = typedViewData.X;
            Y = typedViewData.Y;
            Height = typedViewData.Height;
            StereoTypeName = typedViewData.StereoTypeName;
            StereoTypeId = typedViewData.StereoTypeId;
            StereoTypeCustomColor = typedViewData.StereoTypeCustomColor;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields between zero and two ids, own id first, leaving out whichever is null.
            if ( EntityId != null )
            {
                yield return EntityId;
            }
            if ( StereoTypeId != null )
            {
                yield return StereoTypeId;
            }
        }
    }
}
