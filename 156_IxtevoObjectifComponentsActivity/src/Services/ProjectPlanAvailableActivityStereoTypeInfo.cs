/*
 * An immutable record of an entity id, a name, a stereotype hierarchy string and an optional icon,
 * validated once in the constructor.
 */
using System;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services
{
    public class ProjectPlanAvailableActivityStereoTypeInfo
    {
        public ProjectPlanAvailableActivityStereoTypeInfo(EntityId entityId, string name, string stereoTypeHierarchy, byte[] icon)
        {
            if (entityId == null)
            {
                throw new ArgumentNullException("entityId");
            }

            // Whitespace-only names and hierarchies are rejected as well, with
            // ArgumentNullException rather than ArgumentException. The icon alone may be null.
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException("name");
            }

            if (string.IsNullOrWhiteSpace(stereoTypeHierarchy))
            {
                throw new ArgumentNullException("stereoTypeHierarchy");
            }

            EntityId = entityId;
            Name = name;
            StereoTypeHierarchy = stereoTypeHierarchy;
            Icon = icon;
        }

        public EntityId EntityId
        {
            get;
        }

        public string Name
        {
            get;
        }

        /// <summary>
        /// The icon array is stored as passed, so later changes to it by the caller show through
        /// this property.
        /// </summary>
        public byte[] Icon
        {
            get;
        }

        public string StereoTypeHierarchy
        {
            get;
        }
    }
}
