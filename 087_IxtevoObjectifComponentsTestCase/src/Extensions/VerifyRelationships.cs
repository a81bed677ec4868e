namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Extensions
{
	/// <summary>
	/// Stereotype name of the relationship by which a test case verifies a requirement.
	/// </summary>
	public static class VerifyRequirementRelationships
	{
		public const string TestCaseVerifyReqRshp = "TestCaseVerifyReqRshp";
	}

	/// <summary>
	/// Stereotype name of the relationship by which a test case verifies a use case.
	/// </summary>
	public static class VerifyUseCaseRelationships
	{
		public const string TestCaseVerifyUseCaseRshp = "TestCaseVerifyUseCaseRshp";
	}
}
