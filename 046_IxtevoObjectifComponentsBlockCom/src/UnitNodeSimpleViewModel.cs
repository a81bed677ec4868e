using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaDiagramEnums;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
/// <summary>
/// Simple view of a Unit packaged element in Block
/// </summary>

[ViewModel(typeof(UnitNodeSimpleViewData))]
public class UnitNodeSimpleViewModel : ViewModel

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
        // This setter is public and raises its change on every assignment, even with an equal
        // value.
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
            // When collapsed the shape uses CollapsedHeight, 45 by default, not Height; Height 200
            // expanded shows 200, collapsed shows 45.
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
            // The previous id is held so the field can be updated first and listeners read the new
            // value.
            EntityId oldStereoTypeId = _stereoTypeId;
            _stereoTypeId = value;
            // Fires only when the id points to a different entity; a newer version of the same
            // stereotype is treated as no change.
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
            // Lifted comparison on long?: null equals only null, so adding or removing a custom
            // colour is reported.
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
    public UnitNodeSimpleViewModel() : base()
    {
        // VisibleHeight is computed, so its change must be raised here when IsExpanded, Height or
        // CollapsedHeight changes; otherwise bound views keep a stale height.
        this.PropertyChanged += (sender, e) =>
        {
            if (e.PropertyName == "IsExpanded" || e.PropertyName == "Height" || e.PropertyName == "CollapsedHeight")
            {
                FirePropertyChanged("VisibleHeight");
            }
        };
    }

    /// <summary>
    /// The cast throws for view data other than UnitNodeSimpleViewData, the type this model is
    /// registered for.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
        var unitNodeSimpleViewDataConcrete = (UnitNodeSimpleViewData) viewData;

        ZIndex = unitNodeSimpleViewDataConcrete.ZIndex;
        // IsExpanded and Height are assigned one after another, so VisibleHeight can be raised
        // twice in one refresh.
        IsExpanded = unitNodeSimpleViewDataConcrete.IsExpanded;
        Width = unitNodeSimpleViewDataConcrete.Width;
        X = unitNodeSimpleViewDataConcrete.X;
        Y = unitNodeSimpleViewDataConcrete.Y;
        Height = unitNodeSimpleViewDataConcrete.Height;
        StereoTypeName = unitNodeSimpleViewDataConcrete.StereoTypeName;
        StereoTypeId = unitNodeSimpleViewDataConcrete.StereoTypeId;
        StereoTypeCustomColor = unitNodeSimpleViewDataConcrete.StereoTypeCustomColor;
    } // End of CopyFromViewData

    /// <summary>
    /// Yields the element and its stereotype so changes to either refresh this shape; a null id is
    /// left out rather than observed.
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

} // End of class UnitNodeSimpleViewModel

} // End of namespace
