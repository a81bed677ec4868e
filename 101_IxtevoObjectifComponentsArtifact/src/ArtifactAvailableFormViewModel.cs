using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDatas;

namespace Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewModels
{
  /// <summary>
  ///   This class is the view model of the artifact available forms
  /// </summary>
  [ViewModel(typeof(ArtifactAvailableFormViewData))]
  public class ArtifactAvailableFormViewModel : ValidatingViewModel
  {
    /// <summary>
    /// Each field backs one public property whose setter runs Validate on every change, so all
    /// eight validators rerun whenever any one value changes.
    /// </summary>
    private bool _isDefault;
    private string _formName;
    private EntityId _formContextStereoTypeId;
    private string _formContextStereoTypeName;
    private string _contextStereoTypeName;
    private EntityId _contextStereoTypeId;
    private EntityId _formId;
    private string _stereoTypeHierarchy;

    /// <ramgen>EndRegion</ramgen>
    /// <summary>
    /// Initializes a new instance of the <see cref="ArtifactAvailableFormViewModel"/> class.
    /// </summary>
    public ArtifactAvailableFormViewModel()
    {
    }

    /// <summary>
    ///   Validates the view model.
    /// </summary>
    protected override void Validate()
    {
      // The order matters only if a validator comes to read another property's error state; each
      // now clears its own error by passing null.
      ValidateIsDefault();
      ValidateFormName();
      ValidateFormContextStereoTypeId();
      ValidateFormContextStereoTypeName();
      ValidateContextStereoTypeName();
      ValidateContextStereoTypeId();
      ValidateFormId();
      ValidateStereoTypeHierarchy();
    }

    /// <summary>
    ///   Copies the given view data to this instance.
    /// </summary>
    /// <param name="viewData"> The view data. </param>
    protected override void CopyFromViewData(ViewData viewData)
    {
      // The cast throws InvalidCastException if the base class ever hands over a different view
      // data type.
      var typedData = (ArtifactAvailableFormViewData) viewData;

      // Each assignment goes through the property setter, so copying can raise a PropertyChanged
      // event and a full Validate per changed field.
      IsDefault = typedData.IsDefault;
      FormName = typedData.FormName;
      FormContextStereoTypeId = typedData.FormContextStereoTypeId;
      FormContextStereoTypeName = typedData.FormContextStereoTypeName;
      ContextStereoTypeName = typedData.ContextStereoTypeName;
      ContextStereoTypeId = typedData.ContextStereoTypeId;
      FormId = typedData.FormId;
      StereoTypeHierarchy = typedData.StereoTypeHierarchy;
    }

    /// <summary>
    ///   Copies the to view data.
    /// </summary>
    /// <param name="viewData"> The view data. </param>
    protected override void CopyToViewData(ViewData viewData)
    {
      var typedData = (ArtifactAvailableFormViewData) viewData;

      typedData.IsDefault = IsDefault;
      typedData.FormName = FormName;
      typedData.FormContextStereoTypeId = FormContextStereoTypeId;
      typedData.FormContextStereoTypeName = FormContextStereoTypeName;
      typedData.ContextStereoTypeName = ContextStereoTypeName;
      typedData.ContextStereoTypeId = ContextStereoTypeId;
      typedData.FormId = FormId;
      typedData.StereoTypeHierarchy = StereoTypeHierarchy;
    }

    /// <summary>
    ///   Gets the observed entity ids.
    /// </summary>
    /// <returns> A list of ids. </returns>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      // Only non-null ids are yielded, so an instance with no ids set yields an empty sequence.
      if (EntityId != null)
      {
        yield return EntityId;
      }
      if (FormContextStereoTypeId != null)
      {
        yield return FormContextStereoTypeId;
      }
      if (ContextStereoTypeId != null)
      {
        yield return ContextStereoTypeId;
      }
      if (FormId != null)
      {
        yield return FormId;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is default.
    /// </summary>
    public bool IsDefault
    {
      get
      {
        return _isDefault;
      }
      set
      {
        // Setting the same value again is a no-op: no validation and no change notification.
        if (_isDefault != value)
        {
          _isDefault = value;
          Validate();
          FirePropertyChanged("IsDefault");
        }
      }
    }

    /// <ramgen>EndProperty</ramgen>
    private void ValidateIsDefault()
    {
      string validationError = null;

      // A null error is passed on purpose, which clears any earlier error recorded for this
      // property.
      SetValidationError("IsDefault", validationError);
    }

    /// <summary>
    /// Gets or sets the name of the form.
    /// </summary>
    public string FormName
    {
      get
      {
        return _formName;
      }
      set
      {
        if (_formName != value)
        {
          _formName = value;
          Validate();
          FirePropertyChanged("FormName");
        }
      }
    }

    /// <summary>
    /// Gets or sets the form context stereo type id.
    /// </summary>
    public EntityId FormContextStereoTypeId
    {
      get
      {
        return _formContextStereoTypeId;
      }
      set
      {
        // The old value is captured before assignment so that it can be compared after Validate
        // has run.
        var oldValue = _formContextStereoTypeId;
        _formContextStereoTypeId = value;
        // Unlike the string and bool setters, id setters validate on every assignment, even when
        // the id is unchanged.
        Validate();
        // Ids are compared with EqualsIgnoreVersion, so a new id that differs only in version
        // raises no notification. Setting a non-null id to null also raises none, because the
        // second clause calls EqualsIgnoreVersion on the old value with a null argument and only
        // notifies when that returns false.
        if ((oldValue == null && _formContextStereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_formContextStereoTypeId)))
        {
          FirePropertyChanged("FormContextStereoTypeId");
        }
      }
    }

