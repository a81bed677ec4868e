/*
 * Maps a test case and its revisions to the smaller view data shown inside a test case node. It
 * reads description, name, identifier, stereotype and current-state details, plus an owner id
 * taken from the parent package or pattern. Writing back touches only description and name.
 * Query-only data is skipped, and a name change requests an automatic revision when the
 * transaction commits. CreateEntity attaches a new test case to a package, pattern or element, or
 * to no parent at all, and unwraps domain wrappers by recursion.
 */
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDataServices
{
    using System.Reflection;

    using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
    using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions;
    using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;

    public class TestCaseNodeTestCaseViewDataService : EntityAndRevisionViewDataServiceBase<TestCaseNodeTestCaseViewData, TestCase, TestCaseRevision>
    {
        /// <summary>
        /// When no test case exists yet, only the parent's id is set as owner, so a new item can be
        /// placed.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, TestCaseNodeTestCaseViewData resultViewData, object parentEntity, TestCase sourceEntity, System.Type entityType, int depth, System.Collections.Generic.IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Description = sourceEntity.Description;
                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.Identifier = sourceEntity.Identifier;

                // Stereotype and current-state fields are filled only when set; otherwise they
                // keep their prior values.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                if (sourceEntity.Instance.CurrentState != null)
                {
                    resultViewData.CurrentStateIcon = sourceEntity.Instance.CurrentState.Icon;
                    resultViewData.CurrentStateId = EntityService.GetEntityId(session, sourceEntity.Instance.CurrentState);
                    resultViewData.CurrentStateName = sourceEntity.Instance.CurrentState.Name;
                }

                // A parent package wins over a parent pattern. With neither, OwnerEntityId stays
                // as it was.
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

        protected override void CopyToEntity(RiaSession session, TestCase targetEntity, TestCaseNodeTestCaseViewData sourceViewData)
        {
            // Query-only view data never changes the entity and is not saved.
            if (sourceViewData.IsQueryOnly)
            {
                return;
            }

            // The comparison must happen before the name is overwritten below. Otherwise the
            // change could not be detected and no automatic revision would be requested. A change
            // to the description alone requests none.
            if (targetEntity.Name != sourceViewData.Name)
            {
                CoreComponent.CoreServices.CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, targetEntity);
            }

            targetEntity.Description = sourceViewData.Description;
            targetEntity.Instance.Name = sourceViewData.Name;

            // Only description and name are written back; identifier, stereotype and state shown
            // in the view data are ignored here.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Returns null when the parent is none of the handled kinds; a null parent gives a test
        /// case without a parent.
        /// </summary>
        protected override TestCase CreateEntity(RiaSession session, object parentEntity)
        {
            TestCase testCase = null;

            // Package and pattern are tested before the general element case, so a parent matching
            // more than one gets the more specific link.
            if (parentEntity is EntityComponent.Entities.IPackage)
            {
                EntityComponent.Entities.IPackage package = (EntityComponent.Entities.IPackage)parentEntity;
                testCase = new TestCase(session);
                testCase.ParentPackage = package;
            }
            else if (parentEntity is EntityComponent.Entities.Pattern)
            {
                EntityComponent.Entities.Pattern pattern = (EntityComponent.Entities.Pattern)parentEntity;
                testCase = new TestCase(session);
                testCase.ParentAsPattern = pattern;
            }
            else if (parentEntity is EntityComponent.Entities.IElement)
            {
                EntityComponent.Entities.IElement parentElement = (EntityComponent.Entities.IElement)parentEntity;
                testCase = new TestCase(session);
                testCase.Instance.Parent = parentElement;
            }
            else if (parentEntity == null)
            {
                testCase = new TestCase(session);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Unwraps the wrapper and recurses once on its instance. A null instance yields a
                // parentless test case, and an unmatched one yields null.
                testCase = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return testCase;
        }

        /// <summary>
        /// Fills the same fields as CopyFromEntity from a revision but sets no OwnerEntityId. A
        /// null revision leaves the view data unchanged.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, TestCaseNodeTestCaseViewData resultViewData, object parentEntity, TestCaseRevision sourceEntity, int depth, System.Collections.Generic.IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Description = sourceEntity.Description;
                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.Identifier = sourceEntity.Identifier;

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                if (sourceEntity.Instance.CurrentState != null)
                {
                    resultViewData.CurrentStateIcon = sourceEntity.Instance.CurrentState.Icon;
                    resultViewData.CurrentStateId = EntityService.GetEntityId(session, sourceEntity.Instance.CurrentState);
                    resultViewData.CurrentStateName = sourceEntity.Instance.CurrentState.Name;
                }
            }
        }
    }
}
