/*
 * Rejects a TestCaseAttachRship when its TestCase already has another such relationship to a
 * FileProduct with the same Id. Deleted relationships always pass.
 */
using System;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper
{
	public class TestCaseAttachRshipValidation : EntityWrapperExtensionBase<TestCaseAttachRship>
	{
		public override EntityExtensionType GetExtensionType()
		{
			return EntityExtensionType.Validation;
		}

		public override string OnValidate(RiaSession session, TestCaseAttachRship testCaseAttachRship)
		{
			if (testCaseAttachRship.IsEntityDeleted) {
				return string.Empty;
			}
		
			// The count includes this relationship itself, so a count above 1 means a duplicate.
			// For example, two links from one test case to FileProduct Id 7 give 2. The message is
			// a key followed by the test case name and the file product name, separated by pipes.
			if (testCaseAttachRship.TestCase.TestCaseAttachRships.Count(cur => cur.FileProduct.Id.Equals(testCaseAttachRship.FileProduct.Id)) > 1) {
				return string.Format("_MESSAGE_|TestCaseAttachRshipValidationExtension_Exceptions_RelationshipAlreadyExists|{0}|{1}", testCaseAttachRship.TestCase.Name, testCaseAttachRship.FileProduct.Name);
			}
			
			return string.Empty;
		}
	}
}
