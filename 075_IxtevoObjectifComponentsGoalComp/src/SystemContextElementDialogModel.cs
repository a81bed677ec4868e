#warning This is not a commandable or it is not a complete commandable network. Enable this warning to inform code generator for further processing.
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels;
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using GoalViewDatas=Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
[ViewModel(typeof(GoalViewDatas::SystemContextElementDialogData))]
public class SystemContextElementDialogModel : ValidatingViewModel, IDialogModel, IResizableDialogModel
{
    #region Constructors
    public SystemContextElementDialogModel()
        : base()
    {
    }
    #endregion
    #region Fields
    private string _description;
    private bool _isNotWithinContext;
    private byte[] _photo;
    private string _name;
    private bool _isReadOnly;
    private string _tabPositionSettings;
    private ElementStateViewModel _element;
    private DialogSettingsViewModel _dialogSettings;
    private ElementDialogHistoryViewModel _elementDialogHistoryView;
    #endregion
    #region Properties
    public Action<ViewModel> ProcessResultAction { get; set; }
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
        set
        {
            if (_photo != value)
            {
                var oldVal = _photo;
                _photo = value;
                Validate();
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
    public ElementStateViewModel Element
    {
        get
        {
            return _element;
        }
        set
        {
            if (_element != value)
            {
                _element = value;
                if (_element != null)
                {
                    _element.SetParentViewModel(this);
                }
                Validate();
                FirePropertyChanged(nameof(Element));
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
        ValidateElement();
        ValidateIsReadOnly();
        ValidateTabPositionSettings();
        ValidateProcessResultAction();
        ValidateDialogSettings();
        ValidateElementDialogHistoryView();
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
        if (string.IsNullOrEmpty(_name))
        {
            errorMessage = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
        }
        SetValidationError(nameof(Name), errorMessage);
    }
    private void ValidateElement()
    {
        string errorMessage = null;
        SetValidationError(nameof(Element), errorMessage);
    }
    protected override List<ViewModel> GetChildren()
    {
        List<ViewModel> children = base.GetChildren();
        children.Add(_element);
        children.Add(_dialogSettings);
        children.Add(_elementDialogHistoryView);
        return children;
    }
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
        if (propertyName == "Element")
        {
            _element = (ElementStateViewModel)childViewModel;
        }
        else if (propertyName == "DialogSettings")
        {
            _dialogSettings = (DialogSettingsViewModel)childViewModel;
        }
        else if (propertyName == "ElementDialogHistoryView")
        {
            _elementDialogHistoryView = (ElementDialogHistoryViewModel)childViewModel;
        }
        else
        {
            base.AddChild(childViewModel, propertyName);
        }
        childViewModel.SetParentViewModel(this);
    }
    protected override void CopyFromViewData(ViewData viewData)
    {
        var data = (GoalViewDatas::SystemContextElementDialogData)viewData;
        Description = data.Description;
        IsNotWithinContext = data.IsNotWithinContext;
        Photo = data.Photo;
        Name = data.Name;
        TabPositionSettings = data.TabPositionSettings;
        Element = data.Element != null? ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, data.Element) : null;
        DialogSettings = data.DialogSettings != null? ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, data.DialogSettings) : null;
        ElementDialogHistoryView = data.ElementDialogHistoryView != null? ViewModelFactory.GetOrCreate<ElementDialogHistoryViewModel>(this, data.ElementDialogHistoryView) : null;
    }
    protected override void CopyToViewData(ViewData viewData)
    {
        var data = (GoalViewDatas::SystemContextElementDialogData)viewData;
        data.Description = Description;
        data.IsNotWithinContext = IsNotWithinContext;
        data.Photo = Photo;
        data.Name = Name;
        data.Element = Element != null ?   Element.GetViewData<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementStateViewData>(): null;
        data.DialogSettings = DialogSettings != null ?   DialogSettings.GetViewData<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.DialogSettingsViewData>(): null;
        data.TabPositionSettings = TabPositionSettings;
    }
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
        if (EntityId is not null)
        {
            yield return EntityId;
        }
    }
    private void ValidateIsNotWithinContext()
    {
        string errorMessage = null;
        SetValidationError(nameof(IsNotWithinContext), errorMessage);
    }
    public bool IsReadOnly
    {
        get
        {
            return _isReadOnly;
        }
        set
        {
            if (_isReadOnly != value)
            {
                var oldVal = _isReadOnly;
                _isReadOnly = value;
                FirePropertyChanged(nameof(IsReadOnly));
            }
        }
    }
    private void ValidateIsReadOnly()
    {
        string errorMessage = null;
        SetValidationError(nameof(IsReadOnly), errorMessage);
    }
    public string TabPositionSettings
    {
        get
        {
            return _tabPositionSettings;
        }
        set
        {
            if (_tabPositionSettings != value)
            {
                var oldVal = _tabPositionSettings;
                _tabPositionSettings = value;
                Validate();
                FirePropertyChanged(nameof(TabPositionSettings));
            }
        }
    }
    private void ValidateTabPositionSettings()
    {
        string errorMessage = null;
        SetValidationError(nameof(TabPositionSettings), errorMessage);
    }
    private void ValidateProcessResultAction()
    {
        string errorMessage = null;
        SetValidationError(nameof(ProcessResultAction), errorMessage);
    }
    public DialogSettingsViewModel DialogSettings
    {
        get
        {
            return _dialogSettings;
        }
        set
        {
            if (_dialogSettings != value)
            {
                _dialogSettings = value;
                if (_dialogSettings != null)
                {
                    _dialogSettings.SetParentViewModel(this);
                }
                Validate();
                FirePropertyChanged(nameof(DialogSettings));
            }
        }
    }
    private void ValidateDialogSettings()
    {
        string errorMessage = null;
        SetValidationError(nameof(DialogSettings), errorMessage);
    }
    public long GetCustomWidth()
    {
        return _dialogSettings?.Width ?? 0;
    }
    public long GetCustomHeight()
    {
        return _dialogSettings?.Height ?? 0;
    }
    public ElementDialogHistoryViewModel ElementDialogHistoryView
    {
        get
        {
            return _elementDialogHistoryView;
        }
        private set
        {
            if (_elementDialogHistoryView != value)
            {
                _elementDialogHistoryView = value;
                if (_elementDialogHistoryView != null)
                {
                    _elementDialogHistoryView.SetParentViewModel(this);
                }
                Validate();
                FirePropertyChanged(nameof(ElementDialogHistoryView));
            }
        }
    }
    private void ValidateElementDialogHistoryView()
    {
        string errorMessage = null;
        SetValidationError(nameof(ElementDialogHistoryView), errorMessage);
    }
    #endregion
}
// This file has been generated by Ixtevo tool. Please do not edit this file!
