/*
 * Gives view groups and their items consistent integer positions after an import has been merged,
 * for imports into a project or organization context. It first asks the generic sort service to
 * position the view groups under the context. It then fixes the positions of items inside the view
 * groups. The item handling takes one of two routes. For copy and paste, inserted groups are
 * renumbered from zero and inserted items are appended after the existing items of updated groups.
 * For every other import type, each affected group is passed once to the sort service for full
 * correction.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Sort;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceServices.Extensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceServices.PostImportServices
{
    public class ViewGroupPostImportUpdateService : PostImportServiceBase
    {
        public override bool CanExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase)
        {
            switch (importContextBase.Configuration.ImportType)
            {
                case ImportType.OpenProject:
                    return false;
                case ImportType.VariantImport:
                    // A variant import is handled only when the variant is inside a project.
                    return importContextBase.Configuration.IsVariantInProject;
                case ImportType.Copy:
                    // A copy import is handled only when it is not flagged as a copy operation.
                    return !importContextBase.Configuration.IsCopyOperation;
                default:
                    return true;
            }
        }

        public override void ExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase,
            IEnumerable<EntityId> insertedEntities, IEnumerable<EntityId> updatedEntities, IEnumerable<EntityId> deletedEntities)
        {
            var context = session.GetContext();

            // Any other session context gets no position repair at all.
            if (!(context is Project) && !(context is Organization))
            {
                return;
            }

            // Project, Organization
            var isAdapted = importContextBase.Configuration.ImportType == ImportType.Copy ||
                            importContextBase.Configuration.ImportType == ImportType.Paste;

            // generic Sort service
            SortService.EnsureChildrenHavePositions(context, "Ixtevo.Objectif.Components.EntityComponent.Entities.ViewGroup");

            // viewgroup children
            EnsureViewGroupReferenceItemsHaveCorrectPositions(session, insertedEntities.ToList(), updatedEntities.ToList(), isAdapted);
        }

        private void EnsureViewGroupReferenceItemsHaveCorrectPositions(RiaSession session, IList<EntityId> insertedEntities,
            IList<EntityId> updatedEntities, bool isApplyPattern)
        {
            if (isApplyPattern)
            {
                // The return keeps the merge-style correction from also running over the same
                // groups.
                EnsureViewGroupReferenceItemsHaveCorrectPositionsAfterApplyPattern(session, insertedEntities, updatedEntities);
                return;
            }

            EnsureViewGroupReferenceItemsHaveCorrectPositionsAfterMerge(session, insertedEntities, updatedEntities);
        }

        private void EnsureViewGroupReferenceItemsHaveCorrectPositionsAfterApplyPattern(RiaSession session, IList<EntityId> insertedEntities,
            IList<EntityId> updatedEntities)
        {
            var insertedViewGroups = GetEntities<ViewGroup>(session, insertedEntities);
            var updatedViewGroups = GetEntities<ViewGroup>(session, updatedEntities);

            // Set the IElementPositions for all inserted ViewGroups to have sequential integer positions
            foreach (var insertedViewGroup in insertedViewGroups)
            {
                // Starting at -1 with pre-increment numbers the children 0, 1, 2 and so on.
                var viewGroupChildPosition = -1;

                // Existing relative order is kept, and children without a position go to the end
                // through GetItemPosition.
                foreach (var child in insertedViewGroup.GetViewGroupItems(session).OrderBy(GetItemPosition))
                {
                    viewGroupChildPosition++;
                    child.SetPosition(viewGroupChildPosition);
                }
            }

            // get inserted view group items that are relevant for updated view groups
            var childrenOfInsertedViewGroups = GetViewGroupItems(session, insertedEntities);

            // Set the IElementPositions for all updated ViewGroups children to have sequential integer positions,
            // starting after the max position of the updated element before the item was inserted.
            foreach (var updatedViewGroup in updatedViewGroups)
            {
                var insertedPositionedElements =
                    childrenOfInsertedViewGroups.Where(vgi => vgi.Owner == updatedViewGroup).ToList();
                var notInsertedPositionedElements = updatedViewGroup.GetViewGroupItems(session)
                    .Except(insertedPositionedElements).ToList();
                // Existing children are positioned first so that their maximum can serve as the
                // base for the appended items.
                updatedViewGroup.EnsureChildrenHavePositions(notInsertedPositionedElements);

                // With existing positions 0, 1, 2 and two inserted items, the inserted items get 3
                // and 4. With no existing children, the base is 0, so the first inserted item gets
                // 1.
                var childPosition = notInsertedPositionedElements.Count > 0 ? notInsertedPositionedElements.Max(i => i.ElementPosition.Position) : 0;
                foreach (var insertedPositionedElement in insertedPositionedElements.OrderBy(GetItemPosition))
                {
                    childPosition++;
                    insertedPositionedElement.SetPosition(childPosition);
                }
            }
        }

        private void EnsureViewGroupReferenceItemsHaveCorrectPositionsAfterMerge(RiaSession session, IList<EntityId> insertedEntities,
            IList<EntityId> updatedEntities)
        {
            var insertedViewGroups = new Dictionary<long, ViewGroup>();
            // Keying by id collapses duplicate inserted entries, so each new group is sorted once.
            foreach (var viewGroup in GetEntities<ViewGroup>(session, insertedEntities).Where(item => !insertedViewGroups.ContainsKey(item.Id)))
            {
                insertedViewGroups.Add(viewGroup.Id, viewGroup);
            }

            var updatedViewGroups = new Dictionary<long, IElement>();
            var insertedViewGroupItems = GetViewGroupItems(session, insertedEntities);
            // A group counts as updated when any of its items was inserted or updated, whether or
            // not the group entity itself changed.
            CollectUpdatedViewGroups(insertedViewGroupItems.Select(i => i.Owner).Distinct(), updatedViewGroups);

            var updatedViewGroupItems = GetViewGroupItems(session, updatedEntities);
            CollectUpdatedViewGroups(updatedViewGroupItems.Select(i => i.Owner).Distinct().Distinct(), updatedViewGroups);

            foreach (var viewGroup in insertedViewGroups.Values)
            {
                SortService.EnsureChildrenHavePositionsAndCorrectPositions(session, viewGroup, null, false);
            }

            // Groups that were just inserted were already corrected in the previous loop, so they
            // are skipped here.
            foreach (var viewGroup in updatedViewGroups.Where(i => !insertedViewGroups.ContainsKey(i.Key)))
            {
                SortService.EnsureChildrenHavePositionsAndCorrectPositions(session, viewGroup.Value, null, false);
            }
        }

        private void CollectUpdatedViewGroups(IEnumerable<IElement> modifiedGroupItems, Dictionary<long, IElement> viewGroups)
        {
            // Only ids not yet in the dictionary are added, which lets the two calls share one
            // dictionary without duplicates.
            foreach (var viewGroup in modifiedGroupItems.Where(item => !viewGroups.ContainsKey(item.Id)))
            {
                viewGroups.Add(viewGroup.Id, viewGroup);
            }
        }

        private static long GetItemPosition(IElement element)
        {
            //Elements which don't have positions shall be ordered at the end
            return element.ElementPosition != null ? element.ElementPosition.Position : long.MaxValue;
        }

        private IList<IElement> GetViewGroupItems(RiaSession session, IList<EntityId> entities)
        {
            IList<IElement> viewGroupItems = new List<IElement>();

            // Each item wrapper contributes its underlying Instance element, so owners and
            // positions are read from the element.
            foreach (var element in GetEntities<ViewGroupReferenceItem>(session, entities).Select(i => i.Instance))
            {
                viewGroupItems.Add(element);
            }

            foreach (var element in GetEntities<ViewGroupCommandItem>(session, entities).Select(i => i.Instance))
            {
                viewGroupItems.Add(element);
            }

            foreach (var element in GetEntities<ViewGroupPatternItem>(session, entities).Select(i => i.Instance))
            {
                viewGroupItems.Add(element);
            }

            foreach (var element in GetEntities<ViewGroupLinkItem>(session, entities).Select(i => i.Instance))
            {
                viewGroupItems.Add(element);
            }

            foreach (var element in GetEntities<ViewGroupSeparatorItem>(session, entities).Select(i => i.Instance))
            {
                viewGroupItems.Add(element);
            }

            // Nested view groups are themselves items of their owning group, so they are collected
            // too, without a wrapper.
            foreach (var element in GetEntities<ViewGroup>(session, entities))
            {
                viewGroupItems.Add(element);
            }

            return viewGroupItems;
        }
    }
}
