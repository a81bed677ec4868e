using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDatas;

namespace Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewModels
{
  /// <summary>
  ///   This class is the view model of the artifact form info
  /// </summary>
  [ViewModel(typeof(ArtifactFormInfoViewData))]
  public class ArtifactFormInfoViewModel : ValidatingViewModel
  {
    private EntityId _formId;
    private EntityId _contextStereoTypeId;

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
        // Same rule as the other id setters: validation always runs, while notification needs a
        // change that ignores version, and a change to null raises none.
        var oldValue = _formId;
        _formId = value;
        Validate();
        if ((oldValue == null && _formId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_formId)))
        {
          FirePropertyChanged("FormId");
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
    /// Initializes a new instance of the <see cref="ArtifactFormInfoViewModel"/> class.
    /// </summary>
    public ArtifactFormInfoViewModel()
    {
    }

    /// <summary>
    ///   Validates the view model.
    /// </summary>
    protected override void Validate()
    {
      ValidateFormId();
      ValidateContextStereoTypeId();
    }

    /// <ramgen>EndProperty</ramgen>
    private void ValidateFormId()
    {
      string validationError = null;

      SetValidationError("FormId", validationError);
    }

    /// <ramgen>EndProperty</ramgen>
    private void ValidateContextStereoTypeId()
    {
      string validationError = null;

      SetValidationError("ContextStereoTypeId", validationError);
    }

    /// <summary>
    ///   Copies the given view data to this instance.
    /// </summary>
    /// <param name="viewData"> The view data. </param>
    protected override void CopyFromViewData(ViewData viewData)
    {
      var typedData = (ArtifactFormInfoViewData) viewData;

      FormId = typedData.FormId;
      ContextStereoTypeId = typedData.ContextStereoTypeId;
    }

    /// <summary>
    ///   Copies the to view data.
    /// </summary>
    /// <param name="viewData"> The view data. </param>
    protected override void CopyToViewData(ViewData viewData)
    {
      var typedData = (ArtifactFormInfoViewData) viewData;

      typedData.FormId = FormId;
      typedData.ContextStereoTypeId = ContextStereoTypeId;
    }

    /// <summary>
    ///   Gets the observed entity ids.
    /// </summary>
    /// <returns> A list of ids. </returns>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      // The form and context ids are yielded after the instance's own id, skipping any that are
      // null.
      if (EntityId != null)
      {
        yield return EntityId;
      }
      if (FormId != null)
      {
        yield return FormId;
      }
      if (ContextStereoTypeId != null)
      {
        yield return ContextStereoTypeId;
      }
    }
  }
}
