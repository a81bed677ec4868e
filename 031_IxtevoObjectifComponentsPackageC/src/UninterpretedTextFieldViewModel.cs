namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels {
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
    using Ixtevo.Objectif.Components.UtilsComponent;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.RiaFramework.RiaDiagram;
    using Ixtevo.RiaFramework.RiaDiagramEnums;
    using CoreComponent.CoreViewModels;
    using WorkspaceComponent.WorkspaceViewModels;


/// <summary>
/// Dialog-capable, validating view model for an uninterpreted text field.
/// </summary>
[ViewModelAttribute(typeof(UninterpretedTextFieldViewData))]
[ViewModelCommandSettingsAttribute(SupportedExtendedViewModelCommandKind.Generic)]
public class UninterpretedTextFieldViewModel : global::Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel {
    /// <summary>
    /// Name of the text to be uninterpreted.
    /// </summary>
    private string _name;
    /// <summary>
    /// Name of the stereotype of text to be uninterpreted.
    /// </summary>
    private string _stereoTypeName;
    /// <summary>
    /// Id of the stereotype of text to be uninterpreted.
    /// </summary>
    private EntityId _stereoTypeId;
    /// <summary>
    /// Position number of the text to be uninterpreted.
    /// </summary>
    private long _position;
    /// <summary>
    /// Id of the Element that the position of text to be uninterpreted refers to.
    /// </summary>
    private EntityId _elementPositionId;
    /// <summary>
    /// Concatenated string of the names of all stereotype to be uninterpreted.
    /// </summary>
    private string _stereoTypeHierarchy;


    public UninterpretedTextFieldViewModel() { }

    /// <summary>
    /// Name of the text to be uninterpreted.
    /// </summary>
    public string Name {
        get {
            return _name;
        }
        // Validate runs before the notification, so bound error state is current when listeners
        // react.
        set {
            if((_name != value)) {
                string oldValue = _name;
                _name = value;
                Validate();
                FirePropertyChanged("Name");
            }
        }
    }

    /// <summary>
    /// Name of the stereotype of text to be uninterpreted.
    /// </summary>
    public string StereoTypeName {
        get {
            return _stereoTypeName;
        }
        // Internal setter and no validation: the stereotype name is display data loaded from view
        // data.
        internal set {
            if((_stereoTypeName != value)) {
                _stereoTypeName = value;
                FirePropertyChanged("StereoTypeName");
            }
        }
    }

    /// <summary>
    /// Id of the stereotype of text to be uninterpreted.
    /// </summary>
    public EntityId StereoTypeId {
        get {
            return _stereoTypeId;
        }
        // Validate runs on every assignment, even when the id does not change, while the
        // notification is limited to real changes.
        set {
            EntityId oldValue = _stereoTypeId;
            _stereoTypeId = value;
            Validate();
            if(((oldValue == null) 
                        && (_stereoTypeId != null))) {
                FirePropertyChanged("StereoTypeId");
            }
            else {
                if(((oldValue != null) 
                            && !oldValue.EqualsIgnoreVersion(_stereoTypeId))) {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }
    }

    /// <summary>
    /// Each field validator sets a null error, so this only clears earlier errors; none of these
    /// fields can fail yet.
    /// </summary>
    protected override void Validate() {
        ValidateName();
        ValidateStereoTypeName();
        ValidateStereoTypeId();
        ValidatePosition();
        ValidateElementPositionId();
        ValidateStereoTypeHierarchy();
    }

    private void ValidateName() {
        string sError = null;
        this.SetValidationError("Name", sError);
    }

    private void ValidateStereoTypeName() {
        string sError = null;
        this.SetValidationError("StereoTypeName", sError);
    }

    private void ValidateStereoTypeId() {
        string sError = null;
        this.SetValidationError("StereoTypeId", sError);
    }

    /// <summary>
    /// Each public setter here calls Validate, so loading runs validation several times.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData) {
        UninterpretedTextFieldViewData data = ((UninterpretedTextFieldViewData)(viewData));
        this.Name = data.Name;
        this.StereoTypeName = data.StereoTypeName;
        this.StereoTypeId = data.StereoTypeId;
        this.Position = data.Position;
        this.ElementPositionId = data.ElementPositionId;
        this.StereoTypeHierarchy = data.StereoTypeHierarchy;
    }

    /// <summary>
    /// StereoTypeName and StereoTypeHierarchy are not written back; they are display-only.
    /// </summary>
    protected override void CopyToViewData(ViewData viewData) {
        UninterpretedTextFieldViewData data = ((UninterpretedTextFieldViewData)(viewData));
        data.Name = this.Name;
        data.StereoTypeId = this.StereoTypeId;
        data.Position = this.Position;
        data.ElementPositionId = this.ElementPositionId;
    }

    /// <inheritdoc />
    protected override IEnumerable<EntityId> GetObservedEntityIds() {
        if((EntityId != null)) {
            yield return EntityId;
        }
        if((StereoTypeId != null)) {
            yield return StereoTypeId;
        }
        if((ElementPositionId != null)) {
            yield return ElementPositionId;
        }
    }

    /// <summary>
    /// Position number of the text to be uninterpreted.
    /// </summary>
    public long Position {
        get {
            return _position;
        }
        set {
            if((_position != value)) {
                long oldValue = _position;
                _position = value;
                Validate();
                FirePropertyChanged("Position");
            }
        }
    }

    /// <summary>
    /// Id of the Element that the position of text to be uninterpreted refers to.
    /// </summary>
    public EntityId ElementPositionId {
        get {
            return _elementPositionId;
        }
        // Same notification rule as StereoTypeId: version-only differences stay silent, and
        // validation always runs.
        set {
            EntityId oldValue = _elementPositionId;
            _elementPositionId = value;
            Validate();
            if(((oldValue == null) 
                        && (_elementPositionId != null))) {
                FirePropertyChanged("ElementPositionId");
            }
            else {
                if(((oldValue != null) 
                            && !oldValue.EqualsIgnoreVersion(_elementPositionId))) {
                    FirePropertyChanged("ElementPositionId");
                }
            }
        }
    }

    private void ValidatePosition() {
        string sError = null;
        this.SetValidationError("Position", sError);
    }

    private void ValidateElementPositionId() {
        string sError = null;
        this.SetValidationError("ElementPositionId", sError);
    }

    /// <summary>
    /// Concatenated string of the names of all stereotype to be uninterpreted.
    /// </summary>
    public string StereoTypeHierarchy {
        get {
            return _stereoTypeHierarchy;
        }
        set {
            if((_stereoTypeHierarchy != value)) {
                string oldValue = _stereoTypeHierarchy;
                _stereoTypeHierarchy = value;
                Validate();
                FirePropertyChanged("StereoTypeHierarchy");
            }
        }
    }

    private void ValidateStereoTypeHierarchy() {
        string sError = null;
        this.SetValidationError("StereoTypeHierarchy", sError);
    }
}
}
