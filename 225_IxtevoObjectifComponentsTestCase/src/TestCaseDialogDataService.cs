/*
 * Maps a test case, or one of its stored revisions, to and from the view data of its edit dialog,
 * and creates new test cases under a parent. CopyFromEntity and CopyFromEntityRevision fill the
 * same scalar fields and child collections. Each child collection is first passed through GetItems
 * with its property name and the filter, then converted to view data by ViewDataServiceFactory at
 * the caller's depth. CopyToEntity runs the other way: it gives an unsaved test case a generated
 * identifier, writes the scalars and element views back, saves the test case, and then saves each
 * owned child list against it. CreateEntity picks the parent relation from the runtime type of the
 * parent object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDataServices
{
    /// <summary>
    /// Plugs TestCaseDialogData into the base service's hooks for both the live TestCase entity and
    /// its TestCaseRevision.
    /// </summary>
    public class TestCaseDialogDataService : EntityAndRevisionViewDataServiceBase<TestCaseDialogData, TestCase,
        TestCaseRevision>
    {
        /// <summary>
        /// With a non-null sourceEntity the dialog is filled from the test case. With null it is a
        /// new dialog, and only the owner id and freshly initialised element views are set, taken
        /// from parentEntity. Dialog settings for the current database user are loaded in both
        /// cases.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, TestCaseDialogData resultViewData, object parentEntity, TestCase sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Clamped at zero, so depth 0 gives 0 rather than -1, and depth 3 gives 2. It is used
            // only by the dialog settings query further down, while child collections keep the
            // full depth.
            var childDepth = Math.Max(0, depth - 1);

            object project = null;
            IEnumerable<TestCase> testCasesFromControlFlow = new List<TestCase>();
            IEnumerable<KeyValuePair<object, Type>> extendingEntities = new List<KeyValuePair<object, Type>>();

            if (sourceEntity != null)
            {
                // Extending entities are loaded only for an existing test case. With a null source
                // the list stays empty, and AdditionalChildren is assigned only in the non-null
                // branch below.
                extendingEntities = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.LoadExtendingEntities<TestCaseDialogData>(session, "AdditionalChildren",
                    sourceEntity, filter);
            }

            var user = session.GetDatabaseUser();
            // Settings are keyed by user and by the runtime type of the view data, so a subclass
            // of TestCaseDialogData gets its own settings. CopyToEntity saves them under the same
            // type key.
            resultViewData.DialogSettings = SettingsServices.GetDialogSettings(session, user, resultViewData.GetType());

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched only when depth is exactly 1. At any other depth,
                // null is passed to every collection query below.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.Description = sourceEntity.Description;
                resultViewData.PreConditions = sourceEntity.PreConditions;
                resultViewData.TestInputs = sourceEntity.TestInputs;
                resultViewData.PostConditions = sourceEntity.PostConditions;
                resultViewData.ExpectedOutputs = sourceEntity.ExpectedOutputs;
                resultViewData.Identifier = sourceEntity.Identifier;
                // Name is read from the underlying Instance element, not from the test case
                // itself, and CopyToEntity writes it back to the same place.
                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.Position = sourceEntity.Position;

                // The value handed to the collection queries below is what GetItems returns, not
                // the raw entity collection. Each call names the property it serves so the filter
                // can be applied per collection.
                var testCaseScenarios = GetItems(session, sourceEntity.TestCaseScenarios, "TestCaseScenarios", filter);
                var testCaseVerifyReqRshps = GetItems(session, sourceEntity.TestCaseVerifyReqRshps, "TestCaseVerifyReqRshps", filter);
                var childTestCaseAttachRships = GetItems(session, sourceEntity.ChildTestCaseAttachRships, "ChildTestCaseAttachRships", filter);
                var testCaseVerifyUseCaseRshps = GetItems(session, sourceEntity.TestCaseVerifyUseCaseRshps, "TestCaseVerifyUseCaseRshps", filter);
                var associatedProjectUsers = GetItems(session, sourceEntity.ChildAssociatedProjectUsers, "ChildAssociatedProjectUsers", filter);
                var testCaseSteps = GetItems(session, sourceEntity.TestCaseSteps, "TestCaseSteps", filter);
                var predecessorTestCases = GetItems(session, sourceEntity.PredecessorTestCases, "PredecessorTestCases", filter);
                var successorTestCases = GetItems(session, sourceEntity.SuccessorTestCases, "SuccessorTestCases", filter);

                // Collections are queried at the same depth as this call, not at childDepth, and
                // all share the one grandChildCounts value, which is null unless depth is 1.
                resultViewData.TestCaseScenarios = ViewDataServiceFactory.QueryViewDataCollection<TestCaseScenarioViewData>(session, testCaseScenarios, depth, filter, grandChildCounts);

                // Element, ElementVariation and ElementDialogHistoryView are all built from the
                // same Instance element, each as a different view data type, and each is passed
                // entityType.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity.Instance, entityType, depth, filter);

                resultViewData.TestCaseVerifyReqRshps = ViewDataServiceFactory.QueryViewDataCollection<TestCaseVerifyReqRshpViewData>(session, testCaseVerifyReqRshps, depth, filter, grandChildCounts);

                resultViewData.ChildTestCaseAttachRships = ViewDataServiceFactory.QueryViewDataCollection<TestCaseAttachRshipViewData>(session, childTestCaseAttachRships, depth, filter, grandChildCounts);

                resultViewData.TestCaseVerifyUseCaseRshps = ViewDataServiceFactory.QueryViewDataCollection<TestCaseVerifyUseCaseRshpViewData>(session, testCaseVerifyUseCaseRshps, depth, filter, grandChildCounts);

                resultViewData.ElementVariation = ViewDataServiceFactory.QueryViewData<ElementVariationViewData>(session, sourceEntity.Instance, entityType, depth, filter);

                resultViewData.AssociatedProjectUsers = ViewDataServiceFactory.QueryViewDataCollection<TestCaseAssociatedProjectUserViewData>(session, associatedProjectUsers, depth, filter, grandChildCounts);

                resultViewData.TestCaseSteps = ViewDataServiceFactory.QueryViewDataCollection<TestCaseDialogTestCaseStepViewData>(session, testCaseSteps, depth, filter, grandChildCounts);

                resultViewData.PredecessorTestCases = ViewDataServiceFactory.QueryViewDataCollection<TestCaseDialogPredecessorTestCasesViewData>(session, predecessorTestCases, depth, filter, grandChildCounts);

                resultViewData.SuccessorTestCases = ViewDataServiceFactory.QueryViewDataCollection<TestCaseDialogSuccessorTestCasesViewData>(session, successorTestCases, depth, filter, grandChildCounts);

                resultViewData.ElementDialogHistoryView = ViewDataServiceFactory.QueryViewData<ElementDialogHistoryViewData>(session, sourceEntity.Instance, entityType, depth, filter);

                // Extending entities go through the same collection query as the typed children,
                // but as plain ViewData.
                resultViewData.AdditionalChildren= ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, extendingEntities, depth, filter, grandChildCounts);

                // A parent package takes precedence, and the pattern parent is used only when
                // there is no package. If neither is set, OwnerEntityId keeps whatever value it
                // already had. These are the two relations CreateEntity sets for package and
                // pattern parents.
                if (sourceEntity.ParentPackage != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentPackage);
                }
                else if (sourceEntity.ParentAsPattern != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                }
            }
            else
            {                
                // For a new test case the owner is the parent passed in. With no parent,
                // OwnerEntityId is left unset, but the three element views are still initialised,
                // with the null parent passed on to InitViewData.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType, depth, filter);
                resultViewData.ElementVariation = ViewDataServiceFactory.InitViewData<ElementVariationViewData>(session, parentEntity, entityType, depth, filter);
                resultViewData.ElementDialogHistoryView = ViewDataServiceFactory.InitViewData<ElementDialogHistoryViewData>(session, parentEntity, entityType, depth, filter);
            }



            if (project != null)
            {
                resultViewData.DialogSettings = ViewDataServiceFactory.QueryViewData<DialogSettingsViewData>(session, project, childDepth, filter);
            }

            // Assigned after both branches, so new and existing test cases alike get this
            // collection. This overload is called without grandchild counts.
            resultViewData.TestCasesFromDeletedControlFlows = ViewDataServiceFactory.QueryViewDataCollection<TestCasesFromDeletedControlFlowsData>(session,
                testCasesFromControlFlow, depth, filter);

        }

        #region Copy To Entity

        /// <summary>
        /// The order of steps matters. The identifier is generated before the scalars are copied,
        /// because the entity's Identifier is taken from the view data afterwards. The test case
        /// itself is saved before its owned child lists are saved against it.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, TestCase targetEntity, TestCaseDialogData sourceViewData)
        {
            // Only a test case that is not yet persistent gets a generated identifier. The result
            // overwrites the dialog's Identifier and then flows into the entity. For a persistent
            // test case, whatever identifier the dialog holds is written back unchanged.
            if (!targetEntity.IsEntityPersistent)
            {
                sourceViewData.Identifier = GenerateIdentifier(session, targetEntity, sourceViewData);
            }

            // save dialog settings
            SettingsServices.UpdateDialogSettings(session, sourceViewData.DialogSettings, sourceViewData.GetType());

            targetEntity.Description = sourceViewData.Description;
            targetEntity.PreConditions = sourceViewData.PreConditions;
            targetEntity.TestInputs = sourceViewData.TestInputs;
            targetEntity.PostConditions = sourceViewData.PostConditions;
            targetEntity.ExpectedOutputs = sourceViewData.ExpectedOutputs;
            targetEntity.Identifier = sourceViewData.Identifier;
            targetEntity.Instance.Name= sourceViewData.Name;
            targetEntity.Position = sourceViewData.Position;

            // Element and ElementVariation are optional, and when one is null the Instance is left
            // as it is for that part. ElementDialogHistoryView is never written back.
            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
            }
            if (sourceViewData.ElementVariation != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.ElementVariation);
            }

            // save entity
            session.SaveOrUpdate(targetEntity);

            // save owned entities
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.TestCaseScenarios, sourceViewData.TestCaseScenarios);
            // Each owned list is reconciled against the matching entity collection. The pairs
            // mirror those read in CopyFromEntity, for example AssociatedProjectUsers with
            // ChildAssociatedProjectUsers.
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.TestCaseVerifyReqRshps, sourceViewData.TestCaseVerifyReqRshps);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ChildTestCaseAttachRships, sourceViewData.ChildTestCaseAttachRships);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.TestCaseVerifyUseCaseRshps, sourceViewData.TestCaseVerifyUseCaseRshps);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ChildAssociatedProjectUsers,
                sourceViewData.AssociatedProjectUsers);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.TestCaseSteps,
                sourceViewData.TestCaseSteps);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.PredecessorTestCases,
                sourceViewData.PredecessorTestCases);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.SuccessorTestCases,
                sourceViewData.SuccessorTestCases);

        }
        #endregion
        #region Create and Delete

        /// <summary>
        /// Builds a new, unsaved TestCase attached to parentEntity according to its type. Wrapper
        /// parents are unwrapped first, and a parent of any other type yields null.
        /// </summary>
        protected override TestCase CreateEntity(RiaSession session, object parentEntity)
        {
            TestCase entity = null;


            // The order of the checks matters. A parent that is both an IPackage and an IElement
            // becomes ParentPackage and never the Instance parent. A parent matching none of the
            // branches yields null. A null parent gives a test case without a parent.
            if (parentEntity is IPackage)
            {
                var package = (IPackage)parentEntity;
                entity = new TestCase(session)
                {
                    ParentPackage = package
                };
            }
            else if (parentEntity is Pattern)
            {
                var pattern = (Pattern)parentEntity;
                entity = new TestCase(session)
                {
                    ParentAsPattern  = pattern
                };
            }
            else if (parentEntity is IElement)
            {
                // An element parent becomes the parent of the test case's Instance, rather than a
                // package or pattern relation on the test case.
                var parentPackage = (IElement)parentEntity;
                entity = new TestCase(session)
                {
                    Instance =
                    {
                        Parent = parentPackage
                    }
                };
            }
            else if (parentEntity == null)
            {
                entity = new TestCase(session);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The wrapper check comes after the IPackage, Pattern and IElement checks, so a
                // wrapper that itself matches one of those takes that branch instead. Otherwise
                // the method recurses on the wrapped instance: a wrapper around a package ends in
                // the IPackage branch, and one whose instance matches nothing returns null.
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            // Null is returned when no branch matched, so callers receive null rather than an
            // exception.
            return entity;
        }
        #endregion

        #region CopyFromEntityRevision

        /// <summary>
        /// Maps a stored revision the same way CopyFromEntity maps a live test case, with fewer
        /// steps. No dialog settings are read for the user and no owner id is set. A null revision
        /// leaves every field untouched except the deleted-control-flow list.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, TestCaseDialogData resultViewData, object parentEntity, TestCaseRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // Clamped at zero in the same way as in CopyFromEntity, and used only for the dialog
            // settings query.
            var childDepth = Math.Max(0, depth - 1);

            object project = null;
            IEnumerable<TestCaseRevision> testCasesFromControlFlow = new List<TestCaseRevision>();
            IEnumerable<KeyValuePair<object, Type>> extendingEntities = new List<KeyValuePair<object, Type>>();

            if (sourceEntity != null)
            {
                extendingEntities = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.LoadExtendingEntities<TestCaseDialogData>(session, "AdditionalChildren",
                    sourceEntity, filter);
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    // The id looked up here belongs to the revision object itself, so the
                    // grandchild counts come from the revision rather than the live test case.
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.Description = sourceEntity.Description;
                resultViewData.PreConditions = sourceEntity.PreConditions;
                resultViewData.TestInputs = sourceEntity.TestInputs;
                resultViewData.PostConditions = sourceEntity.PostConditions;
                resultViewData.ExpectedOutputs = sourceEntity.ExpectedOutputs;
                resultViewData.Identifier = sourceEntity.Identifier;
                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.Position = sourceEntity.Position;

                var testCaseScenarios = GetItems(session, sourceEntity.TestCaseScenarios, "TestCaseScenarios", filter);
                var testCaseVerifyReqRshps = GetItems(session, sourceEntity.TestCaseVerifyReqRshps, "TestCaseVerifyReqRshps", filter);
                var childTestCaseAttachRships = GetItems(session, sourceEntity.ChildTestCaseAttachRships, "ChildTestCaseAttachRships", filter);
                var testCaseVerifyUseCaseRshps = GetItems(session, sourceEntity.TestCaseVerifyUseCaseRshps, "TestCaseVerifyUseCaseRshps", filter);
                var associatedProjectUsers = GetItems(session, sourceEntity.ChildAssociatedProjectUsers, "ChildAssociatedProjectUsers", filter);
                var testCaseSteps = GetItems(session, sourceEntity.TestCaseSteps, "TestCaseSteps", filter);
                var predecessorTestCases = GetItems(session, sourceEntity.PredecessorTestCases, "PredecessorTestCases", filter);
                var successorTestCases = GetItems(session, sourceEntity.SuccessorTestCases, "SuccessorTestCases", filter);

                resultViewData.TestCaseScenarios = ViewDataServiceFactory.QueryViewDataCollection<TestCaseScenarioViewData>(session, testCaseScenarios, depth, filter, grandChildCounts);

                // Unlike in CopyFromEntity, the three element views of a revision are queried
                // without an entity type argument.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity.Instance, depth, filter);

                resultViewData.TestCaseVerifyReqRshps = ViewDataServiceFactory.QueryViewDataCollection<TestCaseVerifyReqRshpViewData>(session, testCaseVerifyReqRshps, depth, filter, grandChildCounts);

                resultViewData.ChildTestCaseAttachRships = ViewDataServiceFactory.QueryViewDataCollection<TestCaseAttachRshipViewData>(session, childTestCaseAttachRships, depth, filter, grandChildCounts);

                resultViewData.TestCaseVerifyUseCaseRshps = ViewDataServiceFactory.QueryViewDataCollection<TestCaseVerifyUseCaseRshpViewData>(session, testCaseVerifyUseCaseRshps, depth, filter, grandChildCounts);

                resultViewData.ElementVariation = ViewDataServiceFactory.QueryViewData<ElementVariationViewData>(session, sourceEntity.Instance, depth, filter);

                resultViewData.AssociatedProjectUsers = ViewDataServiceFactory.QueryViewDataCollection<TestCaseAssociatedProjectUserViewData>(session, associatedProjectUsers, depth, filter, grandChildCounts);

                resultViewData.TestCaseSteps = ViewDataServiceFactory.QueryViewDataCollection<TestCaseDialogTestCaseStepViewData>(session, testCaseSteps, depth, filter, grandChildCounts);

                resultViewData.PredecessorTestCases = ViewDataServiceFactory.QueryViewDataCollection<TestCaseDialogPredecessorTestCasesViewData>(session, predecessorTestCases, depth, filter, grandChildCounts);

                resultViewData.SuccessorTestCases = ViewDataServiceFactory.QueryViewDataCollection<TestCaseDialogSuccessorTestCasesViewData>(session, successorTestCases, depth, filter, grandChildCounts);

                resultViewData.ElementDialogHistoryView = ViewDataServiceFactory.QueryViewData<ElementDialogHistoryViewData>(session, sourceEntity.Instance, depth, filter);

                resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, extendingEntities, depth, filter, grandChildCounts);
            
            }

            if (project != null)
            {
                resultViewData.DialogSettings = ViewDataServiceFactory.QueryViewData<DialogSettingsViewData>(session, project, childDepth, filter);
            }

            // As in CopyFromEntity, this is queried whether or not a revision was given, without
            // grandchild counts.
            resultViewData.TestCasesFromDeletedControlFlows = ViewDataServiceFactory.QueryViewDataCollection<TestCasesFromDeletedControlFlowsData>(session,
                testCasesFromControlFlow, depth, filter);
        }
        #endregion

        /// <summary>
        /// Looks up the stereotype whose id is held by the dialog's Element view, then asks
        /// IdentifierGeneration for an identifier for the test case's Instance under that
        /// stereotype. It reads sourceViewData.Element without a null check, so a null Element
        /// throws a NullReferenceException here.
        /// </summary>
        private static string GenerateIdentifier(RiaSession session, TestCase testCase, TestCaseDialogData sourceViewData)
        {
            var aStereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.Element.StereoTypeId);
            var generatedIdentifier = IdentifierGeneration.GenerateIdentifier(session, aStereoType, testCase.Instance, true);
            return generatedIdentifier;
        }
    }

}
