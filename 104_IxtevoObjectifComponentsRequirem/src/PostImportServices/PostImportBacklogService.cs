/*
 * Runs after a merge import and adds newly inserted activities and packages to existing customized
 * backlog views of the active project. CanExecutePostSystemMergeOperation limits the work to plain
 * or project-context merges. ExecutePostSystemMergeOperation then loads the inserted entities and
 * hands them to two helpers, activities first and packages second. Each helper queries the
 * project's view contexts once, picks the views a new element fits, and passes them to
 * AddContextToCompatibleCustomizedViewTypeContexts. That method creates and saves one context per
 * view, placed after the view's existing positions. Errors in either helper are logged, not
 * rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using NHibernate.Criterion;

using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Enumerations = Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using log4net;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.PostImportServices
{
   public class PostImportBacklogService : PostImportServiceBase
   {
      private static readonly ILog _logger = LogManager.GetLogger(typeof(PostImportBacklogService));

      /// <summary>
      /// Returns false for migrate merges and external variant merges; otherwise it returns true
      /// only when the import mode is Merge or MergeInProjectContext.
      /// </summary>
      public override bool CanExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase)
      {
         if (IsMigrateMerge(importContextBase))
         {
            return false;
         }
         if (importContextBase.Configuration.MergeContext == Enumerations.VariantMergeContext.ExternalMerge)
         {
            return false;
         }
         if (importContextBase.Configuration.ImportMode != ImportMode.Merge &&
             importContextBase.Configuration.ImportMode != ImportMode.MergeInProjectContext)
         {
            return false;
         }
         return true;
      }


      public override void ExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase, IEnumerable<EntityId> insertedEntities, IEnumerable<EntityId> updatedEntities, IEnumerable<EntityId> deletedEntities)
      {
         // If the import inserted a Project, the whole operation is skipped and no view is
         // touched.
         if (insertedEntities.Any(id => id.EntityTypeId == typeof(Project).FullName))
         {
            return;
         }

         // IDs are matched on the full type name, so only Activity and IPackage IDs are kept;
         // ToList stops the filter from running again on each use.
         var oldInsertedActivityIds = insertedEntities.Where(id => id.EntityTypeId == typeof(Activity).FullName).ToList();
         var oldInsertedPackageIds = insertedEntities.Where(id => id.EntityTypeId == typeof(IPackage).FullName).ToList();

         if (oldInsertedActivityIds.Count == 0 && oldInsertedPackageIds.Count == 0)
         {
            return;
         }

         // The active project scopes the view query in both helpers, so without one there is
         // nothing to update.
         var activeProject = session.GetProject();
         if (activeProject == null)
         {
            return;
         }

         List<Activity> insertedActivities = null;
         List<IPackage> insertedPackages = null;

         // For a copy operation, elements owned by the pattern (Owner.Uuid equal to PatternUuid)
         // are dropped, so only the copies get view entries. IDs that no longer resolve to an
         // entity are dropped in both branches.
         if (importContextBase.Configuration.IsCopyOperation)
         {
            insertedActivities = oldInsertedActivityIds
               .Select(id => EntityService.QueryEntity<Activity>(session, id))
               .Where(a => a != null && a.Owner.Uuid != importContextBase.PatternUuid)
               .OrderBy(a => a.HierarchicalOwnerId).ToList();

            insertedPackages = oldInsertedPackageIds
               .Select(id => EntityService.QueryEntity<IPackage>(session, id))
               .Where(p => p != null && p.Owner.Uuid != importContextBase.PatternUuid).ToList();
         }
         else
         {
            // Activities are handled in HierarchicalOwnerId order. Each new context goes after the
            // current highest position, so this order decides where they sit relative to each
            // other in a view.
            insertedActivities = oldInsertedActivityIds
               .Select(id => EntityService.QueryEntity<Activity>(session, id))
               .Where(a => a != null)
               .OrderBy(a => a.HierarchicalOwnerId).ToList();

            insertedPackages = oldInsertedPackageIds
               .Select(id => EntityService.QueryEntity<IPackage>(session, id))
               .Where(p => p != null).ToList();
         }

         // Each helper catches its own exceptions, so a failure in the activity pass does not stop
         // the package pass.
         AddActivitiesToCompatibleBacklogViews(session, activeProject, insertedActivities);

         AddPacakgesToCompatibleBacklogViews(session, activeProject, insertedPackages);
      }

      /// <summary>
      /// Adds each activity as a target context to every view that already targets a
      /// same-stereotype sibling of it. A view that already targets the activity itself is left
      /// out.
      /// </summary>
      private static void AddActivitiesToCompatibleBacklogViews(RiaSession session, Project activeProject, IEnumerable<Activity> activities)
      {
         try
         {
            var criteria = session.GetNHibernateSession().CreateCriteria<CustomizedViewTypeContext>();
            criteria.SetFetchMode("ServerElement", FetchMode.Join);
            // This is a prefix match on the owner id. With a project id of 12.4, the pattern 12.4%
            // matches 12.4 and 12.4.7, and also 12.45.
            criteria.Add(Restrictions.Like("HierarchicalOwnerId", activeProject.HierarchicalOwnerId + "%"));
            criteria.Add(Restrictions.Like("IsSource", false));
            criteria.Add(Restrictions.Like("Hierarchical", false));
            // Only contexts that point at an Activity are kept. The list is built once and reused
            // for every activity.
            var cvtContexts = criteria.List<CustomizedViewTypeContext>().Where(cvtContext => cvtContext.ContextElement is Activity).ToList();

            foreach (var activity in activities)
            {
               var activitySiblings = activity.GetSiblings().Where(sibling => sibling.StereoType == activity.StereoType);
               var compatibleCustomizedViewTypes = cvtContexts.Where(context => activitySiblings.Any(sibling => sibling.ID == context.ContextElement.Id)).
                   Select(context => context.CustomizedViewType).Distinct();
               // Drops views that already hold the activity as a non-source context, so an
               // activity is not listed twice as a target.
               compatibleCustomizedViewTypes = compatibleCustomizedViewTypes.Where(
                   cvt => !cvt.ContextElements.Any(
                       ce => !ce.IsSource && ce.ContextElement.Id == activity.Id));

               AddContextToCompatibleCustomizedViewTypeContexts(session, compatibleCustomizedViewTypes, activity, false, false);
            }
         }
         catch (Exception ex)
         {
            // An exception ends the loop for all remaining activities and is only logged.
            _logger.Error(ex.Message, ex);
         }
      }

      /// <summary>
      /// Matches each package to target contexts through the activities it realizes, in the same
      /// way as the activity pass. Requirement packages also join every view whose source or target
      /// package has the same owner.
      /// </summary>
      private static void AddPacakgesToCompatibleBacklogViews(RiaSession session, Project activeProject, IEnumerable<IPackage> packages)
      {
         try
         {
            var criteria = session.GetNHibernateSession().CreateCriteria<CustomizedViewTypeContext>();
            criteria.SetFetchMode("ServerElement", FetchMode.Join);
            criteria.Add(Restrictions.Like("HierarchicalOwnerId", activeProject.HierarchicalOwnerId + "%"));
            criteria.Add(Restrictions.Like("Hierarchical", false));
            // Unlike the activity query, this one does not filter on IsSource, so source and
            // target contexts are split out below. Both Where sequences are lazy and are evaluated
            // again for each package.
            var cvtContexts = criteria.List<CustomizedViewTypeContext>().Where(cvtContext => cvtContext.ContextElement is IPackage).ToList();

            var sourceCvtContexts = cvtContexts.Where(cvtContext => cvtContext.IsSource);
            var targetCvtContexts = cvtContexts.Where(cvtContext => !cvtContext.IsSource);

            foreach (var package in packages)
            {
               //--- take the activity that this package US realizes and find backlog that contains this realizing package in target
               foreach (var activityRealizePackageRship in package.ActivityRealizePackageRships)
               {
                  var activitySiblings = activityRealizePackageRship.Activity.GetSiblings().
                    Where(sibling => sibling.StereoType == activityRealizePackageRship.Activity.StereoType);

                  // Packages realized by the same-stereotype sibling activities stand in as this
                  // package's siblings when target contexts are matched.
                  var activitySiblingBacklogs = activitySiblings.SelectMany(activity => activity.ActivityRealizePackageRships).
                     Select(rship => rship.Package);


                  var compatibleCustomizedViewTypes = targetCvtContexts.
                     Where(context => activitySiblingBacklogs.Any(sibling => sibling.Id == context.ContextElement.Id)).
                     Select(context => context.CustomizedViewType).
                     Distinct();

                  // Drops views that already hold this package as a non-source context.
                  compatibleCustomizedViewTypes = compatibleCustomizedViewTypes.Where(
                     cvt => !cvt.ContextElements.Any(
                        ce => !ce.IsSource && ce.ContextElement.Id == package.Id));

                  AddContextToCompatibleCustomizedViewTypeContexts(session, compatibleCustomizedViewTypes, package, false, false);
               }

               List<string> packageNames = new List<string>() { "RequirementsDefinition", "Requirements" };

               // The check covers the two named stereotypes and their substereotypes. Other
               // packages only get the realization-based matches made above.
               if (package.StereoType.IsStereotypeOrSubStereotypeOf(packageNames))
               {
                  foreach (var cvt in sourceCvtContexts)
                  {
                     var sourcePackage = cvt.ContextElement as IPackage;
                     if (sourcePackage == null) //--- then no package -> ignore
                     {
                        continue;
                     }

                     //--- if source package belongs to different serverElement than cvt container, ignore
                     if (sourcePackage.Owner != package.Owner)
                     {
                        continue;
                     }

                     // The new context copies the source role and the Hierarchical flag of the
                     // matching context.
                     AddContextToCompatibleCustomizedViewTypeContexts(session, new[] { cvt.CustomizedViewType }, package, true, cvt.Hierarchical);
                  }

                  foreach (var cvt in targetCvtContexts)
                  {
                     var targetPackage = cvt.ContextElement as IPackage;
                     if (targetPackage == null) //--- then no package -> ignore
                     {
                        continue;
                     }

                     //--- if target package belongs to different serverElement than cvt container, ignore
                     if (targetPackage.Owner != package.Owner)
                     {
                        continue;
                     }

                     // Same as the source loop, but the package is added as a target. A view that
                     // got the package in the source loop is skipped here by the duplicate check
                     // in the helper.
                     AddContextToCompatibleCustomizedViewTypeContexts(session, new[] { cvt.CustomizedViewType }, package, false, cvt.Hierarchical);
                  }
               }
            }
         }
         catch (Exception ex)
         {
            _logger.Error(ex.Message, ex);
         }
      }

      /// <summary>
      /// Creates one context per given view that links newContextElement with the given role and
      /// Hierarchical flag. Views that already reference the element in any role are skipped, which
      /// also keeps repeated calls from adding it twice.
      /// </summary>
      private static void AddContextToCompatibleCustomizedViewTypeContexts(RiaSession session, IEnumerable<CustomizedViewType> compatibleCustomizedViewTypes, IElement newContextElement, bool isSource, bool hierarchical)
      {
         // The stereotype is looked up once and shared by all new contexts made in this call.
         var cvtContextStereoType = session.GetGlobalStereoTypeByType(typeof(CustomizedViewTypeContext));
         foreach (var compatibleCustomizedViewType in compatibleCustomizedViewTypes)
         {
            if (compatibleCustomizedViewType.ContextElements.Any(cElem => cElem.ContextElement == newContextElement))
               continue;

            var newContextForCvt = new CustomizedViewTypeContext();
            newContextForCvt.Name = string.Empty;
            newContextForCvt.StereoType = cvtContextStereoType;
            newContextForCvt.ParentCustomizedViewType = compatibleCustomizedViewType;
            newContextForCvt.CustomizedViewType = compatibleCustomizedViewType;
            newContextForCvt.ContextElement = newContextElement;
            newContextForCvt.Hierarchical = hierarchical;
            newContextForCvt.IsSource = isSource;
            // The position is one more than the highest existing one, and a null position counts
            // as 0. For example, positions 2, 5 and null give 6. Max requires the view to have at
            // least one context.
            newContextForCvt.SetPosition(compatibleCustomizedViewType.ContextElements.Max(ce => ce.ElementPosition == null ? 0L : ce.ElementPosition.Position) + 1);

            session.SaveOrUpdate(newContextForCvt);
            // The element position is saved in its own call, after the context it belongs to.
            session.SaveOrUpdate(newContextForCvt.ElementPosition);
         }
      }

   }
}
