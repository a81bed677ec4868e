#warning This is not a commandable or it is not a complete commandable network. Enable this warning to inform code generator for further processing.
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using GoalViewDatas=Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
[ViewModel(typeof(GoalViewDatas::SystemContextElementNodeDialogData))]
public class SystemContextElementNodeDialogModel : ValidatingViewModel, IResizableDialogModel, Ixtevo.RiaFramework.RiaDiagram.INodeDialogViewModel
{
    #region Constructors
    public SystemContextElementNodeDialogModel()
        : base()
    {
    }
    #endregion
    #region Fields
    private long _zIndex;
    private string _relativeCompartmentHeightsAsString;
    private double _width;
    private double _x;
    private double _y;
    private double _height;
    private SystemContextElementDialogModel _semanticElement;
    #endregion
    #region Properties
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
                var oldVal = _zIndex;
                _zIndex = value;
                Validate();
                FirePropertyChanged(nameof(ZIndex));
            }
        }
    }
    public string RelativeCompartmentHeightsAsString
    {
        get
        {
            return _relativeCompartmentHeightsAsString;
        }
        set
        {
            if (_relativeCompartmentHeightsAsString != value)
            {
                var oldVal = _relativeCompartmentHeightsAsString;
                _relativeCompartmentHeightsAsString = value;
                Validate();
                FirePropertyChanged(nameof(RelativeCompartmentHeightsAsString));
            }
        }
    }
    public double Width
    {
        get
        {
            return _width;
        }
        set
        {
            if (_width != value)
            {
                var oldVal = _width;
                _width = value;
                Validate();
                FirePropertyChanged(nameof(Width));
            }
        }
    }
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
                var oldVal = _x;
                _x = value;
                Validate();
                FirePropertyChanged(nameof(X));
            }
        }
    }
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
                var oldVal = _y;
                _y = value;
                Validate();
                FirePropertyChanged(nameof(Y));
            }
        }
    }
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
                var oldVal = _height;
                _height = value;
                Validate();
                FirePropertyChanged(nameof(Height));
            }
        }
    }
    public SystemContextElementDialogModel SemanticElement
    {
        get
        {
            return _semanticElement;
        }
        set
        {
            if (_semanticElement != value)
            {
                _semanticElement = value;
                if (_semanticElement != null)
                {
                    _semanticElement.SetParentViewModel(this);
                }
                Validate();
                FirePropertyChanged(nameof(SemanticElement));
            }
        }
    }
    #endregion
    #region Methods
    protected override void Validate()
    {
        ValidateZIndex();
        ValidateRelativeCompartmentHeightsAsString();
        ValidateWidth();
        ValidateX();
        ValidateY();
        ValidateHeight();
        ValidateSemanticElement();
        ValidateLastCreatedSemanticElement();
        ValidateStereoTypeCustomColor();
    }
    private void ValidateZIndex()
    {
        string errorMessage = null;
        SetValidationError(nameof(ZIndex), errorMessage);
    }
    private void ValidateRelativeCompartmentHeightsAsString()
    {
        string errorMessage = null;
        SetValidationError(nameof(RelativeCompartmentHeightsAsString), errorMessage);
    }
    private void ValidateWidth()
    {
        string errorMessage = null;
        SetValidationError(nameof(Width), errorMessage);
    }
    private void ValidateX()
    {
        string errorMessage = null;
        SetValidationError(nameof(X), errorMessage);
    }
    private void ValidateY()
    {
        string errorMessage = null;
        SetValidationError(nameof(Y), errorMessage);
    }
    private void ValidateHeight()
    {
        string errorMessage = null;
        SetValidationError(nameof(Height), errorMessage);
    }
    private void ValidateSemanticElement()
    {
        string errorMessage = null;
        SetValidationError(nameof(SemanticElement), errorMessage);
    }
    protected override List<ViewModel> GetChildren()
    {
        List<ViewModel> children = base.GetChildren();
        children.Add(_semanticElement);
        return children;
    }
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
        if (propertyName == "SemanticElement")
        {
            _semanticElement = (SystemContextElementDialogModel)childViewModel;
        }
        else
        {
            base.AddChild(childViewModel, propertyName);
        }
        childViewModel.SetParentViewModel(this);
    }
    protected override void CopyFromViewData(ViewData viewData)
    {
        var data = (GoalViewDatas::SystemContextElementNodeDialogData)viewData;
        ZIndex = data.ZIndex;
        RelativeCompartmentHeightsAsString = data.RelativeCompartmentHeightsAsString;
        Width = data.Width;
        X = data.X;
        Y = data.Y;
        Height = data.Height;
        SemanticElement = data.SemanticElement != null? ViewModelFactory.GetOrCreate<SystemContextElementDialogModel>(this, data.SemanticElement) : null;
    }
    protected override void CopyToViewData(ViewData viewData)
    {
        var data = (GoalViewDatas::SystemContextElementNodeDialogData)viewData;
        data.ZIndex = ZIndex;
        data.RelativeCompartmentHeightsAsString = RelativeCompartmentHeightsAsString;
        data.Width = Width;
        data.X = X;
        data.Y = Y;
        data.Height = Height;
        data.SemanticElement = SemanticElement != null ?   SemanticElement.GetViewData<GoalViewDatas::SystemContextElementDialogData>(): null;
    }
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
        if (EntityId is not null)
        {
            yield return EntityId;
        }
    }
    public SystemContextElementDialogModel LastCreatedSemanticElement { get; set; }
    private void ValidateLastCreatedSemanticElement()
    {
        string errorMessage = null;
        SetValidationError(nameof(LastCreatedSemanticElement), errorMessage);
    }
    public long GetCustomWidth()
    {
        return _semanticElement?.GetCustomWidth() ?? 0;
    }
    public long GetCustomHeight()
    {
        return _semanticElement?.GetCustomHeight() ?? 0;
    }
    public long? StereoTypeCustomColor { get; set; }
    private void ValidateStereoTypeCustomColor()
    {
        string errorMessage = null;
        SetValidationError(nameof(StereoTypeCustomColor), errorMessage);
    }
    #endregion
}
// This file has been generated by Ixtevo tool. Please do not edit this file!
