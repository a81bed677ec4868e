/*
 * Mirrors one requirement node's view data as bindable properties. CopyFromViewData casts the
 * incoming data to RequirementNodeSimpleViewData and pushes each value through a private or
 * internal setter, and those setters raise PropertyChanged only when the value differs, apart from
 * CollapsedHeight. VisibleHeight is not stored: it is worked out from IsExpanded, CollapsedHeight
 * and Height, and the constructor's handler re-announces it when IsExpanded or Height changes.
 * GetObservedEntityIds reports the node's own id, its requirement id and its stereotype id,
 * leaving out any that are null.
 */
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    /// <summary>
    /// The attribute pairs this class with RequirementNodeSimpleViewData, the type that
    /// CopyFromViewData casts its argument to.
    /// </summary>
    [ViewModel(typeof(RequirementNodeSimpleViewData))]

    public class RequirementNodeSimpleViewModel : ViewModel
    {

        EntityId _requirementId;
        string _stereoTypeName;
        long _zIndex;
        bool _isExpanded;
        double _width;
        double _x;
        double _y;
        double _height;
        /// <summary>
        /// VisibleHeight returns this while the node is collapsed. It stays 45 until
        /// CollapsedHeight is assigned.
        /// </summary>
        private double _collapsedHeight = 45;
        private EntityId _stereoTypeId;
        private long? _stereoTypeCustomColor;

        public RequirementNodeSimpleViewModel()
        {
            // The class listens to its own PropertyChanged so that bindings on VisibleHeight
            // refresh. For example, with Height 200, setting IsExpanded from true to false raises
            // IsExpanded and then VisibleHeight, which now reads 45.
            PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == nameof(IsExpanded) || e.PropertyName == nameof(Height))
                    FirePropertyChanged(nameof(VisibleHeight));
                };
        }

        public EntityId RequirementId
        {
            get { return _requirementId; }
            private set
            {
                // The new id is stored even when no event follows. Ids are compared with
                // EqualsIgnoreVersion, so an id that differs only in version replaces the field
                // silently. A change from null to null is also silent.
                var oldValue = _requirementId;
                _requirementId = value;
                if (oldValue == null && _requirementId != null ||
                        oldValue != null && !oldValue.EqualsIgnoreVersion(_requirementId))
                {
                    FirePropertyChanged(nameof(RequirementId));
                }
            }
        }


        /// <summary>
        /// The cast throws InvalidCastException for any other ViewData type. Every assignment goes
        /// through a setter that compares old and new values, so copying identical data again
        /// raises no events.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var _viewData = (RequirementNodeSimpleViewData) viewData;
            StereoTypeName = _viewData.StereoTypeName;
            StereoTypeId = _viewData.StereoTypeId;
            X = _viewData.X;
            Y = _viewData.Y;
            Height = _viewData.Height;
            Width = _viewData.Width;
            IsExpanded = _viewData.IsExpanded;
            ZIndex = _viewData.ZIndex;
            StereoTypeCustomColor = _viewData.StereoTypeCustomColor;
            RequirementId = _viewData.RequirementId;

        }

        /// <summary>
        /// The method is an iterator, so it runs lazily and yields between zero and three ids: this
        /// view model's EntityId, then RequirementId, then StereoTypeId, each only when non-null.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (RequirementId != null)
            {
                yield return RequirementId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }

        /// <summary>
        /// Unlike the other setters, this one raises its event on every assignment, even when the
        /// value is the same.
        /// </summary>
        public double CollapsedHeight { 
            get { return _collapsedHeight; } 
            set {
                _collapsedHeight = value;
                FirePropertyChanged(nameof(CollapsedHeight)); }}

        /// <summary>
        /// VisibleHeight is read-only and derived. With IsExpanded false it returns CollapsedHeight
        /// (45 by default) whatever Height holds; with IsExpanded true it returns Height, for
        /// example 200.
        /// </summary>
        public double VisibleHeight {
            get
            {
                if (IsExpanded == false)
                    return CollapsedHeight;
                return Height;
            }
        }

        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            internal set
            {
                if(_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }

        public long ZIndex
        {
            get { return _zIndex; }
            internal set
            {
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
                if (_isExpanded!=value)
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

        public double Height { 
            get { return _height; } 
            internal set 
            { if (_height != value)
                {
                    _height = value;
                    FirePropertyChanged(nameof(Height));
                }
        } 
        }

        public EntityId StereoTypeId 
        { 
            get { return _stereoTypeId; } 
            internal set 
            { 
                var oldValue = _stereoTypeId;
            _stereoTypeId = value;
            // This follows the same rule as RequirementId: the field is always overwritten, but an
            // event fires only for null to non-null, or when EqualsIgnoreVersion reports a
            // different id.
            if (oldValue == null && _stereoTypeId != null ||
                    oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
            {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }
        public long? StereoTypeCustomColor 
        { 
            get { return _stereoTypeCustomColor; } 
            internal set 
            { 
                // On long? values, null and a number compare as unequal, so clearing or setting a
                // custom colour raises the event, while null to null does not.
                if( _stereoTypeCustomColor != value)
                {
                    _stereoTypeCustomColor = value;
                    FirePropertyChanged(nameof(StereoTypeCustomColor));
                }
            } 
        }
    }
}
