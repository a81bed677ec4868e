/*
 * Holds a package node's layout and identity for a simple diagram: position, size, expanded state,
 * z-order, stereotype name, id and custom color, and the id of the package it shows. Everything
 * except CollapsedHeight is filled by CopyFromViewData through internal or private setters that
 * notify only when the value changes. VisibleHeight picks between the stored height and the
 * collapsed height based on IsExpanded. GetObservedEntityIds yields the node's own id, then the
 * package id, then the stereotype id, skipping any that are null.
 */
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels
{
  [ViewModel(typeof (PackageNodeSimpleViewData))]
  public class PackageNodeSimpleViewModel : ViewModel
  {
    #region ViewModelMember fields
    private bool _isExpanded;
    private double _width;
    private double _x;
    private double _y;
    private double _height;
    private long _zIndex;
    private string _stereoTypeName;
    private EntityId _stereoTypeId;
    private EntityId _packageId;
    /// <summary>
    /// The default collapsed height is 50. It changes only through the public CollapsedHeight
    /// setter.
    /// </summary>
    private double _collapsedHeight = 50;
    private long? _stereoTypeCustomColor;
    #endregion
    public PackageNodeSimpleViewModel()
    {
    }

    #region Properties
    public bool IsExpanded
    {
      get { return _isExpanded; }
      internal set
      {
        if (_isExpanded != value)
        {
          _isExpanded = value;
          FirePropertyChanged("IsExpanded");
        }
      }
    }

    public double Width
    {
      get { return _width; }
      internal set
      {
        // The double comparisons use !=, so assigning NaN always raises the event, because NaN
        // never equals itself.
        if (_width != value)
        {
          _width = value;
          FirePropertyChanged("Width");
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
          FirePropertyChanged("X");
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
          FirePropertyChanged("Y");
        }
      }
    }

    public double Height
    {
      get { return _height; }
      internal set
      {
        if (_height != value)
        {
          _height = value;
          FirePropertyChanged("Height");
        }
      }
    }
    #endregion
    /// <summary>
    /// This is the only place PackageId is set, since its setter is private. The other setters are
    /// internal to the assembly.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
      var packageNodeSimpleViewData = (PackageNodeSimpleViewData)viewData;
      StereoTypeId = packageNodeSimpleViewData.StereoTypeId;
      StereoTypeName = packageNodeSimpleViewData.StereoTypeName;
      X = packageNodeSimpleViewData.X;
      Y = packageNodeSimpleViewData.Y;
      Height = packageNodeSimpleViewData.Height;
      Width = packageNodeSimpleViewData.Width;
      IsExpanded = packageNodeSimpleViewData.IsExpanded;
      ZIndex = packageNodeSimpleViewData.ZIndex;
      StereoTypeCustomColor = packageNodeSimpleViewData.StereoTypeCustomColor;
      PackageId = packageNodeSimpleViewData.PackageId;
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
        yield return EntityId;
      if (PackageId != null)
        yield return PackageId;
      if (StereoTypeId != null)
        yield return StereoTypeId;
    }

    public long ZIndex
    {
      get { return _zIndex; }
      internal set
      {
        if (_zIndex != value)
        {
          _zIndex = value;
          FirePropertyChanged("ZIndex");
        }
      }
    }

    public string StereoTypeName
    {
      get { return _stereoTypeName; }
      internal set
      {
        if (_stereoTypeName != value)
        {
          _stereoTypeName = value;
          FirePropertyChanged("StereoTypeName");
        }
      }
    }

    public EntityId StereoTypeId
    {
      get { return _stereoTypeId; }
      internal set
      {
        EntityId oldValue = _stereoTypeId;
        _stereoTypeId = value;
        if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
        {
          FirePropertyChanged("StereoTypeId");
        }
      }
    }


    public EntityId PackageId
    {
      get { return _packageId; }
      private set
      {
        EntityId oldValue = _packageId;
        _packageId = value;
        // The rule is the same as for StereoTypeId: the field is always stored, but no event fires
        // when the old and new ids differ only in version, or when both are null.
        if (oldValue == null && _packageId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_packageId))
        {
          FirePropertyChanged("PackageId");
        }
      }
    }


    public double CollapsedHeight
    {
      get { return _collapsedHeight; }
      // There is no equality check, so every assignment raises CollapsedHeight, even when the
      // value is the same.
      set
      {
        _collapsedHeight = value;
        FirePropertyChanged("CollapsedHeight");
      }
    }

    public double VisibleHeight
    {
      get
      {
        // For example, with Height 200 and CollapsedHeight 50, a collapsed node gives 50 and an
        // expanded one gives 200.
        return IsExpanded ? Height : CollapsedHeight;
      }
    }

    public long? StereoTypeCustomColor
    {
      get { return _stereoTypeCustomColor; }
      internal set
      {
        // The lifted long? comparison treats null and 0 as different, so switching between them
        // raises the event.
        if (_stereoTypeCustomColor != value)
        {
          _stereoTypeCustomColor = value;
          FirePropertyChanged("StereoTypeCustomColor");
        }
      }
    }
  } // End of class
} // End of namespace
