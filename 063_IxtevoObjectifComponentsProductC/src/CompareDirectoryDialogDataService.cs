/*
 * Builds the data for the directory comparison dialog from a directory product, and creates
 * directory products under several kinds of parent. CopyFromEntity first collects the requirements
 * recommended to the current project user, then reads that user's compare settings, which also
 * give the recently satisfied requirements minus those already recommended, and finally turns each
 * requirement list into view data through the view data factory. Both loaders walk the same chain
 * from database user to the element's project to the project user, and stop at the first missing
 * link. CreateEntity attaches the new directory to its parent according to the parent's runtime
 * type.
 */
using NHibernate.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDataServices
{
    public class CompareDirectoryDialogDataService : EntityViewDataServiceBase<CompareDirectoryDialogData, DirectoryProduct>
    {
        /// <summary>
        /// A null sourceEntity is accepted: the settings then fall back to defaults, no
        /// requirements are recommended, and the owner id comes from parentEntity.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session,
                                               CompareDirectoryDialogData resultViewData,
                                               object parentEntity,
                                               DirectoryProduct sourceEntity,
                                               Type entityType,
                                               Int32 depth,
                                               IEnumerable<Filter> filter)
        {
            // Child views are built one level shallower, clamped at zero: depth 2 gives 1, and
            // depth 0 stays 0 instead of going negative.
            var childDepth = Math.Max(0, depth - 1);

            DirectoryProduct rootDirectory = null;

            var recentlySatisfiedRequirements = new List<IElement>();

            IEnumerable<IElement> allRecentlySatisfiedRequirements = new List<IElement>();

            IEnumerable<IElement> recommendedRequirements = new List<IElement>();

            // This must run before LoadCompareDirectorySettings, which drops every recent
            // requirement whose Id is in this list; if the calls were swapped, that check would
            // see an empty list and drop nothing.
            LoadRecommendedRequirements(session, sourceEntity, ref recommendedRequirements);

            LoadCompareDirectorySettings(session, sourceEntity, ref resultViewData, ref allRecentlySatisfiedRequirements, recommendedRequirements);

            //could be null if a user tries to compare an element that the data session has not fetched
            if (sourceEntity != null)
            {
                if (depth == 1) //needed to show the expand arrow in a directory
                {
                    var id = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, id);
                }

                if (sourceEntity.Owner != null)
                {
                    // The owner id comes from the directory's own Owner when it has one, so the
                    // client can place the result under it.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                // With no source entity, the caller's parent entity is taken as owner.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

            if (rootDirectory != null)
            {
                resultViewData.RootDirectory = ViewDataServiceFactory.QueryViewData<CompareDirectoryViewData>(session, rootDirectory, childDepth, filter);
            }

            resultViewData.SatisfiedRequirements = ViewDataServiceFactory.QueryViewDataCollection<SatisfiedRequirementViewData>(session, recentlySatisfiedRequirements, depth, filter);

            // This assignment runs after the defaults, so it replaces the null that
            // SetDefaultDirectoryProductCheckInSettings writes into RecentlySatisfiedRequirements.
            resultViewData.RecentlySatisfiedRequirements = ViewDataServiceFactory.QueryViewDataCollection<SatisfiedRequirementViewData>(session, allRecentlySatisfiedRequirements, depth, filter);

            resultViewData.RecommendedRequirements = ViewDataServiceFactory.QueryViewDataCollection<SatisfiedRequirementViewData>(session, recommendedRequirements, depth, filter);
        }

        /// <summary>
        /// Copies the project user's stored dialog settings into the view data and, through the ref
        /// parameter, returns the recently satisfied requirements built from them. A missing user,
        /// entity, project, project user or settings record each leads to the defaults, and the ref
        /// list then keeps the value the caller passed in.
        /// </summary>
        private static void LoadCompareDirectorySettings(RiaSession session, 
                                                         DirectoryProduct sourceEntity,
                                                         ref CompareDirectoryDialogData resultViewData,
                                                         ref IEnumerable<IElement> recentlySatisfiedRequirements, 
                                                         IEnumerable<IElement> recommendedRequirements)
        {
            var databaseUser = session.GetDatabaseUserOrDefault();

            if (databaseUser == null || sourceEntity == null)
            {
                SetDefaultDirectoryProductCheckInSettings(ref resultViewData);
                return;
            }

            var project = sourceEntity.GetElementContext(session) as Project;
            if (project == null)
            {
                SetDefaultDirectoryProductCheckInSettings(ref resultViewData);
                return;
            }

            var projectUser = databaseUser.GetProjectUser(project);

            if (projectUser == null)
            {
                SetDefaultDirectoryProductCheckInSettings(ref resultViewData);
                return;
            }

            // Only the first settings record of the project user is read; any further records are
            // ignored.
            var settings = projectUser.GetCompareDirectorySetting(session).FirstOrDefault();

            if (settings != null)
            {
                resultViewData.AllColumnsVisible = settings.AllColumnsVisible;
                resultViewData.IsFilteringUnchangedProducts = settings.IsFilteringUnchangedProducts;
                resultViewData.IsRequirementsExpanded = settings.IsRequirementsExpanded;
                recentlySatisfiedRequirements = GetRequirementsFromSettings(session, recommendedRequirements, settings);
            }
            else
            {
                SetDefaultDirectoryProductCheckInSettings(ref resultViewData);
            }
        }

        /// <summary>
        /// Parses the '|'-separated id string kept in the settings and loads up to five elements,
        /// leaving out any that are recommended. For example, "12||x|34|56" splits into "12", "x",
        /// "34", "56"; "x" fails to parse and is skipped, and if 34 is recommended the result holds
        /// the elements 12 and 56.
        /// </summary>
        internal static IEnumerable<IElement> GetRequirementsFromSettings(RiaSession session, 
                                                                          IEnumerable<IElement> recommendedRequirements, 
                                                                          CompareDirectorySettings settings)
        {
            var recentlySatisfiedRequirements = new List<IElement>();

            // A null or empty string yields an empty list, never null.
            if (string.IsNullOrEmpty(settings.RecentlySatisfiedRequirements))
            {
                return recentlySatisfiedRequirements;
            }

            var splitedRequirements = settings.RecentlySatisfiedRequirements.Split(new [] { '|' }, 
                                                                                   StringSplitOptions.RemoveEmptyEntries);

            // The limit of five applies to tokens before parsing, so unparsable ids and unknown
            // ids still use up one of the five places.
            foreach (var reqId in splitedRequirements.Take(5))
            {
                long id;
                var ok = long.TryParse(reqId, out id);

                if (ok)
                {
                    var element = EntityService.QueryEntity<IElement>(session, id);

                    // Ids that load no element are skipped, and the recommended list is scanned
                    // again for each id, comparing by Id.
                    if (element != null && !recommendedRequirements.Any(req => req.Id == element.Id))
                        recentlySatisfiedRequirements.Add(element);
                }
            }

            return recentlySatisfiedRequirements;
        }

        /// <summary>
        /// Defaults used whenever no settings apply: columns hidden, unchanged products filtered
        /// out, requirements expanded, and no recent list.
        /// </summary>
        private static void SetDefaultDirectoryProductCheckInSettings(ref CompareDirectoryDialogData resultViewData)
        {
            resultViewData.AllColumnsVisible = false;
            resultViewData.IsFilteringUnchangedProducts = true;
            resultViewData.IsRequirementsExpanded = true;
            resultViewData.RecentlySatisfiedRequirements = null;
        }

        /// <summary>
        /// Get all Requirements in the Project that differ and the current User is assigned to
        /// </summary>
        internal static void LoadRecommendedRequirements(RiaSession session, 
                                                         IElement contextFileOrDirectoryProduct, 
                                                         ref IEnumerable<IElement> recommendedRequirements_)
        {
            // If the satisfies-relationship wrapper type is not registered, the method returns at
            // once and the ref parameter keeps the caller's value.
            Type unused;
            if (!EntityService.TryGetKnownEntityWrapperTypeByFullName(
                    "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.SatisfiesReqRship", out unused))
                return;

            var databaseUser = session.GetDatabaseUserOrDefault();

            if (databaseUser == null || contextFileOrDirectoryProduct == null) return;

            var project = contextFileOrDirectoryProduct.GetElementContext(session) as Project;

            if (project == null)
                return;

            var currentProjectUser = databaseUser.GetProjectUser(project);

            if (currentProjectUser == null)
                return;

            var query = new StringBuilder();

            // HQL run through the NHibernate session; ordering by name carries over to the
            // recommended list, since the loop below keeps the order.
            query.AppendLine("FROM IDomainElement AS req");
            query.AppendLine("WHERE req.SubtypeName = 'Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement' AND");
            query.AppendLine("req.HierarchicalOwnerId LIKE :hierarchicalOwnerId");
            query.AppendLine("ORDER BY req.Name");

            // The trailing '%' makes the LIKE a prefix match, so every requirement whose
            // HierarchicalOwnerId starts with the project's own is included.
            var requirements = session.GetNHibernateSession().CreateQuery(query.ToString())
                                      .SetParameter("hierarchicalOwnerId", project.HierarchicalOwnerId + "%")
                                      .List<IDomainElement>();

            if (requirements == null || !requirements.Any())
                return;

            //Get all Requirements that are in a final state, have open realizing activities and are assigned to the User
            var recommendedRequirements = new List<IElement>();

            foreach (var req in requirements)
            {
                // A requirement counts as final when each outgoing transition leads back to its
                // current state; a state with no outgoing transitions passes, because All is true
                // over an empty set. Requirements with no state are skipped.
                if (req.CurrentState == null ||
                    !req.CurrentState.OutgoingTransitions.All(trans => trans.TargetState == req.CurrentState))
                    continue;

                // At least one realizing activity must still be open, meaning it has no state or
                // has a transition to a different state. Each client element on such a dependency
                // is cast to Activity.
                if (!req.Clients.OfType<IDomainDependency>()
                        .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ActivityRealizeReqRship")
                        .Select(rship => (Activity)(rship.ClientElement))
                        .Where(activity => activity.CurrentState == null ||
                                           activity.CurrentState.OutgoingTransitions
                                                   .Any(trans => trans.TargetState != activity.CurrentState))
                        .Any()) 
                    continue;

                // Kept only if one of its AssociatedProjectUser dependencies points at the current
                // project user.
                if (req.Servers.OfType<IDomainDependency>()
                        .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.AssociatedProjectUser")
                        .Any(rship => rship.ServerElement == currentProjectUser))
                {
                    recommendedRequirements.Add(req);
                }
            }

            // The ref parameter is replaced only when the method gets this far, even with an empty
            // list; every earlier return leaves it as passed in.
            recommendedRequirements_ = recommendedRequirements.Take(Int32.MaxValue);
        }

        protected override void CopyToEntity(RiaSession session,
                                             DirectoryProduct targetEntity,
                                             CompareDirectoryDialogData sourceViewData)
        {
            // Only saves the entity; no field of the view data is written back to it.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// The type checks run in order and the first match decides how the new directory is
        /// linked, so the specific branches must stay ahead of the general IElement one.
        /// </summary>
        protected override DirectoryProduct CreateEntity(RiaSession session, object parentEntity)
        {
            DirectoryProduct directory = null;

            if (parentEntity is IPackage)
            {
                var package = (IPackage)parentEntity;
                directory = new DirectoryProduct();
                directory.ParentAsPackage = package;
            }
            else if (parentEntity is DirectoryProduct)
            {
                var directoryProduct = (DirectoryProduct)parentEntity;
                directory = new DirectoryProduct();
                directory.ParentDirectoryProduct = directoryProduct;
            }
            else if (parentEntity is Pattern)
            {
                var pattern = (Pattern)parentEntity;
                directory = new DirectoryProduct();
                directory.ParentAsPattern = pattern;
            }
            else if (parentEntity is Extension)
            {
                var extension = (Extension)parentEntity;
                directory = new DirectoryProduct();
                directory.Extension = extension;
            }
            else if(parentEntity is IElement)
            {
                var element = (IElement)parentEntity;
                directory = new DirectoryProduct();
                element.AddItemToOwnedElements(directory);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Wrapped entities are unwrapped and the call recurses on the inner instance. A
                // parent matching no branch gives a null result.
                directory = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return directory;
        }
    }
}
