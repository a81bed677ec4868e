using System;
using System.Windows;
using System.Windows.Input;

namespace Ixtevo.RiaFramework.RiaXamlView
{
  /// <summary>
  /// Creates a Wait cursor
  /// </summary>
  public class WaitCursor : IDisposable
  {
    /// <summary>
    /// Holds whatever override cursor was active before, possibly null, so nested wait cursors
    /// unwind in reverse order.
    /// </summary>
    private Cursor _oldCursor;

    /// <summary>
    /// Creates a Wait cursor with Cursors.Wait
    /// </summary>
    public WaitCursor()
      : this(Cursors.Wait)
    {
    }

    /// <summary>
    /// Creates a Wait cursor with the specified cursor
    /// </summary>
    /// <param name="cursor"></param>
    public WaitCursor(Cursor cursor)
    {
      _oldCursor = Mouse.OverrideCursor;
      Mouse.OverrideCursor = cursor;
    }

    ///<summary>
    /// Releases the cursor
    ///</summary>
    public void Dispose()
    {
      // Restores the saved cursor rather than clearing it, so an outer WaitCursor still in scope
      // keeps its cursor.
      Mouse.OverrideCursor = _oldCursor;
    }
  }
}
