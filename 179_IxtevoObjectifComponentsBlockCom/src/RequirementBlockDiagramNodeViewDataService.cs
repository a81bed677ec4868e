/*
 * Converts requirement-block diagram nodes between persisted entities, their revisions and the
 * view data the client edits. CopyFromEntity and CopyFromEntityRevision fill geometry, stereotype
 * and nested block diagram views, and the live path also fills custom colour and owner id.
 * CopyToEntity writes edited geometry back and saves the node. CreateEntity attaches a new node to
 * whichever diagram, element or wrapper is passed as parent. LoadExtendingEntities yields node
 * children for the "AdditionalNodes" extension point of several diagram windows; depth controls
 * nested loading, and grandchild counts are fetched only at depth 1.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    /// <summary>
    /// One view data type serves both the live node entity and its revision type, so current state
    /// and history are filled into the same shape through CopyFromEntity and CopyFromEntityRevision
    /// respectively.
    /// </summary>
    public class RequirementBlockDiagramNodeViewDataService : EntityAndRevisionViewDataServiceBase<RequirementBlockDiagramNodeViewData, RequirementBlockDiagramNode, RequirementBlockDiagramNodeRevision>
    {
        /// <summary>
        /// With a non-null source, values come from the node and its Instance; with a null source,
        /// only the owner id and empty nested block diagram views are built from parentEntity, so a
        /// parent must be passed to get a usable owner.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, RequirementBlockDiagramNodeViewData resultViewData, object parentEntity, RequirementBlockDiagramNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Nested views load one level shallower than this node and are clamped at zero: depth
            // 3 gives parentDepth 2, while depth 0 or 1 both give 0, so the value passed on is
            // never negative.
            var parentDepth = Math.Max(0, depth - 1);
            // Both names hold parentEntity itself; they are read only in the null-source branch,
            // where each seeds one of the two initialised nested views.
            var block_Diagram = parentEntity;
            var internalBlock_Diagram = parentEntity;
            // Custom colour is resolved from the linked block diagram's Instance and needs both
            // the node and that diagram; otherwise StereoTypeCustomColor keeps whatever value the
            // view data already held.
            if (sourceEntity != null && sourceEntity.BlockDiagram != null)
            {
                resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.BlockDiagram.Instance, session);
            }

            if (sourceEntity != null)
            {
                // counts stays null except at depth 1 and is handed unchanged to both nested block
                // diagram queries below.
                GrandChildCounts counts = null;
                // Only the top level fetches grandchild counts: depth 1 looks them up by the
                // node's entity id, while depth 2 leaves counts null and nests at parentDepth 1.
                if (depth == 1)
                {
            // Grandchild counts are keyed by the node's own entity id, so the node must already be
            // known to EntityService.
            var entityId = EntityService.GetEntityId(session, sourceEntity);
            counts = GetGrandChildCounts(session, entityId);
}
                // Position, size, z-order, expansion and compartment heights are copied one to one
                // from the Instance, with no conversion or defaulting.
                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
    resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
    resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
    resultViewData.Width = sourceEntity.Instance.Width;
    resultViewData.X = sourceEntity.Instance.X;
    resultViewData.Y = sourceEntity.Instance.Y;
    resultViewData.Height = sourceEntity.Instance.Height;
                // Stereotype id and name are set together and only when the Instance has a
                // stereotype; with none, both keep their prior values.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
    // Both nested views are built from the same linked block diagram with the same depth, filter
    // and counts, differing only in view data type; without a link both stay unset.
    if (sourceEntity.BlockDiagram != null)
        resultViewData.BlockDiagram = ViewDataServiceFactory.QueryViewData<RequirementBlockDiagramNodeBlockDiagramViewData>(session, sourceEntity.BlockDiagram, parentDepth, filter, counts);
    if (sourceEntity.BlockDiagram != null)
        resultViewData.BlockDiagramSimpleView = ViewDataServiceFactory.QueryViewData<BlockDiagramSimpleViewData>(session, sourceEntity.BlockDiagram, parentDepth, filter, counts);

// Owner id comes from the first non-null parent in this fixed order, so a node linked both to a
// requirements diagram and to a parent block diagram reports the requirements diagram. If no
// parent is set, OwnerEntityId is left untouched.
if (sourceEntity.RequirementsDiagram != null)
{
    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.RequirementsDiagram);
}
else if (sourceEntity.ParentActivityDiagram != null)
{
    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentActivityDiagram);
}
else if (sourceEntity.ParentBlockDiagram != null)
{
    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentBlockDiagram);
}
else if (sourceEntity.ParentClassDiagram != null)
{
    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentClassDiagram);
}
else if (sourceEntity.ParentGoalDiagram != null)
{
    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentGoalDiagram);
}
else if (sourceEntity.ParentInternalBlockDiagram != null)
{
    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentInternalBlockDiagram);
}
else if (sourceEntity.ParentPackageDiagram != null)
{
    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentPackageDiagram);
}
else if (sourceEntity.ParentSystemContextDiagram != null)
{
    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentSystemContextDiagram);
}
else if (sourceEntity.ParentUseCaseDiagram != null)
{
    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentUseCaseDiagram);
}
}
            else
            {
                // A null source means there is no node to read, so the owner id is taken from the
                // caller's parent when one is given.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
    // InitViewData is handed the parent itself, not a block diagram of a node, and gets no counts;
    // the result is an initialised view rather than one queried from stored links.
    resultViewData.BlockDiagram = ViewDataServiceFactory.InitViewData<RequirementBlockDiagramNodeBlockDiagramViewData>(session, block_Diagram, parentDepth, filter);
    resultViewData.BlockDiagramSimpleView = ViewDataServiceFactory.InitViewData<BlockDiagramSimpleViewData>(session, internalBlock_Diagram, parentDepth, filter);
}
        }
/// <summary>
/// Writes edited values into the target entity and persists it. It also changes
/// sourceViewData.StereoTypeId as a side effect, so the caller's view data afterwards holds the
/// global stereotype id.
/// </summary>
protected override void CopyToEntity(RiaSession session, RequirementBlockDiagramNode targetEntity, RequirementBlockDiagramNodeViewData sourceViewData)
{
                // The incoming StereoTypeId is replaced by the id of the global stereotype named
                // "RequirementBlockDiagramNode" before anything reads it, so both stereotype
                // assignments below use that global stereotype whatever the client sent.
                sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("RequirementBlockDiagramNode"));
                 // The node's name is set to the empty string on every save, whatever it held
                 // before.
                 targetEntity.Name = string.Empty;
                 targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
                 // The block diagram link changes only when a creation element id is supplied;
                 // with null the existing link is kept, so an update cannot clear it this way.
                 if (sourceViewData.CreationSemanticElementId != null)
    targetEntity.BlockDiagram = EntityService.QueryEntity<BlockDiagram>(session, sourceViewData.CreationSemanticElementId);
// Geometry and layout values overwrite the Instance directly; the view data is taken as the
// complete current state.
targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
    targetEntity.Instance.IsExpanded = sourceViewData.IsExpanded;
    targetEntity.Instance.RelativeCompartmentHeightsAsString = sourceViewData.RelativeCompartmentHeightsAsString;
    targetEntity.Instance.Width = sourceViewData.Width;
    targetEntity.Instance.X = sourceViewData.X;
    targetEntity.Instance.Y = sourceViewData.Y;
    targetEntity.Instance.Height = sourceViewData.Height;
     // The stereotype is set on both the wrapper and its Instance, each from a separate query for
     // the same id set above.
     targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
// Persisting happens last, after every field is assigned, so the saved state includes all changes
// from this call.
session.SaveOrUpdate(targetEntity);
}
/// <summary>
/// Picks how a new node is attached from the runtime type of the parent. Diagrams from other
/// components are matched by full type name strings and attached through SetOwnerWrapper, so a
/// renamed or moved type quietly misses its branch. This component's BlockDiagram and
/// InternalBlockDiagram are matched by type and set typed parent properties. Returns null when
/// nothing matches.
/// </summary>
protected override RequirementBlockDiagramNode CreateEntity(RiaSession session, Object parentEntity)
{
RequirementBlockDiagramNode resultEntity = null;
// The full name must match exactly; a subclass has a different full name and will not take this
// branch.
if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
{
    var requirement_diagram = (AbstractDomainEntityWrapper)parentEntity;
    resultEntity = new RequirementBlockDiagramNode(session);
    resultEntity.SetOwnerWrapper(requirement_diagram);
}
else if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")
{
    var activity_diagram = (AbstractDomainEntityWrapper)parentEntity;
    resultEntity = new RequirementBlockDiagramNode(session);
    resultEntity.SetOwnerWrapper(activity_diagram);
}
else if (parentEntity is BlockDiagram)
{
    var block_diagram = (BlockDiagram)parentEntity;
    resultEntity = new RequirementBlockDiagramNode(session);
    resultEntity.ParentBlockDiagram = block_diagram;
}
else if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")
{
    var class_diagram = (AbstractDomainEntityWrapper)parentEntity;
    resultEntity = new RequirementBlockDiagramNode(session);
    resultEntity.SetOwnerWrapper(class_diagram);
}
else if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram")
{
    var goal_diagram = (AbstractDomainEntityWrapper)parentEntity;
    resultEntity = new RequirementBlockDiagramNode(session);
    resultEntity.SetOwnerWrapper(goal_diagram);
}
else if (parentEntity is InternalBlockDiagram)
{
    var internal_block_diagram = (InternalBlockDiagram)parentEntity;
    resultEntity = new RequirementBlockDiagramNode(session);
    resultEntity.ParentInternalBlockDiagram = internal_block_diagram;
}
else if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")
{
    var package_diagram = (AbstractDomainEntityWrapper)parentEntity;
    resultEntity = new RequirementBlockDiagramNode(session);
    resultEntity.SetOwnerWrapper(package_diagram);
}
else if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")
{
    var system_context_diagram = (AbstractDomainEntityWrapper)parentEntity;
    resultEntity = new RequirementBlockDiagramNode(session);
    resultEntity.SetOwnerWrapper(system_context_diagram);
}
else if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
{
    var use_case_diagram = (AbstractDomainEntityWrapper)parentEntity;
    resultEntity = new RequirementBlockDiagramNode(session);
    resultEntity.SetOwnerWrapper(use_case_diagram);
}
else if (parentEntity is IElement)
{
    var element = (IElement)parentEntity;
    resultEntity = new RequirementBlockDiagramNode(session);
    resultEntity.Instance.Parent = element;
}
else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
{
    resultEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
}
// resultEntity is still null here when the parent matched no branch.
return resultEntity;
}

        /// <summary>
        /// Static iterator: nothing runs until the caller enumerates it. Each block needs three
        /// exact string matches (the window view data type, the "AdditionalNodes" extension point
        /// and the parent's full type name), and every block checks a different parent type name,
        /// so at most one block yields for any call. Live diagrams are read as wrappers and
        /// revisions as wrapper revisions, and each child is paired with this node view data type.
        /// </summary>
        public static IEnumerable<KeyValuePair<Object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, String extensionPointName, Object parentEntity, IEnumerable<Filter> filter)
        {
            // Requirements diagram, live: children are the diagram's node wrappers of this node
            // type.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
            {
                var requirement_diagram = (AbstractDomainEntityWrapper)parentEntity;
                // GetItems receives the child wrappers, the property name as a string and the
                // filter, and each item it returns is yielded with
                // RequirementBlockDiagramNodeViewData as its view type.
                foreach (var newEntity in GetItems(session, requirement_diagram.GetDiagramChildWrappers<RequirementBlockDiagramNode>(session), nameof(AbstractDomainEntityWrapper.DiagramChildWrappers), filter))
                {
                    yield return new KeyValuePair<object, Type>(newEntity, typeof(RequirementBlockDiagramNodeViewData));
                }
            }
            // Requirements diagram revision: same window and extension point as above, but the
            // children are node revisions.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision")
            {
                var requirement_diagram = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach (var newEntity in GetItems(session, requirement_diagram.GetDiagramChildWrappers<RequirementBlockDiagramNodeRevision>(session), nameof(AbstractDomainEntityWrapperRevision.DiagramChildWrappers), filter))
                {
                    yield return new KeyValuePair<object, Type>(newEntity, typeof(RequirementBlockDiagramNodeViewData));
                }
            }
            // Activity diagram, live parent.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")
            {
                var activity_diagram = (AbstractDomainEntityWrapper)parentEntity;
                foreach (var newEntity in GetItems(session, activity_diagram.GetDiagramChildWrappers<RequirementBlockDiagramNode>(session), nameof(AbstractDomainEntityWrapper.DiagramChildWrappers), filter))
                {
                    yield return new KeyValuePair<object, Type>(newEntity, typeof(RequirementBlockDiagramNodeViewData));
                }
            }
            // Activity diagram revision; its namespace segment is
            // ModelActivityEntityWrappersRevisions, and the string must match that full name
            // exactly.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramRevision")
            {
                var activity_diagram = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach (var newEntity in GetItems(session, activity_diagram.GetDiagramChildWrappers<RequirementBlockDiagramNodeRevision>(session), nameof(AbstractDomainEntityWrapperRevision.DiagramChildWrappers), filter))
                {
                    yield return new KeyValuePair<object, Type>(newEntity, typeof(RequirementBlockDiagramNodeViewData));
                }
            }
            // Class diagram, live parent.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")
            {
                var class_diagram = (AbstractDomainEntityWrapper)parentEntity;
                foreach (var newEntity in GetItems(session, class_diagram.GetDiagramChildWrappers<RequirementBlockDiagramNode>(session), nameof(AbstractDomainEntityWrapper.DiagramChildWrappers), filter))
                {
                    yield return new KeyValuePair<object, Type>(newEntity, typeof(RequirementBlockDiagramNodeViewData));
                }
            }
            // Class diagram revision, read through AbstractDomainEntityWrapperRevision.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassDiagramRevision")
            {
                var class_diagram = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach (var newEntity in GetItems(session, class_diagram.GetDiagramChildWrappers<RequirementBlockDiagramNodeRevision>(session), nameof(AbstractDomainEntityWrapperRevision.DiagramChildWrappers), filter))
                {
                    yield return new KeyValuePair<object, Type>(newEntity, typeof(RequirementBlockDiagramNodeViewData));
                }
            }
            // Goal diagram, live parent, under the GoalEntityWrapper namespace segment.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram")
            {
                var goal_diagram = (AbstractDomainEntityWrapper)parentEntity;
                foreach (var newEntity in GetItems(session, goal_diagram.GetDiagramChildWrappers<RequirementBlockDiagramNode>(session), nameof(AbstractDomainEntityWrapper.DiagramChildWrappers), filter))
                {
                    yield return new KeyValuePair<object, Type>(newEntity, typeof(RequirementBlockDiagramNodeViewData));
                }
            }
            // Goal diagram revision, whose namespace segment is GoalEntityWrapperRevisions; the
            // match is a plain string comparison, so the exact spelling matters.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramRevision")
            {
                var goal_diagram = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach (var newEntity in GetItems(session, goal_diagram.GetDiagramChildWrappers<RequirementBlockDiagramNodeRevision>(session), nameof(AbstractDomainEntityWrapperRevision.DiagramChildWrappers), filter))
                {
                    yield return new KeyValuePair<object, Type>(newEntity, typeof(RequirementBlockDiagramNodeViewData));
                }
            }
            // Package diagram, live parent.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.PackageDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")
            {
                var package_diagram = (AbstractDomainEntityWrapper)parentEntity;
                foreach (var newEntity in GetItems(session, package_diagram.GetDiagramChildWrappers<RequirementBlockDiagramNode>(session), nameof(AbstractDomainEntityWrapper.DiagramChildWrappers), filter))
                {
                    yield return new KeyValuePair<object, Type>(newEntity, typeof(RequirementBlockDiagramNodeViewData));
                }
            }
            // Package diagram revision.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.PackageDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageDiagramRevision")
            {
                var package_diagram = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach (var newEntity in GetItems(session, package_diagram.GetDiagramChildWrappers<RequirementBlockDiagramNodeRevision>(session), nameof(AbstractDomainEntityWrapperRevision.DiagramChildWrappers), filter))
                {
                    yield return new KeyValuePair<object, Type>(newEntity, typeof(RequirementBlockDiagramNodeViewData));
                }
            }
            // System context diagram, live parent; it shares the goal component's namespaces and
            // uses its own window data type.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.SystemContextDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")
            {
                var system_context_diagram = (AbstractDomainEntityWrapper)parentEntity;
                foreach (var newEntity in GetItems(session, system_context_diagram.GetDiagramChildWrappers<RequirementBlockDiagramNode>(session), nameof(AbstractDomainEntityWrapper.DiagramChildWrappers), filter))
                {
                    yield return new KeyValuePair<object, Type>(newEntity, typeof(RequirementBlockDiagramNodeViewData));
                }
            }
            // System context diagram revision, under GoalEntityWrapperRevisions.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.SystemContextDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramRevision")
            {
                var system_context_diagram = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach (var newEntity in GetItems(session, system_context_diagram.GetDiagramChildWrappers<RequirementBlockDiagramNodeRevision>(session), nameof(AbstractDomainEntityWrapperRevision.DiagramChildWrappers), filter))
                {
                    yield return new KeyValuePair<object, Type>(newEntity, typeof(RequirementBlockDiagramNodeViewData));
                }
            }
            // Use case diagram, live parent.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
            {
                var use_case_diagram = (AbstractDomainEntityWrapper)parentEntity;
                foreach (var newEntity in GetItems(session, use_case_diagram.GetDiagramChildWrappers<RequirementBlockDiagramNode>(session), nameof(AbstractDomainEntityWrapper.DiagramChildWrappers), filter))
                {
                    yield return new KeyValuePair<object, Type>(newEntity, typeof(RequirementBlockDiagramNodeViewData));
                }
            }
            // Use case diagram revision; this is the last block, so a parent that matched nothing
            // above ends the sequence with no items.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision")
            {
                var use_case_diagram = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach (var newEntity in GetItems(session, use_case_diagram.GetDiagramChildWrappers<RequirementBlockDiagramNodeRevision>(session), nameof(AbstractDomainEntityWrapperRevision.DiagramChildWrappers), filter))
                {
                    yield return new KeyValuePair<object, Type>(newEntity, typeof(RequirementBlockDiagramNodeViewData));
                }
            }
        }

        /// <summary>
        /// Fills view data from a stored revision. Unlike CopyFromEntity, it sets no custom colour
        /// and no owner id, and a null revision leaves the view data unchanged with no initialised
        /// nested views.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, RequirementBlockDiagramNodeViewData resultViewData, object parentEntity, RequirementBlockDiagramNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // Clamped like the live path: depth 2 loads the nested views at depth 1.
            var parentDepth = Math.Max(0, depth - 1);
            if (sourceEntity != null)
            {
                GrandChildCounts counts = null;
                // Grandchild counts are fetched only for a top-level revision, keyed by the
                // revision's own entity id.
                if (depth == 1)
                {
            var entityId = EntityService.GetEntityId(session, sourceEntity);
            counts = GetGrandChildCounts(session, entityId);
}
                // Geometry comes from the revision's Instance, giving the layout as it was stored
                // in that revision.
                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
    resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
    resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
    resultViewData.Width = sourceEntity.Instance.Width;
    resultViewData.X = sourceEntity.Instance.X;
    resultViewData.Y = sourceEntity.Instance.Y;
    resultViewData.Height = sourceEntity.Instance.Height;
                // Stereotype id and name are filled only when the revision's Instance has a
                // stereotype.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
    // Both nested views are queried from the revision's block diagram link with the same depth,
    // filter and counts; without a link both stay unset.
    if (sourceEntity.BlockDiagram != null)
        resultViewData.BlockDiagram = ViewDataServiceFactory.QueryViewData<RequirementBlockDiagramNodeBlockDiagramViewData>(session, sourceEntity.BlockDiagram, parentDepth, filter, counts);
    if (sourceEntity.BlockDiagram != null)
        resultViewData.BlockDiagramSimpleView = ViewDataServiceFactory.QueryViewData<BlockDiagramSimpleViewData>(session, sourceEntity.BlockDiagram, parentDepth, filter, counts);
}
        }
}
}
