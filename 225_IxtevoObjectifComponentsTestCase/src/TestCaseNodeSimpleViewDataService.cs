using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDataServices
{
    
    /// <summary>
    /// Contains service methods for the view data <see cref="TestCaseNodeSimpleViewData"/>.
    /// </summary>
    public  class TestCaseNodeSimpleViewDataService : EntityAndRevisionViewDataServiceBase<TestCaseNodeSimpleViewData, TestCaseNode, TestCaseNodeRevision>
    {
        
        /// <summary>
        /// Copies all data from the given entity to the given view data.
        /// </summary>
        /// <param name="session"> The current <see cref="RiaSession"/>.</param>
        /// <param name="resultViewData"> The view data to copy data into. </param>
        /// <param name="parentEntity"> The parent entity. </param>
        /// <param name="sourceEntity"> The entity from which data should be copied. </param>
        /// <param name="entityType"> The actual type or sub-type of the entity. </param>
        /// <param name="depth"> The depth to fetch child entities (entities owned by this entity like in composite relations). </param>
        /// <param name="filter">The filter used to query nested view data entities.</param>
        protected override void CopyFromEntity(RiaSession session, TestCaseNodeSimpleViewData resultViewData, Object parentEntity,TestCaseNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The stereotype colour is read from the owning test case's instance, not from the
            // node itself, so a node always shows the colour of the test case it depicts.
            if( sourceEntity != null)
            {
                resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.TestCase.Instance, session);
            }
			if (sourceEntity != null)
			{
				// Layout values are copied as stored; no defaults are applied, so a client sees
				// whatever geometry the node instance holds.
				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;

				if (sourceEntity.Instance.StereoType != null)
				{
					// Stereotype id and name are set only when a stereotype exists; otherwise both
					// keep the view data's initial values.
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				// A node belongs to either a requirements diagram or a use case diagram; the
				// requirements diagram wins if both are set, and the owner id stays unset if
				// neither is.
				if (sourceEntity.RequirementsDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.RequirementsDiagram);
				}
				else if (sourceEntity.UseCaseDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.UseCaseDiagram);
				}
			}
			else if (parentEntity != null)
			{
				// With no source entity, the owner is taken from the parent so that a new, still
				// empty view data already knows where it will be created.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		/// <summary>
		/// Copies all data from the revision entity into the result view data.
		/// </summary>
		/// <param name="session">Current <see cref="RiaSession"/>.</param>
		/// <param name="resultViewData">View data that should be filled.</param>
		/// <param name="parentEntity">Parent revision entity.</param>
		/// <param name="sourceEntity">Revision entity that should be copied.</param>
		/// <param name="depth">Fetch depth.</param>
		/// <param name="filter">Query filter.</param>
		protected override void CopyFromEntityRevision(RiaSession session, TestCaseNodeSimpleViewData resultViewData, object parentEntity, TestCaseNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			// Revisions carry no diagram owner here, so unlike the entity copy no owner id is set
			// and a null source leaves the view data untouched.
			if (sourceEntity != null)
			{
				resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.TestCase.Instance, session);
			}
			if (sourceEntity != null)
			{
				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;

				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
			}
		}

		/// <summary>
		/// Provides node view data for extension points as part of the default implementation for
		/// the requirements diagram after processing the extension point additionalNodesPerDiagram in
		/// <see cref="RequirementViewDataService"/>..
		/// </summary>
		/// <param name="session">The current <see cref="RiaSession"/>.</param>
		/// <param name="parentViewDataType">The view data type for which the extension services provides additional extender entities.</param>
		/// <param name="extensionPointName">The name of the extension point.</param>
		/// <param name="parentEntity">The parent entity for which the extension services provides additional extender entities.</param>
		/// <param name="filter">An optional filter that indicates which extender entities should be provided.
		/// <remarks>Each implementation must evaluate the filter provided by the parameter in order to provide
		/// a correct functionality of the extension.</remarks>
		/// </param>
		/// <returns>The additional extender entity for extension points.</returns>
		public static IEnumerable<KeyValuePair<object, System.Type>> LoadExtendingEntities(RiaSession session,
			Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
		{
			// The three conditions compare full type names as strings, so renaming or moving the
			// requirements diagram view data or wrapper types silently stops these nodes from
			// being supplied.
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramSimpleViewData"
				&& extensionPointName == "AdditionalChildren"
				&& parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
			{
				// The parent is handled only through the base wrapper type, so this file needs no
				// reference to the requirement component.
				AbstractDomainEntityWrapper reqDiag = (AbstractDomainEntityWrapper)parentEntity;

				// The string "DiagramChildWrappers" names the collection the filter is evaluated
				// against; it must match what the filter refers to.
				foreach (var node in EntityViewDataServiceBase<TestCaseNodeSimpleViewData, TestCaseNode>.GetItems(session, reqDiag.GetDiagramChildWrappers<TestCaseNode>(session), "DiagramChildWrappers", filter))
				{
					yield return new KeyValuePair<object, Type>(node, typeof(TestCaseNodeSimpleViewData));
				}
			}
			// This is a separate check rather than an else branch, but the two parent type names
			// differ, so at most one block yields for a given parent.
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramSimpleViewData"
				&& extensionPointName == "AdditionalChildren"
				&& parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision")
			{
				AbstractDomainEntityWrapperRevision reqDiag = (AbstractDomainEntityWrapperRevision)parentEntity;

				// Revision children are queried as TestCaseNodeRevision but still projected to the
				// same view data type, so clients handle current and historical diagrams alike.
				foreach (var node in EntityViewDataServiceBase<TestCaseNodeSimpleViewData, TestCaseNode>.GetItems(session, reqDiag.GetDiagramChildWrappers<TestCaseNodeRevision>(session), "DiagramChildWrappers", filter))
				{
					yield return new KeyValuePair<object, Type>(node, typeof(TestCaseNodeSimpleViewData));
				}
			}

		}

	}
}
