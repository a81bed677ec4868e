namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
	/// <summary>
	/// Full names of the entity types the test case commands act on.
	/// </summary>
	public static class EntityNames
	{
		public const string TestCase = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase";
	}
}
