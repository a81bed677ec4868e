using Infragistics.Controls.Grids;
using System;
using System.Windows.Input;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridAdministrators
{
  /// <summary>
  /// Data cell used by the editable columns; its recycling key decides which cell controls the grid
  /// may reuse for one another.
  /// </summary>
  public class XamGridEditableCell : Cell
  {
    #region Fields

    private readonly bool _useVirtualization;

    #endregion Fields

    #region Properties

    public bool IsCancelPending { get; set; }

    #endregion Properties

    #region Constructors

    public XamGridEditableCell(RowBase row, Column column)
      : this(row, column, true)
    {
    }

    private string _recyclingIdentifier = string.Empty;

    /// <summary>
    /// With useVirtualization false each cell gets a unique recycling key, so its control is never
    /// shared with another cell.
    /// </summary>
    public XamGridEditableCell(RowBase row, Column column, bool useVirtualization)
      : base(row, column)
    {
      _useVirtualization = useVirtualization;
    }

    #endregion Constructors

    #region Properties

    /// <summary>
    /// Computed once and cached. With virtualization the row data type name is appended, so rows of
    /// different view model types never swap cell controls, e.g. base key plus "_" plus the type
    /// name. Without it a new GUID makes the key unique per cell.
    /// </summary>
    protected override string RecyclingIdentifier
    {
      get
      {
        if (string.IsNullOrEmpty(_recyclingIdentifier))
        {
          if (_useVirtualization)
          {
            _recyclingIdentifier = base.RecyclingIdentifier;
            if (Row.Data != null)
              _recyclingIdentifier += "_" + Row.Data.GetType().Name;
          }
          else
          {
            _recyclingIdentifier = Guid.NewGuid().ToString();
          }
        }
        return _recyclingIdentifier;
      }
    }

    #endregion Properties

    #region Protected Methods

    /// <summary>
    /// Any exception from the base mouse-down handling is swallowed; the event is marked handled
    /// and no drag selection starts.
    /// </summary>
    protected override DragSelectType OnCellMouseDown(MouseEventArgs e)
    {
      try
      {
        return base.OnCellMouseDown(e);
      }
      catch (Exception)
      {
        // at the moment when double clicking on a cell which caused somehow an exception during previous OnCellMouseDown() call
        // an exception is thrown here because a 'MouseLeftButtonUp' event was raised for a cell which was not set as MouseDown target
        // as a workaround we skip performing operations for this situation in this method at all
        e.Handled = true;
        return DragSelectType.None;
      }
    }

    #endregion Protected Methods

    #region Methods

    public EditingSettingsBaseOverride GetEditingSettings()
    {
      return EditingSettings;
    }

    #endregion Methods
  }
}
