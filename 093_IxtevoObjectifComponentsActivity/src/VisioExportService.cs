/*
 * Exports an activity's network plan to a temporary Visio or PDF file. The configuration and the
 * Activity context are checked first. The project scheduler then fetches the activity and its
 * direct children, fills a fresh network plan, and the plan is calculated. It is then simplified,
 * optionally restricted to the activity ids visible in a project-plan view data found among the
 * inputs. The order matters: context creation, fetching, filling, calculating, simplifying, then
 * exporting. Only the generated file path is returned, wrapped in a FileInfoViewData.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Schedulers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoDiagrams;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices
{
    public class VisioExportService : IModelService
    {
        #region ExecuteCommand

        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity,
                                       IEnumerable<ViewData> inputViewDatas,
                                       IEnumerable<Filter> filter)
        {
            ViewData result = null;
            // Only this exact, case-sensitive id is handled; anything else throws.
            if (operationId == "ExportToVisio")
            {
                result = ExportToVisio(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return result;
        }

        #endregion

        #region ExportToVisio

        public ViewData ExportToVisio(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // The configuration is found by type anywhere in the inputs, not by position; the
            // first match wins.
            var konfigurationModel = inputViewDatas.FirstOrDefault(cur => cur is ActivityExportToVisioKonfigurationViewData) as ActivityExportToVisioKonfigurationViewData;
            if (konfigurationModel is null)
            {
                throw new Exception(@"KonfigurationModel is null.");
            }

            var contextActivity = contextEntity as Activity;
            if (contextActivity is null)
            {
                throw new Exception(@"Context is not of type activity.");
            }

            var networkPlan = new NetworkPlan();
            var nHibernateSession = session.GetNHibernateSession();

            // The same NHibernate session and this context are passed on to both
            // FillNetworkPlanWithDataBasedOnEntity and SimplifyNetworkPlan.
            var networkPlanContext = ProjectScheduler.NetworkPlanContext.Create(nHibernateSession, contextActivity, null, null, true);
            // This stays null when no project-plan view data is supplied, and is then passed to
            // SimplifyNetworkPlan as null.
            IEnumerable<long> includedActivityIds = null;

            // These three types must match those tested in LoadContextActivityViewData. Otherwise
            // that method returns null for an input that passed this check, and the export throws.
            if (inputViewDatas.Any(cur => cur is ActivityProjectPlanViewData || cur is ProjectPlanViewData || cur is ProjectPlanWithWorkloadChartViewData))
            {
                var contextActivityViewData = LoadContextActivityViewData(session, contextActivity, inputViewDatas, filter);
                if (contextActivityViewData is null)
                {
                    throw new Exception(@"Context view data cannot be loaded.");
                }

                // This flattens the context node and all its descendants into ids. Select is
                // deferred, so Int64.Parse runs only when SimplifyNetworkPlan enumerates the
                // sequence, and a non-numeric id throws there.
                includedActivityIds = contextActivityViewData.WithChildren(a => a.ChildActivities.Items).Select(a => Int64.Parse(a.Id));
            }

            // One handler supplies both the scheduler and the ProjectPlanBranchFetcher used for
            // filling and simplifying, so all three steps share the same cached core objects.
            var schedulingCoreObjectsCache
                = new SchedulingCoreObjectsHandler(session, contextActivity.Project, contextActivity);

            var scheduler = new ProjectScheduler(schedulingCoreObjectsCache);
            scheduler.FetchActivity(contextActivity, true);
            // Only direct children are fetched here, not deeper descendants.
            contextActivity.ChildActivities.ForEach(a => scheduler.FetchActivity(a, true));

            scheduler.FillNetworkPlanWithDataBasedOnEntity(nHibernateSession,
                                                                                   schedulingCoreObjectsCache.ProjectPlanBranchFetcher,
                                                                                   networkPlanContext,
                                                                                   networkPlan);

            var calculationService = new NetworkCalculationService();
            // Calculation runs on the complete plan, before simplification removes anything.
            calculationService.CalculateNetworkPlan(networkPlan, true);
            scheduler.SimplifyNetworkPlan(schedulingCoreObjectsCache.ProjectPlanBranchFetcher,
                                                                      networkPlanContext,
                                                                      networkPlan,
                                                                      includedActivityIds);

            var tmpFilepath = GetTempFileNameWithPath(konfigurationModel);
            // ShowDates from the configuration is the only display option passed on; the file type
            // was already fixed by the extension chosen for the path.
            VisioDiagramService.ExportToVisio(networkPlan, tmpFilepath, konfigurationModel.ShowDates);

            // The temp file is not deleted here, and the caller receives only its path.
            return new FileInfoViewData { FilePath = tmpFilepath };
        }

        /// <summary>
        /// Re-queries the referenced tree view data with Int32.MaxValue and the caller's filter,
        /// then finds the node whose Id, converted to long, equals the context activity's Id. The
        /// reference types are tested in a fixed order, and null is returned when nothing matches.
        /// </summary>
        private ActivityViewData LoadContextActivityViewData(RiaSession session,
                                                             Activity contextActivity,
                                                             IEnumerable<ViewData> inputViewDatas,
                                                             IEnumerable<Filter> filter)
        {
            var referenceViewData = inputViewDatas.FirstOrDefault(cur => cur is ActivityProjectPlanViewData || cur is ProjectPlanViewData || cur is ProjectPlanWithWorkloadChartViewData);

            if (referenceViewData is ActivityProjectPlanViewData activityReferenceViewData)
            {
                var projectPlanViewData = TreeQueryServiceFactory.QueryViewData(session,
                                                                                activityReferenceViewData.ViewDataId,
                                                                                activityReferenceViewData.QueryId,
                                                                                Int32.MaxValue,
                                                                                filter,
                                                                                activityReferenceViewData) as ActivityProjectPlanViewData;
                // The search covers the single root Activity itself and all of its descendants.
                return projectPlanViewData.Activity.WithChildren(a => a.ChildActivities.Items).FirstOrDefault(cur => Convert.ToInt64(cur.Id) == contextActivity.Id);
            }

            if (referenceViewData is ProjectPlanViewData)
            {
                var projectPlanViewData = TreeQueryServiceFactory.QueryViewData(session,
                                                                                referenceViewData.ViewDataId,
                                                                                referenceViewData.QueryId,
                                                                                Int32.MaxValue,
                                                                                filter,
                                                                                referenceViewData) as ProjectPlanViewData;
                // Project roots and their descendants are searched first.
                var contextActivityViewData
                    = projectPlanViewData.RootActivities.Items.WithChildren(a => a.ChildActivities.Items)
                                                              .FirstOrDefault(cur => Convert.ToInt64(cur.Id) == contextActivity.Id);

                if (contextActivityViewData != null)
                {
                    return contextActivityViewData;
                }

                // Value streams are then searched in order, and the first match is returned.
                foreach (var valueStreams in projectPlanViewData.ValueStreams.Items)
                {
                    contextActivityViewData
                        = valueStreams.RootActivities.Items.WithChildren(a => a.ChildActivities.Items)
                                                           .FirstOrDefault(cur => Convert.ToInt64(cur.Id) == contextActivity.Id);

                    if (contextActivityViewData != null)
                    {
                        return contextActivityViewData;
                    }
                }

                // A null result here makes ExportToVisio throw "Context view data cannot be
                // loaded."
                return null;
            }

            if (referenceViewData is ProjectPlanWithWorkloadChartViewData)
            {
                var projectPlanWithWorkloadChartViewData = TreeQueryServiceFactory.QueryViewData(session,
                                                                                                 referenceViewData.ViewDataId,
                                                                                                 referenceViewData.QueryId,
                                                                                                 Int32.MaxValue,
                                                                                                 filter,
                                                                                                 referenceViewData) as ProjectPlanWithWorkloadChartViewData;

                return projectPlanWithWorkloadChartViewData.RootActivities.Items.WithChildren(a => a.ChildActivities.Items)
                                                           .FirstOrDefault(cur => Convert.ToInt64(cur.Id) == contextActivity.Id);
            }

            // The three checks above cover every type the caller accepts, so this is reached only
            // when no reference view data was found.
            return null;
        }

        private string GetTempFileNameWithPath(ActivityExportToVisioKonfigurationViewData konfigurationViewData)
        {
            var fileExtension = "pdf";
            // The suffix test is case-sensitive, so "plan.vdx" gives vdx, while "plan.VDX" or
            // "plan.vsdx" gives pdf.
            if (konfigurationViewData.Filename.EndsWith(".vdx"))
            {
                fileExtension = "vdx";
            }

            // A new Guid makes each export path unique in the system temp directory, for example
            // Tmp_Network_{guid}.pdf.
            return Path.GetTempPath() + String.Format("Tmp_Network_{0}.{1}", Guid.NewGuid(), fileExtension);
        }

        #endregion
    }
}
