#warning This is not a commandable or it is not a complete commandable network. Enable this warning to inform code generator for further processing.
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using GoalViewDatas=Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
[ViewModel(typeof(GoalViewDatas::SystemContextElementNodeSemanticViewData))]
public class SystemContextElementNodeSemanticViewModel : ValidatingViewModel
{
    #region Constructors
    public SystemContextElementNodeSemanticViewModel()
        : base()
    {
    }
    #endregion
    #region Fields
    private string _description;
    private bool _isNotWithinContext;
    private byte[] _photo;
    private string _name;
    private string _stereoTypeName;
    private EntityId _stereoTypeId;
    private bool _isQueryOnly;
    #endregion
    #region Properties
    public string Description
    {
        get
        {
            return _description;
        }
        set
        {
            if (_description != value)
            {
                var oldVal = _description;
                _description = value;
                Validate();
                FirePropertyChanged(nameof(Description));
            }
        }
    }
    public bool IsNotWithinContext
    {
        get
        {
            return _isNotWithinContext;
        }
        set
        {
            if (_isNotWithinContext != value)
            {
                var oldVal = _isNotWithinContext;
                _isNotWithinContext = value;
                Validate();
                FirePropertyChanged(nameof(IsNotWithinContext));
            }
        }
    }
    public byte[] Photo
    {
        get
        {
            return _photo;
        }
        internal set
        {
            if (_photo != value)
            {
                _photo = value;
                FirePropertyChanged(nameof(Photo));
            }
        }
    }
    public string Name
    {
        get
        {
            return _name;
        }
        set
        {
            if (_name != value)
            {
                var oldVal = _name;
                _name = value;
                Validate();
                FirePropertyChanged(nameof(Name));
            }
        }
    }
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
                FirePropertyChanged(nameof(StereoTypeName));
            }
        }
    }
    public EntityId StereoTypeId
    {
        get
        {
            return _stereoTypeId;
        }
        set
        {
            var oldVal = _stereoTypeId;
            _stereoTypeId = value;
            Validate();
            if (oldVal is null && _stereoTypeId is not null || oldVal is not null && !oldVal.EqualsIgnoreVersion(_stereoTypeId))
            {
                FirePropertyChanged(nameof(StereoTypeId));
            }
        }
    }
    #endregion
    #region Methods
    protected override void Validate()
    {
        ValidateDescription();
        ValidateIsNotWithinContext();
        ValidatePhoto();
        ValidateName();
        ValidateStereoTypeName();
        ValidateStereoTypeId();
        ValidateIsQueryOnly();
    }
    private void ValidateDescription()
    {
        string errorMessage = null;
        SetValidationError(nameof(Description), errorMessage);
    }
    private void ValidateIsWithinContext()
    {
        string errorMessage = null;
        SetValidationError("IsWithinContext", errorMessage);
    }
    private void ValidatePhoto()
    {
        string errorMessage = null;
        SetValidationError(nameof(Photo), errorMessage);
    }
    private void ValidateName()
    {
        string errorMessage = null;
        SetValidationError(nameof(Name), errorMessage);
    }
    private void ValidateStereoTypeName()
    {
        string errorMessage = null;
        SetValidationError(nameof(StereoTypeName), errorMessage);
    }
    private void ValidateStereoTypeId()
    {
        string errorMessage = null;
        SetValidationError(nameof(StereoTypeId), errorMessage);
    }
    protected override void CopyFromViewData(ViewData viewData)
    {
        var data = (GoalViewDatas::SystemContextElementNodeSemanticViewData)viewData;
        Description = data.Description;
        IsNotWithinContext = data.IsNotWithinContext;
        Photo = data.Photo;
        Name = data.Name;
        StereoTypeName = data.StereoTypeName;
        StereoTypeId = data.StereoTypeId;
        IsQueryOnly = data.IsQueryOnly;
    }
    protected override void CopyToViewData(ViewData viewData)
    {
        var data = (GoalViewDatas::SystemContextElementNodeSemanticViewData)viewData;
        data.Description = Description;
        data.IsNotWithinContext = IsNotWithinContext;
        data.Name = Name;
        data.StereoTypeId = StereoTypeId;
        data.IsQueryOnly = IsQueryOnly;
    }
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
        if (EntityId is not null)
        {
            yield return EntityId;
        }
        if (StereoTypeId is not null)
        {
            yield return StereoTypeId;
        }
    }
    public bool IsQueryOnly
    {
        get
        {
            return _isQueryOnly;
        }
        set
        {
            if (_isQueryOnly != value)
            {
                var oldVal = _isQueryOnly;
                _isQueryOnly = value;
                Validate();
                FirePropertyChanged(nameof(IsQueryOnly));
            }
        }
    }
    private void ValidateIsQueryOnly()
    {
        string errorMessage = null;
        SetValidationError(nameof(IsQueryOnly), errorMessage);
    }
    private void ValidateIsNotWithinContext()
    {
        string errorMessage = null;
        SetValidationError(nameof(IsNotWithinContext), errorMessage);
    }
    #endregion
}
// This file has been generated by Ixtevo tool. Please do not edit this file!
