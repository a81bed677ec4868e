/*
 * Maps TestCaseAttachRship, a link between a test case and a file product, to and from
 * TestCaseAttachRshipViewData, for both live entities and revisions. Reading copies the test case
 * id and the file product's id, name, checkout user, stereotype and state, and for live entities
 * also the owning test case. Writing resolves the two ids back to entities and saves the
 * relationship. Creation runs through the three-argument CreateEntity, which builds the
 * relationship under its parent with the two-argument overload and sets a default name and
 * stereotype. It also fills an empty test case id from a TestCase parent, which CopyToEntity later
 * reads.
 */
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDataServices
{
    using System;
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
    using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDataServices;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    /// <summary>
    /// Implements the data service for TestCaseAttachRshipViewData
    /// </summary>
    public class TestCaseAttachRshipViewDataService : EntityAndRevisionViewDataServiceBase<TestCaseAttachRshipViewData, TestCaseAttachRship, TestCaseAttachRshipRevision>
    {
        /// <summary>
        /// Every optional reference is null-checked before use, so a relationship without a test
        /// case, file product, checkout user, stereotype or state simply leaves those fields at
        /// their defaults.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, TestCaseAttachRshipViewData resultViewData, object parentEntity, TestCaseAttachRship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                if (sourceEntity.TestCase != null)
                {
                    resultViewData.ClientTestCaseId = EntityService.GetEntityId(session, sourceEntity.TestCase);
                }
                if (sourceEntity.FileProduct != null)
                {
                    resultViewData.ServerFileProductId = EntityService.GetEntityId(session, sourceEntity.FileProduct);
                    // Name and id of the checkout user are copied only when the file product is
                    // checked out; otherwise both fields stay unset.
                    if (sourceEntity.FileProduct.CheckOutUser != null)
                    {
                        resultViewData.FileProductCheckOutUserFullName = sourceEntity.FileProduct.CheckOutUser.FullName;
                        resultViewData.FileProductCheckOutUserId = EntityService.GetEntityId(session, sourceEntity.FileProduct.CheckOutUser);
                    }
                    resultViewData.FileProductName = sourceEntity.FileProduct.Name;
                    if (sourceEntity.FileProduct.StereoType != null)
                    {
                        resultViewData.FileProductStereoTypeId = EntityService.GetEntityId(session, sourceEntity.FileProduct.StereoType);
                        resultViewData.FileProductStereoTypeName = sourceEntity.FileProduct.StereoType.Name;
                    }
                    if (sourceEntity.FileProduct.CurrentState != null)
                    {
                        resultViewData.FileProductCurrentStateIcon = sourceEntity.FileProduct.CurrentState.Icon;
                        resultViewData.FileProductCurrentStateId = EntityService.GetEntityId(session, sourceEntity.FileProduct.CurrentState);
                        resultViewData.FileProductCurrentStateName = sourceEntity.FileProduct.CurrentState.Name;
                    }
                }
                // Owner comes from ParentTestCase, separate from TestCase; with no source entity
                // the passed-in parent is used instead.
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
            }
        }
    
        /// <summary>
        /// Builds the relationship under its parent with the two-argument overload, then applies
        /// defaults. That overload returns null for an unrecognised parent, and the next lines
        /// would then throw on resultEntity.
        /// </summary>
        protected override TestCaseAttachRship CreateEntity(RiaSession session, object parentEntity, TestCaseAttachRshipViewData sourceViewData)
        {
            TestCaseAttachRship resultEntity = CreateEntity(session, parentEntity);
    
            // A new relationship gets an empty name and the session's global stereotype for
            // TestCaseAttachRship.
            resultEntity.Name = string.Empty;
            resultEntity.StereoType = session.GetGlobalStereoTypeByType(typeof(TestCaseAttachRship));
            // Only an empty id is filled, so a test case chosen by the client wins over the
            // parent. If the id is empty and the parent is not a TestCase, it stays null.
            if (sourceViewData.ClientTestCaseId == null)
            {
                if (parentEntity is TestCase)
                {
                    sourceViewData.ClientTestCaseId = EntityService.GetEntityId(session, parentEntity);
                }
            }
            return resultEntity;
        }
    
    
        /// <summary>
        /// Same field mapping as CopyFromEntity, but no OwnerEntityId is set, and a null revision
        /// leaves the view data untouched.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, TestCaseAttachRshipViewData resultViewData, object parentEntity, TestCaseAttachRshipRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                if (sourceEntity.TestCase != null)
                {
                    resultViewData.ClientTestCaseId = EntityService.GetEntityId(session, sourceEntity.TestCase);
                }
                if (sourceEntity.FileProduct != null)
                {
                    resultViewData.ServerFileProductId = EntityService.GetEntityId(session, sourceEntity.FileProduct);
                    if (sourceEntity.FileProduct.CheckOutUser != null)
                    {
                        resultViewData.FileProductCheckOutUserFullName = sourceEntity.FileProduct.CheckOutUser.FullName;
                        resultViewData.FileProductCheckOutUserId = EntityService.GetEntityId(session, sourceEntity.FileProduct.CheckOutUser);
                    }
                    resultViewData.FileProductName = sourceEntity.FileProduct.Name;
                    if (sourceEntity.FileProduct.StereoType != null)
                    {
                        resultViewData.FileProductStereoTypeId = EntityService.GetEntityId(session, sourceEntity.FileProduct.StereoType);
                        resultViewData.FileProductStereoTypeName = sourceEntity.FileProduct.StereoType.Name;
                    }
                    if (sourceEntity.FileProduct.CurrentState != null)
                    {
                        resultViewData.FileProductCurrentStateIcon = sourceEntity.FileProduct.CurrentState.Icon;
                        resultViewData.FileProductCurrentStateId = EntityService.GetEntityId(session, sourceEntity.FileProduct.CurrentState);
                        resultViewData.FileProductCurrentStateName = sourceEntity.FileProduct.CurrentState.Name;
                    }
                }
            }
        }
    
        /// <summary>
        /// Both references are overwritten on every save from the view data ids, so the view data
        /// must carry the intended test case and file product ids. The entity is then handed to
        /// session.SaveOrUpdate.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, TestCaseAttachRship targetEntity, TestCaseAttachRshipViewData sourceViewData)
        {
            targetEntity.TestCase = EntityService.QueryEntity<TestCase>(session, sourceViewData.ClientTestCaseId);
            targetEntity.FileProduct = EntityService.QueryEntity<FileProduct>(session, sourceViewData.ServerFileProductId);
            session.SaveOrUpdate(targetEntity);
        }
    
        /// <summary>
        /// Chooses how to attach a new relationship from the parent's runtime type. A TestCase
        /// parent is tested first, so it always takes the ParentTestCase path. A non-wrapper parent
        /// of another type returns null, and a null parent fails both type tests and throws
        /// NullReferenceException at GetType().
        /// </summary>
        protected override TestCaseAttachRship CreateEntity(RiaSession session, object parentEntity)
        {
            TestCaseAttachRship resultEntity = null;
            if (parentEntity is TestCase)
            {
                TestCase owner = parentEntity as TestCase;
                resultEntity = new TestCaseAttachRship(session);
                resultEntity.ParentTestCase = owner;
            }
            else if (parentEntity is IElement)
            {
                IElement parent = (IElement)parentEntity;
                resultEntity = new TestCaseAttachRship(session);
                // For a generic element parent the link is made on the underlying Instance rather
                // than through ParentTestCase.
                resultEntity.Instance.Parent = parent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Unwraps a domain wrapper and retries with the inner instance; for example a
                // wrapper around an IElement ends up in the previous branch on the second pass.
                resultEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return resultEntity;
        }
    }
}
