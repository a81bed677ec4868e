/*
 * Serves two operations on a pattern, dispatched by operation id. One opens a browser for choosing
 * activity hierarchies to duplicate. The other copies chosen activities into the pattern. The copy
 * resolves the activities from the input, works out the next free position, and keeps only the
 * control flows that run between copied activities. It then copies everything through
 * DragDropService and renumbers the new children so they follow the existing ones.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Helper;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    public class ActivityPatternService : IModelService
    {
        public ViewData QuerySelectSourceDialogForActivityDuplicate(
            RiaSession session, 
            object contextEntity, 
            IEnumerable<ViewData> inputViewDatas, 
            IEnumerable<Filter> filter)
        {
            // A null context also fails this type test and throws. The incoming view datas are
            // ignored, and an empty list is passed on instead.
            if (!(contextEntity is Pattern))
            {
                throw new ArgumentException("Context must be pattern", "contextEntity");
            }

            return new BrowserService().QueryBrowserForSelectActivityHierarchies(
                session,
                contextEntity,
                new List<ViewData>(),
                filter);
        }

        public ViewData CopyActivitiesIntoPattern(
            RiaSession session, 
            object contextEntity, 
            IEnumerable<ViewData> inputViewDatas, 
            IEnumerable<Filter> filter)
        {
            if (contextEntity == null)
            {
                throw new ArgumentNullException("contextEntity");
            }

            if (inputViewDatas == null)
            {
                throw new ArgumentNullException("inputViewDatas");
            }

            var pattern = contextEntity as Pattern;
            // A non-pattern context returns null quietly here, whereas the dialog query throws for
            // the same case.
            if (pattern == null)
            {
                return null;
            }

            IList<Activity> activitiesToCopy;
            // Any error view data produced while resolving the input is handed back to the caller
            // unchanged, and nothing is copied.
            ErrorResultViewData errorResult = ActivityDropService.TryGetActivities(session, inputViewDatas, out activitiesToCopy);
            if (errorResult != null)
            {
                return errorResult;
            }

            if (activitiesToCopy.Count == 0)
            {
                return null;
            }

            // Calculate new position for targetGroup before all other operations because the calculated position 
            // becomes wrong if one of the given activities is copied into this targetGroup.
            IEnumerable<Activity> children = pattern.PatternActivities.ToList();
            // Example: existing positions 1, 3 and 7 give newPosition 8; a pattern with no
            // activities gives 1.
            long newPosition = (children.Any() ? children.Max(a => a.Position) : 0) + 1;

            // The cast yields null when the element context is not a project, and that null is
            // passed on to the helper.
            var project = pattern.GetElementContext() as Project;
            Dictionary<Activity, List<ControlFlow>> activity2OwnedControlFlows = new Dictionary<Activity, List<ControlFlow>>();
            var settings = ActivityDuplicationSettings.GetPatternActivityDuplicationSettings();
            ActivityDuplicationInfoProvider helper = new ActivityDuplicationInfoProvider(session, settings, project, pattern);
            EntityDuplicationExportInfo exportInfo = helper.GetEntityDuplicationIntoPatternExportInfo(activitiesToCopy);

            // Only flows whose target is also being copied are kept, so flows leading outside the
            // selection are dropped. Activities left with no such flows get no map entry.
            foreach (Activity currentActivity in
                activitiesToCopy.Where(a => a.OutputControlFlows.Any()))
            {
                List<ControlFlow> controlFlows =
                    currentActivity.OutputControlFlows.Where(cf => activitiesToCopy.Contains(cf.TargetActivity)).ToList();

                if (controlFlows.Any())
                {
                    activity2OwnedControlFlows.Add(currentActivity, controlFlows);
                }
            }

            // These ids are captured before copying so that the activities the copy adds can be
            // told apart afterwards.
            var oldChildActivityIds = pattern.PatternActivities.Select(cur => cur.Id).ToList();

            // The flow map is rekeyed to object, with each value reduced to distinct IElement
            // entries.
            DragDropService.CopyEntities(
                session,
                pattern,
                activitiesToCopy,
                activity2OwnedControlFlows.ToDictionary(kvp => (object)kvp.Key, kvp => kvp.Value.OfType<IElement>().Distinct()),
                exportInfo);

            // New activities keep the relative order the copy gave them but are renumbered
            // consecutively. Example: with newPosition 8 and three copies, they become 8, 9 and
            // 10, and currentPosition ends at 11.
            var createdActivities = pattern.PatternActivities.Where(cur => !oldChildActivityIds.Contains(cur.Id)).OrderBy(cur => cur.Position);
            long currentPosition = newPosition;
            foreach (Activity currentActivity in createdActivities)
            {
                currentActivity.Position = currentPosition;
                currentPosition++;
            }

            // The call receives an empty list together with the range from newPosition up to
            // currentPosition, which is 8 to 11 in the example above.
            ActivityDropService.UpdateChildrenPositions(new List<Activity>(), newPosition, currentPosition);

            // A successful copy also returns null; only resolution errors produce a result.
            return null;
        }

        public ViewData ExecuteCommand(
            string operationId,
            RiaSession session,
            object contextEntity,
            IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Filter> filter)
        {
            ViewData result = null;
            if (operationId == "QuerySelectSourceDialogForActivityDuplicate")
            {
                result = QuerySelectSourceDialogForActivityDuplicate(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CopyActivitiesIntoPattern")
            {
                result = CopyActivitiesIntoPattern(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                // Unrecognised ids raise a plain Exception rather than returning null.
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return result;
        }
    }
}
