using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDataServices
{

	/// <summary>
	/// Contains service methods for the view data <see cref="AiAssistantItemTestCaseViewData"/>.
	/// </summary>
	public class AiAssistantItemTestCaseViewDataService : EntityViewDataServiceBase<AiAssistantItemTestCaseViewData,
		TestCase>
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
		protected override void CopyFromEntity(RiaSession session, AiAssistantItemTestCaseViewData resultViewData,
			Object parentEntity, TestCase sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// The super stereotype name is set even when there is no source entity, so empty and
			// new items are also tagged as test cases.
			resultViewData.SuperStereoTypeName = "TestCase";
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Grand-child counts are fetched only at depth 1, and are otherwise null when the
				// step collection is queried.
				if (depth == 1)
				{
					var sourceId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = this.GetGrandChildCounts(session, sourceId);
				}

				resultViewData.Description = sourceEntity.Description;
				resultViewData.Identifier = sourceEntity.Identifier;
				resultViewData.Name = sourceEntity.Instance.Name;
				resultViewData.GeneratedAiAssistantId = sourceEntity.Instance.GeneratedAiAssistantId;
				resultViewData.PreConditions = sourceEntity.PreConditions;
				resultViewData.PostConditions = sourceEntity.PostConditions;
				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				// Steps are filtered by the "TestCaseSteps" collection name before they are turned
				// into step view data at the same depth.
				var testCaseSteps = GetItems(session, sourceEntity.TestCaseSteps, nameof(TestCase.TestCaseSteps), filter);
				resultViewData.TestCaseSteps = ViewDataServiceFactory.QueryViewDataCollection<AiAssistantItemTestCaseStepViewData>(session, testCaseSteps, depth, filter, grandChildCounts);
				// A test case is owned by a package or, failing that, by a pattern; the package
				// takes precedence if both are set.
				if (sourceEntity.ParentPackage != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentPackage);
				}
				else if (sourceEntity.ParentAsPattern != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
				}
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		/// <summary>
		/// Copies all properties of a given view data to a given target entity.
		/// </summary>
		/// <param name="session">The current <see cref="RiaSession"/>.</param>
		/// <param name="targetEntity">The target entity.</param>
		/// <param name="sourceViewData">The source view data.</param>
		protected override void CopyToEntity(RiaSession session, TestCase targetEntity,
			AiAssistantItemTestCaseViewData sourceViewData)
		{
			// Steps are not copied field by field here; they are reconciled through the owned-list
			// save after the test case itself is saved.
			targetEntity.Description = sourceViewData.Description;
			targetEntity.Identifier = sourceViewData.Identifier;
			targetEntity.Instance.Name = sourceViewData.Name;
			targetEntity.Instance.GeneratedAiAssistantId = sourceViewData.GeneratedAiAssistantId;
			targetEntity.PreConditions = sourceViewData.PreConditions;
			targetEntity.PostConditions = sourceViewData.PostConditions;

			// The test case is saved before its steps so that the owned steps refer to a persisted
			// parent.
			session.SaveOrUpdate(targetEntity);

			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.TestCaseSteps,
				sourceViewData.TestCaseSteps);
		}

		/// <summary>
		/// This service method creates an instance of <see cref="TestCase"/>.
		/// </summary>
		/// <param name="session">The current <see cref="RiaSession"/>.</param>
		/// <param name="parentEntity">The optional parent entity.</param>
		/// <returns>A new created entity</returns>
		protected override TestCase CreateEntity(RiaSession session, Object parentEntity)
		{
			TestCase newTestCase = null;
			// The checks run from most to least specific: packages and patterns get their
			// dedicated parent property, and any other element only becomes the instance parent.
			if (parentEntity is IPackage parentAsIPackage)
			{
				newTestCase = new TestCase(session);
				newTestCase.ParentPackage = parentAsIPackage;
			}
			else if (parentEntity is Pattern parentAsPattern)
			{
				newTestCase = new TestCase(session);
				newTestCase.ParentAsPattern = parentAsPattern;
			}
			else if (parentEntity is IElement parentAsIElement)
			{
				newTestCase = new TestCase(session);
				newTestCase.Instance.Parent = parentAsIElement;
			}
			else if (parentEntity == null)
			{
				newTestCase = new TestCase(session);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				newTestCase = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return newTestCase;
		}

	}
}
