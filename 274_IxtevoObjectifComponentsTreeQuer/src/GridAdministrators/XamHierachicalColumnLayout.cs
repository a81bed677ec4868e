using Infragistics.Controls.Grids;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridAdministrators
{
  /// <summary>
  /// This is the child colulmn-layout of the hierarchical gridview and should have the same format as the parent column layout
  /// </summary>
  internal class XamHierachicalColumnLayout : ColumnLayout
  {
    #region Protected Methods

    /// <summary>
    /// Child levels use the children collection names as keys, which the grid does not resolve
    /// against a bound property path.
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
