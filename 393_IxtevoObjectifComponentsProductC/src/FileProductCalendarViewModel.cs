/*
 * Holds a file's name and size in bytes, copied from and to a FileProductCalendarViewData. Both
 * setters skip unchanged values; otherwise they store, validate and then notify.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
  [ViewModel(typeof(FileProductCalendarViewData))]
  public class FileProductCalendarViewModel : ValidatingViewModel
  {
    /// <summary>
    /// Stored as a long, so sizes past the roughly 2 GB limit of an int fit without overflow.
    /// </summary>
    private long _fileSizeInBytes;
    private string _name;

    public long FileSizeInBytes
    {
      get => _fileSizeInBytes;
      set
      {
        if (_fileSizeInBytes == value)
          return;
        _fileSizeInBytes = value;
        Validate();
        FirePropertyChanged("FileSizeInBytes");
      }
    }

    public string Name
    {
      get => _name;
      set
      {
        if (_name == value)
          return;
        _name = value;
        Validate();
        FirePropertyChanged("Name");
      }
    }

    public FileProductCalendarViewModel()
    {
    }

    protected override void Validate()
    {
      ValidateFileSizeInBytes();
      ValidateName();
    }

    private void ValidateFileSizeInBytes()
    {
      string validationError = null;
      SetValidationError("FileSizeInBytes", validationError);
    }

    private void ValidateName()
    {
      string validationError = null;
      SetValidationError("Name", validationError);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      FileProductCalendarViewData calendarViewData = (FileProductCalendarViewData)viewData;
      // Copying through the setters means each differing value causes its own Validate call, so
      // one load can run validation twice.
      FileSizeInBytes = calendarViewData.FileSizeInBytes;
      Name = calendarViewData.Name;
    }

    protected override void CopyToViewData(ViewData viewData)
    {
      FileProductCalendarViewData calendarViewData = (FileProductCalendarViewData)viewData;
      calendarViewData.FileSizeInBytes = FileSizeInBytes;
      calendarViewData.Name = Name;
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      // Yields nothing when EntityId is null, otherwise only this view model's own id.
      if (EntityId != null)
        yield return EntityId;
    }
  }
}
