/*
 * Holds the view-model state of a form node placed on a diagram: z-order, size, position, and the
 * entity ids of its container and its diagram. CopyFromViewData and CopyToViewData move these
 * seven values to and from FormNodeViewData. Loading goes through the property setters, so each
 * value is validated and may raise a change notification. Every setter calls Validate, which runs
 * each per-property check. Each check currently reports a null result for its property name.
 * GetObservedEntityIds lists the node's own id, the container id and the diagram id, so the base
 * class can watch the related entities.
 */
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
  [ViewModel(typeof(FormNodeViewData))]
  public class FormNodeViewModel : ValidatingViewModel, IFormNodeView
  {
    private long _zIndex;
    public long ZIndex
    {
      get
      {
        return _zIndex;
      }
      set
      {
        if (_zIndex != value)
        {
          _zIndex = value;
          Validate();
          FirePropertyChanged("ZIndex");
        }
      }
    }

    private double _width;
    public double Width
    {
      get
      {
        return _width;
      }
      set
      {
        // Values are compared before assigning, so an equal value triggers neither validation nor
        // notification. With doubles, NaN never equals itself, so setting NaN again still
        // validates and fires every time.
        if (_width != value)
        {
          _width = value;
          Validate();
          FirePropertyChanged("Width");
        }
      }
    }

    private double _height;
    public double Height
    {
      get
      {
        return _height;
      }
      set
      {
        if (_height != value)
        {
          _height = value;
          Validate();
          FirePropertyChanged("Height");
        }
      }
    }

    private double _x;
    public double X
    {
      get
      {
        return _x;
      }
      set
      {
        if (_x != value)
        {
          _x = value;
          Validate();
          FirePropertyChanged("X");
        }
      }
    }

    private double _y;
    public double Y
    {
      get
      {
        return _y;
      }
      set
      {
        if (_y != value)
        {
          _y = value;
          Validate();
          FirePropertyChanged("Y");
        }
      }
    }

    private EntityId _containerEntityId;
    public EntityId ContainerEntityId
    {
      get
      {
        return _containerEntityId;
      }
      set
      {
        // Unlike the numeric setters, this setter always assigns and validates. It raises a
        // notification only when the entity identity differs with versions ignored. For example,
        // setting the same entity with a newer version stores the new id silently.
        var oldValue = _containerEntityId;
        _containerEntityId = value;
        Validate();
        if ((oldValue == null && _containerEntityId != null) ||
            (oldValue != null && !oldValue.EqualsIgnoreVersion(_containerEntityId)))
        {
          FirePropertyChanged("ContainerEntityId");
        }
      }
    }

    private EntityId _diagramEntityId;
    public EntityId DiagramEntityId
    {
      get
      {
        return _diagramEntityId;
      }
      set
      {
        var oldValue = _diagramEntityId;
        _diagramEntityId = value;
        Validate();
        // This uses the same identity test as ContainerEntityId: a version-only change updates the
        // field without raising a notification.
        if ((oldValue == null && _diagramEntityId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_diagramEntityId)))
        {
          FirePropertyChanged("DiagramEntityId");
        }
      }
    }

    public FormNodeViewModel()
    {
    }


    /// <summary>
    /// The checks run in a fixed order. Each check reports a null result under its own property
    /// name, including Diagram, OwnerPropertyName and TempNode, which have no setter logic of their
    /// own.
    /// </summary>
    protected override void Validate()
    {
      ValidateZIndex();
      ValidateWidth();
      ValidateHeight();
      ValidateX();
      ValidateY();
      ValidateContainerEntityId();
      ValidateDiagramEntityId();
      ValidateDiagram();
      ValidateOwnerPropertyName();
      ValidateTempNode();
    }

    private void ValidateZIndex()
    {
      string result = null;
      SetValidationError("ZIndex", result);
    }

    private void ValidateWidth()
    {
      string result = null;
      SetValidationError("Width", result);
    }

    private void ValidateHeight()
    {
      string result = null;
      SetValidationError("Height", result);
    }

    private void ValidateX()
    {
      string result = null;
      SetValidationError("X", result);
    }

    private void ValidateY()
    {
      string result = null;
      SetValidationError("Y", result);
    }

    private void ValidateContainerEntityId()
    {
      string result = null;
      SetValidationError("ContainerEntityId", result);
    }

    private void ValidateDiagramEntityId()
    {
      string result = null;
      SetValidationError("DiagramEntityId", result);
    }



    /// <summary>
    /// The cast throws InvalidCastException if the view data is not FormNodeViewData. Values are
    /// assigned through the setters, so each changed value is validated and fires its own
    /// notification.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
      var formNodeData = (FormNodeViewData)viewData;

      ZIndex = formNodeData.ZIndex;
      Width = formNodeData.Width;
      Height = formNodeData.Height;
      X = formNodeData.X;
      Y = formNodeData.Y;
      ContainerEntityId = formNodeData.ContainerEntityId;
      DiagramEntityId = formNodeData.DiagramEntityId;
    }

    /// <summary>
    /// Only the seven diagram values are written back. Diagram, OwnerPropertyName and TempNode are
    /// not part of the view data.
    /// </summary>
    protected override void CopyToViewData(ViewData viewData)
    {
      var formNodeData = (FormNodeViewData)viewData;

      formNodeData.ZIndex = ZIndex;
      formNodeData.Width = Width;
      formNodeData.Height = Height;
      formNodeData.X = X;
      formNodeData.Y = Y;
      formNodeData.ContainerEntityId = ContainerEntityId;
      formNodeData.DiagramEntityId = DiagramEntityId;
    }

    /// <summary>
    /// The ids are yielded in order: own id, container, diagram. Null ids are skipped, and
    /// duplicates are not filtered out.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
      {
        yield return EntityId;
      }

      if (ContainerEntityId != null)
      {
        yield return ContainerEntityId;
      }

      if (DiagramEntityId != null)
      {
        yield return DiagramEntityId;
      }
    }

    /// <summary>
    /// This is a plain auto-property, like OwnerPropertyName and TempNode. Setting it neither
    /// validates nor raises a notification, and it is not copied to or from view data.
    /// </summary>
    public DiagramViewModel Diagram
    {
      get;
      set;
    }

    public string OwnerPropertyName
    {
      get;
      set;
    }

    public GraphNodeViewModel TempNode
    {
      get;
      set;
    }

    private void ValidateDiagram()
    {
      string result = null;
      SetValidationError("Diagram", result);
    }

    private void ValidateOwnerPropertyName()
    {
      string result = null;
      SetValidationError("OwnerPropertyName", result);
    }

    private void ValidateTempNode()
    {
      string result = null;
      SetValidationError("TempNode", result);
    }
  }
}
