/*
 * Shows one element that references a file: the element's name, its stereotype and its current
 * state, each paired with an EntityId, plus the state icon as raw bytes. Values only flow in,
 * through CopyFromViewData; there is no CopyToViewData, and the setters are internal.
 * GetObservedEntityIds returns the view model's own id together with the element, stereotype and
 * state ids. GetDevianceCommandContextEntityIds returns the element id when it differs from the
 * view model's own id.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
  [ViewModel(typeof(FileReferencedByElementViewData))]
  [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Dynamic)]
  public class FileReferencedByElementViewModel : ViewModel
  {
    private string _elementName;
    private EntityId _elementId;
    private string _elementStereoTypeName;
    private EntityId _elementStereoTypeId;
    private string _elementCurrentStateName;
    /// <summary>
    /// Its setter compares by reference, so a new array with identical bytes still raises a change.
    /// </summary>
    private byte[] _elementCurrentStateIcon;
    private EntityId _elementCurrentStateId;

    public FileReferencedByElementViewModel()
    {
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      FileReferencedByElementViewData referencedByElementViewData = (FileReferencedByElementViewData)viewData;
      ElementName = referencedByElementViewData.ElementName;
      ElementId = referencedByElementViewData.ElementId;
      ElementStereoTypeName = referencedByElementViewData.ElementStereoTypeName;
      ElementStereoTypeId = referencedByElementViewData.ElementStereoTypeId;
      ElementCurrentStateName = referencedByElementViewData.ElementCurrentStateName;
      ElementCurrentStateIcon = referencedByElementViewData.ElementCurrentStateIcon;
      ElementCurrentStateId = referencedByElementViewData.ElementCurrentStateId;
    }

    /// <summary>
    /// Null ids are skipped, so the sequence holds zero to four ids in the order own, element,
    /// stereotype, state; repeated ids are not filtered out.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
        yield return EntityId;
      if (ElementId != null)
        yield return ElementId;
      if (ElementStereoTypeId != null)
        yield return ElementStereoTypeId;
      if (ElementCurrentStateId != null)
        yield return ElementCurrentStateId;
    }

    public string ElementName
    {
      get => _elementName;
      internal set
      {
        if (_elementName == value)
          return;
        _elementName = value;
        FirePropertyChanged("ElementName");
      }
    }

    public EntityId ElementId
    {
      get => _elementId;
      internal set
      {
        // The new value is stored before the check, so a change only in version is kept without a
        // notification. PropertyChanged fires on a change from null to a value, or when the old
        // value does not equal the new one ignoring version; null to null stays silent.
        EntityId oldValue = _elementId;
        _elementId = value;
        if (!(oldValue == null && _elementId != null) && (oldValue == null || oldValue.EqualsIgnoreVersion(_elementId)))
          return;
        FirePropertyChanged("ElementId");
      }
    }

    public string ElementStereoTypeName
    {
      get => _elementStereoTypeName;
      internal set
      {
        if (_elementStereoTypeName == value)
          return;
        _elementStereoTypeName = value;
        FirePropertyChanged("ElementStereoTypeName");
      }
    }

    public EntityId ElementStereoTypeId
    {
      get => _elementStereoTypeId;
      internal set
      {
        // Same rule as ElementId: the value is stored first, and the notification is raised only
        // on null to value or on a change beyond the version.
        EntityId oldValue = _elementStereoTypeId;
        _elementStereoTypeId = value;
        if (!(oldValue == null && _elementStereoTypeId != null) && (oldValue == null || oldValue.EqualsIgnoreVersion(_elementStereoTypeId)))
          return;
        FirePropertyChanged("ElementStereoTypeId");
      }
    }

    public string ElementCurrentStateName
    {
      get => _elementCurrentStateName;
      internal set
      {
        if (_elementCurrentStateName == value)
          return;
        _elementCurrentStateName = value;
        FirePropertyChanged("ElementCurrentStateName");
      }
    }

    public byte[] ElementCurrentStateIcon
    {
      get => _elementCurrentStateIcon;
      internal set
      {
        if (_elementCurrentStateIcon == value)
          return;
        _elementCurrentStateIcon = value;
        FirePropertyChanged("ElementCurrentStateIcon");
      }
    }

    public EntityId ElementCurrentStateId
    {
      get => _elementCurrentStateId;
      internal set
      {
        EntityId oldValue = _elementCurrentStateId;
        _elementCurrentStateId = value;
        // Same rule again for the state id; this, together with the stereotype and element ids, is
        // read from the view data after the matching name.
        if (!(oldValue == null && _elementCurrentStateId != null) && (oldValue == null || oldValue.EqualsIgnoreVersion(_elementCurrentStateId)))
          return;
        FirePropertyChanged("ElementCurrentStateId");
      }
    }

    protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
    {
      // Yields ElementId only when it differs from this view model's own EntityId under EntityId's
      // != operator; the result can be null if ElementId is unset while EntityId is not.
      if (EntityId != ElementId)
        yield return ElementId;
    }
  }
}