    /// <summary>
    /// Gets or sets the name of the form context stereo type.
    /// </summary>
    public string FormContextStereoTypeName
    {
      get
      {
        return _formContextStereoTypeName;
      }
      set
      {
        if (_formContextStereoTypeName != value)
        {
          _formContextStereoTypeName = value;
          Validate();
          FirePropertyChanged("FormContextStereoTypeName");
        }
      }
    }

    /// <summary>
    /// Gets or sets the name of the context stereo type.
    /// </summary>
    public string ContextStereoTypeName
    {
      get
      {
        return _contextStereoTypeName;
      }
      set
      {
        if (_contextStereoTypeName != value)
        {
          _contextStereoTypeName = value;
          Validate();
          FirePropertyChanged("ContextStereoTypeName");
        }
      }
    }

    /// <summary>
    /// Gets or sets the context stereo type id.
    /// </summary>
    public EntityId ContextStereoTypeId
    {
      get
      {
        return _contextStereoTypeId;
      }
      set
      {
        var oldValue = _contextStereoTypeId;
        _contextStereoTypeId = value;
        Validate();
        if ((oldValue == null && _contextStereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_contextStereoTypeId)))
        {
          FirePropertyChanged("ContextStereoTypeId");
        }
      }
    }

    /// <summary>
    /// Gets or sets the form id.
    /// </summary>
    public EntityId FormId
    {
      get
      {
        return _formId;
      }
      set
      {
        var oldValue = _formId;
        _formId = value;
        Validate();
        if ((oldValue == null && _formId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_formId)))
        {
          FirePropertyChanged("FormId");
        }
      }
    }

    /// <ramgen>EndProperty</ramgen>
    private void ValidateFormName()
    {
      string validationError = null;

      SetValidationError("FormName", validationError);
    }

    /// <summary>
    /// Gets or sets the stereo type hierarchy.
    /// </summary>
    public string StereoTypeHierarchy
    {
      get
      {
        return _stereoTypeHierarchy;
      }
      set
      {
        if (_stereoTypeHierarchy != value)
        {
          _stereoTypeHierarchy = value;
          Validate();
          FirePropertyChanged("StereoTypeHierarchy");
        }
      }
    }

    /// <ramgen>EndProperty</ramgen>
    private void ValidateFormContextStereoTypeId()
    {
      string validationError = null;

      SetValidationError("FormContextStereoTypeId", validationError);
    }

    /// <ramgen>EndProperty</ramgen>
    private void ValidateFormContextStereoTypeName()
    {
      string validationError = null;

      SetValidationError("FormContextStereoTypeName", validationError);
    }

    /// <ramgen>EndProperty</ramgen>
    private void ValidateContextStereoTypeName()
    {
      string validationError = null;

      SetValidationError("ContextStereoTypeName", validationError);
    }

    /// <ramgen>EndProperty</ramgen>
    private void ValidateContextStereoTypeId()
    {
      string validationError = null;

      SetValidationError("ContextStereoTypeId", validationError);
    }

    /// <ramgen>EndProperty</ramgen>
    private void ValidateFormId()
    {
      string validationError = null;

      SetValidationError("FormId", validationError);
    }

    /// <ramgen>EndProperty</ramgen>
    private void ValidateStereoTypeHierarchy()
    {
      string validationError = null;

      SetValidationError("StereoTypeHierarchy", validationError);
    }
  }
}
