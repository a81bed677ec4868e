/*
 * Holds the metadata of one file as bindable properties: name, extension, checksum, modification
 * date, mapping flag, full path and size. CopyFromViewData and CopyToViewData move these seven
 * values between the properties and NoticeFileViewData in the same order. Each setter acts only on
 * an actual change, reruns all seven validators through Validate, and then raises its property
 * notification. GetObservedEntityIds ties the model to its own entity id when one is set.
 */
#region

using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

#endregion

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
  [ViewModel(typeof(NoticeFileViewData))]
  public class NoticeFileViewModel : ValidatingViewModel
  {
    public string Name
    {
      get { return _name; }
      // String comparison here is by value, so assigning an equal string does not revalidate or
      // notify.
      set
      {
        if (_name != value)
        {
          var oldValue = _name;
          _name = value;
          Validate();
          FirePropertyChanged("Name");
        }
      }
    }

    public string FileExtension
    {
      get { return _fileExtension; }
      set
      {
        if (_fileExtension != value)
        {
          var oldValue = _fileExtension;
          _fileExtension = value;
          Validate();
          FirePropertyChanged("FileExtension");
        }
      }
    }

    public string Checksum
    {
      get { return _checksum; }
      set
      {
        if (_checksum != value)
        {
          var oldValue = _checksum;
          _checksum = value;
          Validate();
          FirePropertyChanged("Checksum");
        }
      }
    }

    public DateTime FileModificationDate
    {
      get { return _fileModificationDate; }
      set
      {
        // DateTime equality compares ticks only, so two values that differ only in Kind count as
        // equal and do not trigger an update.
        if (_fileModificationDate != value)
        {
          var oldValue = _fileModificationDate;
          _fileModificationDate = value;
          Validate();
          FirePropertyChanged("FileModificationDate");
        }
      }
    }

    /// <summary>
    /// constructor
    /// </summary>
    public NoticeFileViewModel()
    {
    }

    /// <summary>
    /// validates all properties of this model
    /// </summary>
    protected override void Validate()
    {
      // Runs every per-property validator, not just the one for the property that changed. Each
      // validator reports its property name to SetValidationError with a null message.
      ValidateName();
      ValidateFileExtension();
      ValidateChecksum();
      ValidateFileModificationDate();
      ValidateIsMapped();
      ValidateFullPath();
      ValidateFileSize();
    }

    private void ValidateName()
    {
      string message = null;

      SetValidationError("Name", message);
    }

    private void ValidateFileExtension()
    {
      string message = null;

      SetValidationError("FileExtension", message);
    }

    private void ValidateChecksum()
    {
      string message = null;

      SetValidationError("Checksum", message);
    }

    private void ValidateFileModificationDate()
    {
      string message = null;

      SetValidationError("FileModificationDate", message);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      // Assigns through the setters, so every value that differs from the current one triggers
      // Validate and its notification. Loading a fresh model can therefore run Validate up to
      // seven times.
      var data = (NoticeFileViewData)viewData;
      
      Name = data.Name;
      FileExtension = data.FileExtension;
      Checksum = data.Checksum;
      FileModificationDate = data.FileModificationDate;
      IsMapped = data.IsMapped;
      FullPath = data.FullPath;
      FileSize = data.FileSize;
      
    }

    protected override void CopyToViewData(ViewData viewData)
    {
      // Writes the same seven properties back, making CopyFromViewData and CopyToViewData a round
      // trip over identical fields.
      var data = (NoticeFileViewData)viewData;
      
      data.Name = Name;
      data.FileExtension = FileExtension;
      data.Checksum = Checksum;
      data.FileModificationDate = FileModificationDate;
      data.IsMapped = IsMapped;
      data.FullPath = FullPath;
      data.FileSize = FileSize;
      
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      // Yields nothing until an entity id is assigned.
      if (EntityId != null)
      {
        yield return EntityId;
      }
    }

    public bool IsMapped
    {
      get { return _isMapped; }
      set
      {
        if (_isMapped != value)
        {
          var oldValue = _isMapped;
          _isMapped = value;
          Validate();
          FirePropertyChanged("IsMapped");
        }
      }
    }

    public string FullPath
    {
      get { return _fullPath; }
      set
      {
        if (_fullPath != value)
        {
          var oldValue = _fullPath;
          _fullPath = value;
          Validate();
          FirePropertyChanged("FullPath");
        }
      }
    }

    private void ValidateIsMapped()
    {
      string message = null;

      SetValidationError("IsMapped", message);
    }

    private bool _isMapped;

    private void ValidateFullPath()
    {
      string message = null;

      SetValidationError("FullPath", message);
    }

    private string _fullPath;

    public double FileSize
    {
      get { return _fileSize; }
      set
      {
        // Compared as a double with exact inequality. A NaN size compares unequal to itself, so
        // assigning NaN when NaN is already stored still revalidates and notifies.
        if (_fileSize != value)
        {
          var oldValue = _fileSize;
          _fileSize = value;
          Validate();
          FirePropertyChanged("FileSize");
        }
      }
    }

    private void ValidateFileSize()
    {
      string message = null;

      SetValidationError("FileSize", message);
    }

    private double _fileSize;

    private string _name;

    private string _fileExtension;

    private string _checksum;

    private DateTime _fileModificationDate;
  }
}
