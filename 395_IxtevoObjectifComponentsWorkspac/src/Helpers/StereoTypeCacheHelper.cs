using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Helpers
{
    /// <summary>
    /// Static lookups over the stereotype cache of the active project or organization, plus icon
    /// propagation down the stereotype tree.
    /// </summary>
    public static class StereoTypeCacheHelper
    {
        private const string ArtifactStereoTypeName = "Artifact";
        private const string ArtifactRelationshipStereoTypeName = "ArtifactRelationship";

        /// <summary>
        /// Walks every child hierarchy under each root id; each top-level child inherits the given
        /// icon, so one without its own icon ends up with that icon.
        /// </summary>
        internal static void UpdateIconInStereoTypeHierarchies(ReadOnlyObservableCollection<CachedStereoTypeViewModel> stereoTypeCache,
                                                               IList<EntityId> rootStereoTypeIds, byte[] icon = null)
        {
            foreach (EntityId parentEntityId in rootStereoTypeIds)
            {
                UpdateStereoTypeIcons(stereoTypeCache, parentEntityId, icon);
            }
        }

        /// <summary>
        /// Updates the icons for all child <see cref="CachedStereoTypeViewModel"/> objects
        /// in the <see cref="CachedStereoTypeViewModel"/> hierarchy.
        /// </summary>
        /// <param name="contextProjectOrOrganization">The project or organization viewmodel <see cref="ViewModel"/>
        /// for which the icons should be changed.</param>
        /// <param name="childStereoType">The child <see cref="CachedStereoTypeViewModel"/> object whose change triggered this update.</param>
        internal static void RefreshIconInChildHierarchy(this ViewModel contextProjectOrOrganization,
                                                                ReadOnlyObservableCollection<CachedStereoTypeViewModel> stereoTypeCache,
                                                                CachedStereoTypeViewModel childStereoType)
        {
            // Skips the refresh while the context is changing; no icons are touched in that case.
            if (contextProjectOrOrganization == null
                || contextProjectOrOrganization.IsChanging)
            {
                return;
            }

            // A stereotype without a super stereotype, or whose super is not in the cache,
            // inherits no icon (null).
            CachedStereoTypeViewModel cachedStereoTypeViewModel = childStereoType.SuperStereoTypeId == null
                                                                      ? null
                                                                      : stereoTypeCache.FirstOrDefault(ps => ps.EntityId == childStereoType.SuperStereoTypeId);

            UpdateIconInStereoTypeHierarchy(stereoTypeCache, childStereoType, cachedStereoTypeViewModel != null ? cachedStereoTypeViewModel.Icon : null);
        }

        private static void UpdateStereoTypeIcons(ReadOnlyObservableCollection<CachedStereoTypeViewModel> stereoTypeCache,
                                                  EntityId parentEntityId, byte[] icon)
        {
            // Recursion through UpdateIconInStereoTypeHierarchy ends when a stereotype has no
            // children; a cycle in SuperStereoTypeId links would recurse without end.
            foreach (CachedStereoTypeViewModel childStereoType in stereoTypeCache.Where(s => s.SuperStereoTypeId == parentEntityId))
            {
                UpdateIconInStereoTypeHierarchy(stereoTypeCache, childStereoType, icon);
            }
        }

        private static void UpdateIconInStereoTypeHierarchy(ReadOnlyObservableCollection<CachedStereoTypeViewModel> stereoTypeCache,
                                                            CachedStereoTypeViewModel stereoType, byte[] icon)
        {
            // A stereotype's own icon always wins; otherwise it takes the inherited one, and its
            // resulting Icon is what its children inherit in turn.
            if (stereoType.StereoTypeIcon == null)
            {
                stereoType.Icon = icon;
            }
            else
            {
                stereoType.Icon = stereoType.StereoTypeIcon;
            }

            UpdateStereoTypeIcons(stereoTypeCache, stereoType.EntityId, stereoType.Icon);
        }

        /// <summary>
        /// Retrieves the most specialized cached StereoType icon from the specified hierarchy.
        /// </summary>
        /// <param name="stereoTypeHierarchy">The stereo type hierarchy</param>
        /// <returns>The stereo type icon.</returns>
        public static byte[] GetCachedStereoTypeIcon(string stereoTypeHierarchy)
        {
            return GetCachedStereoType(stereoTypeHierarchy)?.Icon;
        }

        /// <summary>
        /// Retrieves the cached StereoType from the specified stereotype id.
        /// </summary>
        /// <param name="stereoTypeId">The stereotype id.</param>
        /// <returns>The <see cref="CachedStereoTypeViewModel"/> of the current context; Null if no stereotype could be determined.</returns>
        public static CachedStereoTypeViewModel GetCachedStereoTypeById(string stereoTypeId)
        {
            if (string.IsNullOrWhiteSpace(stereoTypeId))
            {
                return null;
            }

            return GetStereoTypes().FirstOrDefault(stereoType => stereoType.Id == stereoTypeId);
        }

        /// <summary>
        /// Retrieves the cached StereoType from the specified stereotype hierarchy.
        /// </summary>
        /// <remarks>
        /// Warning: Pretty ineffective at the moment, since given a stereo type hierarchy (e.g. 'TeamMemberRelationship|StakeholderRelationship|ArtifactIsRelatedMemberOfRelationship'),
        /// we look fir a cached stereotype for each entry (e.g. 'TeamMemberRelationship', 'StakeholderRelationship', 'ArtifactIsRelatedMemberOfRelationship') individually
        /// and on its first match, the function will return. But we could find more specialized matches (implicit descendant types) later on (but due to the early returns, we wont).
        /// </remarks>
        /// <param name="stereoTypeHierarchy">The super stereotype.</param>
        /// <returns>The <see cref="CachedStereoTypeViewModel"/> of the current context; Null if no stereotype could be determined.</returns>
        public static CachedStereoTypeViewModel GetCachedStereoType(string stereoTypeHierarchy)
        {
            if (string.IsNullOrWhiteSpace(stereoTypeHierarchy))
            {
                return null;
            }

            ReadOnlyObservableCollection<CachedStereoTypeViewModel> stereoTypes = GetStereoTypes();
            if (stereoTypes == null)
            {
                return null;
            }

            // Split never yields an empty list, so the Any check below cannot fail; an empty
            // segment from "A||B" just matches no name.
            var stereoTypesList = new List<string>(stereoTypeHierarchy.Split('|'));

            if (!stereoTypesList.Any())
            {
                return null;
            }

            foreach (string stereoType in stereoTypesList)
            {
                // Name comparison is exact and case-sensitive.
                CachedStereoTypeViewModel cachedStereoType = stereoTypes.FirstOrDefault(st => st.Name == stereoType);
                if (cachedStereoType != null)
                {
                    return cachedStereoType;
                }
            }

            return null;
        }


        /// <summary>
        /// Retrieves the cached StereoType for the stereoTypeHierarchy in the current context <see cref="ProjectViewModel"/> or <see cref="WorkspaceOrganizationViewModel"/>.
        /// </summary>
        /// <param name="entityFullTypeName">The entity full type name</param>
        /// <returns>The <see cref="CachedStereoTypeViewModel"/> for the entityFullTypeName or Null if no cached stereotype was found.</returns>
        public static CachedStereoTypeViewModel GetStereoTypeByEntityFullTypeName(string entityFullTypeName)
        {
            if (string.IsNullOrEmpty(entityFullTypeName))
            {
                return null;
            }

            ReadOnlyObservableCollection<CachedStereoTypeViewModel> stereoTypes = GetStereoTypes();
            if (stereoTypes == null)
            {
                return null;
            }

            // Ordinal, case-sensitive comparison; the first match wins if several entries share a
            // type.
            CachedStereoTypeViewModel cachedStereoType = stereoTypes.FirstOrDefault(cs => string.Equals(cs.ObjectiFType, entityFullTypeName));

            if (cachedStereoType == null)
            {
                return null;
            }

            return cachedStereoType;
        }

        /// <summary>
        ///  GetCachedStereotypeAndSubStereoTypesByEntityFullTypeName
        /// </summary>
        public static List<CachedStereoTypeViewModel> GetCachedStereotypeAndSubStereoTypesByEntityFullTypeName(string entityFullTypeName)
        {
            if (string.IsNullOrEmpty(entityFullTypeName))
            {
                return new List<CachedStereoTypeViewModel>();
            }

            ReadOnlyObservableCollection<CachedStereoTypeViewModel> stereoTypes = GetStereoTypes();
            if (stereoTypes == null)
            {
                return new List<CachedStereoTypeViewModel>();
            }

            string cachedStereoTypeId = stereoTypes.FirstOrDefault(cs => string.Equals(cs.ObjectiFType, entityFullTypeName))?.Id;

            if (string.IsNullOrEmpty(cachedStereoTypeId))
            {
                return new List<CachedStereoTypeViewModel>();
            }

            // HierarchicalSuperStereotypeId is a comma-separated id list; the result includes the
            // matched stereotype itself only if its own id appears in its list. A null list on any
            // entry throws here.
            return stereoTypes.Where(cs => cs.HierarchicalSuperStereotypeId.Split(',').Contains(cachedStereoTypeId)).ToList();
        }

        /// <summary>
        /// Retrieves the cached StereoType for the stereoTypeEntityId in the current context <see cref="ProjectViewModel"/> or <see cref="WorkspaceOrganizationViewModel"/>.
        /// </summary>
        /// <param name="entityId">The entity id.</param>
        /// <returns>The <see cref="CachedStereoTypeViewModel"/> for the element id or null.</returns>
        internal static CachedStereoTypeViewModel GetCachedStereoTypeByEntityId(EntityId entityId)
        {
            ReadOnlyObservableCollection<CachedStereoTypeViewModel> stereoTypes = GetStereoTypes();
            if (stereoTypes == null)
            {
                return null;
            }

            // Matches ids regardless of their version.
            return stereoTypes.FirstOrDefault(st => EntityId.AreEqualIgnoreVersion(st.EntityId, entityId));
        }

        /// <summary>
        /// Removes only the first occurrence of the name from the list, and the list must be
        /// mutable.
        /// </summary>
        private static bool IsIconable(IList<string> stereoTypeHierarchy, string rootIconableStereoTypeName)
        {
            if (stereoTypeHierarchy.Contains(rootIconableStereoTypeName))
            {
                stereoTypeHierarchy.Remove(rootIconableStereoTypeName);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Never returns null: a context that is neither a project nor an organization yields an
        /// empty collection, so the null checks in callers only matter if a context's own cache is
        /// null.
        /// </summary>
        private static ReadOnlyObservableCollection<CachedStereoTypeViewModel> GetStereoTypes()
        {
            ViewModel viewModel = WorkspaceService.GetActiveContext();

            var projectViewModel = viewModel as ProjectViewModel;
            if (projectViewModel != null)
            {
                return projectViewModel.StereoTypeCache;
            }

            var workspaceOrganizationViewModel = viewModel as WorkspaceOrganizationViewModel;
            if (workspaceOrganizationViewModel == null)
            {
                return new ReadOnlyObservableCollection<CachedStereoTypeViewModel>(new ViewModelCollection<CachedStereoTypeViewModel>());
            }

            return workspaceOrganizationViewModel.StereoTypeCache;
        }
    }
}
