using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDataServices
{
	/// <summary>
	/// Auto-generated view data service (code document version: 2.20.2.0).
	/// Any manual changes will be overwritten when the code is re-generated.
	/// </summary>
	public class TestCaseNodeViewDataService : EntityAndRevisionViewDataServiceBase<TestCaseNodeViewData, TestCaseNode, TestCaseNodeRevision>
	{
		/// <summary>
		/// Copies property values from the entity to the view data instance
		/// that will be returned to the client.
		/// </summary>
		/// <param name="session">Current session reference.</param>
		/// <param name="resultViewData">The resulting view data.</param>
		/// <param name="parentEntity">The parent entity of source entity.</param>
		/// <param name="sourceEntity">The entity to copy values from.</param>
		/// <param name="entityType">The type of source entity.</param>
		/// <param name="depth">Recursion depth when recursively copying child entities.</param>
		/// <param name="filter">Specify which child entities to include.</param>
		protected override void CopyFromEntity(RiaSession session, TestCaseNodeViewData resultViewData, object parentEntity, TestCaseNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// The child test case is queried one level shallower; Math.Max keeps the depth from
			// going negative, so depth 0 passes 0 and depth 3 passes 2.
			var nextDepth = Math.Max(0, depth - 1);
			// Kept so the test case view data can still be initialised from the parent when there
			// is no source entity.
			var parentEntity_ = parentEntity;
			if (sourceEntity != null && sourceEntity.TestCase != null)
			{
			// The node's colour comes from the stereotype of the linked test case, not from the
			// node's own stereotype.
			resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.TestCase.Instance, session);
			}
			if (sourceEntity != null)
			{
			GrandChildCounts grandChildCounts = null;
			// Grandchild counts are fetched only at depth 1, the last level that still copies
			// children; at other depths null is passed on.
			if (depth == 1)
			{
			var sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
			grandChildCounts = GetGrandChildCounts(session, sourceEntityId);
			}
			resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
			resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
			resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
			resultViewData.Width = sourceEntity.Instance.Width;
			resultViewData.X = sourceEntity.Instance.X;
			resultViewData.Y = sourceEntity.Instance.Y;
			resultViewData.Height = sourceEntity.Instance.Height;
			if (sourceEntity.Instance.StereoType != null)
			{
			resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
			resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
			}
			if (sourceEntity.TestCase != null)
			{
			// The grandchild counts let the child view data report counts for entries that are not
			// loaded at this depth.
			resultViewData.TestCase = ViewDataServiceFactory.QueryViewData<TestCaseNodeTestCaseViewData>(session, sourceEntity.TestCase, nextDepth, filter, grandChildCounts);
			}
			// A node is owned by either a requirements diagram or a use case diagram; the
			// requirements diagram is checked first and wins if both are set.
			if (sourceEntity.RequirementsDiagram != null)
			{
			resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.RequirementsDiagram);
			return;
			}
			if (sourceEntity.UseCaseDiagram != null)
			{
			resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.UseCaseDiagram);
			return;
			}
			}
			else
			{
			// With no source entity, the view data is a template for a new node: the owner comes
			// from the parent, and the test case is initialised against that same parent.
			if (parentEntity != null)
			{
			resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
			resultViewData.TestCase = ViewDataServiceFactory.InitViewData<TestCaseNodeTestCaseViewData>(session, parentEntity_, nextDepth, filter);
			}
		}

		/// <summary>
		/// Copies property values from the provided view data instance to the provided target entity instance.
		/// The target entity is also saved (if it is a new entity an ID will be assigned).
		/// </summary>
		/// <param name="session">Current session reference.</param>
		/// <param name="targetEntity">The target entity to update.</param>
		/// <param name="sourceViewData">View data provided by view.</param>
		protected override void CopyToEntity(RiaSession session, TestCaseNode targetEntity, TestCaseNodeViewData sourceViewData)
		{
			targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
			targetEntity.Instance.IsExpanded = sourceViewData.IsExpanded;
			targetEntity.Instance.RelativeCompartmentHeightsAsString = sourceViewData.RelativeCompartmentHeightsAsString;
			targetEntity.Instance.Width = sourceViewData.Width;
			targetEntity.Instance.X = sourceViewData.X;
			targetEntity.Instance.Y = sourceViewData.Y;
			targetEntity.Instance.Height = sourceViewData.Height;
			// A null test case clears the link. A transient one is inserted first so it has an ID
			// to link to. An existing one is relinked only when its ID differs, and is then
			// updated in either case.
			if (sourceViewData.TestCase == null)
			{
			 targetEntity.TestCase = null;
			}
			else if (sourceViewData.TestCase.IsTransient)
			{
			var entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.TestCase);
			targetEntity.TestCase = EntityService.QueryEntity<TestCase>(session, entityId);
			}
			else
			{
			if (targetEntity.TestCase == null || (sourceViewData.TestCase.EntityId != EntityService.GetEntityId(session, targetEntity.TestCase)))
			{
			  targetEntity.TestCase = EntityService.QueryEntity<TestCase>(session, sourceViewData.TestCase.EntityId);
			}
			ViewDataServiceFactory.UpdateViewData(session, sourceViewData.TestCase);
			}
			// Saved after the test case link is resolved, so a newly inserted test case is already
			// persisted when the node refers to it.
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Creates a new entity below the provided parent entity and assigns
		/// an empty name and the default stereotype.
		/// </summary>
		/// <param name="session">Current session reference.</param>
		/// <param name="parentEntity">The parent entity to use when creating entity.</param>
		/// <param name="sourceViewData">View data provided by view.</param>
		/// <returns>Resulting object instance.</returns>
		protected override TestCaseNode CreateEntity(RiaSession session, object parentEntity, TestCaseNodeViewData sourceViewData)
		{
			var target = CreateEntity(session, parentEntity);
			// New nodes always start with an empty name and the global "TestCaseNode" stereotype,
			// whatever the view data holds.
			target.Name = string.Empty;
			target.StereoType = session.GetGlobalStereoTypeByName("TestCaseNode");
			return target;
		}

		/// <summary>
		/// Creates a new entity below the provided parent entity.
		/// </summary>
		/// <param name="session">Current session reference.</param>
		/// <param name="parentEntity">The parent entity to use when creating entity.</param>
		/// <returns>Resulting object instance.</returns>
		protected override TestCaseNode CreateEntity(RiaSession session, object parentEntity)
		{
			TestCaseNode target = null;
			// Diagram parents are matched by full type name and become the owner wrapper. Other
			// elements become the instance parent. Other wrappers are unwrapped and handled again.
			// If nothing matches, null is returned.
			if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram") {
			AbstractDomainEntityWrapper wrapper = (AbstractDomainEntityWrapper)parentEntity;
			target = new TestCaseNode(session);
			target.SetOwnerWrapper(wrapper);
			}
			else if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram") {
			AbstractDomainEntityWrapper wrapper = (AbstractDomainEntityWrapper)parentEntity;
			target = new TestCaseNode(session);
			target.SetOwnerWrapper(wrapper);
			}
			else if (parentEntity is IElement) {
			var parent = (IElement)parentEntity;
			target = new TestCaseNode(session);
			target.Instance.Parent = parent;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
			target = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return target;
		}

		/// <summary>
		/// Retrieve the extended entities that extend a specified entity through
		/// a certain extension point.
		/// </summary>
		/// <param name="session">Current session reference.</param>
		/// <param name="parentViewDataType">Type of the parent entity for which extended entities should be retrieved.</param>
		/// <param name="extensionPointName">Name of the extension point providing the extended entities.</param>
		/// <param name="parentEntity">Parent entity for which extended entities should be retrieved.</param>
		/// <param name="filter">List of filters defining which child entities to include.</param>
		/// <returns>Dictionary containing the extending entities as keys and the types of their
		/// target view datas as values.</returns>
		public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, String extensionPointName, Object parentEntity, IEnumerable<Filter> filter)
		{
			// Each block applies only when the window type, the "AdditionalNodes" extension point
			// and the parent's runtime type all match; a live diagram yields TestCaseNode items
			// and a revision yields TestCaseNodeRevision items.
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
			{

			{
			AbstractDomainEntityWrapper wrapper = (AbstractDomainEntityWrapper)parentEntity;
			var diagramChildWrapper = wrapper.GetDiagramChildWrappers<TestCaseNode>(session);
			// The results are produced lazily, so the session must still be open while the caller
			// enumerates them.
			foreach (var item in GetItems<TestCaseNode>(session, diagramChildWrapper, "DiagramChildWrappers", filter)) {
			yield return new KeyValuePair<object, Type>(item, typeof(TestCaseNodeViewData));
			}
			}
			}
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision")
			{

			{
			AbstractDomainEntityWrapperRevision wrapper = (AbstractDomainEntityWrapperRevision)parentEntity;
			var diagramChildWrapper = wrapper.GetDiagramChildWrappers<TestCaseNodeRevision>(session);
			foreach (var item in GetItems<TestCaseNodeRevision>(session, diagramChildWrapper, "DiagramChildWrappers", filter)) {
			yield return new KeyValuePair<object, Type>(item, typeof(TestCaseNodeViewData));
			}
			}
			}
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
			{

			{
			AbstractDomainEntityWrapper wrapper = (AbstractDomainEntityWrapper)parentEntity;
			var diagramChildWrapper = wrapper.GetDiagramChildWrappers<TestCaseNode>(session);
			foreach (var item in GetItems<TestCaseNode>(session, diagramChildWrapper, "DiagramChildWrappers", filter)) {
			yield return new KeyValuePair<object, Type>(item, typeof(TestCaseNodeViewData));
			}
			}
			}
			// This match uses the namespace "UseCaseEntityWrappersRevisions", which has a
			// different spelling from the other wrapper namespaces; a revision is matched only if
			// its full type name has exactly this text.
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision")
			{

			{
			AbstractDomainEntityWrapperRevision wrapper = (AbstractDomainEntityWrapperRevision)parentEntity;
			var diagramChildWrapper = wrapper.GetDiagramChildWrappers<TestCaseNodeRevision>(session);
			foreach (var item in GetItems<TestCaseNodeRevision>(session, diagramChildWrapper, "DiagramChildWrappers", filter)) {
			yield return new KeyValuePair<object, Type>(item, typeof(TestCaseNodeViewData));
			}
			}
			}
		}

		/// <summary>
		/// Copies property values from the revision entity to the view data instance
		/// that will be returned to the client.
		/// </summary>
		/// <param name="session">Current session reference.</param>
		/// <param name="resultViewData">The resulting view data.</param>
		/// <param name="parentEntity">The parent entity of source entity.</param>
		/// <param name="sourceEntity">The entity to copy values from.</param>
		/// <param name="depth">Recursion depth when recursively copying revision entities.</param>
		/// <param name="filter">Specify which child entities to include.</param>
		protected override void CopyFromEntityRevision(RiaSession session, TestCaseNodeViewData resultViewData, object parentEntity, TestCaseNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			// Same as the live copy, except that there is no owner id and no template branch when
			// the source entity is null.
			var nextDepth = Math.Max(0, depth - 1);
			if (sourceEntity != null && sourceEntity.TestCase != null)
			{
			resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.TestCase.Instance, session);
			}
			if (sourceEntity != null)
			{
			GrandChildCounts grandChildCounts = null;
			// Grandchild counts are looked up by the revision's own entity id and only at depth 1.
			if (depth == 1)
			{
			var sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
			grandChildCounts = GetGrandChildCounts(session, sourceEntityId);
			}
			resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
			resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
			resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
			resultViewData.Width = sourceEntity.Instance.Width;
			resultViewData.X = sourceEntity.Instance.X;
			resultViewData.Y = sourceEntity.Instance.Y;
			resultViewData.Height = sourceEntity.Instance.Height;
			if (sourceEntity.Instance.StereoType != null)
			{
			resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
			resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
			}
			if (sourceEntity.TestCase != null)
			{
			resultViewData.TestCase = ViewDataServiceFactory.QueryViewData<TestCaseNodeTestCaseViewData>(session, sourceEntity.TestCase, nextDepth, filter, grandChildCounts);
			}
			}
		}
	}
}
