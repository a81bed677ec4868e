using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDataServices
{
	/// <summary>
	/// Contains service methods for the view data <see cref="AiAssistantItemTestCaseStepViewData"/>.
	/// </summary>
	public class AiAssistantItemTestCaseStepViewDataService : EntityViewDataServiceBase<AiAssistantItemTestCaseStepViewData, TestCaseStep>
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
		protected override void CopyFromEntity(RiaSession session, AiAssistantItemTestCaseStepViewData resultViewData, Object parentEntity, TestCaseStep sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				// Step text and name are copied unconditionally, while position data is set only
				// when an element position exists.
				resultViewData.StepDescription = sourceEntity.StepDescription;
				resultViewData.Name = sourceEntity.Instance.Name;

				if (sourceEntity.Instance.ElementPosition != null)
				{
					resultViewData.ElementPositionId = EntityService.GetEntityId(session, sourceEntity.Instance.ElementPosition);
					resultViewData.Position = sourceEntity.Instance.ElementPosition.Position;
				}
				if (sourceEntity.ParentTestCase != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentTestCase);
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
		/// <exception cref="MultiUserException">Is thrown if the id of the element position is not equal to the element position element.</exception>
		protected override void CopyToEntity(RiaSession session, TestCaseStep targetEntity, AiAssistantItemTestCaseStepViewData sourceViewData)
		{
			targetEntity.StepDescription = sourceViewData.StepDescription;
			targetEntity.Instance.Name = sourceViewData.Name;
			// This takes the id of the position currently stored on the entity, which is compared
			// with the id the client sent.
			EntityId sourceElementPositionId = targetEntity.Instance.ElementPosition == null ? null : EntityService.GetEntityId(session, targetEntity.Instance.ElementPosition);

			// A null id from the client clears the position.
			if (sourceViewData.ElementPositionId == null)
			{
				targetEntity.Instance.ElementPosition = null;
			}
			else if (!sourceViewData.ElementPositionId.EqualsIgnoreVersion(sourceElementPositionId))
			{
				targetEntity.Instance.ElementPosition = EntityService.QueryEntity<ElementPosition>(session, sourceViewData.ElementPositionId);
			}
			else if (sourceViewData.ElementPositionId == sourceElementPositionId)
			{
				targetEntity.Instance.ElementPosition.Position = sourceViewData.Position;
				session.SaveOrUpdate(targetEntity.Instance.ElementPosition);
			}
			else
			{
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}

			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// This service method creates an instance of <see cref="TestCaseStep"/>.
		/// </summary>
		/// <param name="session">The current <see cref="RiaSession"/>.</param>
		/// <param name="parentEntity">The optional parent entity.</param>
		/// <returns>A new created entity</returns>
		protected override TestCaseStep CreateEntity(RiaSession session, Object parentEntity)
		{
			TestCaseStep testCaseStep = null;
			// A test case parent sets ParentTestCase; any other element only becomes the instance
			// parent.
			if (parentEntity is TestCase)
			{
				TestCase parentAsTestCase = (TestCase)parentEntity;
				testCaseStep = new TestCaseStep(session);
				testCaseStep.ParentTestCase = parentAsTestCase;
			}
			else if (parentEntity is IElement)
			{
				IElement parentAsIElement = (IElement)parentEntity;
				testCaseStep = new TestCaseStep(session);
				testCaseStep.Instance.Parent = parentAsIElement;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				testCaseStep = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return testCaseStep;
		}
	}
}
