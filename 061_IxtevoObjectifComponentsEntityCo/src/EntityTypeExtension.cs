using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    /// <summary>
    /// Extension method class related to types.
    /// </summary>
    public static class EntityTypeExtension
    {
        /// <summary>
        /// Returns true if <paramref name="type"/> corresponds to an <see cref="Artifact"/> or an <see cref="ArtifactRelationship"/> type.
        /// </summary>
        /// <param name="type">Given type.</param>
        /// <returns>True if <paramref name="type"/> corresponds to an <see cref="Artifact"/> or an <see cref="ArtifactRelationship"/> type. Otherwise false.</returns>
        public static bool IsArtifactType(this Type type)
        {
            // Subclasses also match, since IsAssignableFrom accepts derived types; null gives
            // false.
            if (type == null)
            {
                return false;
            }

            return typeof(Artifact).IsAssignableFrom(type) || typeof(ArtifactRelationship).IsAssignableFrom(type);
        }
    }
}
