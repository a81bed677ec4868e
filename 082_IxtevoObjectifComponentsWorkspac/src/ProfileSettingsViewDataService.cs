/*
 * Maps ProfileSettings entities to and from ProfileSettingsViewData and links each settings entity
 * to a Profile through the profile's Uuid, stored as a string. Reading turns that Uuid back into
 * the profile's entity id and picks the layout field that matches the session's client kind;
 * writing stores the layout into that same field. GetOrCreateEntity reuses the parent's existing
 * settings for the same profile before it falls back to CreateEntity, which attaches a new entity
 * to a project settings, organization settings or element parent and unwraps domain entity
 * wrappers first.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using NHibernate.Criterion;

    public class ProfileSettingsViewDataService : EntityViewDataServiceBase<ProfileSettingsViewData, ProfileSettings> {
        /// <summary>
        /// Set to true so that the base class disregards version conflicts for profile settings.
        /// </summary>
        protected override bool IgnoreVersionConflicts {
            get {
                return true;
            }
        }

        /// <summary>
        /// Finds the Profile whose Uuid equals the parsed string with an NHibernate criteria query.
        /// A null, empty or malformed string fails TryParse and yields null, and UniqueResult
        /// returns null when no row matches.
        /// </summary>
        private Profile GetProfile(RiaSession session, string profileUuid) {
            System.Guid uuid = System.Guid.Empty;
            if (System.Guid.TryParse(profileUuid, out uuid)) {
                return session.GetNHibernateSession().CreateCriteria(typeof(Profile))
                    .Add(Restrictions.Eq("Uuid", uuid)).UniqueResult<Profile>();
            }

            return null;
        }

        protected override void CopyFromEntity(RiaSession session, ProfileSettingsViewData resultViewData,
                object parentEntity, ProfileSettings sourceEntity,
                Type entityType, int depth, IEnumerable<Filter> filter) {
            if (sourceEntity != null) {
                // If no profile matches the stored Uuid, ProfileId keeps its default.
                Profile profile = this.GetProfile(session, sourceEntity.ProfileUuid);
                if (profile != null) {
                    resultViewData.ProfileId = EntityService.GetEntityId(session, profile);
                }

                // set layout from DB
                if (((ObjectifSessionInfo)session.SessionInfo).ClientKind == Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations.ClientKind.WebClient) {
                    // Web clients get WebLayout as their layout and TabletLayout as the previous
                    // layout, and tablet clients get the reverse, so each sees the other kind's
                    // layout alongside its own.
                    resultViewData.Layout = sourceEntity.WebLayout;
                    resultViewData.PreviousLayout = sourceEntity.TabletLayout;
                } else if (((ObjectifSessionInfo)session.SessionInfo).ClientKind == Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations.ClientKind.TabletClient) {
                    resultViewData.Layout = sourceEntity.TabletLayout;
                    resultViewData.PreviousLayout = sourceEntity.WebLayout;
                } else {
                    // Any other client kind uses the shared Layout field and leaves PreviousLayout
                    // unset.
                    resultViewData.Layout = sourceEntity.Layout;
                }
            }
            // The owner id prefers project settings over organization settings; when sourceEntity
            // is null, the parent entity supplies it instead.
            if (sourceEntity != null) {
                if (sourceEntity.ProjectSettings != null) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ProjectSettings);
                } else if (sourceEntity.OrganizationSettings != null) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.OrganizationSettings);
                }
            } else if (parentEntity != null) {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Looks for settings of the view data's profile under the parent, so saving again for the
        /// same profile updates that entity rather than adding a second one. For example, a
        /// ProjectSettings parent that holds settings whose ProfileUuid equals the profile's Uuid
        /// string returns those settings. No match, an unknown ProfileId, or any other parent type
        /// falls through to creating a new entity.
        /// </summary>
        protected override ProfileSettings GetOrCreateEntity(RiaSession session, object parentEntity, ProfileSettingsViewData sourceViewData) {
            ProjectSettings projectSettings = parentEntity as ProjectSettings;
            if (projectSettings != null) {
                Profile profile = EntityService.QueryEntity<Profile>(session, sourceViewData.ProfileId);
                if (profile != null) {
                    string profileUuid = profile.Uuid.ToString();
                    // The Uuid is compared as the string from Guid.ToString(), the same form
                    // CopyToEntity writes, so the match relies on both sides using that default
                    // format.
                    ProfileSettings profileSettings = projectSettings.ProfileSettings.FirstOrDefault(cur => cur.ProfileUuid == profileUuid);
                    if (profileSettings != null) {
                        return profileSettings;
                    }
                }
            }

            // This is the same lookup for a parent at organization level.
            OrganizationSettings orgSettings = parentEntity as OrganizationSettings;
            if (orgSettings != null) {
                Profile profile = EntityService.QueryEntity<Profile>(session, sourceViewData.ProfileId);
                if (profile != null) {
                    string profileUuid = profile.Uuid.ToString();
                    ProfileSettings profileSettings = orgSettings.ProfileSettings.FirstOrDefault(cur => cur.ProfileUuid == profileUuid);
                    if (profileSettings != null) {
                        return profileSettings;
                    }
                }
            }

            // New settings start with an empty Name and the session's global stereotype for the
            // ProfileSettings type.
            var result = this.CreateEntity(session, parentEntity);
            result.Name = string.Empty;
            result.StereoType = session.GetGlobalStereoTypeByType(typeof(ProfileSettings));

            return result;
        }


        /// <summary>
        /// Writes the profile link and the layout back, mirroring CopyFromEntity, then saves the
        /// entity. An unknown ProfileId leaves ProfileUuid unchanged.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, ProfileSettings targetEntity, ProfileSettingsViewData sourceViewData) {
            Profile profile = EntityService.QueryEntity<Profile>(session, sourceViewData.ProfileId);
            if (profile != null) {
                targetEntity.ProfileUuid = profile.Uuid.ToString();
            }
            // set layout to DB
            if (((ObjectifSessionInfo)session.SessionInfo).ClientKind == Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations.ClientKind.WebClient) {
                // Only the current client kind's field is written; PreviousLayout from the view
                // data is not stored.
                targetEntity.WebLayout = sourceViewData.Layout;
            } else if (((ObjectifSessionInfo)session.SessionInfo).ClientKind == Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations.ClientKind.TabletClient) {
                targetEntity.TabletLayout = sourceViewData.Layout;
            } else {
                targetEntity.Layout = sourceViewData.Layout;
            }

            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Attaches a new ProfileSettings to its parent. Project or organization settings become
        /// the owning reference, and an element becomes the instance's parent. A domain entity
        /// wrapper is unwrapped and retried with its underlying instance. Any other parent type
        /// returns null.
        /// </summary>
        protected override ProfileSettings CreateEntity(RiaSession session, object parentEntity) {
            ProfileSettings entity = null;
            if (parentEntity is ProjectSettings) {
                ProjectSettings projectSettings = (ProjectSettings)parentEntity;
                entity = new ProfileSettings(session);
                entity.ProjectSettings = projectSettings;
            } else if (parentEntity is OrganizationSettings) {
                OrganizationSettings orgSetting = (OrganizationSettings)parentEntity;
                entity = new ProfileSettings(session);
                entity.OrganizationSettings = orgSetting;
            } else if (parentEntity is IElement) {
                IElement parent = (IElement)parentEntity;
                entity = new ProfileSettings(session);
                entity.Instance.Parent = parent;
            } else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
                // The recursion stops once the unwrapped instance is a handled type; a nested
                // wrapper is unwrapped again.
                entity = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return entity;
        }
    }
}
