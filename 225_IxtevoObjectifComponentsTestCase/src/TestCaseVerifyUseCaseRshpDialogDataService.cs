/*
 * Fills a dialog view data for a TestCaseVerifyUseCaseRshp with per-user tab position settings,
 * note, name, owner id and a nested ElementViewData built through ViewDataServiceFactory from the
 * relationship's underlying Instance. On save, CopyToEntity stores the tab settings, copies note
 * and name back, lets the factory update the element part and saves the relationship. CreateEntity
 * attaches a new relationship to a TestCase or an IElement parent, or first unwraps a domain
 * entity wrapper.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDataServices
{
    public class TestCaseVerifyUseCaseRshpDialogDataService : EntityViewDataServiceBase<TestCaseVerifyUseCaseRshpDialogData, TestCaseVerifyUseCaseRshp>
    {
        protected override void CopyFromEntity(RiaSession session, TestCaseVerifyUseCaseRshpDialogData resultViewData, Object parentEntity, TestCaseVerifyUseCaseRshp sourceEntity,
                                    Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Tab settings are loaded before the null check, so both new and existing dialogs get
            // them, keyed by the database user and the view data's runtime type.
            DatabaseUser databaseUser = session.GetDatabaseUser();
            resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, databaseUser, resultViewData.GetType());

            if (sourceEntity != null)
            {
                // Grandchild counts are requested only for the top-level call at depth 1, using
                // the entity's id; their result is not stored in the view data here.
                if (depth == 1)
                {
                    EntityId entityId = session.GetEntityId(sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }

                resultViewData.Note = sourceEntity.Note;
                resultViewData.Name = sourceEntity.Instance.Name;

                // The element section is built from the underlying Instance, passing the same
                // entity type, depth and filter on to the factory.
                resultViewData.Element =
                    ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity.Instance, entityType, depth, filter);

                if (sourceEntity.ParentTestCase != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.ParentTestCase);
                }
            }
            else
            {
                // For a new dialog, the owner id and the initial element section both come from
                // parentEntity.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
                }

                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(
                    session,
                    parentEntity,
                    entityType,
                    depth,
                    filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, TestCaseVerifyUseCaseRshp targetEntity, TestCaseVerifyUseCaseRshpDialogData sourceViewData)
        {
            // Tab settings are saved first, before any entity field is written.
            SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());

            targetEntity.Note = sourceViewData.Note;
            targetEntity.Instance.Name = sourceViewData.Name;

            // A null Element leaves the underlying element untouched instead of clearing it.
            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
            }

            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Same parent resolution as the link service: a TestCase sets ParentTestCase, an IElement
        /// sets Instance.Parent, and a domain wrapper is unwrapped and resolved again; any other
        /// type gives null.
        /// </summary>
        protected override TestCaseVerifyUseCaseRshp CreateEntity(RiaSession session, object parentEntity)
        {
            TestCaseVerifyUseCaseRshp result = null;
            if (parentEntity is TestCase)
            {
                TestCase parentTestCase = (TestCase)parentEntity;
                result = new TestCaseVerifyUseCaseRshp(session);
                result.ParentTestCase = parentTestCase;
            }
            else if (parentEntity is IElement)
            {
                IElement parentElement = (IElement)parentEntity;
                result = new TestCaseVerifyUseCaseRshp(session);
                result.Instance.Parent = parentElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }
    }
}
