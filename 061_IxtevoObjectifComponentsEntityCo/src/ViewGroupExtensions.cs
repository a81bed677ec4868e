using System.Text;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    /// <summary>
    /// Extend the <see cref="ViewGroup"/> entity extension methods.
    /// </summary>
    public static class ViewGroupExtensions
    {
        /// <summary>
        /// Gets a qualified view group name.
        /// </summary>
        /// <param name="viewGroup">Current view group.</param>
        /// <returns>Qualified view group name as string.</returns>
        public static string GetQualifiedViewGroupName(this ViewGroup viewGroup)
        {
            // A null view group gives an empty name, not an exception.
            if (viewGroup == null)
            {
                return string.Empty;
            }
            
            var qualifiedNameBuilder = new StringBuilder();
            // Walks up to the root, prepending each name, so the result reads root first. Example:
            // "Sub" under "Main" gives "Main.Sub". A cycle in ParentViewGroup would never end.
            for (ViewGroup currentViewGroup = viewGroup; currentViewGroup != null; currentViewGroup = currentViewGroup.ParentViewGroup)
            {
                // The dot is added only between names, never before the first or after the last.
                if (qualifiedNameBuilder.Length > 0)
                {
                    qualifiedNameBuilder.Insert(0, ".");
                }

                qualifiedNameBuilder.Insert(0, currentViewGroup.Name);
            }

            return qualifiedNameBuilder.ToString();
        }
    }
}
