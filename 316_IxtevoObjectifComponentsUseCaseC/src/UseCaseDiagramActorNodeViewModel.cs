/*
 * Represents an actor node on a use case diagram, keeping position, size, z-order, compartment
 * heights, an intermediary id, a custom stereotype color and a child ActorNodeActorViewModel for
 * the actor it shows. CopyFromViewData and CopyToViewData move these values between the node and
 * its UseCaseDiagramActorNodeViewData, converting the actor through ViewModelFactory and
 * GetViewData. Each changing setter reruns Validate, which clears the errors of nine properties,
 * and then raises PropertyChanged. When a node is created from a dialog, event handlers copy the
 * name and stereotype id edited in the dialog onto the actor as they change.
 */
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
  [ViewModel(typeof(UseCaseDiagramActorNodeViewData))]
  [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
  public class UseCaseDiagramActorNodeViewModel : GraphNodeViewModel
  {
    private long _zIndex;
    private string _compartmentHeightsAsString;
    private double _width;
    private double _x;
    private double _y;
    private double _height;
    private string _intermediaryId;
    private ActorNodeActorViewModel _actor;
    private long? _stereoTypeCustomColor;

    /// <summary>
    /// Width and height start at zero, so SetDefaultSize gives a new node 120 by 134 before any
    /// view data arrives.
    /// </summary>
    public UseCaseDiagramActorNodeViewModel() : base()
    {
      SetDefaultSize();
      this.InitializeNodeElements();
    }

    public override long ZIndex
    {
      get { return _zIndex; }
      set
      {
        // Equal values return early so no validation or change event fires; the size, position and
        // string setters below follow the same rule.
        if (this._zIndex == value)
        {
          return;
        }
        var oldValue = this._zIndex;
        this._zIndex = value;
        this.Validate();
        FirePropertyChanged("ZIndex");
      }
    }

    public string CompartmentHeightsAsString
    {
      get { return _compartmentHeightsAsString; }
      set
      {
        if (this._compartmentHeightsAsString == value)
        {
          return;
        }
        var oldValue = this._compartmentHeightsAsString;
        
        this._compartmentHeightsAsString = value;
        this.Validate();
        FirePropertyChanged("CompartmentHeightsAsString");
      }
    }

    public override double Width
    {
      get { return _width; }
      set
      {
        // This is an exact double comparison, so any difference, however small, counts as a
        // change.
        if (this._width == value)
        {
          return;
        }
        var oldValue = this._width;
        this._width = value;
        this.Validate();
        this.FirePropertyChanged("Width");

      }
    }

    public override double X
    {
      get { return _x; }
      set
      {
        if (this._x == value)
        {
          return;
        }
        var oldValue = this._x;
        this._x = value;
        this.Validate();
        this.FirePropertyChanged("X");

      }
    }

    public override double Y
    {
      get { return _y; }
      set
      {
        if (this._y == value)
        {
          return;
        }
        var oldValue = this._y;
        this._y = value;
        this.Validate();
        this.FirePropertyChanged("Y");
      }
    }

    public override double Height
    {
      get { return _height; }
      set
      {
        if (this._height == value)
        {
          return;
        }
        var oldValue = this._height;
        this._height = value;
        this.Validate();
        this.FirePropertyChanged("Height");
      }
    }

    public override EntityId SemanticElementId
    {
      // The semantic element is the actor's entity; with no actor set this is null.
      get { return this._actor?.EntityId; }
    }

    /// <summary>
    /// All nine validators pass a null error, so every call clears any errors recorded under these
    /// property names.
    /// </summary>
    protected override void Validate()
    {
      this.ValidateZIndex();
      this.ValidateCompartmentHeightsAsString();
      this.ValidateWidth();
      this.ValidateX();
      this.ValidateY();
      this.ValidateHeight();
      this.ValidateIntermediaryId();
      this.ValidateActor();
      this.ValidateStereoTypeCustomColor();

    }

    private void ValidateZIndex()
    {
      string error = null;
      this.SetValidationError("ZIndex", error);
    }

    private void ValidateShape()
    {
      string error = null;
      this.SetValidationError("Shape", error);
    }

    private void ValidateCompartmentHeightsAsString()
    {
      string error = null;
      this.SetValidationError("CompartmentHeightsAsString", error);
    }

    private void ValidateWidth()
    {
      string error = null;
      this.SetValidationError("Width", error);
    }

    private void ValidateX()
    {
      string error = null;
      this.SetValidationError("X", error);
    }

    private void ValidateY()
    {
      string error = null;
      this.SetValidationError("Y", error);
    }

    private void ValidateHeight()
    {
      string error = null;
      this.SetValidationError("Height", error);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      var dataViewData = (UseCaseDiagramActorNodeViewData)viewData;
      this.ZIndex = dataViewData.ZIndex;
      this.CompartmentHeightsAsString = dataViewData.CompartmentHeightsAsString;
      this.Width = dataViewData.Width;
      this.X = dataViewData.X;
      this.Y = dataViewData.Y;
      this.Height = dataViewData.Height;
      this.IntermediaryId = dataViewData.IntermediaryId;
      this.StereoTypeCustomColor = dataViewData.StereoTypeCustomColor;
      // A null actor in the view data clears Actor; otherwise ViewModelFactory.GetOrCreate
      // supplies the actor view model for this node and that view data, and the Actor setter then
      // makes this node its parent.
      this.Actor = (dataViewData.Actor != null) ? ViewModelFactory.GetOrCreate<ActorNodeActorViewModel>(this, dataViewData.Actor) : null;
      // This runs after the copy so that a width or height of zero or less from the view data is
      // replaced. For example, Width 0 and Height 200 become 120 and 200, while the view data
      // itself keeps 0 until CopyToViewData writes 120 back.
      SetDefaultSize();
    }

    private void SetDefaultSize()
    {
      // The default width 120 and height 134 apply independently, each only when its own value is
      // not positive.
      if (Width <= 0)
      {
        Width = 120;
      }

      if (Height <= 0)
      {
        Height = 134;
      }
    }

    /// <summary>
    /// StereoTypeCustomColor is read from the view data and written back here.
    /// </summary>
    protected override void CopyToViewData(ViewData viewData)
    {
      var dataViewData = (UseCaseDiagramActorNodeViewData)viewData;
      dataViewData.ZIndex = this.ZIndex;
      dataViewData.CompartmentHeightsAsString = this.CompartmentHeightsAsString;
      dataViewData.Width = this.Width;
      dataViewData.X = this.X;
      dataViewData.Y = this.Y;
      dataViewData.Height = this.Height;
      // The actor's view data comes from its view model via GetViewData; with no actor, null is
      // written.
      dataViewData.Actor = this.Actor?.GetViewData<ActorNodeActorViewData>();
      dataViewData.IntermediaryId = this.IntermediaryId;
      dataViewData.StereoTypeCustomColor = this.StereoTypeCustomColor;
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      // Only the node's own entity is observed, not the actor's.
      if (this.EntityId != null)
      {
        yield return this.EntityId;
      }
    }

    static public bool CanBeAddedToDiagram(UseCaseDiagramWindowModel diagramModel, string entityTypeId)
    {
      // Accepts every diagram and entity type; neither argument is read.
      return true;
    }

    private void ValidateParentDiagramViewDataType()
    {
      string error = null;
      this.SetValidationError("ParentDiagramViewDataType", error);
    }

    #region intermediaryId
    public override string IntermediaryId
    {
      get { return this._intermediaryId; }
      set
      {
        if (this._intermediaryId == value)
        {
          return;
        }
        var oldValue = this._intermediaryId;
        this._intermediaryId = value;
        this.Validate();
        this.FirePropertyChanged("IntermediaryId");
      }
    }
    #endregion intermediaryId

    #region Actor
    public ActorNodeActorViewModel Actor
    {
      get { return this._actor; }
      set
      {
        // This is a reference comparison, so only a different instance triggers work. The new
        // actor is reparented to this node before validation and the change event, and assigning
        // null skips the reparenting.
        if (this._actor != value)
        {
          this._actor = value;
          this._actor?.SetParentViewModel(this);
          this.Validate();
          this.FirePropertyChanged("Actor");
        }
      }
    }

    private void ValidateIntermediaryId()
    {
      string error = null;
      this.SetValidationError("IntermediaryId", error);
    }

    private void ValidateActor()
    {
      string error = null;
      this.SetValidationError("Actor", error);
    }

    protected override List<ViewModel> GetChildren()
    {
      // The actor is appended to the children the base class reports.
      var childViewModels = base.GetChildren();
      childViewModels.Add(this._actor);
      return childViewModels;
    }

    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      switch (propertyName)
      {
        case "Actor":
          // Sets the field directly, skipping the Actor setter, so no validation or
          // PropertyChanged fires; other property names fall back to the base class.
          this._actor = (ActorNodeActorViewModel)childViewModel;
          break;
        default:
          base.AddChild(childViewModel, propertyName);
          break;
      }
      // Runs for both branches, so the child's parent is this node even when the base class
      // handled it.
      childViewModel.SetParentViewModel(this);
    }
    #endregion Actor

    private void InitializeNodeElements()
    {

    }

    /// <summary>
    /// Yields nothing when no actor is set.
    /// </summary>
    protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
    {
      if (Actor != null)
        yield return Actor.EntityId;
    }

    #region StereoTypeCustomColor

    public long? StereoTypeCustomColor
    {
      get { return _stereoTypeCustomColor; }
      set
      {
        if (this._stereoTypeCustomColor == value)
        {
          return;
        }
        var oldValue = this._stereoTypeCustomColor;
        this._stereoTypeCustomColor = value;
        this.Validate();
        this.FirePropertyChanged("StereoTypeCustomColor");
      }
    }

    private void ValidateStereoTypeCustomColor()
    {
      string error = null;
      this.SetValidationError("StereoTypeCustomColor", error);
    }

    #endregion StereoTypeCustomColor
    public void InitSemanticElementAndAttachTmpNodeToPropertyChanged(EntityId semanticElementOwnerId, ActorNodeDialogModel dialogModel)
    {
      // Order matters: Actor must exist before InitNew and before the handlers are attached,
      // because both write to this.Actor.
      this.Actor = new ActorNodeActorViewModel();
      this.Actor.InitNew(semanticElementOwnerId, this);
      this.AttachTmpNodeToPropertyChanged(dialogModel);
    }
    public void AttachTmpNodeToPropertyChanged(ActorNodeDialogModel dialogModel)
    {
      // The handlers read this.Actor when an event fires, so they update whichever actor is
      // current then and need Actor to be set. The lambdas capture this node and the dialog model,
      // so the dialog's semantic element holds a reference to this node while the handlers stay
      // attached.
      dialogModel.SemanticElement.PropertyChanged += (sender, e) =>
      {
        if (e.PropertyName == "Name")
        {
          this.Actor.ActorName = dialogModel.SemanticElement.Name;
        }
      };
      dialogModel.SemanticElement.Element.PropertyChanged += (sender, e) =>
      {
        // Only StereoTypeId changes on the inner Element are forwarded; other property names are
        // ignored.
        if (e.PropertyName == "StereoTypeId")
        {
          this.Actor.StereoTypeId = dialogModel.SemanticElement.Element.StereoTypeId;
        }
      };
    }
  }
}
