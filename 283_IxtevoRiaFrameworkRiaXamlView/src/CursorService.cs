using System;
using System.Windows;
using System.Windows.Input;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.RiaFramework.RiaXamlView
{
  /// <summary>
  ///   Mediator class that handles UI changes done from ViewModels.
  /// </summary>
  public class CursorService : ICursorService
  {
    /// <summary>
    /// One lock serializes strong and weak overrides and the reset, so the lock flag and the stored
    /// reset cursor change together.
    /// </summary>
    private readonly object _lockObject = new object();

    /// <summary>
    /// Cursor to restore when the strong lock is released; weak overrides made during the lock
    /// update this instead of the visible cursor.
    /// </summary>
    private Cursor _overrideCursorResetValue;
    private bool _strongOverrideLock;

    #region ICursorService Members

    /// <summary>
    ///   Changes the cursor and temporarily prevents calls to the currently changed cursor.
    ///   Either call the <see cref="ResetOverrideCursor" /> or the <see cref="DeleteOverrideCursor" /> method
    ///   to re-enable cursor changes.
    /// </summary>
    /// <param name="state">State of the cursor</param>
    /// <param name="viewModelType">Type of the ViewModel</param>
    /// <param name="fallbackViewModelType">Type whose cursor is used where viewModelType has none</param>
    public void StronglyOverrideCursor(CursorState state, Type viewModelType, Type fallbackViewModelType = null)
    {
      lock (_lockObject)
      {
        // A second strong override while locked is ignored, so the first caller's saved cursor is
        // kept.
        if (_strongOverrideLock)
        {
          return;
        }

        // The saved cursor must be captured before the flag is set, because SetOverrideCursor
        // still writes the visible cursor while the flag is false.
        _overrideCursorResetValue = Mouse.OverrideCursor;
        SetOverrideCursor(state, viewModelType, fallbackViewModelType);
        _strongOverrideLock = true;
      }
    }

    /// <summary>
    ///   Changes the cursor, but allows changes to the currently overridden cursor.
    /// </summary>
    /// <param name="state">State of the cursor</param>
    /// <param name="viewModelType">Type of the ViewModel</param>
    public void WeaklyOverrideCursor(CursorState state, Type viewModelType)
    {
      lock (_lockObject)
      {
        SetOverrideCursor(state, viewModelType);
      }
    }

    private void SetOverrideCursor(CursorState state, Type viewModelType, Type fallbackViewModelType = null)
    {
      // Lookup first uses a key for this view model type, then a key for the fallback type, by
      // default no type, the shared default.
      var key = new CursorKey(state, viewModelType);
      var designElement = Application.Current.TryFindResource(key) as FrameworkElement;
      if (designElement == null)
      {
        key = new CursorKey(state, fallbackViewModelType);
        designElement = Application.Current.TryFindResource(key) as FrameworkElement;
      }

      if (designElement != null)
      {
        var cursor = designElement.Cursor;
        if (cursor != null)
        {
          // While strongly locked, the visible cursor stays as is and the new cursor only becomes
          // the value restored by ResetOverrideCursor.
          if (_strongOverrideLock)
          {
            _overrideCursorResetValue = cursor;
          }
          else
          {
            Mouse.OverrideCursor = cursor;
          }
        }
      }
      else
      {
        // No resource for the state removes the override; under a strong lock only the stored
        // reset cursor is cleared.
        DeleteOverrideCursor();
      }
    }

    /// <summary>
    ///   Resets the cursor if it was changed using the <see cref="StronglyOverrideCursor" /> method
    ///   and releases the cursor lock.
    /// </summary>
    public void ResetOverrideCursor()
    {
      lock (_lockObject)
      {
        // Restores the cursor saved or updated during the lock; with no strong override this sets
        // null and clears any override.
        Mouse.OverrideCursor = _overrideCursorResetValue;
        _overrideCursorResetValue = null;
        _strongOverrideLock = false;
      }
    }

    /// <summary>
    ///   Discards the stored reset cursor and removes the override cursor
    ///   unless it is locked by the <see cref="StronglyOverrideCursor" /> method.
    /// </summary>
    public void DeleteOverrideCursor()
    {
      lock (_lockObject)
      {
        _overrideCursorResetValue = null;
        // A strong lock keeps its cursor visible; only ResetOverrideCursor releases it.
        if (!_strongOverrideLock)
        {
          Mouse.OverrideCursor = null;
        }
      }
    }

    #endregion
  }
}
