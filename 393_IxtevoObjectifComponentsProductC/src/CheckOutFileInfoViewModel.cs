/*
 * Wraps one file's relative path and the user it is checked out to, copied to and from a
 * CheckOutFileInfoViewData. Each setter ignores an unchanged value; otherwise it stores the value,
 * re-runs Validate and then raises PropertyChanged, so listeners see the value after validation
 * has run.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
  [ViewModel(typeof(CheckOutFileInfoViewData))]
  public class CheckOutFileInfoViewModel : ValidatingViewModel
  {
    private string _relativeFilePath;
    private string _checkOutUser;

    public string RelativeFilePath
    {
      get => _relativeFilePath;
      set
      {
        // String == is ordinal, so a change that differs only in letter case still counts as a
        // change.
        if (_relativeFilePath == value)
          return;
        _relativeFilePath = value;
        Validate();
        FirePropertyChanged("RelativeFilePath");
      }
    }

    public string CheckOutUser
    {
      get => _checkOutUser;
      set
      {
        if (_checkOutUser == value)
          return;
        _checkOutUser = value;
        Validate();
        FirePropertyChanged("CheckOutUser");
      }
    }

    public CheckOutFileInfoViewModel()
    {
    }

    protected override void Validate()
    {
      ValidateRelativeFilePath();
      ValidateCheckOutUser();
    }

    private void ValidateRelativeFilePath()
    {
      string validationError = null;
      SetValidationError("RelativeFilePath", validationError);
    }

    private void ValidateCheckOutUser()
    {
      string validationError = null;
      SetValidationError("CheckOutUser", validationError);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      CheckOutFileInfoViewData fileInfoViewData = (CheckOutFileInfoViewData)viewData;
      // Assigning through the setters rather than the fields means each copied value that differs
      // from the current one triggers validation and a change notification.
      RelativeFilePath = fileInfoViewData.RelativeFilePath;
      CheckOutUser = fileInfoViewData.CheckOutUser;
    }

    protected override void CopyToViewData(ViewData viewData)
    {
      CheckOutFileInfoViewData fileInfoViewData = (CheckOutFileInfoViewData)viewData;
      fileInfoViewData.RelativeFilePath = RelativeFilePath;
      fileInfoViewData.CheckOutUser = CheckOutUser;
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      // Only the view model's own entity is observed; a null EntityId yields an empty sequence.
      if (EntityId != null)
        yield return EntityId;
    }
  }
}
