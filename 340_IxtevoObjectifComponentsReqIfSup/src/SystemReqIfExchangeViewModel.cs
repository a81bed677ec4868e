/*
 * Holds the name and stereotype details of a system element for ReqIF exchange and moves them
 * between the view and SystemReqIfExchangeViewData. CopyFromViewData fills all four values, but
 * CopyToViewData writes back only Name and StereoTypeId, so StereoTypeName and StereoTypeHierarchy
 * travel in one direction only. The setters of Name, StereoTypeId and StereoTypeHierarchy rerun
 * Validate over every property before raising PropertyChanged. StereoTypeName can be set only
 * inside the assembly and just raises the event.
 */
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels
{
  [ViewModel(typeof(SystemReqIfExchangeViewData))]
  [ViewModelCommandSettings((SupportedExtendedViewModelCommandKind)10)]
  public class SystemReqIfExchangeViewModel : ValidatingViewModel
  {
    #region Overrides

    /// <summary>
    /// Rechecks all four properties on any validated change, and each check passes null as its
    /// error.
    /// </summary>
    protected override void Validate()
    {
      ValidateName();
      ValidateStereoTypeName();
      ValidateStereoTypeId();
      ValidateStereoTypeHierarchy();
    }

    private void ValidateName()
    {
      string NameValidationError = null;

      SetValidationError(nameof(Name), NameValidationError);
    }

    private void ValidateStereoTypeName()
    {
      string StereoTypeNameValidationError = null;

      SetValidationError(nameof(StereoTypeName), StereoTypeNameValidationError);
    }

    private void ValidateStereoTypeId()
    {
      string StereoTypeIdValidationError = null;

      SetValidationError(nameof(StereoTypeId), StereoTypeIdValidationError);
    }

    private void ValidateStereoTypeHierarchy()
    {
      string StereoTypeHierarchyValidationError = null;

      SetValidationError(nameof(StereoTypeHierarchy), StereoTypeHierarchyValidationError);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      // Goes through the setters, so each differing value triggers Validate and its own
      // PropertyChanged event.
      var model = (SystemReqIfExchangeViewData)viewData;

      Name = model.Name;
      StereoTypeName = model.StereoTypeName;
      StereoTypeId = model.StereoTypeId;
      StereoTypeHierarchy = model.StereoTypeHierarchy;
    }

    protected override void CopyToViewData(ViewData viewData)
    {
      var model = (SystemReqIfExchangeViewData)viewData;

      model.Name = Name;
      model.StereoTypeId = StereoTypeId;
    }

    // Must be implemented if any external Ids are referenced.
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
        yield return EntityId;

      // The stereotype id is observed alongside the model's own id whenever it is set.
      if (StereoTypeId != null)
        yield return StereoTypeId;
    }
    #endregion
    private string _name;
    private string _stereoTypeName;
    private EntityId _stereoTypeId;
    private string _stereoTypeHierarchy;

    public string Name
    {
      get { return _name; }
      set
      {
        if (_name != value)
        {
          _name = value;
          Validate();
          FirePropertyChanged(nameof(Name));
        }
      }
    }

    public string StereoTypeName
    {
      get { return _stereoTypeName; }
      internal set
      {
        if (_stereoTypeName != value)
        {
          _stereoTypeName = value;
          FirePropertyChanged(nameof(StereoTypeName));
        }
      }
    }

    public EntityId StereoTypeId
    {
      get { return _stereoTypeId; }
      set
      {
        // Unlike the string setters, this one stores the value and calls Validate on every
        // assignment, even an unchanged one. Only the event is conditional.
        var currentStereoTypeId = _stereoTypeId;
        _stereoTypeId = value;
        Validate();
        // PropertyChanged fires when an id replaces null, or when EqualsIgnoreVersion reports that
        // it differs from the old id. An id that compares equal is still stored but raises no
        // event.
        if ((currentStereoTypeId == null && _stereoTypeId != null) ||
            (currentStereoTypeId != null && !currentStereoTypeId.EqualsIgnoreVersion(_stereoTypeId)))
        {
          FirePropertyChanged(nameof(StereoTypeId));
        }
      }
    }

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
          FirePropertyChanged(nameof(StereoTypeHierarchy));
        }
      }
    }

    #region Constructor

    public SystemReqIfExchangeViewModel()
    {
    }

    #endregion
  }
}
