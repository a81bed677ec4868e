/*
 * Whenever a test case attachment relationship is saved or deleted, its parent test case is passed
 * to CreateRevisionService.CreateAutoRevisionOnTransactionCommit, which ties attachment changes to
 * a revision of that test case.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices.Extensions
{
    public class TestCaseAttachRshipExtension : EntityWrapperExtensionBase<TestCaseAttachRship>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.ObjectExtension;
        }

        public override void OnSave(RiaSession session, TestCaseAttachRship entity)
        {
            if (entity.ParentTestCase != null)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.ParentTestCase);
            }
        }

        public override void OnDelete(RiaSession session, TestCaseAttachRship entity)
        {
            // The parent may be deleted in the same transaction, so a parent already marked
            // deleted is skipped on delete.
            if (entity.ParentTestCase != null && !entity.ParentTestCase.IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.ParentTestCase);
            }
        }
    }
}
