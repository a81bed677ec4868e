using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaDiagramEnums;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
/// <summary>
/// Simple view of a FlowSpecification packaged element in Block
/// </summary>

[ViewModel(typeof(FlowSpecificationNodeSimpleViewData))]
public class FlowSpecificationNodeSimpleViewModel : ViewModel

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
        // Public, and it raises the change on every assignment without comparing to the current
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
            // Expanded shapes show Height; collapsed ones show CollapsedHeight, 45 unless changed.
            // With Height 150: expanded 150, collapsed 45.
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
            // Keeps the prior id so the field is stored before the comparison and handlers see the
            // new id.
            EntityId oldStereoTypeId = _stereoTypeId;
            _stereoTypeId = value;
            // Change is raised only for a different entity id; a version change on the same
            // stereotype is ignored so views do not refresh needlessly.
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
            // Nullable equality treats null as equal only to null, so switching between no colour
            // and a colour raises the change.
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
    public FlowSpecificationNodeSimpleViewModel() : base()
    {
        // VisibleHeight depends on IsExpanded, Height and CollapsedHeight and has no setter, so its
        // change is forwarded here; without it, expanding or resizing would not update bound
        // heights.
        this.PropertyChanged += (sender, e) =>
        {
            if (e.PropertyName == "IsExpanded" || e.PropertyName == "Height" || e.PropertyName == "CollapsedHeight")
            {
                FirePropertyChanged("VisibleHeight");
            }
        };
    }

    /// <summary>
    /// Throws on a cast failure if given view data other than FlowSpecificationNodeSimpleViewData,
    /// the type named in the attribute.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
        var flowSpecificationNodeSimpleViewDataConcrete = (FlowSpecificationNodeSimpleViewData) viewData;

        ZIndex = flowSpecificationNodeSimpleViewDataConcrete.ZIndex;
        // IsExpanded and Height both forward to VisibleHeight, so one refresh can raise it twice.
        IsExpanded = flowSpecificationNodeSimpleViewDataConcrete.IsExpanded;
        Width = flowSpecificationNodeSimpleViewDataConcrete.Width;
        X = flowSpecificationNodeSimpleViewDataConcrete.X;
        Y = flowSpecificationNodeSimpleViewDataConcrete.Y;
        Height = flowSpecificationNodeSimpleViewDataConcrete.Height;
        StereoTypeName = flowSpecificationNodeSimpleViewDataConcrete.StereoTypeName;
        StereoTypeId = flowSpecificationNodeSimpleViewDataConcrete.StereoTypeId;
        StereoTypeCustomColor = flowSpecificationNodeSimpleViewDataConcrete.StereoTypeCustomColor;
    } // End of CopyFromViewData

    /// <summary>
    /// The shape refreshes when its element or its stereotype changes; each id is yielded only when
    /// not null.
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

} // End of class FlowSpecificationNodeSimpleViewModel

} // End of namespace
