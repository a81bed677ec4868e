/*
 * Maps a "verifies requirement" relationship between a test case and a requirement to and from its
 * view data. The relationship's Instance holds the test case as ClientElement and the requirement
 * as ServerElement. The two read methods copy ids, the requirement name and stereotype data from
 * these; only the entity path also records the owning test case. CopyToEntity writes the dialog's
 * values back, filling defaults, resolving ids through EntityService and saving through the
 * session. CreateEntity attaches a new relationship to a test case, to an element, or to the
 * element inside a domain entity wrapper.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDataServices
{
    public class TestCaseVerifyReqRshpViewDataService : EntityAndRevisionViewDataServiceBase<TestCaseVerifyReqRshpViewData, TestCaseVerifyReqRshp, TestCaseVerifyReqRshpRevision>
    {
        protected override void CopyFromEntity(RiaSession session, TestCaseVerifyReqRshpViewData resultViewData, object parentEntity, TestCaseVerifyReqRshp sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                if (sourceEntity.Instance.ServerElement != null && sourceEntity.Instance.ServerElement.StereoType != null)
                {
                    // The hierarchy is read only when the requirement has a StereoType, like the id
                    // and name below.
                    resultViewData.RequirementStereoTypeHierarchy = sourceEntity.Instance.ServerElement.StereoType.GetStereoTypeHierarchy(session);
                }
            }
            if (sourceEntity != null)
            {
                if (sourceEntity.Instance.ClientElement != null)
                {
                    resultViewData.TestCaseId = EntityService.GetEntityId(session, sourceEntity.Instance.ClientElement);
                }
                if (sourceEntity.Instance.ServerElement != null)
                {
                    resultViewData.RequirementId = EntityService.GetEntityId(session, sourceEntity.Instance.ServerElement);
                    resultViewData.RequirementName = sourceEntity.Instance.ServerElement.Name;
                    if (null != sourceEntity.Instance.ServerElement.StereoType)
                    {
                        resultViewData.RequirementStereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.ServerElement.StereoType);
                        resultViewData.RequirementStereoTypeName = sourceEntity.Instance.ServerElement.StereoType.Name;
                    }
                }
                // OwnerEntityId comes only from ParentTestCase; if that is null it stays unset
                // even though a source entity exists.
                if (sourceEntity.ParentTestCase != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentTestCase);
                }
            }
            else
            {
                // With no relationship, the owner falls back to parentEntity; if that is null,
                // nothing is set.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

        /// <summary>
        /// Reads the same fields as CopyFromEntity, but from a revision and without the owner step,
        /// so OwnerEntityId is never set here.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, TestCaseVerifyReqRshpViewData resultViewData, object parentEntity, TestCaseVerifyReqRshpRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                if (sourceEntity.Instance.ServerElement != null && sourceEntity.Instance.ServerElement.StereoType != null)
                {
                    resultViewData.RequirementStereoTypeHierarchy = sourceEntity.Instance.ServerElement.StereoType.GetStereoTypeHierarchy(session);
                }
            }
            if (sourceEntity != null)
            {
                if (sourceEntity.Instance.ClientElement != null)
                {
                    resultViewData.TestCaseId = EntityService.GetEntityId(session, sourceEntity.Instance.ClientElement);
                }
                if (sourceEntity.Instance.ServerElement != null)
                {
                    resultViewData.RequirementId = EntityService.GetEntityId(session, sourceEntity.Instance.ServerElement);
                    resultViewData.RequirementName = sourceEntity.Instance.ServerElement.Name;
                    if (null != sourceEntity.Instance.ServerElement.StereoType)
                    {
                        resultViewData.RequirementStereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.ServerElement.StereoType);
                        resultViewData.RequirementStereoTypeName = sourceEntity.Instance.ServerElement.StereoType.Name;
                    }
                }
            }
        }

        /// <summary>
        /// Order matters: defaults are filled first, then the test case link, then the requirement
        /// link, and only then is the relationship saved.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, TestCaseVerifyReqRshp targetEntity, TestCaseVerifyReqRshpViewData sourceViewData)
        {
            // When neither the entity nor the view data names a test case, the parent test case's
            // id is written into the view data so the ClientElement lookup below has an id to
            // resolve.
            if (targetEntity.SourceTestCase == null && sourceViewData.TestCaseId == null)
            {
                sourceViewData.TestCaseId = EntityService.GetEntityId(session, targetEntity.ParentTestCase);
            }
            // A null Name is replaced by an empty string before saving.
            if (targetEntity.Name == null)
            {
                targetEntity.Name = string.Empty;
            }
            //Sets the StereoType, if it is null, because the StereoType Editor is NOT available in VerifyReqRshp Dialog
            if (targetEntity.StereoType == null)
            {
                // The stereotype is the global one registered for the relationship's runtime type.
                targetEntity.StereoType = session.GetGlobalStereoTypeByType(targetEntity.GetType());
            }
            // ClientElement is reassigned on every save from TestCaseId, which may be the value
            // filled in just above.
            targetEntity.Instance.ClientElement = EntityService.QueryEntity<IElement>(session, sourceViewData.TestCaseId);
            // This is the currently linked requirement's id before any change, or null when no
            // requirement is linked.
            var srcRequirementId = targetEntity.Instance.ServerElement == null ?null: EntityService.GetEntityId(session, targetEntity.Instance.ServerElement);
            // There are three cases. A null RequirementId unlinks the requirement. An id that
            // differs even when versions are ignored links the queried requirement instead.
            // Otherwise the ids match apart from version, and the == check below decides between
            // saving the edited name and throwing.
            if (sourceViewData.RequirementId == null)
            {
                targetEntity.Instance.ServerElement = null;
            }
            else if (!sourceViewData.RequirementId.EqualsIgnoreVersion(srcRequirementId))
            {
                targetEntity.Instance.ServerElement = EntityService.QueryEntity<IElement>(session, sourceViewData.RequirementId);
            }
            else
            {
                if (srcRequirementId == sourceViewData.RequirementId)
                {
                    targetEntity.Instance.ServerElement.Name = sourceViewData.RequirementName;   //If User renamed the Req, then set this name here
                                                                                                                            // required to create RequirementChange message
                    session.SaveOrUpdate(targetEntity.Instance.ServerElement);
                }
                else
                {
                    // Throwing here skips the final save, so targetEntity is not saved, although
                    // ClientElement was already reassigned in memory.
                    throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
                }
            }
            // The relationship is saved after every field is set. The requirement itself was saved
            // separately above, only in the rename case.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Returns null when parentEntity is none of the handled kinds. A null parentEntity fails
        /// every type test and then throws NullReferenceException at GetType.
        /// </summary>
        protected override TestCaseVerifyReqRshp CreateEntity(RiaSession session, object parentEntity)
        {
            TestCaseVerifyReqRshp newEntity = null;

            // Handling the case when add...
            if (parentEntity is TestCase)
            {
                //parentEntity TestCase is container
                TestCase testCaseParent = (TestCase)parentEntity;
                newEntity = new TestCaseVerifyReqRshp(session);
                // A test case parent becomes the relationship's container through ParentTestCase.
                newEntity.ParentTestCase = testCaseParent;
            }
            // Handling the case when add child as drag n drop(one element to other)...
            else if (parentEntity is IElement)
            {
                IElement parent = (IElement)parentEntity;
                newEntity = new TestCaseVerifyReqRshp(session);
                // For an element parent, only Instance.Parent is set; ParentTestCase stays unset.
                newEntity.Instance.Parent = parent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The wrapper is unwrapped and the method recurses with the inner instance. The
                // result then depends on whether that instance is a TestCase or an IElement.
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return newEntity;
        }
    }
}
