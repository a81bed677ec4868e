/*
 * Rejects a test-case-verifies-requirement relationship when its source test case already has
 * another relationship to the same requirement.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper
{
  public class TestCaseVerifyReqRshipValidationExtension : EntityWrapperExtensionBase<TestCaseVerifyReqRshp>
  {
    public override EntityExtensionType GetExtensionType()
    {
      return EntityExtensionType.Validate;
    }

    public override string OnValidate(RiaSession session, TestCaseVerifyReqRshp testCaseVerifyReqRshp)
    {
      // A deleted relationship is never reported, so removing a duplicate clears the error.
      if (testCaseVerifyReqRshp.IsEntityDeleted)
        return string.Empty;
      // Counts the source test case's relationships whose target requirement has this one's Id;
      // with targets 7, 7 and 9, validating one that points to 7 gives 2.
      int length = testCaseVerifyReqRshp.SourceTestCase.TestCaseVerifyReqRshps.Count<TestCaseVerifyReqRshp>(cur => ((IDomainElement)cur.TargetRequirement.GetInstance()).Id.Equals(((IDomainElement)testCaseVerifyReqRshp.TargetRequirement.GetInstance()).Id));
      string name1 = testCaseVerifyReqRshp.SourceTestCase.Name;
      string name2 = ((IDomainElement) testCaseVerifyReqRshp.TargetRequirement.GetInstance()).Name;
      // The message is a pipe-separated key followed by the requirement name and then the test
      // case name.
      if (length > 1)
        return string.Format("_MESSAGE_|{0}_{1}|{2}|{3}", "TestCaseVerifyReqRshipValidationExtension", "Exceptions_RelationshipAlreadyExists", name2, name1);
      return string.Empty;
    }
  }
}
