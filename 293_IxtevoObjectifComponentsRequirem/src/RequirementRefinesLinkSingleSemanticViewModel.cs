/*
 * Holds the editable state of one refines link between a source element and a target requirement,
 * as a validating view model bound to RequirementRefinesLinkSingleSemanticViewData.
 * CopyFromViewData fills every property from the view data. Each setter stores the value and
 * raises a property change, and the Name, IsQueryOnly, SourceElementId and TargetRequirementId
 * setters also rerun Validate, which calls one per-property validator in a fixed order.
 * CopyToViewData writes back only Name, the two ids and IsQueryOnly, so the display names and the
 * stereotype values flow one way only. GetObservedEntityIds reports the non-null ids that this
 * view model follows.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
  [ViewModelAttribute(typeof(RequirementRefinesLinkSingleSemanticViewData))]
  public class RequirementRefinesLinkSingleSemanticViewModel : ValidatingViewModel
  {
    public RequirementRefinesLinkSingleSemanticViewModel()
    {
    }

    public string SourceElementName
    {
      get
      {
        return _sourceElementName;
      }
      // Internal, so only code in this assembly, such as CopyFromViewData, can assign it. The
      // change event fires only when the string differs by ordinal value, and no validation runs.
      internal set
      {
        if (_sourceElementName != value)
        {
          _sourceElementName = value;
          FirePropertyChanged("SourceElementName");
        }
      }
    }

    public string TargetRequirementName
    {
      get
      {
        return _targetRequirementName;
      }
      internal set
      {
        if (_targetRequirementName != value)
        {
          _targetRequirementName = value;
          FirePropertyChanged("TargetRequirementName");
        }
      }
    }

    public string Name
    {
      get
      {
        return _name;
      }
      // Unlike the internal name setters, this one reruns Validate before raising the change, so
      // the validation state is already refreshed when listeners hear about the new name.
      set
      {
        if (_name != value)
        {
          {
            string oldValue = _name;
            _name = value;
            Validate();
            FirePropertyChanged("Name");
          }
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
          FirePropertyChanged("StereoTypeName");
        }
      }
    }

    public EntityId SourceElementId
    {
      get
      {
        return _sourceElementId;
      }
      // Always stores the value and reruns Validate, but raises a change only on an identity
      // change. Going from null to an id fires, and going from id A to id B fires when
      // EqualsIgnoreVersion returns false. Null to null stays silent, and an id that passes the
      // EqualsIgnoreVersion check is stored without an event.
      set
      {
        {
          EntityId oldValue = _sourceElementId;
          _sourceElementId = value;
          Validate();
          if ((oldValue == null && _sourceElementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_sourceElementId)))
          {
            FirePropertyChanged("SourceElementId");
          }
        }
      }
    }

    public EntityId TargetRequirementId
    {
      get
      {
        return _targetRequirementId;
      }
      set
      {
        {
          EntityId oldValue = _targetRequirementId;
          _targetRequirementId = value;
          Validate();
          if ((oldValue == null && _targetRequirementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_targetRequirementId)))
          {
            FirePropertyChanged("TargetRequirementId");
          }
        }
      }
    }

    public EntityId StereoTypeId
    {
      get
      {
        return _stereoTypeId;
      }
      // Uses the same identity rule for change events as SourceElementId, but it does not call
      // Validate.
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
    /// Runs all eight per-property validators in this order. Each one hands SetValidationError a
    /// null message under its property name.
    /// </summary>
    protected override void Validate()
    {
      ValidateSourceElementName();
      ValidateTargetRequirementName();
      ValidateName();
      ValidateStereoTypeName();
      ValidateSourceElementId();
      ValidateTargetRequirementId();
      ValidateStereoTypeId();
      ValidateIsQueryOnly();
    }

    private void ValidateSourceElementName()
    {
      string result = null;
      SetValidationError("SourceElementName", result);
    }

    private void ValidateTargetRequirementName()
    {
      string result = null;
      SetValidationError("TargetRequirementName", result);
    }

    private void ValidateStereoTypeName()
    {
      string result = null;
      SetValidationError("StereoTypeName", result);
    }

    private void ValidateSourceElementId()
    {
      string result = null;
      SetValidationError("SourceElementId", result);
    }

    private void ValidateTargetRequirementId()
    {
      string result = null;
      SetValidationError("TargetRequirementId", result);
    }

    private void ValidateStereoTypeId()
    {
      string result = null;
      SetValidationError("StereoTypeId", result);
    }

    /// <summary>
    /// Assigns through the setters, so change events fire only for values that differ. The two id
    /// setters always validate, while Name and IsQueryOnly validate only on a change, so one copy
    /// runs Validate between two and four times.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
      // The cast requires the matching view data type; any other ViewData subtype throws
      // InvalidCastException here.
      var data = (RequirementRefinesLinkSingleSemanticViewData)viewData;
      SourceElementName = data.SourceElementName;
      TargetRequirementName = data.TargetRequirementName;
      Name = data.Name;
      StereoTypeName = data.StereoTypeName;
      SourceElementId = data.SourceElementId;
      TargetRequirementId = data.TargetRequirementId;
      StereoTypeId = data.StereoTypeId;
      IsQueryOnly = data.IsQueryOnly;
    }

    /// <summary>
    /// Writes back only the four values that have public setters. SourceElementName,
    /// TargetRequirementName, StereoTypeName and StereoTypeId stay as the view data already holds
    /// them.
    /// </summary>
    protected override void CopyToViewData(ViewData viewData)
    {
      var data = (RequirementRefinesLinkSingleSemanticViewData)viewData;
      data.Name = Name;
      data.SourceElementId = SourceElementId;
      data.TargetRequirementId = TargetRequirementId;
      data.IsQueryOnly = IsQueryOnly;
    }

    /// <summary>
    /// Yields ids lazily in a fixed order and skips nulls. For example, with only EntityId and
    /// TargetRequirementId set, it yields those two in that order.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
      {
        yield return EntityId;
      }
      if (SourceElementId != null)
      {
        yield return SourceElementId;
      }
      if (TargetRequirementId != null)
      {
        yield return TargetRequirementId;
      }
      if (StereoTypeId != null)
      {
        yield return StereoTypeId;
      }
    }

    private void ValidateName()
    {
      string result = null;
      SetValidationError("Name", result);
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
          {
            bool oldValue = _isQueryOnly;
            _isQueryOnly = value;
            Validate();
            FirePropertyChanged("IsQueryOnly");
          }
        }
      }
    }

    private void ValidateIsQueryOnly()
    {
      string result = null;
      SetValidationError("IsQueryOnly", result);
    }

    string _sourceElementName;
    string _targetRequirementName;
    string _name;
    string _stereoTypeName;
    EntityId _sourceElementId;
    EntityId _targetRequirementId;
    EntityId _stereoTypeId;
    bool _isQueryOnly;
  }
}
