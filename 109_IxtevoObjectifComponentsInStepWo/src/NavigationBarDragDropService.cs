/*
 * Reorders and re-parents navigation bar entries when items or groups are dropped onto a
 * ViewGroup, onto a list item, or beside another ViewGroup. ExecuteCommand routes an operation id
 * to one of five insert methods. The item inserts find a target slot in the group's shared
 * position space, shift neighbouring entries to make room, and pass the dropped view datas to
 * AddItems. AddItems checks private-group rules, re-parents existing items or replaces reference
 * items, and writes positions one after another from the start slot. Group inserts instead shift
 * sibling ViewGroups in the owning collection through MoveViewGroup, and every operation returns
 * null after changing entities through the given RiaSession.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceCommon;
using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceServices {

    /// <summary>
    /// Has no fields, so every call works only on the session and the entities passed in.
    /// </summary>
    public class NavigationBarDragDropService : IModelService {

        /// <summary>
        /// Moves one or more ViewGroupReferenceItems into a ViewGroup. The new items will be added as the last items.
        /// Call this method from a operation on ViewGroup.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="contextEntity"></param>
        /// <param name="inputViewDatas"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public ViewData InsertItemInExistingGroup(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter) {

            // The drop target must itself be a ViewGroup; any other context entity makes the call
            // do nothing.
            ViewGroup targetViewGroup = contextEntity as ViewGroup;

            if (targetViewGroup == null)
                return null;

            // The max position of items owned by domain element
            long maxPosition = -1;
            // Only positioned elements count. With none, maxPosition stays -1 and appending starts
            // at 0. Example: owned positions 2 and 7 plus one null position give a start of 8.
            if (targetViewGroup.OwnedElements.Any(i => i.ElementPosition != null)) {
                maxPosition = targetViewGroup.OwnedElements.Where(i => i.ElementPosition != null)
                        .Max(vgr => vgr.ElementPosition.Position);
            }
            // Appends after the highest position without shifting anything, so the existing order
            // is kept and earlier gaps remain.
            AddItems(inputViewDatas, session, targetViewGroup, maxPosition + 1);

            // The result is always null; all effects are the entity changes made through the
            // session.
            return null;
        }

        /// <summary>
        /// Positions one or more new ViewGroupReferenceItems above the item that is sent as the context entity.
        /// Call this method from a operation on some list item.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="contextEntity"></param>
        /// <param name="inputViewDatas"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public ViewData InsertItemAbove(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter) {

            // Exit right away if empty items.
            if(inputViewDatas == null || !inputViewDatas.Any())
                return null;

            // Guaranteed to be an ViewGroupReferenceItem.
            IElement targetItem = GetElementFromTargetEntity(contextEntity);
            // A context entity that is not one of the recognised item kinds yields null here, and
            // the call ends without changes.
            ViewGroup targetViewGroup = targetItem?.Owner as ViewGroup;
            if (targetViewGroup == null)
                return null;
            // Items of every kind and child ViewGroups share one ordering, so all of them are
            // gathered and shifted together.
            var childItems = GetChildViewGroupItems(session, targetViewGroup);

            // Create start position and ensure valid per element positions.
            GetInitialPosition(session, targetViewGroup, inputViewDatas, out long initialPosition);
            // Runs before currentPosition is read and before the scans below, which dereference
            // ElementPosition on every child; unpositioned items get slots after the current max.
            EnsureElementsHavePositions(childItems);
            long currentPosition = targetItem.ElementPosition.Position;

            // Look for empty positions before the target element.
            long emptyPos = currentPosition;
            long emptyPositionsCount = 0;
            // Walks upward from the target while the slot just above is free, stopping at an
            // occupied slot or once below both zero and every child. Example: children at 0 and 3
            // with the target at 3 leave slots 2 and 1 free and slot 0 taken, so emptyPos ends at
            // 1 with two empty positions. With nothing above a target at 2, the walk stops at 0.
            while (childItems.All(item => item.ElementPosition.Position != emptyPos - 1) && (childItems.Any(item => item.ElementPosition.Position < emptyPos - 1) || emptyPos - 1 >= 0)) {
                emptyPos--;
                emptyPositionsCount++;
            }

            // Every later branch compares this count of dropped entries against the gaps found.
            long pasteViewDataCount = inputViewDatas.Count();

            // Enough empty spaces available, no need to update other elements.
            if (emptyPositionsCount >= pasteViewDataCount) {
                // Example: a gap at 1..2 above a target at 3 with two dropped entries places them
                // at 1 and 2, and no other position changes.
                AddItems(inputViewDatas, session, targetViewGroup, emptyPos);
            }
            // If target is below initial just add and move items above target element.
            else if (currentPosition > initialPosition) {
                // Move items above initial and above target to end of list.
                var orderedItems = childItems.OrderBy(item => item.ElementPosition.Position);
                // Entries strictly between the dragged entry's old slot and the target move up by
                // the drop count, freeing the slots just above the target. Example: with entries
                // 0..4, dragging 1 above 4 moves 2 and 3 to 1 and 2.
                foreach (var childItem in orderedItems) {
                    // The dragged entry at initialPosition and the target itself are excluded; the
                    // dragged entry gets its new slot from AddItems.
                    if (childItem.ElementPosition.Position > initialPosition && childItem.ElementPosition.Position < currentPosition) {
                        childItem.ElementPosition.Position = childItem.ElementPosition.Position - pasteViewDataCount;
                    }
                }
                // After the shift, the last pasteViewDataCount slots before the target are free,
                // and the dropped entries fill them in order; in the example above the dragged
                // entry lands at 3.
                AddItems(inputViewDatas, session, targetViewGroup, currentPosition - pasteViewDataCount);
            }
            // If dragging item is below the target update items below.
            else if (currentPosition < initialPosition) {
                // Empty slots directly above the target take part of the drop, so only the
                // remainder has to be made by pushing entries down.
                pasteViewDataCount = pasteViewDataCount - emptyPositionsCount;
                // Pushed entries start right after the slots the drop will occupy.
                long newPos = (currentPosition + pasteViewDataCount);
                // OrderBy sorts when enumeration starts, so the loop visits entries in their
                // original order even while it rewrites their positions.
                var orderedItems = childItems.OrderBy(item => item.ElementPosition.Position);
                foreach (var childItem in orderedItems) {
                    // Only entries from the target down to just above the dragged entry's old slot
                    // are pushed; that old slot becomes free.
                    if (childItem.ElementPosition.Position < initialPosition && childItem.ElementPosition.Position >= currentPosition) {
                        // Pushed entries are packed onto consecutive slots from newPos, which
                        // closes any gaps among them.
                        childItem.ElementPosition.Position = newPos;
                        // The move is only adding additional positions with count > 1,
                        // because of this operation we check if all positions are free.
                        if (childItems.Count(item => item.ElementPosition.Position == newPos) <= 1)
                            pasteViewDataCount--;
                        // Once a moved entry lands on a slot that no other child holds, the chain
                        // of collisions ends and later entries keep their positions. Example:
                        // entries at 0, 1, 2 and 5 with an outside drop above 1: entry 1 goes to 2
                        // (taken), entry 2 goes to 3 (free), and the loop stops, leaving 5 alone.
                        if (pasteViewDataCount == 0)
                            break;
                        newPos++;
                    }
                }
                // The first dropped entry takes the topmost empty slot above the target, or the
                // target's old slot when there are no gaps. Example: entries 0..4, dragging 3
                // above 1 pushes 1 and 2 to 2 and 3 and puts the dragged entry at 1.
                AddItems(inputViewDatas, session, targetViewGroup, currentPosition - emptyPositionsCount);
            }

            // This point is reached with no change when currentPosition equals initialPosition and
            // the gaps are too few for the drop.
            return null;
        }
        /// <summary>
        /// Positions one or more ViewGroupReferenceItems below the item that is sent as the context entity.
        /// Call this method from a operation on some list item.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="contextEntity"></param>
        /// <param name="inputViewDatas"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public ViewData InsertItemBelow(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter) {

            // Exit right away if empty items.
            if (inputViewDatas == null || !inputViewDatas.Any())
                return null;

            // Guaranteed to be an ViewGroupReferenceItem.
            IElement targetItem = GetElementFromTargetEntity(contextEntity);
            // Same target resolution as in InsertItemAbove; an unrecognised context entity ends
            // the call.
            ViewGroup targetViewGroup = targetItem?.Owner as ViewGroup;
            if (targetViewGroup == null)
                return null;
            var childItems = GetChildViewGroupItems(session, targetViewGroup);

            // initialPosition is taken before EnsureElementsHavePositions runs, so elements
            // without a position are left out of the max used for drops from elsewhere.
            GetInitialPosition(session, targetViewGroup, inputViewDatas, out long initialPosition);

            // Create start position and ensure valid per element positions.
            EnsureElementsHavePositions(childItems);
            long currentPosition = targetItem.ElementPosition.Position;

            // Look for empty positions after the target element.
            long emptyPos = currentPosition;
            long emptyPositionsCount = 0;
            // Walks downward while the next slot is free and some child still lies beyond it, so
            // free space after the last entry never counts. Example: children at 1 and 4 with the
            // target at 1 leave slots 2 and 3 free, giving two empty positions.
            while (childItems.All(item => item.ElementPosition.Position != emptyPos + 1) && childItems.Any(item => item.ElementPosition.Position > emptyPos + 1)) {
                emptyPos++;
                emptyPositionsCount++;
            }
            long pasteViewDataCount = inputViewDatas.Count();

            // Enough empty spaces available, no need to update other elements.
            if (emptyPositionsCount >= pasteViewDataCount) {
                // Dropped entries take the free slots directly after the target.
                AddItems(inputViewDatas, session, targetViewGroup, currentPosition + 1);
            }
            // If target is below initial just add and move items below target.
            else if (currentPosition > initialPosition) {
                // Move items above initial and above target to end of list.
                var orderedItems = childItems.OrderBy(item => item.ElementPosition.Position);
                foreach (var childItem in orderedItems) {
                    // Entries after the dragged entry's old slot, up to and including the target,
                    // move up by the drop count. Example: with entries 0..4, dragging 1 below 4
                    // moves 2, 3 and 4 to 1, 2 and 3.
                    if (childItem.ElementPosition.Position > initialPosition && childItem.ElementPosition.Position <= currentPosition) {
                        childItem.ElementPosition.Position = childItem.ElementPosition.Position - pasteViewDataCount;
                    }
                }
                // The first dropped entry takes the target's old slot; in the example above the
                // dragged entry lands at 4, right after the target now at 3.
                AddItems(inputViewDatas, session, targetViewGroup, currentPosition);
            }
            // If dragging item is below the target update items below.
            else if (currentPosition < initialPosition) {
                // newPos uses the full drop count, taken before empty slots are subtracted, so
                // pushed entries land past every slot the drop could need. Example: with the
                // target at 1, one dropped entry and no gaps, pushed entries start at 3, just
                // after slot 2 where the drop goes.
                long newPos = (currentPosition + 1 + pasteViewDataCount);
                // Only the shortfall beyond the gaps has to come from pushing entries.
                pasteViewDataCount = pasteViewDataCount - emptyPositionsCount;

                var orderedItems = childItems.OrderBy(item => item.ElementPosition.Position);
                foreach (var childItem in orderedItems) {
                    // Entries strictly after the target and before the dragged entry's old slot
                    // are pushed, and the target stays where it is.
                    if (childItem.ElementPosition.Position < initialPosition && childItem.ElementPosition.Position > currentPosition) {
                        childItem.ElementPosition.Position = newPos;
                        // The move is only adding additional positions with count > 1,
                        // because of this operation we check if all positions are free.
                        if (childItems.Count(item => item.ElementPosition.Position == newPos) <= 1)
                            pasteViewDataCount--;
                        // Stops once a moved entry lands on a slot no other child holds, as in
                        // InsertItemAbove.
                        if (pasteViewDataCount == 0)
                            break;
                        newPos++;
                    }
                }
                // Dropped entries start right after the target. Example: with entries 0..4,
                // dragging 3 below 1 moves entry 2 to 3, and the dragged entry takes 2.
                AddItems(inputViewDatas, session, targetViewGroup, currentPosition + 1);
            }

            return null;
        }

        /// <summary>
        /// Only the first input is inspected, so a drop of several items is treated as starting
        /// where its first entry sits. Each item view data type carries its own Position. A
        /// ViewGroupViewData has its entity loaded to read the stored position, and unknown types
        /// count as position 0.
        /// </summary>
        private void GetInitialPosition(RiaSession session, ViewGroup targetViewGroup, IEnumerable<ViewData> inputViewDatas, out long initialPosition) {       
            ViewData firstInputViewData = inputViewDatas.FirstOrDefault();
            // Whether the entry comes from the target group is decided by comparing entity ids,
            // not object references.
            if (firstInputViewData.OwnerEntityId == EntityService.GetEntityId(session, targetViewGroup)) {
                switch (firstInputViewData) {
                    case ViewGroupReferenceItemViewData viewGroupReferenceItemViewData:
                        initialPosition = viewGroupReferenceItemViewData.Position;
                        break;
                    case ViewGroupReferenceTreeItemViewData viewGroupReferenceTreeItemViewData:
                        initialPosition = viewGroupReferenceTreeItemViewData.Position;
                        break;
                    case ViewGroupCommandItemViewData viewGroupReferenceItemViewData:
                        initialPosition = viewGroupReferenceItemViewData.Position;
                        break;
                    case ViewGroupPatternItemViewData viewGroupReferenceItemViewData:
                        initialPosition = viewGroupReferenceItemViewData.Position;
                        break;
                    case ViewGroupLinkItemViewData viewGroupReferenceItemViewData:
                        initialPosition = viewGroupReferenceItemViewData.Position;
                        break;
                    case ViewGroupSeparatorItemViewData viewGroupReferenceItemViewData:
                        initialPosition = viewGroupReferenceItemViewData.Position;
                        break;
                    case ViewGroupViewData viewGroupReferenceItemViewData:
                        ViewGroup vg = EntityService.QueryEntity<ViewGroup>(session, viewGroupReferenceItemViewData.EntityId);
                        initialPosition = vg.ElementPosition.Position;
                        break;
                    case PatternViewGroupViewData patternViewGroupViewData:
                        initialPosition = patternViewGroupViewData.Position;
                        break;
                    default:
                        initialPosition = 0;
                        break;
                }
                return;
            }
            // Example: owned positions 3 and 9 give 10; if no owned element has a position, the
            // result is 0.
            if (targetViewGroup.OwnedElements.All(i => i.ElementPosition == null)) {
                initialPosition = 0;
            }
            else {
                initialPosition = targetViewGroup.OwnedElements.Where(i => i.ElementPosition != null)
                        .Max(vgr => vgr.ElementPosition.Position) + 1;
            }
        }

        /// <summary>
        /// This method will generate full list of new positions to items with null value, because of performance reasons 
        /// we try to avoid this kind of recursive query.
        /// </summary>
        /// <param name="referenceItems"></param>
        private void EnsureElementsHavePositions(IEnumerable<IElement> referenceItems) {
            // Unpositioned entries are ordered by stereotype name and then by name, so they are
            // assigned slots in that order.
            var nullItems = referenceItems.Where(p => p.ElementPosition == null).OrderBy(p => p.StereoType.Name).ThenBy(p => p.Name).ToList();
            if (!nullItems.Any())
                return;

            // Example: positioned entries at 0 and 2 with two unpositioned ones give the latter 3
            // and 4, in sorted order.
            long maxPosition = -1;
            if (referenceItems.Any(i => i.ElementPosition != null)) {
                maxPosition = referenceItems.Where(i => i.ElementPosition != null).Max(vgr => vgr.ElementPosition.Position);
            }

            // Appending past the max leaves existing entries in place and avoids collisions with
            // them.
            foreach (var referenceItem in nullItems) {
                maxPosition++;
                referenceItem.SetPosition(maxPosition);
            }
        }

        /// <summary>
        /// Maps the operation id to one method by exact, case-sensitive string comparison and
        /// returns that method's result; any other id throws.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter) {
            ViewData resultViewData = null;

            if (operationId == "InsertItemInExistingGroup") {
                resultViewData = InsertItemInExistingGroup(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "InsertItemAbove") {
                resultViewData = InsertItemAbove(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "InsertItemBelow") {
                resultViewData = InsertItemBelow(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "InsertGroupAbove") {
                resultViewData = InsertGroupAbove(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "InsertGroupBelow") {
                resultViewData = InsertGroupBelow(session, contextEntity, inputViewDatas, filter);
            }
            else {
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return resultViewData;
        }

        /// <summary>
        /// Only a ViewGroupViewData as the first input is handled; other input, or a context that
        /// is not a ViewGroup, changes nothing.
        /// </summary>
        public ViewData InsertGroupAbove(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas,
                IEnumerable<Filter> filter) {
            ViewGroup target = contextEntity as ViewGroup;
            if (target != null) {
                ViewData src = inputViewDatas.FirstOrDefault();
                if (src is ViewGroupViewData) {
                    // Taking the target's own slot puts the dragged group before it, because
                    // MoveViewGroup shifts the target up by one.
                    long position = target.ElementPosition.Position;
                    MoveViewGroup(session, target, position, src);
                }
            }

            return null;
        }

        public ViewData InsertGroupBelow(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas,
                IEnumerable<Filter> filter) {
            ViewGroup target = contextEntity as ViewGroup;
            if (target != null) {
                ViewData src = inputViewDatas.FirstOrDefault();
                if (src is ViewGroupViewData) {
                    // One past the target leaves the target in place, and only groups after it are
                    // shifted.
                    long position = target.ElementPosition.Position + 1;
                    MoveViewGroup(session, target, position, src);
                }
            }

            return null;
        }

        /// <summary>
        /// Copy and paste, creates new items to a position.
        /// </summary>
        /// <param name="inputViewDatas"></param>
        /// <param name="session"></param>
        /// <param name="viewGroup"></param>
        /// <param name="startPosition"></param>
        private void AddItems(IEnumerable<ViewData> inputViewDatas, RiaSession session, ViewGroup viewGroup, long startPosition) {
            // A forbidden target throws here before any dropped item is changed; the out values
            // then drive the per-item source checks.
            ValidateTargetViewGroup(session, viewGroup, out bool verifyPrivateGroups, out bool isAdminInContext, out List<ViewGroup> currentUserPrivateGroups);
            // Each input is resolved to its stored entity by id. startPosition advances by one for
            // every entry placed, so the batch takes consecutive slots in input order.
            foreach (ViewData item in inputViewDatas) {
                object resultEntity = EntityService.QueryEntity(session, item.EntityId);
                switch (resultEntity) {
                    // Existing items are moved, not copied: the Instance is re-parented, given the
                    // next slot and saved, and continue skips the reference-item handling below.
                    case ViewGroupPatternItem viewGroupPatternItem:
                        VerifySourceViewGroup(viewGroupPatternItem.Instance.Owner as ViewGroup, verifyPrivateGroups, isAdminInContext, currentUserPrivateGroups);
                        // Pattern and command items go through SetRelationshipParent, which
                        // repoints both Owner and ClientElement, while link and separator items
                        // change only Owner.
                        SetRelationshipParent(viewGroupPatternItem.Instance, viewGroup);
                        startPosition = SetPosition(viewGroupPatternItem.Instance, startPosition);
                        session.SaveOrUpdate(viewGroupPatternItem);
                        continue;
                    case ViewGroupCommandItem viewGroupCommandItem:
                        VerifySourceViewGroup(viewGroupCommandItem.Instance.Owner as ViewGroup, verifyPrivateGroups, isAdminInContext, currentUserPrivateGroups);
                        SetRelationshipParent(viewGroupCommandItem.Instance, viewGroup);
                        startPosition = SetPosition(viewGroupCommandItem.Instance, startPosition);
                        session.SaveOrUpdate(viewGroupCommandItem);
                        continue;
                    case ViewGroupLinkItem viewGroupLinkItem:
                        VerifySourceViewGroup(viewGroupLinkItem.Instance.Owner as ViewGroup, verifyPrivateGroups, isAdminInContext, currentUserPrivateGroups);
                        SetItemParent(viewGroupLinkItem.Instance, viewGroup);
                        startPosition = SetPosition(viewGroupLinkItem.Instance, startPosition);
                        session.SaveOrUpdate(viewGroupLinkItem);
                        continue;
                    case ViewGroupSeparatorItem viewGroupSeparatorItem:
                        VerifySourceViewGroup(viewGroupSeparatorItem.Instance.Owner as ViewGroup, verifyPrivateGroups, isAdminInContext, currentUserPrivateGroups);
                        SetItemParent(viewGroupSeparatorItem.Instance, viewGroup);
                        startPosition = SetPosition(viewGroupSeparatorItem.Instance, startPosition);
                        session.SaveOrUpdate(viewGroupSeparatorItem);
                        continue;
                    case ViewGroup vg:
                        // A group with no ViewGroup owner is checked against the user's private
                        // groups itself.
                        VerifySourceViewGroup(vg.Owner as ViewGroup ?? vg, verifyPrivateGroups, isAdminInContext, currentUserPrivateGroups);
                        SetItemParent(vg, viewGroup);
                        startPosition = SetPosition(vg, startPosition);
                        session.SaveOrUpdate(vg);
                        continue;
                }

                // refers to a already created ViewGroupReferenceItem.
                if (resultEntity is ViewGroupReferenceItem itemViewGroupReferenceItem) {
                    // A reference item is not moved. It is deleted, and a new one is created below
                    // for the element it points to, after checking that its parent group may be
                    // dragged from. Without a server element it is still deleted, and resultEntity
                    // stays the item itself.
                    if (itemViewGroupReferenceItem.Instance.ServerElement != null) {
                        var vg = itemViewGroupReferenceItem.ParentViewGroup;
                        if (verifyPrivateGroups) {
                            if (vg != null && !isAdminInContext && !currentUserPrivateGroups.Contains(vg)) {
                                throw new Exception($"_MESSAGE_|NavigationBarService_Exception_CannotDragFromPublicViewGroup|{vg.Name}");
                            }
                        }

                        // Replacing resultEntity lets the referenced element go through the same
                        // acceptance check as an element dropped directly.
                        resultEntity = itemViewGroupReferenceItem.Instance.ServerElement;
                    }
                    session.Delete(itemViewGroupReferenceItem);
                }

                // Any other dropped entity becomes a new reference item only if its subtype is on
                // the navigation bar's valid list; rejected entities are skipped without an error.
                if (IsAcceptedViewGroupReferenceItem(resultEntity)) {
                    // This is typically for IElement and AbstractDomainEntityWrapper,
                    // should we only accept EntityViewData by some attribute?
                    IElement element = null;
                    switch (resultEntity) {
                        case IElement iElement:
                            element = iElement;
                            break;
                        case AbstractDomainEntityWrapper entityWrapper:
                            // A wrapper is unwrapped to its instance; if that is not an IElement,
                            // nothing is created.
                            element = entityWrapper.GetInstance() as IElement;
                            break;
                    }
                    if (element != null) {
                        CreateViewGroupReferenceItem(session, viewGroup, element, startPosition);
                        // startPosition is advanced here because CreateViewGroupReferenceItem does
                        // not return the next slot.
                        startPosition++;
                    }
                }
            }
        }

        /// <summary>
        /// Rejects a drag out of a group that is not among the user's private groups, unless the
        /// user is an admin or verification is off; a null source group passes.
        /// </summary>
        private static void VerifySourceViewGroup(ViewGroup sourceGroup, bool verifyPrivateGroups, bool isAdminInContext, List<ViewGroup> currentUserPrivateGroups) {
            if (verifyPrivateGroups && sourceGroup != null && !isAdminInContext && !currentUserPrivateGroups.Contains(sourceGroup)) {
                throw new Exception($"_MESSAGE_|NavigationBarService_Exception_CannotDragFromPublicViewGroup|{sourceGroup.Name}");
            }
        }

        /// <summary>
        /// Chooses the permission mode from the session context. In an Organization context checks
        /// apply: admins may drop anywhere, and others only onto one of their own ViewGroups. A
        /// Project context turns checks off, and any other context type throws. All out values are
        /// set first, so every returning path has them assigned.
        /// </summary>
        public static void ValidateTargetViewGroup(RiaSession session, ViewGroup viewGroup, out bool verifyPrivateGroups, out bool isAdminInContext, out List<ViewGroup> currentUserPrivateGroups) {
            isAdminInContext = false;
            currentUserPrivateGroups = new List<ViewGroup>();

            verifyPrivateGroups = false;
            IElement contextElement = session.GetContext();
            var org = contextElement as Objectif.Components.EntityComponent.Entities.Organization;
            var project = contextElement as Objectif.Components.EntityComponent.Entities.Project;

            DatabaseUser dbUser = session.GetDatabaseUser();
            if (org != null) {
                verifyPrivateGroups = true;

                isAdminInContext = dbUser.IsAdminInContext(org);
                User user = session.GetSessionUserOrDefault();
                // With no session user the list stays empty, so a non-admin cannot pass the target
                // check below.
                if (user != null)
                    currentUserPrivateGroups = user.ViewGroups.ToList();
                if (!isAdminInContext && !currentUserPrivateGroups.Contains(viewGroup)) {
                    // Message strings are pipe-separated: a marker, a message key, and the group
                    // name as its argument.
                    throw new Exception(
                            $"_MESSAGE_|NavigationBarService_Exception_CannotDropOnPublicViewGroup|{viewGroup.Name}");
                }
            }
            else if (project == null) {
                // Reached for any context that is neither an Organization nor a Project.
                throw new Exception($"Unknown context type {contextElement.GetType().FullName}");
            }
        }

        /// <summary>
        /// Builds a new reference item under parent that points at target. The position is set on
        /// its Instance only after the first save, and the second save stores it.
        /// </summary>
        private static void CreateViewGroupReferenceItem(RiaSession session, ViewGroup parent, IElement target, long position) {
            ViewGroupReferenceItem item = new ViewGroupReferenceItem(session) {
                    Name = string.Empty,
                    StereoType = session.GetGlobalStereoTypeByType(typeof(ViewGroupReferenceItem)),
                    ParentViewGroup = parent,
                    ViewGroup = parent
            };
            item.Instance.ServerElement = target;

            session.SaveOrUpdate(item);
            item.Instance.SetPosition(position);
            session.SaveOrUpdate(item);
        }

        /// <summary>
        /// Takes the subtype name from domain elements, diagram elements or dependencies, and
        /// otherwise uses the full CLR type name. That name is checked against NavigationBarTypes'
        /// valid list. Example: an entity implementing none of these interfaces is matched by its
        /// namespace-qualified class name.
        /// </summary>
        public static bool IsAcceptedViewGroupReferenceItem(object entity) {
            string subtypeName;
            switch (entity) {
                case IDomainElement element:
                    subtypeName = element.SubtypeName;
                    break;
                case IDiagramElement diagramElement:
                    subtypeName = diagramElement.SubtypeName;
                    break;
                case IDomainDependency domainDependency:
                    subtypeName = domainDependency.SubtypeName;
                    break;
                default:
                    subtypeName = entity.GetType().FullName;
                    break;
            }
            return NavigationBarTypes.GetValidNavigationBarTypes().Contains(subtypeName);
        }

        /// <summary>
        /// Picks the sibling collection from the first owner set among ProjectUser, Project, User
        /// and Organization; with none set, nothing changes. Every sibling at or after
        /// targetPosition moves up one, and then the dragged group takes the freed slot. Its old
        /// slot is not closed. Example: groups at 0..3 with the group at 0 dropped at 3: the group
        /// at 3 moves to 4, the dragged group takes 3, and slot 0 is left empty.
        /// </summary>
        private static void MoveViewGroup(RiaSession session, ViewGroup targetGroup, long targetPosition, ViewData input) {
            ViewGroup draggedViewGroup = EntityService.QueryEntity<ViewGroup>(session, input.EntityId);

            if (targetGroup.ProjectUser != null) {
                 //Increment all reference items right of target by one, right position is occupied now.
                foreach (ViewGroup currentViewGroup in targetGroup.ProjectUser.ViewGroups) {
                    if (currentViewGroup.ElementPosition.Position >= targetPosition) {
                        currentViewGroup.ElementPosition.Position = currentViewGroup.ElementPosition.Position + 1;
                    }
                }

                // Set to the free position.
                draggedViewGroup.ElementPosition.Position = targetPosition;
            }
            else if (targetGroup.Project != null) {
                // Increment all reference items right of target by one, right position is occupied now.
                foreach (ViewGroup currentViewGroup in targetGroup.Project.ViewGroups) {
                    if (currentViewGroup.ElementPosition.Position >= targetPosition) {
                        currentViewGroup.ElementPosition.Position = currentViewGroup.ElementPosition.Position + 1;
                    }
                }

                // Set to the free position.
                draggedViewGroup.ElementPosition.Position = targetPosition;
            }
            else if (targetGroup.User != null) {
                // Increment all reference items right of target by one, right position is occupied now.
                foreach (ViewGroup currentViewGroup in targetGroup.User.ViewGroups) {
                    if (currentViewGroup.ElementPosition.Position >= targetPosition) {
                        currentViewGroup.ElementPosition.Position = currentViewGroup.ElementPosition.Position + 1;
                    }
                }

                // Set to the free position.
                draggedViewGroup.ElementPosition.Position = targetPosition;
            }
            else if (targetGroup.Organization != null) {
                // Increment all reference items right of target by one, right position is occupied now.
                foreach (ViewGroup currentViewGroup in targetGroup.Organization.ViewGroups) {
                    if (currentViewGroup.ElementPosition.Position >= targetPosition) {
                        currentViewGroup.ElementPosition.Position = currentViewGroup.ElementPosition.Position + 1;
                    }
                }

                // Set to the free position.
                draggedViewGroup.ElementPosition.Position = targetPosition;
            }
        }

        /// <summary>
        /// Unwraps each navigation item kind to its Instance, the element that carries Owner and
        /// ElementPosition. A ViewGroup is used as it is, and anything else gives null.
        /// </summary>
        private IElement GetElementFromTargetEntity(object targetEntity) {
            switch (targetEntity) {
                case ViewGroupReferenceItem item:
                    return item.Instance;
                case ViewGroupCommandItem item:
                    return item.Instance;
                case ViewGroupLinkItem item:
                    return item.Instance;
                case ViewGroupPatternItem item:
                    return item.Instance;
                case ViewGroupSeparatorItem item:
                    return item.Instance;
                case ViewGroup viewGroup:
                    return viewGroup;
            }
            return null;
        }

        /// <summary>
        /// Items of all five kinds plus child groups go into one list, because they share one
        /// position range inside the group.
        /// </summary>
        private IList<IElement> GetChildViewGroupItems(RiaSession session, ViewGroup viewGroup) {
            IList<IElement> referenceItems = new List<IElement>();

            foreach (ViewGroupReferenceItem viewGroupReferenceItem in viewGroup.GetViewGroupReferenceItems(session))
                referenceItems.Add(viewGroupReferenceItem.Instance);

            foreach (ViewGroupCommandItem viewGroupCommandItem in viewGroup.GetChildViewGroupCommandItems(session))
                referenceItems.Add(viewGroupCommandItem.Instance);

            foreach (ViewGroupLinkItem viewGroupLinkItem in viewGroup.GetChildViewGroupLinkItems(session))
                referenceItems.Add(viewGroupLinkItem.Instance);

            foreach (ViewGroupPatternItem viewGroupPatternItem in viewGroup.GetChildViewGroupPatternItems(session))
                referenceItems.Add(viewGroupPatternItem.Instance);

            foreach (ViewGroupSeparatorItem viewGroupSeparatorItem in viewGroup.GetChildViewGroupSeparatorItems(session))
                referenceItems.Add(viewGroupSeparatorItem.Instance);

            foreach (ViewGroup current in viewGroup.ChildViewGroups)
                referenceItems.Add(current);

            return referenceItems;
        }

        /// <summary>
        /// Writes the slot, touches the element, and returns the next slot so callers can chain
        /// consecutive placements.
        /// </summary>
        private long SetPosition(IElement element, long newPosition) {
            element.ElementPosition.Position = newPosition;
            element.Touch();
            newPosition++;
            return newPosition;
        }

        /// <summary>
        /// Assigns only when the value differs, so relationships already under this group are left
        /// unchanged. Afterwards Owner and ClientElement both point at the new group.
        /// </summary>
        private void SetRelationshipParent(IDependsRelationship contextRship, ViewGroup parentViewGroup) {
            if (contextRship.Owner != parentViewGroup)
                contextRship.Owner = parentViewGroup;
            if (contextRship.ClientElement != parentViewGroup)
                contextRship.ClientElement = parentViewGroup;
        }

        /// <summary>
        /// Same guard for plain items, which carry only an Owner.
        /// </summary>
        private void SetItemParent(IElement contextItem, ViewGroup parentViewGroup) {
            if (contextItem.Owner != parentViewGroup)
                contextItem.Owner = parentViewGroup;
        }
    }
}
