/*
 * Builds the dialog data for merging template changes into a project, and limits the offered
 * template revisions to those at or after the point the project started from.
 * QueryTemplateWithRevisions decides which template case applies and sets a cutoff time by loading
 * RevisionPoint entities by id. GetFirstRevision runs an HQL query for the project's revision
 * record. ExecuteCommand routes only this single operation id.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;

#endregion // Imports

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageServices
{

    public class MergeProjectService : IModelService
    {

        public ViewData QueryTemplateWithRevisions(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Requires a Project as the context entity. The template found below is only checked
            // for existence; the branch taken decides where the cutoff comes from.
            var project = contextEntity as Project;
            if (project == null)
                throw new Exception("contextEntity must be of type <project>.");

            Project template = null;
            // Starting cutoff. Every path that reaches the filter either overwrites it or throws.
            DateTime earliestRevisionDateTime = new DateTime(1800, 01, 01);
            // A project with a non-empty SourceTemplateUuid looks up its template by that uuid.
            if (project.SourceTemplateUuid.HasValue && project.SourceTemplateUuid.Value != Guid.Empty)
            {
                template = LocateElementsServices.GetEntityByUuid<Project>(session, project.SourceTemplateUuid.Value.ToString());
            }
            if (template != null)
            {
                // With a recorded source revision point, the cutoff is that point's time.
                // Otherwise it is the time of the project's own first revision.
                if (project.SourceTemplateRevisionPointId.HasValue)
                {
                    var revision = EntityService.QueryEntity<RevisionPoint>(session, new Ixtevo.RiaFramework.RiaViewData.EntityId(typeof(RevisionPoint), project.SourceTemplateRevisionPointId.ToString()));
                    earliestRevisionDateTime = revision.Time;
                }
                else
                {
                    ProjectRevision revision = GetFirstRevision(session.GetNHibernateSession(), project);
                    var firstRevision = EntityService.QueryEntity<RevisionPoint>(session, new Ixtevo.RiaFramework.RiaViewData.EntityId(typeof(RevisionPoint), revision.IElementRevisionPointId.ToString()));
                    earliestRevisionDateTime = firstRevision.Time;
                }
            }
            else
            {
                // Without a located source template, the project's own Ouid is looked up instead,
                // and a missing match throws a message naming the project.
                template = LocateElementsServices.GetEntityByUuid<Project>(session, project.Ouid.ToString());
                if (template == null)
                {
                    throw new Exception("_MESSAGE_|ReplicationService_Exceptions_NoTemplate|" + project.Name);
                }

                ProjectRevision revision = GetFirstRevision(session.GetNHibernateSession(), project);
                var firstRevision = EntityService.QueryEntity<RevisionPoint>(session, new Ixtevo.RiaFramework.RiaViewData.EntityId(typeof(RevisionPoint), revision.IElementRevisionPointId.ToString()));
                earliestRevisionDateTime = firstRevision.Time;
            }

            // The dialog data is queried for the project itself, not for the template entity found
            // above.
            var mergeFromTemplateDialogData = ViewDataServiceFactory.QueryViewData<MergeFromTemplateDialogData>(session, project);

            // The filter uses strict less-than, so with a cutoff of 10:00, revisions at 09:00 are
            // removed and those at 10:00 or 11:00 remain.
            if (mergeFromTemplateDialogData.ProjectTemplate != null && mergeFromTemplateDialogData.ProjectTemplate.ProjectTemplateRevisions != null)
            {
                // Remove revisions older than the revision the project was initially replicated from.
                mergeFromTemplateDialogData.ProjectTemplate.ProjectTemplateRevisions.Items.RemoveAll(rev => rev.RevisionDateTime < earliestRevisionDateTime);
            }
            return mergeFromTemplateDialogData;
        }


        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;
            switch (operationId)
            {
                case "QueryTemplateWithRevisions":
                    result = QueryTemplateWithRevisions(session, contextEntity, inputViewDatas, filter);
                    break;

                default:
                    throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }
            return result;
        }

        /// <summary>
        /// Works on the raw NHibernate session. It selects the project's revision rows with
        /// RevisionKind equal to 1 and returns the first as a ProjectRevision. It returns null when
        /// there are none or when the first is another revision type.
        /// </summary>
        public static ProjectRevision GetFirstRevision(ISession session, Project project)
        {
            if (project == null) { throw new ArgumentException("Entity cannot be null.", "project"); }
            if (session == null) { throw new ArgumentException("ISession cannot be null.", "session"); }
            string selectString =
                "from IElementRevision as rev " + Environment.NewLine +
                "   where rev.IElementId = :entityId and " + Environment.NewLine +
                "         rev.RevisionKind = 1";

            // The project id is bound as a named parameter rather than placed into the query text.
            List<IElementRevision> revisions = session.CreateQuery(selectString).SetParameter("entityId", project.Id).List<IElementRevision>().ToList();

            return revisions.FirstOrDefault() as ProjectRevision;
        }
    }

}
