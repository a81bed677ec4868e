/*
 * Carries a persona node's diagram layout (X, Y, Width, Height, ZIndex and an expanded flag) plus
 * its stereotype id, name and optional custom colour, all filled from PersonaNodeSimpleViewData by
 * CopyFromViewData. Every setter is internal and raises its notification only when the value
 * differs, so copying unchanged data notifies nothing. GetObservedEntityIds reports the node's own
 * id and, when one is set, the stereotype id.
 */
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    /// <summary>
    /// ViewData: PersonaNodeSimpleViewData
    /// </summary>
    [ViewModel(typeof(PersonaNodeSimpleViewData))]
    public class PersonaNodeSimpleViewModel : ViewModel
    {
        /// <summary>
        /// The stacking order is stored as a long. The internal setter notifies only when the
        /// number changes.
        /// </summary>
        private long _ZIndex;
        public long ZIndex
        {
            get { return _ZIndex; }
            internal set
            {
                if (_ZIndex != value)
                {
                    _ZIndex = value;

                    FirePropertyChanged("ZIndex");
                }
            }
        }

        private bool _IsExpanded;
        public bool IsExpanded
        {
            get { return _IsExpanded; }
            internal set
            {
                if (_IsExpanded != value)
                {
                    _IsExpanded = value;

                    FirePropertyChanged("IsExpanded");
                }
            }
        }

        /// <summary>
        /// Doubles are compared with !=, so an exactly equal value is silent, while any difference,
        /// however small, notifies. Because NaN != NaN is true, assigning NaN notifies every time.
        /// </summary>
        private double _Width;
        public double Width
        {
            get { return _Width; }
            internal set
            {
                if (_Width != value)
                {
                    _Width = value;

                    FirePropertyChanged("Width");
                }
            }
        }

        private double _X;
        public double X
        {
            get { return _X; }
            internal set
            {
                if (_X != value)
                {
                    _X = value;

                    FirePropertyChanged("X");
                }
            }
        }

        private double _Y;
        public double Y
        {
            get { return _Y; }
            internal set
            {
                if (_Y != value)
                {
                    _Y = value;

                    FirePropertyChanged("Y");
                }
            }
        }

        private double _Height;
        public double Height
        {
            get { return _Height; }
            internal set
            {
                if (_Height != value)
                {
                    _Height = value;

                    FirePropertyChanged("Height");
                }
            }
        }

        private string _StereoTypeName;
        public string StereoTypeName
        {
            get { return _StereoTypeName; }
            internal set
            {
                if (_StereoTypeName != value)
                {
                    _StereoTypeName = value;

                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        private EntityId _StereoTypeId;
        public EntityId StereoTypeId
        {
            get { return _StereoTypeId; }
            internal set
            {
                EntityId oldValue = _StereoTypeId;
                _StereoTypeId = value;
                // Notifies for null to non-null, or when the old id is not EqualsIgnoreVersion to
                // the new one. Null to null stays silent.
                if (oldValue == null && _StereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_StereoTypeId))
                {

                    FirePropertyChanged("StereoTypeId");
                }
            }
        }
        /// <summary>
        /// The cast throws for any other view data type. Each value passes through its own setter,
        /// so only changed fields notify. StereoTypeCustomColor is copied last, though its property
        /// is declared after this method.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            PersonaNodeSimpleViewData data = (PersonaNodeSimpleViewData)viewData;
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
        /// Lazily yields the base EntityId, then StereoTypeId when it is non-null.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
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

        /// <summary>
        /// This nullable colour uses lifted comparison. Null to null is silent; null to a number, a
        /// number to null, or one number to another all notify.
        /// </summary>
        private long? _StereoTypeCustomColor;
        public long? StereoTypeCustomColor
        {
            get { return _StereoTypeCustomColor; }
            internal set
            {
                long? oldValue = _StereoTypeCustomColor;
                long? newValue = value;
                if (oldValue != newValue)
                {
                    _StereoTypeCustomColor = value;

                    FirePropertyChanged("StereoTypeCustomColor");
                }
            }
        }
    }
}
