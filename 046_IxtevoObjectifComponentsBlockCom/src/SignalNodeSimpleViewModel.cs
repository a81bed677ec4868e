/*
 * Holds the display state of a signal node in a block diagram: z-order, expanded flag, position,
 * size, and stereotype name, id and custom color, all copied from a SignalNodeSimpleViewData in
 * CopyFromViewData. Setters marked internal raise a change notice only when the value differs,
 * while the public CollapsedHeight raises one on every assignment. VisibleHeight is computed from
 * IsExpanded, Height and CollapsedHeight, and the constructor re-raises it after any of those
 * three change. GetObservedEntityIds hands out the node's id and its stereotype id when present.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaDiagramEnums;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
/// <summary>
/// Simple view of a Signal packaged element in Block
/// </summary>

[ViewModel(typeof(SignalNodeSimpleViewData))]
public class SignalNodeSimpleViewModel : ViewModel

{

    /// <summary>
    /// Z index (overlap)
    /// </summary>

    private long _zIndex;
    public long ZIndex
    {
        get
        {
            return _zIndex;
        }
        internal set
        {
            // Comparing before storing keeps repeated copies of identical data from raising
            // notices. X, Y, Width, Height, IsExpanded and StereoTypeName follow the same pattern.
            if (_zIndex != value)
            {
                _zIndex = value;
                FirePropertyChanged("ZIndex");
            }
        }
    }

    /// <summary>
    /// Determines if the shape is expanded. If false, will be collapsed.
    /// </summary>

    private bool _isExpanded;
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
                FirePropertyChanged("IsExpanded");
            }
        }
    }

    /// <summary>
    /// Shape width
    /// </summary>

    private double _width;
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
                FirePropertyChanged("Width");
            }
        }
    }

    /// <summary>
    /// X coordinate
    /// </summary>

    private double _x;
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
                FirePropertyChanged("X");
            }
        }
    }

    /// <summary>
    /// Y coordinate
    /// </summary>

    private double _y;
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
                FirePropertyChanged("Y");
            }
        }
    }

    // Data binding support.
    /// <summary>
    /// Height when shape is collapsed.
    /// </summary>
    private double _collapsedHeight = 45;

    /// <summary>
    /// Height when shape is collapsed.
    /// </summary>
    public double CollapsedHeight
    {
        get
        {
            return _collapsedHeight;
        }
        set
        {
            // There is no equality check here, so assigning the current value still raises
            // CollapsedHeight and, through the constructor's handler, VisibleHeight.
            _collapsedHeight = value;
            FirePropertyChanged("CollapsedHeight");
        }
    }

    /// <summary>
    /// Height depending on collapsed or expanded.
    /// </summary>
    public double VisibleHeight
    {
        get
        {
            // With Height 120 and the default CollapsedHeight of 45, a collapsed node reports 45
            // and an expanded one reports 120.
            if (IsExpanded)
            {
                return Height;
            }
            else
            {
                return CollapsedHeight;
            }
        }
    }

    /// <summary>
    /// Shape height
    /// </summary>

    private double _height;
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
                FirePropertyChanged("Height");
            }
        }
    }

    /// <summary>
    /// Stereotype name
    /// </summary>

    private string _stereoTypeName;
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
                FirePropertyChanged("StereoTypeName");
            }
        }
    }

    /// <summary>
    /// Stereotype entity id
    /// </summary>

    private EntityId _stereoTypeId;
    public EntityId StereoTypeId
    {
        get
        {
            return _stereoTypeId;
        }
        internal set
        {
            // The field is replaced even when no notice fires, so a new version of the same
            // stereotype entity is stored quietly. A notice fires on null to non-null, or when the
            // ids differ apart from version.
            EntityId oldStereoTypeId = _stereoTypeId;
            _stereoTypeId = value;
            if ((oldStereoTypeId == null && _stereoTypeId != null) || (oldStereoTypeId != null && !oldStereoTypeId.EqualsIgnoreVersion(_stereoTypeId)))
            {
                FirePropertyChanged("StereoTypeId");
            }
        }
    }

    /// <summary>
    /// Stereotype custom color
    /// </summary>
    private long? _stereoTypeCustomColor;

    public long? StereoTypeCustomColor
    {
        get { return _stereoTypeCustomColor; }
        internal set
        {
            // This is a lifted nullable comparison: null equals null, and null against any color
            // counts as a change.
            if (!(_stereoTypeCustomColor == value))
            {
                _stereoTypeCustomColor = value;
                FirePropertyChanged("StereoTypeCustomColor");
            }
        }
    }

    /// <summary>
    /// Constructor to hook up to propertychanged
    /// </summary>
    public SignalNodeSimpleViewModel() : base()
    {
        this.PropertyChanged += (sender, e) =>
        {
            // VisibleHeight has no setter, so this handler is its only source of notices. Without
            // it, bound heights stay stale after a toggle or resize.
            if (e.PropertyName == "IsExpanded" || e.PropertyName == "Height" || e.PropertyName == "CollapsedHeight")
            {
                FirePropertyChanged("VisibleHeight");
            }
        };
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
        // Throws InvalidCastException when given any other view data type.
        var signalNodeSimpleViewDataConcrete = (SignalNodeSimpleViewData) viewData;

        ZIndex = signalNodeSimpleViewDataConcrete.ZIndex;
        // IsExpanded and Height are set one after the other, so when both change, VisibleHeight is
        // announced twice: first with the new flag and the old height, then with both new.
        IsExpanded = signalNodeSimpleViewDataConcrete.IsExpanded;
        Width = signalNodeSimpleViewDataConcrete.Width;
        X = signalNodeSimpleViewDataConcrete.X;
        Y = signalNodeSimpleViewDataConcrete.Y;
        Height = signalNodeSimpleViewDataConcrete.Height;
        StereoTypeName = signalNodeSimpleViewDataConcrete.StereoTypeName;
        StereoTypeId = signalNodeSimpleViewDataConcrete.StereoTypeId;
        StereoTypeCustomColor = signalNodeSimpleViewDataConcrete.StereoTypeCustomColor;
    } // End of CopyFromViewData

    /// <summary>
    /// This is a lazy iterator, so the ids are read at enumeration time. Null ids are skipped, so
    /// it yields zero, one or two ids.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
        if (this.EntityId != null)
        {
            yield return this.EntityId;
        }

        if (StereoTypeId != null)
        {
            yield return StereoTypeId;
        }

    } // End of GetObservedEntityIds

} // End of class SignalNodeSimpleViewModel

} // End of namespace
