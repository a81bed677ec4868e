/*
 * Resolves which organization or project a client connection refers to, using ids, paths or UUIDs
 * from a locator view data. It returns that element with its name and, for a project, the caller's
 * project-user id. When nothing resolves, it returns the non-template organizations and projects
 * the current user may open as alternatives, and logs them. ExecuteCommand routes to
 * LocateSessionInfoContextElement, which calls GetSessionInfoContextElementId to try the project
 * fields before the organization fields. Apart from the static logger, the service holds no state
 * between calls.
 */
using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices
{
    public class WebApiConnectionService : IModelService
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(WebApiConnectionService));

        /// <summary>
        /// Dispatches on the operation id; "LocateSessionInfoContextElement" is the only id
        /// handled, and any other id throws instead of returning null.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity,
            IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;

            if (operationId == "LocateSessionInfoContextElement")
            {
                result = LocateSessionInfoContextElement(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return result;
        }

        /// <summary>
        /// Returns null when there is no usable locator, otherwise always a
        /// LocatedSessionInfoContextElementInfoData whose EntityId may be null or empty; in that
        /// case PossibleAlternatives is filled instead of Name.
        /// </summary>
        public ViewData LocateSessionInfoContextElement(RiaSession session, object contextEntity,
            IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            SessionInfoContextElementLocatorViewData locatorInfo = null;

            // Only the first input view data is read; further entries are ignored.
            if (inputViewDatas.Any())
            {
                locatorInfo = inputViewDatas.ElementAt(0) as SessionInfoContextElementLocatorViewData;
            }

            // An empty input, or a first entry of another view data type, both end here with a
            // null result.
            if (locatorInfo == null)
            {
                return null;
            }

            EntityId contextElementId = GetSessionInfoContextElementId(session, locatorInfo);

            LocatedSessionInfoContextElementInfoData resultData = new LocatedSessionInfoContextElementInfoData();
            resultData.EntityId = contextElementId;

            // A non-null id with an empty Id string is treated like a missing id and lists the
            // alternatives.
            if (contextElementId != null && !string.IsNullOrEmpty(contextElementId.Id))
            {
                // Organizations and projects are both read through the IElement interface, so one
                // query covers either kind of located element.
                IElement element = EntityService.QueryEntity<IElement>(session, contextElementId);
                resultData.Name = element.Name;
                // GetProjectUserId returns null unless the located element is a project.
                resultData.ProjectUserId = GetProjectUserId(session, contextElementId);
            }
            else
            {
                var nonTemplateOrganizationData = GetAllNonTemplateOrganizations(session);
                var nonTemplateProjectData = GetAllNonTemplateProjects(session);

                // Organizations come first, then projects. ToList evaluates the lazy Select
                // projections once, so the same items feed both the result collection and the log.
                var allNonTemplateData = nonTemplateOrganizationData.Concat(nonTemplateProjectData).ToList();
                resultData.PossibleAlternatives = new ViewDataCollection<LocatedSessionInfoContextElementInfoItemData>(allNonTemplateData);

                LogAlternativeContextElements(locatorInfo, allNonTemplateData);
            }

            return resultData;
        }

        /// <summary>
        /// Project fields are checked before organization fields, and a nonzero numeric id wins
        /// over a path. For example, ProjectId 0 with ProjectPath "a/b" takes the path lookup; if
        /// that gives no usable id, OrganizationId and OrganizationPath are tried next.
        /// </summary>
        private EntityId GetSessionInfoContextElementId(RiaSession session, SessionInfoContextElementLocatorViewData contextElementInfo)
        {
            EntityId result = null;

            if (contextElementInfo.ProjectId != 0)
            {
                result = TryGetElementId(session, contextElementInfo.ProjectId, typeof(Project));
            }
            else if (!string.IsNullOrEmpty(contextElementInfo.ProjectPath))
            {
                Guid uuid;
                // TryParse leaves uuid as Guid.Empty when the text is not a GUID, so any plain
                // path string falls through to the path lookup.
                Guid.TryParse(contextElementInfo.ProjectPath, out uuid);

                if (uuid != Guid.Empty)
                {
                    result = LocateElementsServices.GetProjectIdFromUuid(session, contextElementInfo.ProjectPath);
                }
                else
                {
                    result = LocateElementsServices.GetProjectIdFromPath(session, contextElementInfo.ProjectPath);
                }
            }

            // A result whose Id is empty counts as not found, so the organization fields get their
            // turn.
            if (result != null && !string.IsNullOrEmpty(result.Id))
            {
                return result;
            }

            // If both organization fields are unset, the project attempt's result, which may be
            // null or have an empty Id, is returned unchanged, and the caller then lists
            // alternatives.
            if (contextElementInfo.OrganizationId != 0)
            {
                result = TryGetElementId(session, contextElementInfo.OrganizationId, typeof(Organization));
            }
            else if (!string.IsNullOrEmpty(contextElementInfo.OrganizationPath))
            {
                Guid uuid;
                Guid.TryParse(contextElementInfo.OrganizationPath, out uuid);

                if (uuid != Guid.Empty)
                {
                    result = LocateElementsServices.GetOrganizationIdFromUuid(session, contextElementInfo.OrganizationPath);
                }
                else
                {
                    result = LocateElementsServices.GetOrganizationIdFromPath(session, contextElementInfo.OrganizationPath);
                }
            }

            return result;
        }

        /// <summary>
        /// Builds a provisional id from the numeric value and loads the entity. A missing entity
        /// gives null; otherwise the returned id is re-derived from the loaded entity rather than
        /// the constructed one.
        /// </summary>
        private EntityId TryGetElementId(RiaSession session, long id, System.Type elementType)
        {
            var entityId = new EntityId(elementType, id.ToString(), 0);
            var element = EntityService.QueryEntity(session, entityId);
            if (element == null)
            {
                return null;
            }

            return EntityService.GetEntityId(session, element);
        }

        private IEnumerable<LocatedSessionInfoContextElementInfoItemData> GetAllNonTemplateOrganizations(RiaSession session)
        {
            var nSession = session.GetNHibernateSession();
            var currentUser = session.GetDatabaseUser();
            // Template organizations are excluded in the database query. Unlike projects, this
            // list is not ordered.
            var orgList = nSession.CreateCriteria(typeof(Organization))
                                  .Add(NHibernate.Criterion.Restrictions.Not(NHibernate.Criterion.Restrictions.Eq("OrganizationKind", OrganizationKind.TemplateOrganization)))
                                  .List<Organization>();
            // Non-administrators are filtered in memory, keeping only organizations
            // CanOpenOrganization allows. Administrators see every non-template organization.
            if (!currentUser.IsAdministrator)
            {
                orgList = orgList.Where(cur => currentUser.CanOpenOrganization(cur)).ToList();
            }

            // Each path is built by walking ParentOrganization links upward from the organization.
            return orgList.Select(organization => new LocatedSessionInfoContextElementInfoItemData
            {
                EntityId = EntityService.GetEntityId(session, organization),
                Name = organization.Name,
                Path = LocateElementsServices.CreatePath(organization, el => ((Organization)el).ParentOrganization)
            });
        }

        private IEnumerable<LocatedSessionInfoContextElementInfoItemData> GetAllNonTemplateProjects(RiaSession session)
        {
            var nSession = session.GetNHibernateSession();
            var currentUser = session.GetDatabaseUser();
            // Template projects are excluded, and the list is sorted by Name in ascending order.
            var projList = nSession.CreateCriteria<Project>()
                                   .Add(NHibernate.Criterion.Restrictions.Not(NHibernate.Criterion.Restrictions.Eq("ProjectKind", ProjectKind.TemplateProject)))
                                   .AddOrder(new NHibernate.Criterion.Order("Name", true))
                                   .List<Project>();
            if (!currentUser.IsAdministrator)
            {
                projList = projList.Where(cur => currentUser.CanOpenProject(cur)).ToList();
            }

            // The path walk starts at the project, so the lambda handles a Project for the first
            // step and Organization for every parent above it.
            return projList.Select(project => new LocatedSessionInfoContextElementInfoItemData
            {
                EntityId = EntityService.GetEntityId(session, project),
                Name = project.Name,
                Path = LocateElementsServices.CreatePath(project, el => (el is Project) ? ((Project)el).ParentOrganization : ((Organization)el).ParentOrganization)
            });
        }

        /// <summary>
        /// The element kind is recognised by comparing EntityTypeId with the full name of the
        /// Project type.
        /// </summary>
        private EntityId GetProjectUserId(RiaSession session, EntityId contextElementId)
        {
            if (contextElementId.EntityTypeId == typeof(Project).FullName)
            {
                var project = EntityService.QueryEntity<Project>(session, contextElementId);
                var mySessionInfo = session.SessionInfo as ObjectifSessionInfo;
                // If the session info is not an ObjectifSessionInfo, the comparison below runs
                // against a null id.
                var myDatabaseUserId = mySessionInfo != null ? mySessionInfo.DatabaseUserEntityId : null;

                // Picks the first project user whose user's database user has the same entity id
                // as the session's database user.
                var projectUser = project.ProjectUsers.FirstOrDefault(pu => EntityService.GetEntityId(session, pu.User.DatabaseUser).Equals(myDatabaseUserId));

                return projectUser != null
                    ? EntityService.GetEntityId(session, projectUser)
                    : null;
            }

            return null;
        }

        private void LogAlternativeContextElements(SessionInfoContextElementLocatorViewData notFoundContextElement, IEnumerable<LocatedSessionInfoContextElementInfoItemData> possibleAlternatives)
        {
            // A failed lookup is logged at error level with all four locator values. The
            // alternatives follow at info level.
            _logger.ErrorFormat("Connection refused. Context element could not be found. Given parameters: OrganizationId = '{0}', OrganizationPath = '{1}', ProjectId = '{2}', ProjectPath = '{3}'",
                notFoundContextElement.OrganizationId, notFoundContextElement.OrganizationPath, notFoundContextElement.ProjectId, notFoundContextElement.ProjectPath);

            // The header lines are written only when there is at least one alternative, so an
            // empty list logs just the error line.
            if (possibleAlternatives.Any())
            {
                _logger.Info("Possible alternatives are: ");
                _logger.Info("---------------------------------");
            }

            foreach (var alternative in possibleAlternatives)
            {
                _logger.InfoFormat("EntityTypeId: {0}", alternative.EntityId.EntityTypeId);
                _logger.InfoFormat("Id: {0}", alternative.EntityId.Id);
                _logger.InfoFormat("Name: {0}", alternative.Name);
                _logger.InfoFormat("Path: {0}", alternative.Path);
                _logger.Info("---------------------------------");
            }
        }
    }
}
