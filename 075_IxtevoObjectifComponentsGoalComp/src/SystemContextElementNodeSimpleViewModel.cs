/*
 * Mirrors a SystemContextElementNodeSimpleViewData as one element node on the diagram: its
 * z-order, expanded state, position, size and stereotype. CopyFromViewData pushes every value
 * through an internal setter. That setter stores the value and raises FirePropertyChanged with the
 * property name only when it differs from the stored one, so a layout refresh notifies just for
 * what moved or resized. GetObservedEntityIds exposes the node's own id and its stereotype id.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    ///<summary>
    ///This is the view model of systemContextElementNodeSimpleViewData.
    ///</summary>
    [ViewModel(typeof(SystemContextElementNodeSimpleViewData))]
    public partial class SystemContextElementNodeSimpleViewModel
        : ViewModel
    {
        /// <summary>
        /// Layout fields default to 0, false and null until the first CopyFromViewData.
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
        /// Width, X, Y and Height use double ==, so 10.0 to 10.0 is silent while 10.0 to 10.5
        /// notifies; NaN never equals itself, so assigning NaN notifies on every copy.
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
                // The new id is stored before comparing, so a replacement that EqualsIgnoreVersion
                // reports equal is kept without notifying. From null, any non-null id notifies,
                // and null to null stays silent.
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
            // A view data of another type makes the cast throw InvalidCastException before any
            // property is touched.
            var concreteViewData = (SystemContextElementNodeSimpleViewData)viewData;

            // Properties are applied one by one, each setter notifying at once, so listeners can
            // see a state where, for example, X is new but Y is still old.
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
            // Yields the base EntityId then StereoTypeId, skipping nulls, so a node without a
            // stereotype reports only its own id.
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
