namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDataServices
{
    /// <summary>
    /// Names of the global stereotypes the view data services give the entities they create.
    /// </summary>
    public static class StereoTypeRegister
    {
        public static class TestCaseStereoTypes
        {
            public const string TESTCASESCENARIO = "TestCaseScenario";

            public const string TESTCASESCENARIOSTEP = "TestCaseScenarioStep";
        }
    }
}
