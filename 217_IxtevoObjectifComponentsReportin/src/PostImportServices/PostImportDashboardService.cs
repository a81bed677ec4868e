/*
 * Runs after an import to repoint dashboard chart and KPI configurations at the stereotypes that
 * now exist in the target system. For each inserted or updated chart or KPI, the stored name path
 * is resolved with TryGetStereoTypeByHierarchy, and the found stereotype's id is written back into
 * the configuration XML and saved. The stereotype-per-state calculation uses the same resolver
 * when it runs. Creation imports always run this step. Merge imports run it unless the import mode
 * or the variant settings exclude it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Configuration;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.PostImportServices
{
    public class PostImportDashboardService : PostImportServiceBase
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(PostImportDashboardService));

        #region PostImportServiceBase
        /// <inheritdoc />
        public override bool IsNecessaryPostImportServiceForAllImportKinds
        {
            get { return true; }
        }

        /// <inheritdoc />
        public override bool CanExecutePostSystemCreationOperation(RiaSession session, ImportContextBase importContextBase)
        {
            // Every system-creation import triggers the dashboard update.
            return true;
        }

        /// <inheritdoc />
        public override bool CanExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase)
        {
            // This check comes first, so a migrate merge runs the update even in a forced mode or
            // for a variant in a project.
            if (IsMigrateMerge(importContextBase))
            {
                return true;
            }

            // Forced imports, with or without dashboards, skip the update.
            if (importContextBase.Configuration.ImportMode == ImportMode.Forced
                || importContextBase.Configuration.ImportMode == ImportMode.ForcedWithoutDashboards)
            {
                return false;
            }

            if (importContextBase.Configuration.ImportType == ImportType.Variant
                && importContextBase.Configuration.IsVariantInProject)
            {
                return false;
            }

            return true;
        }

        /// <inheritdoc />
        public override void ExecutePostSystemCreationOperation(RiaSession session, ImportContextBase importContextBase, IEnumerable<EntityId> insertedEntities, IEnumerable<EntityId> updatedEntities, IEnumerable<EntityId> deletedEntities)
        {
            this.UpdateDashboardItems(session, insertedEntities, updatedEntities);
        }

        /// <inheritdoc />
        public override void ExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase, IEnumerable<EntityId> insertedEntities, IEnumerable<EntityId> updatedEntities, IEnumerable<EntityId> deletedEntities)
        {
            this.UpdateDashboardItems(session, insertedEntities, updatedEntities);
        }
        #endregion PostImportServiceBase

        #region private methods
        /// <summary>
        /// Update the dashboarditem context (put right stereotype id)
        /// </summary>
        private void UpdateDashboardItems(RiaSession session, IEnumerable<EntityId> insertedEntities, IEnumerable<EntityId> updatedEntities)
        {
            // Union joins both lists and drops ids that EntityId treats as equal, and ToList fixes
            // the set before entities are saved in the loop. A loaded entity that is neither a
            // DashBoardChart nor a DashBoardKPI is left unchanged.
            foreach (var item in insertedEntities.Union(updatedEntities).Where(
                id => 
                    id.EntityTypeId == typeof(IDomainElement).FullName || 
                    id.EntityTypeId == typeof(DashBoardChart).FullName ||
                    id.EntityTypeId == typeof(DashBoardKPI).FullName).ToList())
            {
                // An exception for one item is caught and discarded, so the loop moves on to the
                // next item.
                try
                {
                    var obj = EntityService.QueryEntity(session, item);

                    if (obj is DashBoardChart chart)
                    {
                        // Items with no configuration, or whose name path no longer resolves, keep
                        // their stored id.
                        if (string.IsNullOrWhiteSpace(chart.ChartConfiguration))
                        {
                            continue;
                        }

                        var configuration = ChartConfiguration.FromXml(chart.ChartConfiguration);
                        var stereoType = TryGetStereoTypeByHierarchy(session, chart.Instance, configuration.ContextStereoTypeHierarchy);
                        if (stereoType == null)
                        {
                            continue;
                        }

                        // Only ContextStereoTypeId is replaced; the hierarchy string stays in the
                        // configuration, so the item can be resolved again on a later import or at
                        // calculation time.
                        configuration.ContextStereoTypeId = stereoType.Id.ToString();
                        chart.ChartConfiguration = configuration.ToXml();
                        session.SaveOrUpdate(chart);
                    }
                    else if (obj is DashBoardKPI kpi)
                    {
                        if (string.IsNullOrWhiteSpace(kpi.KPIConfiguration))
                        {
                            continue;
                        }

                        var configuration = KPIConfiguration.FromXml(kpi.KPIConfiguration);
                        var stereoType = TryGetStereoTypeByHierarchy(session, kpi.Instance, configuration.ContextStereoTypeHierarchy);
                        if (stereoType == null)
                        {
                            continue;
                        }

                        configuration.ContextStereoTypeId = stereoType.Id.ToString();
                        kpi.KPIConfiguration = configuration.ToXml();
                        session.SaveOrUpdate(kpi);
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        #endregion private methods

        internal static IStereoType TryGetStereoTypeByHierarchy(RiaSession session, IElement dashBoardItemElement, string stereoTypeHierarchy)
        {
            if (stereoTypeHierarchy == null)
            {
                return null;
            }

            // The path is stored leaf-first with "|" separators and is reversed so the root comes
            // out first; "Leaf|Mid|Root" queues Root, then Mid, then Leaf.
            var names = new Queue<string>(stereoTypeHierarchy.Split('|').AsEnumerable().Reverse());
            if (!names.Any())
            {
                return null;
            }
            // Every step past the root searches sub-stereotypes for this context, so a null
            // context ends the search with null.
            var currentProject = dashBoardItemElement.GetElementContext();
            if (currentProject == null)
            {
                return null;
            }
            IStereoType current = null;
            try
            {
                // The first name must match a global stereotype, and an exception from that lookup
                // is treated the same as not found.
                current = session.GetGlobalStereoTypeByName(names.Dequeue());
                if (current == null)
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }

            // Each remaining name must exactly match a sub-stereotype of the previous match, and
            // the first one with that name is taken. Any missing step returns null rather than a
            // partial result; for Root, Mid, Leaf, Mid is searched under Root and Leaf under Mid.
            while (names.Count > 0)
            {
                var stereoTypeName = names.Dequeue();
                current = current.GetAllSubStereoTypesForContext(session, currentProject).FirstOrDefault(s => s.Name == stereoTypeName);
                if (current == null)
                {
                    return null;
                }
            }

            // The deepest match, the leaf, is returned, and callers store its id as the context
            // stereotype.
            return current;
        }
    }
}
