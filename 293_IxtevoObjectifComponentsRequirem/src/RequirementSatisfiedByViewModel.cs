/*
 * Exposes an element as a read-side view model: its name, stereotype name, stereotype hierarchy
 * text, and element and stereotype ids. The setters are internal and notify only on change, with
 * no validation. CopyFromViewData fills every property from a RequirementSatisfiedByViewData.
 * GetObservedEntityIds reports the non-null entity, element and stereotype ids, while the deviance
 * command context gets the element id alone.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
  /// <summary>
  /// CopyFromViewData casts to RequirementSatisfiedByViewData, the type named here.
  /// </summary>
  [ViewModelAttribute(typeof(RequirementSatisfiedByViewData))]
  [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic, SupportedExtendedViewModelCommandKind.Generic)]
  public class RequirementSatisfiedByViewModel : ViewModel
  {
    public RequirementSatisfiedByViewModel()
      : base()
    {

    }

    public string Name
    {
      get
      {
        return _name;
      }
      // Assigning an equal string does nothing; otherwise the value is stored and the notification
      // raised.
      internal set
      {
        if (_name != value)
        {
          _name = value;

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
      internal set
      {
        EntityId oldValue = _elementId;

        // The id is always stored, but a change counts only when going from null to an id, or when
        // the ids differ ignoring version.
        _elementId = value;

        if (oldValue == null && _elementId != null || (oldValue != null && !oldValue.EqualsIgnoreVersion(_elementId)))
        {
          FirePropertyChanged("ElementId");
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

    /// <summary>
    /// Assigns through the internal setters, so only values that differ raise notifications, with
    /// StereoTypeHierarchy handled last.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
      var concreteViewData = (RequirementSatisfiedByViewData)viewData;

      Name = concreteViewData.Name;
      StereoTypeName = concreteViewData.StereoTypeName;
      ElementId = concreteViewData.ElementId;
      StereoTypeId = concreteViewData.StereoTypeId;
      StereoTypeHierarchy = concreteViewData.StereoTypeHierarchy;
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
        yield return EntityId;
      if (ElementId != null)
        yield return ElementId;
      if (StereoTypeId != null)
        yield return StereoTypeId;
    }

    private string _name;
    private string _stereoTypeName;
    private EntityId _elementId;
    private EntityId _stereoTypeId;

    public string StereoTypeHierarchy
    {
      get
      {
        return _stereoTypeHierarchy;
      }
      internal set
      {
        if (_stereoTypeHierarchy != value)
        {
          _stereoTypeHierarchy = value;

          FirePropertyChanged("StereoTypeHierarchy");
        }
      }
    }
    private string _stereoTypeHierarchy;
    /// <summary>
    /// Yields only the element id, or nothing when it is null; the entity's own id and the
    /// stereotype id are not part of this context.
    /// </summary>
    protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
    {
      if (ElementId != null)
        yield return ElementId;
    }
  }
}
