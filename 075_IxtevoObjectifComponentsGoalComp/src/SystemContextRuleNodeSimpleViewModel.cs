/*
 * Mirrors a SystemContextRuleNodeSimpleViewData as a rule node on the diagram: z-order, whether it
 * is expanded, location, dimensions and stereotype. CopyFromViewData writes every view-data value
 * through an internal setter. The setter saves the value and fires FirePropertyChanged with the
 * property name only on an actual change, so only moved or resized values notify.
 * GetObservedEntityIds reports the node's own id together with its stereotype id.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    ///<summary>
    ///This is the view model of systemContextRuleNodeSimpleViewData.
    ///</summary>
    [ViewModel(typeof(SystemContextRuleNodeSimpleViewData))]
    public partial class SystemContextRuleNodeSimpleViewModel
        : ViewModel
    {
        /// <summary>
        /// Before the first CopyFromViewData these fields carry C# defaults: zeros, false and
        /// nulls.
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
        /// Size and position compare with double ==: 5.0 then 5.0 is silent, 5.0 then 7.5 fires;
        /// because NaN never equals NaN, a NaN value fires every time it is assigned.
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
                // The field takes the new id before the check, so an id equal under
                // EqualsIgnoreVersion is saved quietly. A null old id always notifies for a
                // non-null new one, and null replaced by null notifies nothing.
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
            // Any other view data type makes this cast throw InvalidCastException before a single
            // property changes.
            var concreteViewData = (SystemContextRuleNodeSimpleViewData)viewData;

            // Setters fire as they run, so a listener reacting to ZIndex or X can observe the
            // remaining properties still holding old values.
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
            // Lazily yields the base EntityId and then StereoTypeId, dropping nulls, so the
            // sequence holds zero, one or two ids.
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
