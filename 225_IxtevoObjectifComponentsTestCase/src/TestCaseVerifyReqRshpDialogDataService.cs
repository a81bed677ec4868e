using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDataServices
{
	/// <summary>
	/// Service to copy data of entity TestCaseVerifyReqRshp
	/// to and from TestCaseVerifyReqRshpDialogData
	/// </summary>
	public class TestCaseVerifyReqRshpDialogDataService : EntityViewDataServiceBase<TestCaseVerifyReqRshpDialogData, TestCaseVerifyReqRshp>
	{
		#region Internal functions

		/// <summary>
		/// copies all non-sub-object data from the sourceEntity argument into the resultViewData argument
		/// </summary>
		/// <param name="session">current session</param>
		/// <param name="resultViewData">target viewdata</param>
		/// <param name="parentEntity">copied from parent</param>
		/// <param name="sourceEntity">source entity to copy from</param>
		/// <param name="entityType">concrete type of entity</param>
		/// <param name="depth">tree depth of the element below its parent</param>
		/// <param name="filter">expression, that says whether the element should be part of the tree</param>
		protected override void CopyFromEntity(RiaSession session, TestCaseVerifyReqRshpDialogData resultViewData,
			object parentEntity, TestCaseVerifyReqRshp sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Same clamping as in the link service: the child depth never drops below 0.
			int childDepth = Math.Max(0, depth - 1);
			// The tab position settings are read for every call, with or without a source entity,
			// per database user and view data type.
			if (true)
			{
				// if a tab is specified in the settings => store it on the viewdata
				DatabaseUser databaseUser = session.GetDatabaseUser();
				resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, databaseUser, resultViewData.GetType());
			}

			if (sourceEntity != null)
			{
				if (depth == 1)
				{
					// for a depth of 1, calculate the grand child counts in order to optimize the number of database round trips
					EntityId ownerId = EntityService.GetEntityId(session, sourceEntity);
					// These counts are computed but not handed on to any child query here.
					GrandChildCounts grandChildCounts = GetGrandChildCounts(session, ownerId);
				}

				// copy all non-sub-object data from sourceEntity to the resultViewData
				resultViewData.Name = sourceEntity.Instance.Name;
				resultViewData.Note = sourceEntity.Note;
				// The element view data is loaded at the same depth, not childDepth, because it
				// describes this relationship's own instance rather than a child.
				resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(
					session, sourceEntity.Instance, entityType, depth, filter);

				if (sourceEntity.ParentTestCase != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentTestCase);
				}
			}
			else
			{
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				// get EntityViewData for an unsaved parent
				resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(
					session, parentEntity, entityType, depth, filter);
			}
		}

		/// <summary>
		/// copies non-sub-object data from the sourceViewData argument into the targetEntity argument
		/// </summary>
		/// <param name="session">current session</param>
		/// <param name="targetEntity">target entity</param>
		/// <param name="sourceViewData">source viewdata to copy from</param>
		protected override void CopyToEntity(RiaSession session, TestCaseVerifyReqRshp targetEntity, TestCaseVerifyReqRshpDialogData sourceViewData)
		{

			// Settings are written before the entity fields, so they are stored even if a later
			// step throws.
			if (true)
			{
				// the tab position setting must be preserved within the user settings => store it within the user settings as xml
				SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());
			}

			// copy non-sub-object data from sourceViewData to targetEntity
			targetEntity.Instance.Name = sourceViewData.Name;
			targetEntity.Note = sourceViewData.Note;
			// A null element leaves the instance's element data untouched; Name and Note are still
			// written.
			if (sourceViewData.Element != null)
			{
				ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
			}

			// Save target entity if it has become persistent by having its first sub entity created.
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// creates a new entity with the parent given by parentEntity
		/// </summary>
		/// <param name="session">current session</param>
		/// <param name="parentEntity">the parent entity for the newly to create entity</param>
		protected override TestCaseVerifyReqRshp CreateEntity(RiaSession session, object parentEntity)
		{
			TestCaseVerifyReqRshp result = null;

			// A TestCase parent is checked before IElement so it becomes ParentTestCase rather
			// than a plain tree parent.
			if (parentEntity is TestCase)
			{
				TestCase parentTestCase = (TestCase)parentEntity;

				result = new TestCaseVerifyReqRshp(session);
				result.ParentTestCase = parentTestCase;
			}
			else if (parentEntity is IElement)
			{
				IElement parentElement = (IElement)parentEntity;

				result = new TestCaseVerifyReqRshp(session);
				result.Instance.Parent = parentElement;
			}
			else if (typeof (IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return result;
		}

		#endregion
	}
}
