using Infragistics.Controls.Grids;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridAdministrators
{
  /// <summary>
  /// A cell which is not cleaned up on recycling.
  /// </summary>
  public class XamGridEditableColumnWithoutVirtualization : XamGridEditableColumn
  {
    #region Protected Methods

    /// <summary>
    /// Same as the base column, but data cells are created without virtualization, so each keeps
    /// its own unique recycling key.
    /// </summary>
    protected override CellBase GenerateDataCell(RowBase row)
    {
      if (row.RowType == RowType.DataRow)
        return new XamGridEditableCell(row, this, false);
      return base.GenerateDataCell(row);
    }

    #endregion Protected Methods
  }
}
