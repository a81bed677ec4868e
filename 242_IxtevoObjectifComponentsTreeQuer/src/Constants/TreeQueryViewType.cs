/*
 * Holds the four view type names used by tree queries and an extension method on ViewType that
 * reports whether the view's Type string equals one of them.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants
{
  public static class TreeQueryViewType
  {
    public const string TreeGridView = "TreeGridView";
    public const string TreeGridRowView = "TreeGridRowView";
    public const string TreeGridRowDetailView = "TreeGridRowDetailView";
    public const string OrganizationTreeGridRowDetailView = "OrganizationTreeGridView";
    /// <summary>
    /// String == compares ordinally and case-sensitively, so "treegridview" gives false, and a null
    /// Type also gives false.
    /// </summary>
    public static bool IsTreeQueryViewType(this ViewType viewType)
    {
      return (viewType.Type == TreeGridView || viewType.Type == TreeGridRowView || viewType.Type == TreeGridRowDetailView || viewType.Type == OrganizationTreeGridRowDetailView);
    }
  }
}
