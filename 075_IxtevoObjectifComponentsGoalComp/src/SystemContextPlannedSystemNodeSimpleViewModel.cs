/*
 * Mirrors a SystemContextPlannedSystemNodeSimpleViewData as a planned-system node on the diagram,
 * holding its z-order, expanded flag, position, size and stereotype. CopyFromViewData assigns each
 * view-data value through an internal setter. The setter keeps the value and calls
 * FirePropertyChanged with the property's name only if it changed, so repeated refreshes with the
 * same layout stay quiet. GetObservedEntityIds hands out the node's own id and its stereotype id.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    ///<summary>
    ///This is the view model of systemContextPlannedSystemNodeSimpleViewData.
    ///</summary>
    [ViewModel(typeof(SystemContextPlannedSystemNodeSimpleViewData))]
    public partial class SystemContextPlannedSystemNodeSimpleViewModel
        : ViewModel
    {
        /// <summary>
        /// Until CopyFromViewData first runs, these hold the C# defaults: 0 for numbers, false for
        /// the flag, null for the name and id.
        /// </summary>
        private long _zIndex;
        private bool _isExpanded;
        private double _width;
        private double _x;
        private double _y;
        private double _height;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        /// <summary>
        /// Z coordinate in 3D modeling of the node in the layouting of the diagram.
        /// The more ZCoordinate a node has, the closer it is to the user. This means
        /// that it can overlap other nodes with lower ZCoordinates.
        /// </summary>
        public long ZIndex
        {
            get { return _zIndex; }
            internal set
            {
                if (_zIndex == value) return;
                _zIndex = value;
                FirePropertyChanged("ZIndex");
            }
        }

        ///<summary>
        ///Whether or not content of the node is being shown.
        ///</summary>
        public bool IsExpanded
        {
            get { return _isExpanded; }
            internal set
            {
                if(_isExpanded == value) return;
                _isExpanded = value;
                FirePropertyChanged("IsExpanded");
            }
        }

        /// <summary>
        /// Comparison is plain double equality: 20.0 followed by 20.0 raises nothing, 20.0 followed
        /// by 25.0 raises "Width". NaN is unequal to itself, so a NaN value raises the event on
        /// each assignment.
        /// </summary>
        public double Width
        {
            get { return _width; }
            internal set
            {
                if (_width == value) return;
                _width = value;
                FirePropertyChanged("Width");
            }
        }
        public double X
        {
            get { return _x; }
            internal set
            {
                if (_x == value) return;
                _x = value;
                FirePropertyChanged("X");
            }
        }
        public double Y
        {
            get { return _y; }
            internal set
            {
                if (_y == value) return;
                _y = value;
                FirePropertyChanged("Y");
            }
        }
        public double Height
        {
            get { return _height; }
            internal set
            {
                if (_height == value) return;
                _height = value;
                FirePropertyChanged("Height");
            }
        }

        ///<summary>
        ///Name of the stereo type of this element.
        ///</summary>
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            internal set
            {
                if(_stereoTypeName == value) return;
                _stereoTypeName = value;
                FirePropertyChanged("StereoTypeName");
            }
        }

        ///<summary>
        ///Id of the stereo type of this element.
        ///</summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            internal set
            {
                // Assignment happens before the test, so an id that EqualsIgnoreVersion considers
                // equal still replaces the stored one without any event. A null old value notifies
                // for any non-null new id, while null followed by null does not.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                if ((oldValue == null && _stereoTypeId != null)
                    || (!(oldValue == null) && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // Passing view data of a different type throws InvalidCastException here, leaving
            // every property unchanged.
            var concreteViewData = (SystemContextPlannedSystemNodeSimpleViewData)viewData;

            // Each assignment notifies immediately, so observers may briefly see a mixed state,
            // such as a new X paired with the old Y.
            ZIndex = concreteViewData.ZIndex;
            IsExpanded = concreteViewData.IsExpanded;
            Width = concreteViewData.Width;
            X = concreteViewData.X;
            Y = concreteViewData.Y;
            Height = concreteViewData.Height;
            StereoTypeName = concreteViewData.StereoTypeName;
            StereoTypeId = concreteViewData.StereoTypeId;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Evaluated lazily; returns the base EntityId and then StereoTypeId, omitting
            // whichever is null, for zero to two ids.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }
    }
}
