/*
 * Carries the layout and stereotype display state of one part node: position, size, stacking
 * order, expansion state and an optional stereotype colour, all loaded from PartNodeSimpleViewData
 * through internal setters. VisibleHeight is derived, choosing Height when expanded and
 * CollapsedHeight otherwise. A handler registered in the constructor keeps VisibleHeight's
 * notifications in step with those three inputs. CollapsedHeight is not loaded from view data; it
 * starts at 45 and has a public setter. The node's own id and its stereotype id are observed.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;


namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    /// <summary>
    /// Binds this view model to PartNodeSimpleViewData, the type CopyFromViewData casts to.
    /// </summary>
    [ViewModel(typeof(PartNodeSimpleViewData))]
    public class PartNodeSimpleViewModel : ViewModel
    {
        private long _zIndex;

        private bool _isExpanded;

        /// <summary>
        /// The default collapsed height. CopyFromViewData never overwrites it, so it stays at 45
        /// unless CollapsedHeight is set directly.
        /// </summary>
        private double _collapsedHeight = 45;

        private double _width;

        private double _x;

        private double _y;

        private double _height;

        private string _stereoTypeName;

        private EntityId _stereoTypeId;

        private long? _stereoTypeCustomColor;

        public PartNodeSimpleViewModel()
        {
            // VisibleHeight has no backing field, so a change to IsExpanded, Height or CollapsedHeight
            // must raise a notification for it here.
            this.PropertyChanged += (sender, e) =>
            {
                // Example: collapsing a node with Height 120 fires IsExpanded. This handler then
                // fires VisibleHeight, and a reader now gets 45 instead of 120.
                if (e.PropertyName == nameof(IsExpanded) || e.PropertyName == nameof(Height) || e.PropertyName == nameof(CollapsedHeight))
                {
                    this.FirePropertyChanged(nameof(VisibleHeight));
                }
            };
        }

        public long ZIndex
        {
            get
            {
                return _zIndex;
            }
            internal set
            {
                if (_zIndex != value)
                {
                    _zIndex = value;
                    this.FirePropertyChanged("ZIndex");
                }
            }
        }

        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            internal set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    this.FirePropertyChanged("IsExpanded");
                }
            }
        }

        public double CollapsedHeight
        {
            get
            {
                return _collapsedHeight;
            }
            // Unlike the other setters, this one is public and skips the equality check. Assigning
            // the same value still fires CollapsedHeight and, through the constructor's handler,
            // VisibleHeight.
            set
            {
                _collapsedHeight = value;
                this.FirePropertyChanged("CollapsedHeight");
            }
        }

        /// <summary>
        /// Example: IsExpanded true with Height 200 gives 200. IsExpanded false gives
        /// CollapsedHeight, 45 by default, whatever Height holds.
        /// </summary>
        public double VisibleHeight => IsExpanded ? Height : CollapsedHeight;

        public double Width
        {
            get
            {
                return _width;
            }
            internal set
            {
                if (_width != value)
                {
                    _width = value;
                    this.FirePropertyChanged("Width");
                }
            }
        }

        public double X
        {
            get
            {
                return _x;
            }
            internal set
            {
                if (_x != value)
                {
                    _x = value;
                    this.FirePropertyChanged("X");
                }
            }
        }

        public double Y
        {
            get
            {
                return _y;
            }
            internal set
            {
                if (_y != value)
                {
                    _y = value;
                    this.FirePropertyChanged("Y");
                }
            }
        }

        public double Height
        {
            get
            {
                return _height;
            }
            internal set
            {
                if (_height != value)
                {
                    _height = value;
                    this.FirePropertyChanged("Height");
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
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    this.FirePropertyChanged("StereoTypeName");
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
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    this.FirePropertyChanged("StereoTypeId");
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
                // Compares nullable values, so a move between null and a number counts as a change
                // and notifies.
                if (_stereoTypeCustomColor != value)
                {
                    _stereoTypeCustomColor = value;
                    this.FirePropertyChanged("StereoTypeCustomColor");
                }
            }
        }

        /// <summary>
        /// Each setter notifies only on a change. IsExpanded and Height can each also raise
        /// VisibleHeight, so one copy may raise it twice. CollapsedHeight is not part of the copied
        /// data.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // A direct cast: other view data types throw InvalidCastException.
            var data = (PartNodeSimpleViewData)viewData;
            ZIndex = data.ZIndex;
            IsExpanded = data.IsExpanded;
            Width = data.Width;
            X = data.X;
            Y = data.Y;
            Height = data.Height;
            StereoTypeName = data.StereoTypeName;
            StereoTypeId = data.StereoTypeId;
            StereoTypeCustomColor = data.StereoTypeCustomColor;
        }

        /// <summary>
        /// Yields its own EntityId, then StereoTypeId, skipping nulls, so zero to two ids.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
            if (this.StereoTypeId != null)
            {
                yield return this.StereoTypeId;
            }
        }
    }
}
