/*
 * When a relationship between a test case and a requirement it verifies is saved or deleted, each
 * end that is present goes to CreateRevisionService.CreateAutoRevisionOnTransactionCommit, which
 * requests an auto revision of that end on commit.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices.Extensions
{
    public class TestCaseVerifyReqRshpExtension : EntityWrapperExtensionBase<TestCaseVerifyReqRshp>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.ObjectExtension;
        }

        public override void OnSave(RiaSession session, TestCaseVerifyReqRshp entity)
        {
            if (entity.SourceTestCase != null)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.SourceTestCase);
            }
            
            if (entity.TargetRequirement != null)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.TargetRequirement);
            }
        }

        public override void OnDelete(RiaSession session, TestCaseVerifyReqRshp entity)
        {
            // Either end may be null. On delete, an end already marked deleted in the same
            // transaction is skipped, so only surviving entities get a revision.
            if (entity.SourceTestCase != null && !entity.SourceTestCase.IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.SourceTestCase);
            }

            // The requirement is cast to AbstractDomainEntityWrapper to read its IsEntityDeleted
            // flag.
            if (entity.TargetRequirement != null && !((AbstractDomainEntityWrapper)entity.TargetRequirement).IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.TargetRequirement);
            }
        }
    }
}
