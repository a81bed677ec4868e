/*
 * Rejects a duplicate relationship: a non-deleted TestCaseVerifyUseCaseRshp fails validation when
 * its source test case has more than one relationship whose target use case has the same Id,
 * returning a message key with the target and source names.
 */
using System;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper
{
	public class TestCaseVerifyUseCaseRshipValidationExtension : EntityWrapperExtensionBase<TestCaseVerifyUseCaseRshp>
	{
		public override EntityExtensionType GetExtensionType()
		{
			//Validation
			return EntityExtensionType.Validation;
		}

		public override string OnValidate(RiaSession session, TestCaseVerifyUseCaseRshp testCaseVerifyUseCaseRshp)
		{
            // Deleted relationships skip the check and report no error.
            if (testCaseVerifyUseCaseRshp.IsEntityDeleted)
            {
				return string.Empty;
			}

			// The count includes the relationship being validated, so 1 means unique; a second
			// link from the same test case to the same use case gives 2 and fails.
			int amount = testCaseVerifyUseCaseRshp.SourceTestCase.TestCaseVerifyUseCaseRshps.Count(cur => cur.TargetUseCase.Id.Equals(testCaseVerifyUseCaseRshp.TargetUseCase.Id));
			String sourceName = testCaseVerifyUseCaseRshp.SourceTestCase.Name;
			String targetName = testCaseVerifyUseCaseRshp.TargetUseCase.Name;

			if (amount > 1)
			{
				return String.Format("_MESSAGE_|TestCaseVerifyUseCaseRshipValidationExtension_Exceptions_RelationshipAlreadyExists|{0}|{1}", targetName, sourceName);
			}

			return string.Empty;
		}
	}
}
