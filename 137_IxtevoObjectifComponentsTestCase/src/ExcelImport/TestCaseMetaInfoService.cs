/*
 * Lists the built-in column names that a test case import offers: a literal "Identifier" followed
 * by the five text properties that TestCaseImporter converts and assigns.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.ArtefactImportServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices.ExcelImport
{
	public class TestCaseMetaInfoService : ArtefactMetaInfoServiceBase<TestCase, IPackage>
	{
		protected override IEnumerable<string> GetAvailableBuildInProperties()
		{
			// "Identifier" is a plain string, not a nameof, and it is not one of the cases in the
			// importer's switch.
			yield return "Identifier";
			yield return nameof(TestCase.Description);
			yield return nameof(TestCase.PreConditions);
			yield return nameof(TestCase.TestInputs);
			yield return nameof(TestCase.PostConditions);
			yield return nameof(TestCase.ExpectedOutputs);
		}
	}
}
