/*
 * Holds the semantic side of a link: a name, the ids of the linked element and requirement, a
 * stereotype name and id, and a query-only flag. CopyFromViewData loads all six through the
 * setters, so each changed value validates and notifies. CopyToViewData writes back only the name,
 * the two linked ids and the flag. GetObservedEntityIds reports whichever of the entity's own id,
 * element, requirement and stereotype ids are non-null.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
  /// <summary>
  /// Ties the class to InternalBlockDiagramSatisfiesReqLinkSemanticViewData, the type both copy
  /// methods cast to; any other ViewData type throws InvalidCastException there.
  /// </summary>
  [ViewModelAttribute(typeof(InternalBlockDiagramSatisfiesReqLinkSemanticViewData))]
  public class InternalBlockDiagramSatisfiesReqLinkSemanticViewModel : ValidatingViewModel
  {
    #region Member Variables
    private string _name;
    private string _stereoTypeName;
    private EntityId _elementId;
    private EntityId _requirementId;
    private EntityId _stereoTypeId;
    private System.Boolean _isQueryOnly;

    #endregion

    #region Constructor
    public InternalBlockDiagramSatisfiesReqLinkSemanticViewModel()
      : base()
    {

    }
    #endregion

    #region Properties
    public string Name
    {
      get
      {
        return _name;
      }
      set
      {
        // Equal names are ignored; otherwise the value is stored, validated and then announced.
        if (_name != value)
        {
          _name = value;
          Validate();
          FirePropertyChanged("Name");
        }
      }
    }

    public string StereoTypeName
    {
      get
      {
        return _stereoTypeName;
      }
      // Internal setter that notifies on change without calling Validate; StereoTypeId below
      // follows the same rule.
      internal set
      {
        if (_stereoTypeName != value)
        {
          _stereoTypeName = value;

          FirePropertyChanged("StereoTypeName");
        }
      }
    }

    public EntityId ElementId
    {
      get
      {
        return _elementId;
      }
      set
      {
        EntityId oldValue = _elementId;

        // Stored and validated on every assignment. The notification fires only for null to an id,
        // or for an id that differs ignoring version, so swapping in a newer version of the same
        // id raises nothing.
        _elementId = value;
        Validate();

        if (oldValue == null && _elementId != null || (oldValue != null && !oldValue.EqualsIgnoreVersion(_elementId)))
        {
          FirePropertyChanged("ElementId");
        }
      }
    }

    public EntityId RequirementId
    {
      get
      {
        return _requirementId;
      }
      set
      {
        EntityId oldValue = _requirementId;

        // Same rules as ElementId.
        _requirementId = value;
        Validate();

        if (oldValue == null && _requirementId != null || (oldValue != null && !oldValue.EqualsIgnoreVersion(_requirementId)))
        {
          FirePropertyChanged("RequirementId");
        }
      }
    }

    public EntityId StereoTypeId
    {
      get
      {
        return _stereoTypeId;
      }
      internal set
      {
        EntityId oldValue = _stereoTypeId;

        _stereoTypeId = value;

        if (oldValue == null && _stereoTypeId != null || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
        {
          FirePropertyChanged("StereoTypeId");
        }
      }
    }

    public System.Boolean IsQueryOnly
    {
      get
      {
        return _isQueryOnly;
      }
      set
      {
        if (_isQueryOnly != value)
        {
          _isQueryOnly = value;
          Validate();
          FirePropertyChanged("IsQueryOnly");
        }
      }
    }

    #endregion

    #region Validation
    /// <summary>
    /// Each validator records a null error, so one pass clears stored errors for all six property
    /// names.
    /// </summary>
    protected override void Validate()
    {
      ValidateName();
      ValidateStereoTypeName();
      ValidateElementId();
      ValidateRequirementId();
      ValidateStereoTypeId();
      ValidateIsQueryOnly();
    }

    private void ValidateName()
    {
      System.String validationError = null;

      SetValidationError("Name", validationError);
    }

    private void ValidateStereoTypeName()
    {
      System.String validationError = null;

      SetValidationError("StereoTypeName", validationError);
    }

    private void ValidateElementId()
    {
      System.String validationError = null;

      SetValidationError("ElementId", validationError);
    }

    private void ValidateRequirementId()
    {
      System.String validationError = null;

      SetValidationError("RequirementId", validationError);
    }

    private void ValidateStereoTypeId()
    {
      System.String validationError = null;

      SetValidationError("StereoTypeId", validationError);
    }

    private void ValidateIsQueryOnly()
    {
      System.String validationError = null;

      SetValidationError("IsQueryOnly", validationError);
    }

    #endregion

    #region CopyData
    /// <summary>
    /// Loads the values in this order through the setters; unchanged values cause no validation and
    /// no notification.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
      var concreteViewData = (InternalBlockDiagramSatisfiesReqLinkSemanticViewData)viewData;

      Name = concreteViewData.Name;
      StereoTypeName = concreteViewData.StereoTypeName;
      ElementId = concreteViewData.ElementId;
      RequirementId = concreteViewData.RequirementId;
      StereoTypeId = concreteViewData.StereoTypeId;
      IsQueryOnly = concreteViewData.IsQueryOnly;
    }

    /// <summary>
    /// Stereotype name and id are loaded from view data but not written back here.
    /// </summary>
    protected override void CopyToViewData(ViewData viewData)
    {
      var concreteViewData = (InternalBlockDiagramSatisfiesReqLinkSemanticViewData)viewData;

      concreteViewData.Name = Name;
      concreteViewData.ElementId = ElementId;
      concreteViewData.RequirementId = RequirementId;
      concreteViewData.IsQueryOnly = IsQueryOnly;
    }
    #endregion

    #region Messaging
    /// <summary>
    /// Iterator: yields the non-null ids lazily in this order, without merging duplicates.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null) yield return EntityId;
      if (ElementId != null) yield return ElementId;
      if (RequirementId != null) yield return RequirementId;
      if (StereoTypeId != null) yield return StereoTypeId;
    }
    #endregion Messaging
  }
}
