/*
 * Maps a diagram node that places a test case on a requirements or use-case diagram between its
 * entity, its revisions and its dialog view data. CopyFromEntity copies the node's geometry and
 * nests the linked test case's own dialog data one depth level lower. With no source entity, it
 * prepares blank nested test-case data owned by the package or pattern above the parent diagram.
 * CopyToEntity writes the geometry back, then either clears, inserts or relinks and updates the
 * nested test case before saving the node. The CreateEntity overloads build a node under a diagram
 * wrapper or an element, unwrapping other wrappers by recursion.
 */
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDataServices
{
    using System;
    using System.Reflection;

    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
    using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions;
    using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1116:SplitParametersMustStartOnLineAfterDeclaration", Justification = "Reviewed. Suppression is OK here.")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.SpacingRules", "SA1012:SpaceBetween", Justification = "Source code that compares elements is more readable with spaces between.")]
    public class TestCaseNodeDialogDataService : EntityAndRevisionViewDataServiceBase<TestCaseNodeDialogData, TestCaseNode, TestCaseNodeRevision>
    {
        /// <summary>
        /// Resolves the owner for a new nested test case first, so an unsuitable parent throws even
        /// when an existing node is being loaded.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, TestCaseNodeDialogData resultViewData, object parentEntity, TestCaseNode sourceEntity, System.Type entityType, int depth, System.Collections.Generic.IEnumerable<Filter> filter)
        {
            // The nested test case is queried one level shallower, clamped at zero: depth 3 gives
            // 2, and both 1 and 0 give 0.
            int childDepth = Math.Max(0, depth - 1);
            object owner = parentEntity;
            if (parentEntity != null)
            {
                // The parent is cast to AbstractDomainEntityWrapper, so any other non-null parent
                // fails here with an invalid cast. The owner read is that of the diagram's
                // underlying element.
                EntityComponent.Entities.IElement element = ((EntityComponent.Entities.IElement)((AbstractDomainEntityWrapper)parentEntity).GetInstance()).Owner;
                EntityComponent.Entities.IPackage package = element as EntityComponent.Entities.IPackage;
                if (package != null)
                {
                    owner = package;
                }
                else
                {
                    EntityComponent.Entities.Pattern pattern = element as EntityComponent.Entities.Pattern;
                    if (pattern != null)
                    {
                        owner = pattern;
                    }
                    else
                    {
                        // Only a package or a pattern may own the diagram; any other owner,
                        // including none, ends the copy with this exception.
                        throw new Exception("ParentDiagramTestCaseNode_Exception_InvalidParentType");
                    }
                }
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched only at depth 1 and handed to the nested query. At
                // any other depth, null is passed instead.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = this.GetGrandChildCounts(session, entityId);
                }

                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;

                if (sourceEntity.TestCase != null)
                {
                    // With no linked test case, SemanticElement keeps whatever value the view data
                    // already had.
                    resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<TestCaseDialogData>(session, sourceEntity.TestCase, childDepth, filter, grandChildCounts);
                }

                // A requirements diagram takes precedence over a use-case diagram. When neither is
                // set, OwnerEntityId is left unchanged.
                if (sourceEntity.RequirementsDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.RequirementsDiagram);
                }
                else if (sourceEntity.UseCaseDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.UseCaseDiagram);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    // For a node not yet created, the owner id is the parent diagram itself. The
                    // nested test case, by contrast, is initialized under the package or pattern
                    // found above, or under null when there is no parent.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<TestCaseDialogData>(session, owner, childDepth, filter);
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1116:SplitParametersMustStartOnLineAfterDeclaration", Justification = "Reviewed. Suppression is OK here.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1117:ParametersMustBeOnSameLineOrSeparateLines", Justification = "Reviewed. Suppression is OK here.")]
        protected override void CopyToEntity(RiaSession session, TestCaseNode targetEntity, TestCaseNodeDialogData sourceViewData)
        {
            targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
            targetEntity.Instance.Width = sourceViewData.Width;
            targetEntity.Instance.X = sourceViewData.X;
            targetEntity.Instance.Y = sourceViewData.Y;
            targetEntity.Instance.Height = sourceViewData.Height;
            // A null SemanticElement detaches the node from its test case, but the test case
            // itself is not deleted here.
            if (sourceViewData.SemanticElement == null)
            {
                targetEntity.TestCase = null;
            }
            else if (sourceViewData.SemanticElement.IsTransient)
            {
                // A transient test case is inserted first to obtain an id, then loaded as an
                // entity so the node can reference it.
                EntityId entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
                targetEntity.TestCase = EntityService.QueryEntity<TestCase>(session, entityId);
            }
            else
            {
                // Relinks only when the node has no test case or points to a different id. Edits
                // to the nested data are pushed in either case by the update below.
                if (targetEntity.TestCase == null || sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.TestCase))
                {
                    targetEntity.TestCase = EntityService.QueryEntity<TestCase>(session, sourceViewData.SemanticElement.EntityId);
                }

                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
            }

            // The node is saved last, after its TestCase reference has been settled by one of the
            // three branches.
            session.SaveOrUpdate(targetEntity);
        }

        protected override TestCaseNode CreateEntity(RiaSession session, object parentEntity, TestCaseNodeDialogData sourceViewData)
        {
            // The base overload picks how the node is attached. The new node then gets an empty
            // name and the global stereotype named "TestCaseNode".
            TestCaseNode testCaseNode = this.CreateEntity(session, parentEntity);
            testCaseNode.Instance.Name = string.Empty;
            testCaseNode.Instance.StereoType = session.GetGlobalStereoTypeByName("TestCaseNode");

            return testCaseNode;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1116:SplitParametersMustStartOnLineAfterDeclaration", Justification = "Reviewed. Suppression is OK here.")]
        protected override TestCaseNode CreateEntity(RiaSession session, object parentEntity)
        {
            TestCaseNode testCaseNode = null;
            // The parent is matched by full type name, and these checks run before the generic
            // wrapper branch. These two diagram types therefore take the owner-wrapper link even
            // if they would also match that branch.
            if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
            {
                AbstractDomainEntityWrapper owner = (AbstractDomainEntityWrapper)parentEntity;
                testCaseNode = new TestCaseNode(session);
                testCaseNode.SetOwnerWrapper(owner);
            }
            else if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
            {
                AbstractDomainEntityWrapper owner = (AbstractDomainEntityWrapper)parentEntity;
                testCaseNode = new TestCaseNode(session);
                testCaseNode.SetOwnerWrapper(owner);
            }
            else if (parentEntity is EntityComponent.Entities.IElement)
            {
                EntityComponent.Entities.IElement parentElement = (EntityComponent.Entities.IElement)parentEntity;
                testCaseNode = new TestCaseNode(session);
                // A raw element becomes the node's parent directly, without any owner wrapper.
                testCaseNode.Instance.Parent = parentElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Other wrappers are unwrapped and the method recurses on the inner instance. An
                // unmatched inner instance yields null, as does any unmatched parent.
                testCaseNode = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return testCaseNode;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1116:SplitParametersMustStartOnLineAfterDeclaration", Justification = "Reviewed. Suppression is OK here.")]
        protected override void CopyFromEntityRevision(RiaSession session, TestCaseNodeDialogData resultViewData, object parentEntity, TestCaseNodeRevision sourceEntity, int depth, System.Collections.Generic.IEnumerable<Filter> filter)
        {
            // Mirrors CopyFromEntity for a read-only revision. It does no owner lookup and sets no
            // OwnerEntityId, and a null revision leaves the view data untouched.
            int childDepth = Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = this.GetGrandChildCounts(session, entityId);
                }

                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;

                if (sourceEntity.TestCase != null)
                {
                    resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<TestCaseDialogData>(session, sourceEntity.TestCase, childDepth, filter, grandChildCounts);
                }
            }
        }
    }
}
