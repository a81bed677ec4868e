using Infragistics.Controls.Grids;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridAdministrators
{
  /// <summary>
  /// Layout class using unbound data - binding-paths are not used
  /// </summary>
  public class UnboundColumnLayout : ColumnLayout
  {
    #region Protected Methods

    /// <summary>
    /// Column keys in this layout are not resolved against properties of the row data.
    /// </summary>
    protected override bool RequiresBoundDataKey
    {
      get
      {
        return false;
      }
    }

    #endregion Protected Methods
  }
}
