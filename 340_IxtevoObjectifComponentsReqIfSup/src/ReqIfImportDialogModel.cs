/*
 * Dialog-level model that owns two pages: the import page and the mapping page. CurrentContentView
 * selects which page is shown. The two pages are synchronised with ReqIfImportDialogData through
 * the factory in CopyFromViewData and through GetViewData in CopyToViewData. CurrentContentView
 * changes only through ShowImportView and ShowMappingView, and it is not written to view data.
 */
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels
{
  #region Genereated Code, do not modify!
  [ViewModel(typeof(ReqIfImportDialogData))]
  public class ReqIfImportDialogModel : ValidatingViewModel
  {
    private ViewModel _currentContentView;


    protected override void CopyFromViewData(ViewData viewData)
    {
      ReqIfImportDialogData data = (ReqIfImportDialogData)viewData;

      // GetOrCreate is given this model as the owner. A null page in the data gives a null
      // property.
      ImportView = (data.ImportView != null) ? ViewModelFactory.GetOrCreate<ReqIfImportDialogImportViewModel>(this, data.ImportView) : null;

      MappingView = (data.MappingView != null) ? ViewModelFactory.GetOrCreate<ReqIfImportDialogMappingViewModel>(this, data.MappingView) : null;
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
        yield return EntityId;
    }


    public ViewModel CurrentContentView
    {
      get
      {
        return _currentContentView;
      }

      private set
      {
        if (_currentContentView != value)
        {
          _currentContentView = value;
          FirePropertyChanged("CurrentContentView");
        }
      }
    }


    private ReqIfImportDialogImportViewModel _importView;
    public ReqIfImportDialogImportViewModel ImportView
    {
      get
      {
        return _importView;
      }

      set
      {
        // When the instance really changes, the new page gets this model as parent and validation
        // reruns.
        if (_importView != value)
        {
          _importView = value;
          if (_importView != null)
            _importView.SetParentViewModel(this);
          Validate();
          FirePropertyChanged("ImportView");
        }
      }
    }

    protected override List<ViewModel> GetChildren()
    {
      List<ViewModel> children = base.GetChildren();
      // Both fields are added as they are, including when a page is not set.
      children.Add(_importView);
      children.Add(_mappingView);
      return children;
    }

    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      if (propertyName == "ImportView")
      {
        // Assigns the field directly, so the setter's Validate and change notification are
        // skipped.
        _importView = (ReqIfImportDialogImportViewModel)childViewModel;
      }
      else if (propertyName == "MappingView")
      {
        _mappingView = (ReqIfImportDialogMappingViewModel)childViewModel;
      }
      else
      {
        base.AddChild(childViewModel, propertyName);
      }
      childViewModel.SetParentViewModel(this);
    }

    #endregion Genereated Code, do not modify!

    #region Manual modifications
    // Please remove this region quotation if you do modifications here and move your modifications outside of the quotation.
    // Otherwise your modifications will be lost when the model is regenerated and in certain other situations.

    internal void ShowImportView()
    {
      // Shows whatever ImportView currently holds, even null.
      CurrentContentView = ImportView;
    }

    internal bool ShowMappingView(ReqIfImportDialogMappingViewModel mappingView)
    {
      // A non-null argument replaces the mapping page. The setter already sets the parent, and the
      // next line sets it again.
      if (mappingView != null)
      {
        MappingView = mappingView;
        MappingView.SetParentViewModel(this);
      }
      // With a null argument the existing page is reused. For example, if no mapping page was ever
      // set, the method returns false and the shown page stays as it was.
      if (MappingView != null)
      {
        CurrentContentView = MappingView;
        return true;
      }
      return false;
    }


    protected override void Validate()
    {
      // None of the three checks reports an error, so every entry is set with a null message.
      ValidateImportView();
      ValidateCurrentContentView();
      ValidateMappingView();
    }

    private void ValidateImportView()
    {
      string error = null;

      SetValidationError("ImportView", error);
    }

    #endregion Manual modifications

    #region Genereated Code, do not modify again!
    protected override void CopyToViewData(ViewData viewData)
    {
      ReqIfImportDialogData data = (ReqIfImportDialogData)viewData;

      // Each page writes its own view data. An unset page is written as null.
      data.ImportView = (ImportView != null) ? ImportView.GetViewData<ReqIfImportDialogImportViewData>() : null;

      data.MappingView = (MappingView != null) ? MappingView.GetViewData<ReqIfImportDialogMappingViewData>() : null;
    }

    private ReqIfImportDialogMappingViewModel _mappingView;
    public ReqIfImportDialogMappingViewModel MappingView
    {
      get
      {
        return _mappingView;
      }

      set
      {
        if (_mappingView != value)
        {
          _mappingView = value;
          // The same parent wiring as ImportView, done only when the instance changes.
          if (_mappingView != null)
            _mappingView.SetParentViewModel(this);
          Validate();
          FirePropertyChanged("MappingView");
        }
      }
    }

    private void ValidateCurrentContentView()
    {
      string error = null;

      SetValidationError("CurrentContentView", error);
    }

    private void ValidateMappingView()
    {
      string error = null;

      SetValidationError("MappingView", error);
    }
    #endregion Genereated Code, do not modify again!
  }
}
