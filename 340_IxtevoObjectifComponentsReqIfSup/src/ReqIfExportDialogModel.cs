/*
 * Coordinates a ReqIF export dialog that owns three sub view models, for exchange, element
 * selection and mapping, and exposes the one currently displayed through CurrentContentView. The
 * Show methods switch the displayed page: each stores a passed view as the matching child and
 * parent-links it, then shows whichever view is held, returning false only when none exists yet.
 * CopyFromViewData builds or reuses the children from ReqIfExportDialogData through
 * ViewModelFactory, and CopyToViewData writes their view data back. The displayed page itself is
 * not part of the view data. The children are also listed by GetChildren and restored by AddChild.
 */
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels
{
  [ViewModel(typeof(ReqIfExportDialogData))]
  public class ReqIfExportDialogModel : ValidatingViewModel
  {
    #region Members

    private ViewModel _currentContentView;
    private ReqIfExportDialogMappingViewModel _mappingView;
    private ReqIfExportDialogExchangeViewModel _exchangeView;
    private ReqIfExportDialogSelectElementsViewModel _selectElementsView;
    #endregion

    #region Properties

    public ViewModel CurrentContentView
    {
      get { return _currentContentView; }
      private set
      {
        // Reference comparison: reassigning the same page raises no event, even if its contents
        // changed.
        if (!ReferenceEquals(_currentContentView, value))
        {
          _currentContentView = value;

          FirePropertyChanged(nameof(CurrentContentView));
        }
      }
    }
    #endregion

    #region Initialize ContentLists


    public bool ShowExchangeView(ReqIfExportDialogExchangeViewModel exchangeView)
    {
      // A null argument keeps the previously stored view. For example, after
      // ShowExchangeView(view), a later ShowExchangeView(null) shows that same view again and
      // returns true.
      if (exchangeView != null)
      {
        ExchangeView = exchangeView;
        ExchangeView.SetParentViewModel(this);
      }

      // Checks the property, not the argument, so the result covers both a newly passed view and
      // any earlier stored one.
      if (ExchangeView != null)
      {
        CurrentContentView = ExchangeView;
        return true;
      }

      return false;
    }


    /// <summary>
    /// Same pattern as ShowExchangeView, applied to the element selection page.
    /// </summary>
    public bool ShowSelectElementsView(ReqIfExportDialogSelectElementsViewModel selectElementsView)
    {
      if (selectElementsView != null)
      {
        SelectElementsView = selectElementsView;
        SelectElementsView.SetParentViewModel(this);
      }

      if (SelectElementsView != null)
      {
        CurrentContentView = SelectElementsView;
        return true;
      }

      return false;
    }

    #endregion

    #region Constructor

    public ReqIfExportDialogModel()
    {
    }

    #endregion


    #region Overrides

    /// <summary>
    /// Passes null as the error for each child property and for the displayed page.
    /// </summary>
    protected override void Validate()
    {
      ValidateExchangeView();
      ValidateSelectElementsView();
      ValidateMappingView();
      ValidateCurrentContentView();
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      var model = (ReqIfExportDialogData)viewData;

      // Null view data yields a null child. Otherwise GetOrCreate supplies the child for that view
      // data with this model as owner, and the setter then parent-links it and revalidates.
      ExchangeView = model.ExchangeView != null ? ViewModelFactory.GetOrCreate<ReqIfExportDialogExchangeViewModel>(this, model.ExchangeView) : null;
      SelectElementsView = model.SelectElementsView != null ? ViewModelFactory.GetOrCreate<ReqIfExportDialogSelectElementsViewModel>(this, model.SelectElementsView) : null;
      MappingView = model.MappingView != null ? ViewModelFactory.GetOrCreate<ReqIfExportDialogMappingViewModel>(this, model.MappingView) : null;
    }

    protected override void CopyToViewData(ViewData viewData)
    {
      var model = (ReqIfExportDialogData)viewData;

      // Each child produces its own view data, and a missing child becomes null in the dialog
      // data.
      model.ExchangeView = ExchangeView != null ? ExchangeView.GetViewData<ReqIfExportDialogExchangeViewData>() : null;
      model.SelectElementsView = SelectElementsView != null ? SelectElementsView.GetViewData<ReqIfExportDialogSelectElementsViewData>() : null;
      model.MappingView = MappingView != null ? MappingView.GetViewData<ReqIfExportDialogMappingViewData>() : null;
    }

    // Must be implemented if any external Ids are referenced.
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
        yield return EntityId;
    }
    #endregion

    #region Validation Methods
    private void ValidateExchangeView()
    {
      string validationError = null;

      SetValidationError(nameof(ExchangeView), validationError);
    }

    private void ValidateSelectElementsView()
    {
      string validationError = null;

      SetValidationError(nameof(SelectElementsView), validationError);
    }


    #region Children
    protected override List<ViewModel> GetChildren()
    {
      // Fields are added without null checks, so the list holds a null entry for each child not
      // yet set.
      List<ViewModel> list = base.GetChildren();
      list.Add(_exchangeView);
      list.Add(_selectElementsView);
      list.Add(_mappingView);
      return list;
    }

    #region MappingView
    public ReqIfExportDialogMappingViewModel MappingView
    {
      get { return _mappingView; }
      set
      {
        if (!ReferenceEquals(_mappingView, value))
        {
          _mappingView = value;

          if (_mappingView != null)
            _mappingView.SetParentViewModel(this);

          Validate();
          FirePropertyChanged(nameof(MappingView));
        }
      }
    }
    private void ValidateMappingView()
    {
      string validationError = null;

      SetValidationError(nameof(MappingView), validationError);
    }

    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      // Assigns the backing fields directly, bypassing the setters, so restoring a child raises no
      // validation pass or PropertyChanged event.
      if (propertyName == nameof(ExchangeView)) _exchangeView = (ReqIfExportDialogExchangeViewModel)childViewModel;
      else if (propertyName == nameof(SelectElementsView)) _selectElementsView = (ReqIfExportDialogSelectElementsViewModel)childViewModel;
      else if (propertyName == nameof(MappingView)) _mappingView = (ReqIfExportDialogMappingViewModel)childViewModel;

      else base.AddChild(childViewModel, propertyName);

      // Runs for every child, including those handed to the base class, so each restored child
      // gets this dialog as parent.
      childViewModel.SetParentViewModel(this);
    }
    #endregion
    #region ExchangeView
    public ReqIfExportDialogExchangeViewModel ExchangeView
    {
      get { return _exchangeView; }
      set
      {
        if (!ReferenceEquals(_exchangeView, value))
        {
          _exchangeView = value;

          if (_exchangeView != null)
            _exchangeView.SetParentViewModel(this);

          Validate();
          FirePropertyChanged(nameof(ExchangeView));
        }
      }
    }
    #endregion
    #region SelectElementsView
    public ReqIfExportDialogSelectElementsViewModel SelectElementsView
    {
      get { return _selectElementsView; }
      set
      {
        if (!ReferenceEquals(_selectElementsView, value))
        {
          _selectElementsView = value;

          if (_selectElementsView != null)
            _selectElementsView.SetParentViewModel(this);

          Validate();
          FirePropertyChanged(nameof(SelectElementsView));
        }
      }
    }
    #endregion
    #endregion
    #region ExportMappingViewConfiguration
    private void ValidateCurrentContentView()
    {
      string validationError = null;

      SetValidationError(nameof(CurrentContentView), validationError);
    }


    /// <summary>
    /// Internal counterpart of the other Show methods for the mapping page. A null argument shows
    /// the mapping view already held again.
    /// </summary>
    internal bool ShowMappingView(ReqIfExportDialogMappingViewModel exportMappingView)
    {
      if (exportMappingView != null)
      {
        MappingView = exportMappingView;
        MappingView.SetParentViewModel(this);
      }

      if (MappingView != null)
      {
        CurrentContentView = MappingView;
        return true;
      }

      return false;
    }
    #endregion
    #endregion
  }
}
