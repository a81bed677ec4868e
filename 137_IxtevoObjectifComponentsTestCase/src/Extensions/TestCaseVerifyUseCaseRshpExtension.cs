/*
 * Does for use cases what the requirement verification extension does for requirements. Saving or
 * deleting a relationship between a test case and a use case it verifies requests an auto revision
 * of each end that is present on commit.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices.Extensions
{
    public class TestCaseVerifyUseCaseRshpExtension : EntityWrapperExtensionBase<TestCaseVerifyUseCaseRshp>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.ObjectExtension;
        }

        public override void OnSave(RiaSession session, TestCaseVerifyUseCaseRshp entity)
        {
            if (entity.SourceTestCase != null)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.SourceTestCase);
            }

            if (entity.TargetUseCase != null)
            {
                // The use case call passes two extra arguments, false and true, which the test
                // case call does not pass.
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.TargetUseCase, false, true);
            }
        }

        public override void OnDelete(RiaSession session, TestCaseVerifyUseCaseRshp entity)
        {
            if (entity.SourceTestCase != null && !entity.SourceTestCase.IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.SourceTestCase);
            }

            // On delete, an end already marked deleted in the same transaction is skipped.
            if (entity.TargetUseCase != null && !entity.TargetUseCase.IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.TargetUseCase, false, true);
            }
        }
    }
}
