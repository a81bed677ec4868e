/*
 * After a DeliverFile import, or a VariantInProjectMerge that is not variant-in-project, refreshes
 * the hierarchy and stereotype access scope caches. The hierarchy refresh is aimed at one inserted
 * organization or project. Only the creation step is overridden here. Organizations take
 * precedence over projects, and when neither was inserted nothing is refreshed. The session entry
 * "RefreshElementHierarchyAccessScope" is the shared state: when it is missing, the hierarchy
 * cache refresh runs first, and any entry present afterwards receives the chosen context.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.PostImportServices
{
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.AccessScope;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.PostImportServices;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.AccessScope;
    using Ixtevo.RiaFramework.RiaViewData;

    public class ProjectOrOgranizationCacheRefreshPostImportService : PostImportServiceBase
    {
        private static readonly string OrgEntityType = typeof(Organization).FullName;
        private static readonly string ProjectEntityType = typeof(Project).FullName;

        public override bool IsNecessaryPostImportServiceForAllImportKinds
        {
            get { return true; }
        }

        public override bool CanExecutePostSystemCreationOperation(RiaSession session, ImportContextBase importContextBase)
        {
            switch (importContextBase.Configuration.ImportType)
            {
                case ImportType.DeliverFile:
                {
                    return true;
                }

                case ImportType.VariantInProjectMerge:
                {
                    // Here the check is the reverse of the auto-revision service: the refresh runs
                    // only when IsVariantInProject is false.
                    return !importContextBase.Configuration.IsVariantInProject;
                }

                default:
                {
                    return false;
                }
            }
        }

        public override void ExecutePostSystemCreationOperation(
            RiaSession session,
            ImportContextBase importContextBase,
            IEnumerable<EntityId> insertedEntities,
            IEnumerable<EntityId> updatedEntities,
            IEnumerable<EntityId> deletedEntities)
        {
            IList<Project> insertedProjects = new List<Project>();
            IList<Organization> insertedOrganizations = new List<Organization>();
            
            // Only inserted entities are examined; updates and deletions never trigger a refresh.
            foreach (EntityId entityId in insertedEntities)
            {
                if (entityId.EntityTypeId == OrgEntityType) 
                {
                    Organization organization = session.QueryEntity<Organization>(entityId);
                    if (organization != null)
                    {
                        insertedOrganizations.Add(organization);
                    }
                }
                else if (entityId.EntityTypeId == ProjectEntityType)
                {
                    Project project = session.QueryEntity<Project>(entityId);
                    if (project != null)
                    {
                        insertedProjects.Add(project);
                    }
                }
            }

            // The organization with the lowest HierarchicalOwnerId wins, e.g. owners 7 and 3
            // select the one with 3; projects are considered only when no organization was
            // inserted, and then the first one found is used.
            IElement cacheContext =
                insertedOrganizations
                    .OrderBy(o => o.HierarchicalOwnerId)
                    .FirstOrDefault() ??
                (IElement)insertedProjects.FirstOrDefault();

            if (cacheContext == null)
            {
                return;
            }

            HierarchyAccessCacheContext context;
            // When no context entry exists yet, the hierarchy cache refresh is called directly.
            // The second lookup below reads the session again, so an entry present after that call
            // is configured too.
            if (!session.TryGetExtendedSessionData("RefreshElementHierarchyAccessScope", out context))
            {
                AccessScope.ElementHierarchyAccessScope.RefreshCache();
            }

            if (session.TryGetExtendedSessionData("RefreshElementHierarchyAccessScope", out context))
            {
                context.CacheContext = cacheContext;
                // CreateForContextAndHierarchy is true only when the chosen context is an
                // Organization, not a Project.
                context.CreateForContextAndHierarchy = cacheContext is Organization;
            }

            // Once a context was found, the stereotype cache is refreshed in every case, whichever
            // branch ran above.
            AccessScope.StereoTypeAccessScope.RefreshCache();
        }
    }
}
