/*
 * Holds the options for a check-out query: computer name, local path, and the recursive,
 * empty-directory and working-folder flags. All five properties follow one pattern: a setter
 * stores the value only when it changes, calls Validate, which checks all five, and then raises
 * its notification. The values are copied to and from QueryCheckOutPropertiesViewData unchanged,
 * and only the model's own EntityId is observed.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
  /// <summary>
  /// Both copy methods cast to QueryCheckOutPropertiesViewData, so any other ViewData passed in
  /// throws InvalidCastException.
  /// </summary>
  [ViewModelAttribute(typeof(Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.QueryCheckOutPropertiesViewData))]
  public class QueryCheckOutPropertiesViewModel : ValidatingViewModel
  {
    #region ComputerName

    /// <summary>
    /// Null until the view data or the view sets it.
    /// </summary>
    private string _computerName;

    /// <remarks generator="generated" />
    public string ComputerName
    {
      get
      {
        return _computerName;
      }
      set
      {
        // A value comparison means assigning the same text twice triggers neither validation nor a
        // notification.
        if (_computerName != value)
        {
          _computerName = value;
          Validate();

          FirePropertyChanged("ComputerName");
        }
      }
    }

    private void ValidateComputerName()
    {
      string message = null;

      SetValidationError("ComputerName", message);
    }
    #endregion

    #region LocalPath

    /// <summary>
    /// Null until set, and passed to the view data as it is.
    /// </summary>
    private string _localPath;

    /// <remarks generator="generated" />
    public string LocalPath
    {
      get
      {
        return _localPath;
      }
      set
      {
        if (_localPath != value)
        {
          _localPath = value;
          Validate();

          FirePropertyChanged("LocalPath");
        }
      }
    }

    private void ValidateLocalPath()
    {
      string message = null;

      SetValidationError("LocalPath", message);
    }
    #endregion

    /// <summary>
    /// Each setter calls this, so one change re-checks all five properties; each validator reports
    /// a null message for its key.
    /// </summary>
    protected override void Validate()
    {
      ValidateComputerName();
      ValidateLocalPath();
      ValidateRecursive();
      ValidateEmptyDirectories();
      ValidateUseWorkingFolders();
    }

    /// <summary>
    /// The values are assigned through the setters, so each one that differs from the current value
    /// validates and notifies, which means one load can run Validate up to five times.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
      var theViewData = (Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.QueryCheckOutPropertiesViewData)viewData;

      ComputerName = theViewData.ComputerName;
      LocalPath = theViewData.LocalPath;
      Recursive = theViewData.Recursive;
      EmptyDirectories = theViewData.EmptyDirectories;
      UseWorkingFolders = theViewData.UseWorkingFolders;
    }

    /// <summary>
    /// Writes back every property this model holds, so the view data fully reflects the model's
    /// state.
    /// </summary>
    protected override void CopyToViewData(ViewData viewData)
    {
      var theViewData = (Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.QueryCheckOutPropertiesViewData)viewData;

      theViewData.ComputerName = this.ComputerName;
      theViewData.LocalPath = this.LocalPath;
      theViewData.Recursive = this.Recursive;
      theViewData.EmptyDirectories = this.EmptyDirectories;
      theViewData.UseWorkingFolders = this.UseWorkingFolders;
    }

    /// <summary>
    /// Observes only the model's own EntityId; when it is null nothing is yielded.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
      {
        yield return EntityId;
      }
    }
    /// <summary>
    /// Does no setup; the three flags start false, and both strings start null.
    /// </summary>
    public QueryCheckOutPropertiesViewModel()
    {
    }

    #region Recursive

    /// <summary>
    /// Defaults to false.
    /// </summary>
    private bool _recursive;

    /// <remarks generator="generated" />
    public bool Recursive
    {
      get
      {
        return _recursive;
      }
      set
      {
        if (_recursive != value)
        {
          _recursive = value;
          Validate();

          FirePropertyChanged("Recursive");
        }
      }
    }

    private void ValidateRecursive()
    {
      string message = null;

      SetValidationError("Recursive", message);
    }
    #endregion

    #region EmptyDirectories

    /// <summary>
    /// Defaults to false and, like the other flags, round-trips through the view data.
    /// </summary>
    private bool _emptyDirectories;

    /// <remarks generator="generated" />
    public bool EmptyDirectories
    {
      get
      {
        return _emptyDirectories;
      }
      set
      {
        if (_emptyDirectories != value)
        {
          _emptyDirectories = value;
          Validate();

          FirePropertyChanged("EmptyDirectories");
        }
      }
    }

    private void ValidateEmptyDirectories()
    {
      string message = null;

      SetValidationError("EmptyDirectories", message);
    }
    #endregion

    #region UseWorkingFolders

    /// <summary>
    /// Defaults to false.
    /// </summary>
    private bool _useWorkingFolders;

    /// <remarks generator="generated" />
    public bool UseWorkingFolders
    {
      get
      {
        return _useWorkingFolders;
      }
      set
      {
        if (_useWorkingFolders != value)
        {
          _useWorkingFolders = value;
          Validate();

          FirePropertyChanged("UseWorkingFolders");
        }
      }
    }

    private void ValidateUseWorkingFolders()
    {
      string message = null;

      SetValidationError("UseWorkingFolders", message);
    }
    #endregion

  }
}
