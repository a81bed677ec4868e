using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels;


/// <summary>
/// View model for a flow final node drawn as an ellipse, linked to one semantic activity element
/// that it owns as a child view model.
/// </summary>
[ViewModel(typeof(ActivityFlowFinalNodeViewData))]
public class ActivityFlowFinalNodeViewModel : GraphNodeViewModel
{
    private long       _zIndex;
    private double     _width;
    private double     _x;
    private double     _y;
    private double     _height;
    private string     _stereoTypeName;
    private EntityId   _stereoTypeId;
    private string     _intermediaryId;
    private ActivityFlowFinalNodeSemanticViewModel _activityElement;
    
    /// <summary>
    /// Constructor.
    /// </summary>
    public ActivityFlowFinalNodeViewModel()
    {
        // Runs before any view data is copied in, so a fresh node starts at 16 by 16 rather than
        // zero size.
        this.SetDefaultSize();
        this.InitializeNodeElements();
    }
    
    
    /// <summary>
    /// Gets and sets the Z index of the diagram item.
    /// </summary>
    public override long ZIndex
    {
        get { return _zIndex; }
        set
        {
            if (_zIndex != value)
            {
                long oldValue = _zIndex;
                _zIndex = value;
                // Validation runs before the change notification, so listeners reading validation
                // state after the event see the result for the new value.
                this.Validate();
                this.FirePropertyChanged(nameof(ZIndex));
            }
        }
    }
    
    
    /// <summary>
    /// Gets and sets the width of the diagram item.
    /// </summary>
    public override double Width
    {
        get { return _width; }
        set
        {
            if (_width != value)
            {
                double oldValue = _width;
                _width = value;
                this.Validate();
                this.FirePropertyChanged(nameof(Width));
            }
        }
    }
    
    /// <summary>
    /// Gets and sets the x coordinate of the diagram item.
    /// </summary>
    public override double X
    {
        get { return _x; }
        set
        {
            if (_x != value)
            {
                double oldValue = _x;
                _x = value;
                this.Validate();
                this.FirePropertyChanged(nameof(X));
            }
        }
    }
    
    /// <summary>
    /// Gets and sets the y coordinate of the diagram item.
    /// </summary>
    public override double Y
    {
        get { return _y; }
        set
        {
            if (_y != value)
            {
                double oldValue = _y;
                _y = value;
                this.Validate();
                this.FirePropertyChanged(nameof(Y));
            }
        }
    }
    
    /// <summary>
    /// Gets and sets the height of the diagram item.
    /// </summary>
    public override double Height
    {
        get { return _height; }
        set
        {
            if (_height != value)
            {
                double oldValue = _height;
                _height = value;
                this.Validate();
                this.FirePropertyChanged(nameof(Height));
            }
        }
    }
    
    /// <summary>
    /// Gets the entity id of the semantic activity element.
    /// </summary>
    public override EntityId SemanticElementId
    {
        get
        {
            // Null when no activity element is linked; the node itself has no semantic id of its
            // own.
            return _activityElement?.EntityId;
        }
    }


    
    /// <summary>
    /// Gets and sets the stereotype name of the node.
    /// </summary>
    public override string StereoTypeName
    {
        get { return _stereoTypeName; }
        protected set
        {
            if (_stereoTypeName != value)
            {
                _stereoTypeName = value;
                this.FirePropertyChanged(nameof(StereoTypeName));
            }
        }
    }


