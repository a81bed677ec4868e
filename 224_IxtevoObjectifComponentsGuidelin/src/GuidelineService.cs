using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper;
using Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineServices
{
    /// <summary>
    /// Exposes two operations, a dialog and a pane. Both resolve the same Guideline for a Project
    /// or Organization context and differ only in the view data type they query.
    /// </summary>
    public class GuidelineService : IModelService
    {
        /// <summary>
        /// Gets or creates a <see cref="GuidelineDialogData"/>. <br/>
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="inputViewDatas">The input view data.</param>
        /// <param name="filter">The filter.</param>
        /// <returns>The view data of a <see cref="GuidelineDialogData"/>.</returns>
        public ViewData GetOrCreateGuidelineDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            Guideline guideline = null;

            // A null contextEntity fails both type tests and reaches the throw below. The null
            // guards in the GetOrCreateGuideline overloads are therefore never hit from this
            // method.
            if (contextEntity is Project)
            {
                guideline = this.GetOrCreateGuideline(session, (Project)contextEntity);
            }
            else if (contextEntity is Organization)
            {
                guideline = this.GetOrCreateGuideline(session, (Organization)contextEntity);
            }
            else
            {
                throw new Exception("contextEntity-Type is not supported.");
            }

            // The guideline passed here always exists. Either it was found on the entity or it was
            // just created and saved.
            ViewData viewData = ViewDataServiceFactory.QueryViewData<GuidelineDialogData>(session, guideline, 0);
            return viewData;
        }

        /// <summary>
        /// Gets or creates a <see cref="Guideline"/> to a choosen organization.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="organization">The organization to get or create a guideline too.</param>
        /// <returns>Returns the Guideline.</returns>
        private Guideline GetOrCreateGuideline(RiaSession session, Organization organization)
        {
            if (organization == null)
            {
                return null;
            }

            // We currently assume that only one Guideline object is related to each Organization.
            Guideline guideline = organization.GetGuideline(session).FirstOrDefault();

            // When none exists yet, a guideline is created on first access. Opening the dialog or
            // pane therefore has a write side effect, even for a read-only view.
            if (guideline == null)
            {
                guideline = new Guideline(session);
                guideline.Name = "Guideline";
                // The stereotype is set to the session's global stereotype for Guideline. It is
                // not derived from the organization.
                guideline.StereoType = session.GetGlobalStereoTypeByType(typeof(Guideline));
                // Only Organization is set, which ties the new guideline to this organization and
                // not to a project.
                guideline.Organization = organization;
                // The new guideline is saved before returning, so the view data queried next
                // refers to a persisted guideline. Without this, a later call would not find it
                // and would create another one.
                session.SaveOrUpdate(guideline);
            }

            return guideline;
        }

        /// <summary>
        /// Gets or creates a <see cref="Guideline"/> to a choosen project.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="project">The project to get or create a guideline to.</param>
        /// <returns>Returns the Guideline.</returns>
        private Guideline GetOrCreateGuideline(RiaSession session, Project project)
        {
            if (project == null)
            {
                return null;
            }

            // We currently assume that only one Guideline object is related to each Project.
            Guideline guideline = project.GetGuideline(session).FirstOrDefault();

            // On first access a guideline is created in the same way as for an organization,
            // except that it is linked through Project.
            if (guideline == null)
            {
                guideline = new Guideline(session);
                guideline.Name = "Guideline";
                guideline.StereoType = session.GetGlobalStereoTypeByType(typeof(Guideline));
                guideline.Project = project;
                // The guideline is saved before the pane or dialog view data is queried for it.
                session.SaveOrUpdate(guideline);
            }

            return guideline;
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="operationId">The operationId (needed for using a service implementing multiple operations).</param>
        /// <param name="session">The session.</param>
        /// <param name="contextEntity">The context entity (optional).</param>
        /// <param name="inputViewDatas">The input view datas (optional).</param>
        /// <param name="filter">The filter (optional).</param>
        /// <returns>
        /// The outcome depends on the service definition.
        /// It may return one or a set of view datas of result objects or no result at all.
        /// <br/>
        /// If some error occurred an exception is Thrown. <br/>
        /// </returns>
        /// <exception cref="System.Exception">Exception Unknown operation id: operationId.</exception>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity,IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData returnValue = null;

            // Operation ids are compared with the method names through nameof, using ordinal,
            // case-sensitive string equality. Renaming either public method therefore changes the
            // id that callers must send.
            if (operationId == nameof(this.GetOrCreateGuidelineDialog))
            {
                returnValue = this.GetOrCreateGuidelineDialog(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == nameof(this.GetGuidelinePane))
            {
                returnValue = this.GetGuidelinePane(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                // A null operationId also ends up here, because it matches neither name.
                throw new Exception($"Unknown operation id: {operationId}");
            }

            return returnValue;
        }

        /// <summary>
        /// Gets or creates a <see cref="GuidelinePaneData"/>.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="inputViewDatas">The input view data.</param>
        /// <param name="filter">The filter.</param>
        /// <returns>The view data of a <see cref="GuidelinePaneData"/>.</returns>
        public ViewData GetGuidelinePane(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            Guideline guideline = null;

            // This method mirrors GetOrCreateGuidelineDialog. A change to the supported context
            // types must be made in both methods.
            if (contextEntity is Project)
            {
                guideline = this.GetOrCreateGuideline(session, (Project)contextEntity);
            }
            else if (contextEntity is Organization)
            {
                guideline = this.GetOrCreateGuideline(session, (Organization)contextEntity);
            }
            else
            {
                throw new Exception("contextEntity-Type is not supported.");
            }

            // Only the view data type differs from the dialog path. The same guideline is resolved
            // for a given context.
            ViewData viewData = ViewDataServiceFactory.QueryViewData<GuidelinePaneData>(session, guideline, 0);
            return viewData;
        }
    }
}
