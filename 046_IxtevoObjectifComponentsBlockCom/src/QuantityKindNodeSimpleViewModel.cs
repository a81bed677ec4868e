using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaDiagramEnums;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
/// <summary>
/// Simple view of a QuantityKind packaged element in Block
/// </summary>

[ViewModel(typeof(QuantityKindNodeSimpleViewData))]
public class QuantityKindNodeSimpleViewModel : ViewModel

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
        // Public setter that raises its change on every assignment, without an equality check.
        set
        {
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
            // Uses Height when expanded and CollapsedHeight, 45 by default, when collapsed; Height
            // 180 shows 180 expanded, 45 collapsed.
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
            // The prior id is kept so the field is updated first and handlers read the new value.
            EntityId oldStereoTypeId = _stereoTypeId;
            _stereoTypeId = value;
            // Fires only when the id names a different entity; a later version of the same
            // stereotype does not raise the change.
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
            // Nullable comparison: null equals only null, so adding or removing a custom colour is
            // reported to bindings.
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
    public QuantityKindNodeSimpleViewModel() : base()
    {
        // VisibleHeight is derived, so its change is forwarded here when IsExpanded, Height or
        // CollapsedHeight changes; otherwise bindings keep the old height after a toggle or
        // resize.
        this.PropertyChanged += (sender, e) =>
        {
            if (e.PropertyName == "IsExpanded" || e.PropertyName == "Height" || e.PropertyName == "CollapsedHeight")
            {
                FirePropertyChanged("VisibleHeight");
            }
        };
    }

    /// <summary>
    /// The cast throws when handed view data other than QuantityKindNodeSimpleViewData, the type
    /// given in the attribute.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
        var quantityKindNodeSimpleViewDataConcrete = (QuantityKindNodeSimpleViewData) viewData;

        ZIndex = quantityKindNodeSimpleViewDataConcrete.ZIndex;
        // IsExpanded and Height are assigned separately, so one refresh may raise VisibleHeight
        // twice.
        IsExpanded = quantityKindNodeSimpleViewDataConcrete.IsExpanded;
        Width = quantityKindNodeSimpleViewDataConcrete.Width;
        X = quantityKindNodeSimpleViewDataConcrete.X;
        Y = quantityKindNodeSimpleViewDataConcrete.Y;
        Height = quantityKindNodeSimpleViewDataConcrete.Height;
        StereoTypeName = quantityKindNodeSimpleViewDataConcrete.StereoTypeName;
        StereoTypeId = quantityKindNodeSimpleViewDataConcrete.StereoTypeId;
        StereoTypeCustomColor = quantityKindNodeSimpleViewDataConcrete.StereoTypeCustomColor;
    } // End of CopyFromViewData

    /// <summary>
    /// The element and its stereotype are both watched so either change refreshes this shape; null
    /// ids are not yielded.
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

} // End of class QuantityKindNodeSimpleViewModel

} // End of namespace
