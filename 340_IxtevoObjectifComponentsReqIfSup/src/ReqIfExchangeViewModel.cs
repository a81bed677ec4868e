/*
 * Exposes the name of a ReqIF exchange and the id of its mapping, filled only from
 * ReqIfExchangeViewData. Both setters are internal, no data is copied back, and the model's own
 * EntityId and the mapping id are both returned from GetObservedEntityIds.
 */
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels
{
  /// <summary>
  /// Contains all exchange properties and viewmodels for the export.
  /// </summary>
  [ViewModel(typeof(ReqIfExchangeViewData))]
  public class ReqIfExchangeViewModel : ViewModel
  {
    #region Attributes

    private string _name;
    private EntityId _reqIfMappingId;
    #endregion

    #region Properties

    public string Name
    {
      get { return _name; }
      internal set
      {
        if (_name != value)
        {
          _name = value;
          FirePropertyChanged(nameof(Name));
        }
      }
    }
    #endregion

    #region Constructor

    #region Constructor / Destructor
    public ReqIfExchangeViewModel()
    {
    }
    #endregion

    #endregion

    #region Overrides

    protected override void CopyFromViewData(ViewData viewData)
    {
      var model = (ReqIfExchangeViewData)viewData;

      Name = model.Name;
      ReqIfMappingId = model.ReqIfMappingId;
    }

    // Must be implemented if any external Ids are referenced.
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
        yield return EntityId;

      // The mapping id is yielded as well as the model's own id, and it is skipped while null.
      if (ReqIfMappingId != null)
        yield return ReqIfMappingId;
    }
    #endregion

    public EntityId ReqIfMappingId
    {
      get { return _reqIfMappingId; }
      internal set
      {
        // The field is always replaced, but PropertyChanged fires only when the id goes from null
        // to a value or when EqualsIgnoreVersion reports a different id. Setting null over null
        // raises nothing.
        var currentReqIfMappingId = _reqIfMappingId;
        _reqIfMappingId = value;
        if ((currentReqIfMappingId == null && _reqIfMappingId != null) ||
            (currentReqIfMappingId != null && !currentReqIfMappingId.EqualsIgnoreVersion(_reqIfMappingId)))
        {
          FirePropertyChanged(nameof(ReqIfMappingId));
        }
      }
    }
  }
}
