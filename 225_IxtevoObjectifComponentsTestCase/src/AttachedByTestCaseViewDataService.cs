/*
 * Fills AttachedByTestCaseViewData from a test-case attachment relationship, either the live
 * entity or a revision of it, copying the linked test case's id, name, stereotype and current
 * state. The static LoadExtendingEntities feeds the "Attachments" extension point of the file
 * product dialog. It yields each relationship of the parent paired with AttachedByTestCaseViewData
 * as the view data type that should present it. Whether it reads live or revision relationships
 * depends on whether the parent is a FileProduct or a FileProductRevision. The entity copy also
 * records the owning test case, while the revision copy leaves OwnerEntityId unset.
 */
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDataServices
{
    using System;
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
    using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    /// <summary>
    /// Implements the data service for AttachedByTestCaseViewData
    /// </summary>
    public class AttachedByTestCaseViewDataService : EntityAndRevisionViewDataServiceBase<AttachedByTestCaseViewData, TestCaseAttachRship, TestCaseAttachRshipRevision>
    {
        /// <summary>
        /// Each optional reference (test case, stereotype, current state) is null-checked before it
        /// is read, so a missing one leaves its view data fields at their defaults instead of
        /// clearing or failing the whole copy.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, AttachedByTestCaseViewData resultViewData, object parentEntity, TestCaseAttachRship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // Ids come from EntityService, while name, stereotype and state are read through
                // the test case's Instance.
                if (sourceEntity.TestCase != null)
                {
                    resultViewData.TestCaseId = EntityService.GetEntityId(session, sourceEntity.TestCase);
                    resultViewData.TestCaseName = sourceEntity.TestCase.Instance.Name;
                    if (sourceEntity.TestCase.Instance.StereoType != null)
                    {
                        resultViewData.TestCaseStereoTypeId = EntityService.GetEntityId(session, sourceEntity.TestCase.Instance.StereoType);
                        resultViewData.TestCaseStereoTypeName = sourceEntity.TestCase.Instance.StereoType.Name;
                    }
                    if (sourceEntity.TestCase.Instance.CurrentState != null)
                    {
                        resultViewData.TestCaseCurrentStateIcon = sourceEntity.TestCase.Instance.CurrentState.Icon;
                        resultViewData.TestCaseCurrentStateId = EntityService.GetEntityId(session, sourceEntity.TestCase.Instance.CurrentState);
                        resultViewData.TestCaseCurrentStateName = sourceEntity.TestCase.Instance.CurrentState.Name;
                    }
                }
                // The owner id comes from ParentTestCase, a separate reference from TestCase, so
                // the two view data ids need not be set together.
                if (sourceEntity.ParentTestCase != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentTestCase);
                }
            }
            else
            {
                // With no source entity, only the owner id can be filled, taken from whatever
                // parent object the caller passed; a null parent leaves every field unset.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }
    
    
        /// <summary>
        /// Mirrors the test case part of CopyFromEntity but sets no OwnerEntityId in any branch,
        /// and does nothing at all when sourceEntity is null.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, AttachedByTestCaseViewData resultViewData, object parentEntity, TestCaseAttachRshipRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                if (sourceEntity.TestCase != null)
                {
                    resultViewData.TestCaseId = EntityService.GetEntityId(session, sourceEntity.TestCase);
                    resultViewData.TestCaseName = sourceEntity.TestCase.Instance.Name;
                    if (sourceEntity.TestCase.Instance.StereoType != null)
                    {
                        resultViewData.TestCaseStereoTypeId = EntityService.GetEntityId(session, sourceEntity.TestCase.Instance.StereoType);
                        resultViewData.TestCaseStereoTypeName = sourceEntity.TestCase.Instance.StereoType.Name;
                    }
                    if (sourceEntity.TestCase.Instance.CurrentState != null)
                    {
                        resultViewData.TestCaseCurrentStateIcon = sourceEntity.TestCase.Instance.CurrentState.Icon;
                        resultViewData.TestCaseCurrentStateId = EntityService.GetEntityId(session, sourceEntity.TestCase.Instance.CurrentState);
                        resultViewData.TestCaseCurrentStateName = sourceEntity.TestCase.Instance.CurrentState.Name;
                    }
                }
            }
        }

        /// <summary>
        /// The parent view data type is matched by its full name string, so renaming that dialog
        /// type silently stops this match. Being an iterator, nothing is queried until the result
        /// is enumerated. A parent that is neither a FileProduct nor a FileProductRevision yields
        /// an empty sequence.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.FileProductDialogViewData" && extensionPointName == "Attachments")
            {
                var castedParent = parentEntity as FileProduct;
                if (castedParent != null)
                {
                    // The file product's relationships, the "TestCaseAttachRships" name and the
                    // caller's filter are handed to GetItems, and each returned item is paired
                    // with the view data type.
                    foreach (var item in GetItems<TestCaseAttachRship>(session, castedParent.GetTestCaseAttachRships(session), "TestCaseAttachRships", filter))
                    {
                        yield return new KeyValuePair<object, Type>(item, typeof (AttachedByTestCaseViewData));
                    }
                }
            }
            // Same condition as the block above; only the parent's runtime type decides which of
            // the two blocks produces items.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.FileProductDialogViewData" && extensionPointName == "Attachments")
            {
                var castedParent = parentEntity as FileProductRevision;
                if (castedParent != null)
                {
                    // Revision relationships are presented with the same view data type as live
                    // ones, so one AttachedByTestCaseViewData shape serves both.
                    foreach (var item in GetItems<TestCaseAttachRshipRevision>(session, castedParent.GetTestCaseAttachRships(session), "TestCaseAttachRships", filter))
                    {
                        yield return new KeyValuePair<object, Type>(item, typeof (AttachedByTestCaseViewData));
                    }
                }
            }
        }
    }
}
