/*
 * Holds one satisfied-by relation shown in a requirement dialog: the related element's name,
 * stereotype name and stereotype hierarchy, plus the ids of the element, its stereotype, the
 * relation's stereotype and a server-side element. CopyFromViewData loads all of these from a
 * RequirementDialogSatisfiedByViewData through the setters, while CopyToViewData returns only
 * ElementId and ServerElementId, so from this model's side the other values are for display only.
 * Setters raise PropertyChanged only on a real change.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
  using System.Collections.Generic;
  using System.ComponentModel.DataAnnotations;

  using Ixtevo.RiaFramework.RiaFilter;
  using Ixtevo.RiaFramework.RiaServices;
  using Ixtevo.RiaFramework.RiaServiceInterface;
  using Ixtevo.RiaFramework.RiaViewData;
  using Ixtevo.RiaFramework.RiaViewModel;
  using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;

  [ViewModelAttribute(typeof(RequirementDialogSatisfiedByViewData))]
  [ViewModelCommandSettingsAttribute(SupportedExtendedViewModelCommandKind.Generic, SupportedExtendedViewModelCommandKind.Dynamic)]
  public partial class RequirementDialogSatisfiedByViewModel : ValidatingViewModel
  {
    string _elementName;
    string _elementStereoTypeName;
    /// <summary>
    /// In the setters, entity ids are compared with EqualsIgnoreVersion, so a change that affects
    /// only the version is stored without raising PropertyChanged.
    /// </summary>
    EntityId _elementId;
    EntityId _elementStereoTypeId;
    EntityId _stereoTypeId;
    EntityId _serverElementId;
    string _elementStereotypeHierarchy;

    public  string ElementName
    {
      get { return _elementName; }
      // ElementName, ElementStereoTypeName, ElementStereoTypeId and StereoTypeId have internal
      // setters that skip Validate.
      internal set
      {
        if (_elementName != value)
        {
          _elementName = value;
          FirePropertyChanged("ElementName");
        }
      }
    }

    public  string ElementStereoTypeName
    {
      get { return _elementStereoTypeName; }
      internal set
      {
        if (_elementStereoTypeName != value)
        {
          _elementStereoTypeName = value;
          FirePropertyChanged("ElementStereoTypeName");
        }
      }
    }

    public  EntityId ElementId
    {
      get { return _elementId; }
      // Public and validated: Validate runs on every assignment before the change check. The event
      // fires when the id goes from null to non-null or differs from the old id ignoring version.
      set
      {
        EntityId oldValue = _elementId;
        _elementId = value;
        Validate();
        if ((oldValue == null && _elementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_elementId)))
        {
          FirePropertyChanged("ElementId");
        }
      }
    }

    public  EntityId ElementStereoTypeId
    {
      get { return _elementStereoTypeId; }
      internal set
      {
        EntityId oldValue = _elementStereoTypeId;
        _elementStereoTypeId = value;
        if ((oldValue == null && _elementStereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_elementStereoTypeId)))
        {
          FirePropertyChanged("ElementStereoTypeId");
        }
      }
    }

    public  EntityId StereoTypeId
    {
      get { return _stereoTypeId; }
      internal set
      {
        EntityId oldValue = _stereoTypeId;
        _stereoTypeId = value;
        if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
        {
          FirePropertyChanged("StereoTypeId");
        }
      }
    }

    /// <summary>
    /// Initializes a new instance of the RequirementDialogSatisfiedByViewModel class.
    /// </summary>
    public RequirementDialogSatisfiedByViewModel() : base()
    {
    }

    /// <summary>
    /// Every validator here passes null, so a call clears the recorded errors for all seven
    /// properties.
    /// </summary>
    protected override void Validate()
    {
      ValidateElementName();
      ValidateElementStereoTypeName();
      ValidateElementId();
      ValidateElementStereoTypeId();
      ValidateStereoTypeId();
      ValidateServerElementId();
      ValidateElementStereotypeHierarchy();
    }

    void ValidateElementName()
    {
      string validationError = null;
      SetValidationError("ElementName", validationError);
    }

    void ValidateElementStereoTypeName()
    {
      string validationError = null;
      SetValidationError("ElementStereoTypeName", validationError);
    }

    void ValidateElementId()
    {
      string validationError = null;
      SetValidationError("ElementId", validationError);
    }

    void ValidateElementStereoTypeId()
    {
      string validationError = null;
      SetValidationError("ElementStereoTypeId", validationError);
    }

    void ValidateStereoTypeId()
    {
      string validationError = null;
      SetValidationError("StereoTypeId", validationError);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      // A direct cast, so another ViewData type throws InvalidCastException. ElementId and
      // ServerElementId re-run Validate on each load, and ElementStereotypeHierarchy does so only
      // when it changes.
      RequirementDialogSatisfiedByViewData typedViewData = (RequirementDialogSatisfiedByViewData)viewData;
      ElementName = typedViewData.ElementName;
      ElementStereoTypeName = typedViewData.ElementStereoTypeName;
      ElementId = typedViewData.ElementId;
      ElementStereoTypeId = typedViewData.ElementStereoTypeId;
      StereoTypeId = typedViewData.StereoTypeId;
      ServerElementId = typedViewData.ServerElementId;
      ElementStereotypeHierarchy = typedViewData.ElementStereotypeHierarchy;
    }

    protected override void CopyToViewData(ViewData viewData)
    {
      // Only the two editable ids are written back. Names, stereotype ids and the hierarchy string
      // stay as they are in the view data.
      RequirementDialogSatisfiedByViewData typedViewData = (RequirementDialogSatisfiedByViewData)viewData;
      typedViewData.ElementId = ElementId;
      typedViewData.ServerElementId = ServerElementId;
    }

    /// <summary>
    /// Yields each non-null id, the instance's own EntityId first.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null) yield return EntityId;
      if (ElementId != null) yield return ElementId;
      if (ElementStereoTypeId != null) yield return ElementStereoTypeId;
      if (StereoTypeId != null) yield return StereoTypeId;
      if (ServerElementId != null) yield return ServerElementId;
    }
  }

  public partial class RequirementDialogSatisfiedByViewModel
  {

    public  EntityId ServerElementId
    {
      get { return _serverElementId; }
      // Follows the ElementId pattern: it always stores and validates, and notifies only on a
      // change that ignores version.
      set
      {
        EntityId oldValue = _serverElementId;
        _serverElementId = value;
        Validate();
        if ((oldValue == null && _serverElementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_serverElementId)))
        {
          FirePropertyChanged("ServerElementId");
        }
      }
    }

    void ValidateServerElementId()
    {
      string validationError = null;
      SetValidationError("ServerElementId", validationError);
    }

    /// <summary>
    /// Lets code inside the assembly set the base class's OwnerEntityId.
    /// </summary>
    internal void SetOwnerEntityId(EntityId ownerEntityId)
    {
      this.OwnerEntityId = ownerEntityId;
    }

    /// <summary>
    /// A public wrapper around the internal ElementStereoTypeName setter, so callers outside the
    /// assembly can set the name; an equal string raises no event.
    /// </summary>
    public void SetElementStereoTypeName(string value)
    {
      this.ElementStereoTypeName = value;
    }
  }

  public partial class RequirementDialogSatisfiedByViewModel
  {
    #region Fields
    #endregion
    #region Methods
    #endregion
  }

  public partial class RequirementDialogSatisfiedByViewModel
  {
    /// <summary>
    /// Unlike GetObservedEntityIds, this yields ElementId without a null check, so the sequence
    /// always holds exactly one item, which is null when no element id is set.
    /// </summary>
    protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
    {
      yield return ElementId;
    }
  }
  #region Fields
  public partial class RequirementDialogSatisfiedByViewModel
  {
    #region Properties
    public string ElementStereotypeHierarchy
    {
      get { return _elementStereotypeHierarchy; }
      // A public setter with a change check, Validate and notification; strings compare by value,
      // so null and an empty string count as different.
      set
      {
        if (_elementStereotypeHierarchy != value)
        {
          var oldValue = _elementStereotypeHierarchy;
          _elementStereotypeHierarchy = value;
          Validate();
          FirePropertyChanged("ElementStereotypeHierarchy");
        }
      }
    }
    #endregion
    #region Methods
    void ValidateElementStereotypeHierarchy()
    {
      string validationError = null;
      SetValidationError("ElementStereotypeHierarchy", validationError);
    }
    #endregion

  }
  #endregion
  #region Fields
  #endregion
  #region Fields
  #endregion
}
