/*
 * Carries a dialog's Name, loaded from view data, and a FilePath that is set from outside and
 * never copied to or from the view data. It derives from ViewModel rather than
 * ValidatingViewModel, so neither property is validated.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels
{
  [ViewModel(typeof (ExportChatDialogData))]
  public class ExportChatDialogModel : ViewModel
  {
    private string _name;
    private string _filePath;

    public string Name
    {
      get { return this._name; }
      // Only code in this assembly can change Name; other callers just read it.
      internal set
      {
        if (this._name != value)
        {
          this._name = value;
          this.FirePropertyChanged("Name");
        }
      }
    }

    public string FilePath
    {
      get { return this._filePath; }
      set
      {
        if (this._filePath != value)
        {
          this._filePath = value;
          this.FirePropertyChanged("FilePath");
        }
      }
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      // FilePath is left untouched here, so a path chosen earlier survives a reload.
      var customViewData = (ExportChatDialogData) viewData;
      this.Name = customViewData.Name;
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (this.EntityId != null)
        yield return this.EntityId;
    }
  }
}