    /// <summary>
    /// Gets and sets the StereoType of the Node.
    /// </summary>
    public EntityId StereoTypeId
    {
        get { return _stereoTypeId; }
        // Entity ids compare ignoring version, so a new version of the same stereotype raises no
        // notification, yet the field still takes the new instance.
        internal set
        {
            EntityId oldValue = _stereoTypeId;
            _stereoTypeId = value;
            // Setting null over a non-null id raises a notification only if EqualsIgnoreVersion
            // reports the two as different; null over null raises none.
            if ((oldValue == null && _stereoTypeId != null) || 
                (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
            {
                this.FirePropertyChanged(nameof(StereoTypeId));
            }
        }
    }
    
    
    
    /// <summary>
    /// Validates the information contained in the view model.
    /// </summary>
    protected override void Validate()
    {
        // Every property validator runs on each change, so the full set of validation errors is
        // rebuilt whatever property was set.
        this.ValidateZIndex();
        this.ValidateWidth();
        this.ValidateX();
        this.ValidateY();
        this.ValidateHeight();
        this.ValidateStereoTypeName();
        this.ValidateStereoTypeId();
        this.ValidateIntermediaryId();
        this.ValidateActivityElement();
    }
    
    /// <summary>
    /// Validates the current value of the  ZIndex property. Sets the appropriate
    /// validation error if needed.
    /// </summary>
    private void ValidateZIndex()
    {
        String error = null;
        
        this.SetValidationError(nameof(ZIndex), error);
    }
    
    /// <summary>
    /// Validates the current value of the  Width property. Sets the appropriate
    /// validation error if needed.
    /// </summary>
    private void ValidateWidth()
    {
        String error = null;
        
        this.SetValidationError(nameof(Width), error);
    }
    
    /// <summary>
    /// Validates the current value of the  X property. Sets the appropriate
    /// validation error if needed.
    /// </summary>
    private void ValidateX()
    {
        String error = null;
        
        this.SetValidationError(nameof(X), error);
    }
    
    /// <summary>
    /// Validates the current value of the  Y property. Sets the appropriate
    /// validation error if needed.
    /// </summary>
    private void ValidateY()
    {
        String error = null;
        
        this.SetValidationError(nameof(Y), error);
    }
    
    /// <summary>
    /// Validates the current value of the  Height property. Sets the appropriate
    /// validation error if needed.
    /// </summary>
    private void ValidateHeight()
    {
        String error = null;
        
        this.SetValidationError(nameof(Height), error);
    }
    
    /// <summary>
    /// Validates the current value of the  StereoTypeName property. Sets the appropriate
    /// validation error if needed.
    /// </summary>
    private void ValidateStereoTypeName()
    {
        String error = null;
        
        this.SetValidationError(nameof(StereoTypeName), error);
    }
    
   /// <summary>
   /// Validates the current value of the  StereoTypeId property. Sets the appropriate
   /// validation error if needed.
   /// </summary>
    private void ValidateStereoTypeId()
    {
        String error = null;
        
        this.SetValidationError(nameof(StereoTypeId), error);
    }
    
    

    /// <summary>
    /// Copies the state of the supplied view data instance into this instance of the view model.
    /// </summary>
    /// <param name="viewData"> The view data instance to copy from. </param>
    protected override void CopyFromViewData(ViewData viewData)
    {
        var data         = (ActivityFlowFinalNodeViewData)viewData;
        // StereoTypeId and StereoTypeName are read here but CopyToViewData never writes them back,
        // so stereotype changes flow only from view data to view model.
        this.StereoTypeId   = data.StereoTypeId;
        this.StereoTypeName = data.StereoTypeName;
        
        
        ZIndex           = data.ZIndex;
		Height           = data.Height;
		Width            = data.Width;
		X                = data.X;
		Y                = data.Y;
        IntermediaryId   = data.IntermediaryId;
		// The factory reuses an existing semantic view model for the same view data where it can,
		// and the ActivityElement setter then makes this node its parent.
		ActivityElement  = data.ActivityElement != null ? ViewModelFactory.GetOrCreate<ActivityFlowFinalNodeSemanticViewModel>(this, data.ActivityElement) : null;
        // Applied again after copying, because view data may carry zero or negative sizes; for
        // example Width -1 and Height 20 become Width 16 and Height 20.
        this.SetDefaultSize();
    }
    
    /// <summary>
    /// Any size of zero or below becomes 16; positive sizes are left as they are.
    /// </summary>
    private void SetDefaultSize()
    {
        if (this.Width <= 0.0)
        {
            this.Width = 16;
        }

        if (this.Height <= 0.0)
        {
            this.Height = 16;
        }
    }

    /// <summary>
    /// Copies the state of this instance of the view model into the supplied view data
    /// instance.
    /// </summary>
    /// <param name="viewData"> The view data instance to copy to. </param>
    protected override void CopyToViewData(ViewData viewData)
    {
        var data = (ActivityFlowFinalNodeViewData)viewData;
        
        data.ZIndex          = this.ZIndex         ;
		data.Height          = this.Height         ;
		data.Width           = this.Width          ;
		data.X               = this.X              ;
		data.Y               = this.Y              ;
        // The semantic element is written as its own view data object, so the nested element goes
        // out with the node.
        data.ActivityElement = this.ActivityElement != null ? this.ActivityElement.GetViewData<ActivityFlowFinalNodeSemanticViewData>() : null;
		data.IntermediaryId  = this.IntermediaryId  ;
    }
    
    /// <summary>
    /// The node observes its own entity and its stereotype; the semantic element reports its own
    /// ids as a child.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
        if (EntityId != null)
        {
            yield return EntityId;
        }
        if (this.StereoTypeId != null)
        {
            yield return StereoTypeId;
        }
    }

    /// <summary>
    /// Gets and sets the intermediary id.
    /// </summary>
    public override String IntermediaryId
    {
        get { return _intermediaryId; }
	    set
		{
			if (_intermediaryId != value)
			{
				String oldValue = _intermediaryId;
				_intermediaryId = value;
				this.Validate();
				this.FirePropertyChanged(nameof(IntermediaryId));
			}
		}
    }

    /// <summary>
    /// Gets and sets the activity element.
    /// </summary>
    public ActivityFlowFinalNodeSemanticViewModel ActivityElement
    {
        get { return _activityElement; }
	    set
		{
			// Compares by reference, so assigning an equal but different instance still replaces
			// the child and raises a notification.
			if (!Object.ReferenceEquals(_activityElement, value))
			{
				ActivityFlowFinalNodeSemanticViewModel oldValue = _activityElement;
				_activityElement = value;
				if (_activityElement != null)
				{
					// Parenting is set only for the new element; the previous one keeps whatever
					// parent it had.
					_activityElement.SetParentViewModel(this);
				}
				this.Validate();
				this.FirePropertyChanged(nameof(ActivityElement));
			}
		}
    }

    /// <summary>
    /// Validates the current value of the IntermediaryId property, setting a validation error if necessary.
    /// </summary>
    private void ValidateIntermediaryId()
    {
        String error = null;

        this.SetValidationError("IntermediaryId", error);
    }
    
    /// <summary>
    /// Validates the current value of the ActivityElement property, setting a validation error if necessary.
    /// </summary>
    private void ValidateActivityElement()
    {
        String error = null;

        this.SetValidationError("ActivityElement", error);
    }
    
    /// <summary>
    /// Gets the immediate child view models of this view model.
    /// </summary>
    protected override List<ViewModel> GetChildren()
    {
        List<ViewModel> children = base.GetChildren();

        // The list can hold null when no activity element is linked, so callers walking children
        // must tolerate a null entry.
        children.Add(_activityElement);

        return children;
    }
    
    /// <summary>
    /// Adds the supplied view model as a child view model.
    /// </summary>
    /// <param name="childViewModel">  The view model to add as a child. </param>
    /// <param name="propertyName">    The property name on which the add occurs. </param>
    protected override void AddChild(ViewModel childViewModel, String propertyName)
    {
        // The ActivityElement property is handled here without going through its setter, so no
        // validation or change notification is raised.
        if (propertyName == nameof(ActivityElement))
        {
            _activityElement = (ActivityFlowFinalNodeSemanticViewModel)childViewModel;
        }
        else
        {
            base.AddChild(childViewModel, propertyName);
        }
        // Runs for both branches, so every added child is parented to this node.
        childViewModel.SetParentViewModel(this);
    }

    public static bool CanBeAddedToDiagram(ActivityDiagramWindowModel diagramModel, String entityTypeId)
    {
        return true;
    }
    
    /// <summary>
    /// Half the width: a 20-wide ellipse gives a corner margin of 10.
    /// </summary>
    public override double CornerMargin
    {
        get { return this.Width / 2; }
    }

    private void InitializeNodeElements()
    {
        
    }

    /// <summary>
    /// Gets the kind of shape that is used to represent this model.
    /// </summary>
    public override ShapeKind Shape
    {
        get { return ShapeKind.Ellipse; }
    }
}
