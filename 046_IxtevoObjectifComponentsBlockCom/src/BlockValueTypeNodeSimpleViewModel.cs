using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaDiagramEnums;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
/// <summary>
/// Simple view of a BlockValueType packaged element in Block
/// </summary>

[ViewModel(typeof(BlockValueTypeNodeSimpleViewData))]
public class BlockValueTypeNodeSimpleViewModel : ViewModel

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
        // This setter is public and fires on every assignment, even when the value is equal.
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
            // Collapsed shapes report CollapsedHeight, 45 by default, in place of Height; Height
            // 90 gives 90 expanded and 45 collapsed.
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
            // The old id is saved so the new one is stored before comparing and listeners see the
            // updated value.
            EntityId oldStereoTypeId = _stereoTypeId;
            _stereoTypeId = value;
            // Raised only when the stereotype becomes a different entity; the same entity at
            // another version counts as unchanged.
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
            // Comparison of long? values: null matches only null, so setting or clearing a custom
            // colour raises the change.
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
    public BlockValueTypeNodeSimpleViewModel() : base()
    {
        // VisibleHeight has no field of its own, so its change is raised whenever IsExpanded,
        // Height or CollapsedHeight changes, or bound views would show an out-of-date height.
        this.PropertyChanged += (sender, e) =>
        {
            if (e.PropertyName == "IsExpanded" || e.PropertyName == "Height" || e.PropertyName == "CollapsedHeight")
            {
                FirePropertyChanged("VisibleHeight");
            }
        };
    }

    /// <summary>
    /// Cast fails with an exception for any view data other than BlockValueTypeNodeSimpleViewData,
    /// the type this model is bound to.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
        var blockValueTypeNodeSimpleViewDataConcrete = (BlockValueTypeNodeSimpleViewData) viewData;

        ZIndex = blockValueTypeNodeSimpleViewDataConcrete.ZIndex;
        // IsExpanded and Height are copied separately, so VisibleHeight may be raised twice per
        // refresh.
        IsExpanded = blockValueTypeNodeSimpleViewDataConcrete.IsExpanded;
        Width = blockValueTypeNodeSimpleViewDataConcrete.Width;
        X = blockValueTypeNodeSimpleViewDataConcrete.X;
        Y = blockValueTypeNodeSimpleViewDataConcrete.Y;
        Height = blockValueTypeNodeSimpleViewDataConcrete.Height;
        StereoTypeName = blockValueTypeNodeSimpleViewDataConcrete.StereoTypeName;
        StereoTypeId = blockValueTypeNodeSimpleViewDataConcrete.StereoTypeId;
        StereoTypeCustomColor = blockValueTypeNodeSimpleViewDataConcrete.StereoTypeCustomColor;
    } // End of CopyFromViewData

    /// <summary>
    /// Observes the element and its stereotype so a change to the stereotype's name or colour also
    /// refreshes this shape; null ids are skipped.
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

} // End of class BlockValueTypeNodeSimpleViewModel

} // End of namespace
