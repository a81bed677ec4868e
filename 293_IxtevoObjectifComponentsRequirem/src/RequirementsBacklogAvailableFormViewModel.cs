/*
 * Represents one form a requirements backlog can offer, with its name, create-command
 * localizations, default flag and execution kind, and copies these four values to and from a
 * RequirementsBacklogAvailableFormViewData. Every setter validates and raises a change event, but
 * only when the value actually changes. The only entity id it reports for observation is its own.
 */
#pragma warning disable 1591

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
  /// <summary>
  /// View model RequirementsBacklogAvailableFormViewModel
  /// </summary>
  [ViewModel(typeof(RequirementsBacklogAvailableFormViewData))]
  public class RequirementsBacklogAvailableFormViewModel : ValidatingViewModel
  {
    private string _createCommandLocalizations;
    private FormExecutionKind _formExecutionKind;
    private bool _isDefault;
    private string _name;

    public RequirementsBacklogAvailableFormViewModel() : base()
    {
    }

    /// <summary>
    /// An assignment equal to the current string does nothing, so it neither validates nor
    /// notifies.
    /// </summary>
    public string CreateCommandLocalizations
    {
      get { return _createCommandLocalizations; }
      set
      {
        if (_createCommandLocalizations != value)
        {
          _createCommandLocalizations = value;
          Validate();
          FirePropertyChanged("CreateCommandLocalizations");
        }
      }
    }

    public FormExecutionKind FormExecutionKind
    {
      get { return _formExecutionKind; }
      set
      {
        if (_formExecutionKind != value)
        {
          _formExecutionKind = value;
          Validate();
          FirePropertyChanged("FormExecutionKind");
        }
      }
    }

    public bool IsDefault
    {
      get { return _isDefault; }
      set
      {
        if (_isDefault != value)
        {
          _isDefault = value;
          Validate();
          FirePropertyChanged("IsDefault");
        }
      }
    }

    public string Name
    {
      get { return _name; }
      set
      {
        if (_name != value)
        {
          _name = value;
          Validate();
          FirePropertyChanged("Name");
        }
      }
    }

    /// <summary>
    /// Values are assigned through the setters, so each one that changes is validated and announced
    /// separately, in the order listed.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
      RequirementsBacklogAvailableFormViewData data = (RequirementsBacklogAvailableFormViewData)viewData;
      this.CreateCommandLocalizations = data.CreateCommandLocalizations;
      this.Name = data.Name;
      this.IsDefault = data.IsDefault;
      this.FormExecutionKind = data.FormExecutionKind;
    }
    /// <summary>
    /// Mirrors CopyFromViewData, writing the same four values back to the data object without
    /// checks.
    /// </summary>
    protected override void CopyToViewData(ViewData viewData)
    {
      RequirementsBacklogAvailableFormViewData data = (RequirementsBacklogAvailableFormViewData)viewData;
      data.CreateCommandLocalizations = this.CreateCommandLocalizations;
      data.Name = this.Name;
      data.IsDefault = this.IsDefault;
      data.FormExecutionKind = this.FormExecutionKind;
    }
    /// <summary>
    /// Yields nothing when this model has no EntityId.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null) { yield return EntityId; }
    }
    /// <summary>
    /// Calls the four property validators; each one passes a null error for its property.
    /// </summary>
    protected override void Validate()
    {
      ValidateCreateCommandLocalizations();
      ValidateName();
      ValidateIsDefault();
      ValidateFormExecutionKind();
    }

    private void ValidateCreateCommandLocalizations()
    {
      string error = null;
      SetValidationError("CreateCommandLocalizations", error);
    }

    private void ValidateFormExecutionKind()
    {
      string error = null;
      SetValidationError("FormExecutionKind", error);
    }

    private void ValidateIsDefault()
    {
      string error = null;
      SetValidationError("IsDefault", error);
    }

    private void ValidateName()
    {
      string error = null;
      SetValidationError("Name", error);
    }
  }
}
