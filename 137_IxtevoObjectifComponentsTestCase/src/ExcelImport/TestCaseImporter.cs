/*
 * Handles the test case columns of an artefact import. Five text properties (Description,
 * PreConditions, TestInputs, PostConditions, ExpectedOutputs) are converted from plain text to RTF
 * in the default font, compared with the stored value and then assigned. Any other property name
 * is left untouched and reported as not handled by returning false.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.ArtefactImportServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ArtefactImportData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices.ExcelImport
{

	public class TestCaseImporter : ArtefactImporterBase<TestCase, IPackage>
	{
		/// <summary>
		/// Returns true only for the five text properties handled here. valueChanged starts false,
		/// so the default branch reports no change. The log entry is passed through by reference
		/// but is not touched here.
		/// </summary>
		protected override bool SetArtefactSpecificProperty(TestCase artefact, string propertyName, string valueAsString, out bool valueChanged, ref ArtefactImportLogEntry artefactImportLogEntry)
		{
			valueChanged = false;
			switch (propertyName)
			{
				case nameof(TestCase.Description):
					// The comparison on the next line uses the converted value, so the new text
					// and the stored property are both compared in RTF form rather than as raw
					// plain text. Assignment happens even when nothing changed.
					valueAsString = RtfConverter.ConvertFromPlainText(valueAsString, DefaultFont.FontFamily, DefaultFont.FontSize);
					valueChanged = artefact.Description != valueAsString;
					artefact.Description = valueAsString;
					return true;
				case nameof(TestCase.PreConditions):
					valueAsString = RtfConverter.ConvertFromPlainText(valueAsString, DefaultFont.FontFamily, DefaultFont.FontSize);
					valueChanged = artefact.PreConditions != valueAsString;
					artefact.PreConditions = valueAsString;
					return true;
				case nameof(TestCase.TestInputs):
					valueAsString = RtfConverter.ConvertFromPlainText(valueAsString, DefaultFont.FontFamily, DefaultFont.FontSize);
					valueChanged = artefact.TestInputs != valueAsString;
					artefact.TestInputs = valueAsString;
					return true;
				case nameof(TestCase.PostConditions):
					valueAsString = RtfConverter.ConvertFromPlainText(valueAsString, DefaultFont.FontFamily, DefaultFont.FontSize);
					valueChanged = artefact.PostConditions != valueAsString;
					artefact.PostConditions = valueAsString;
					return true;
				case nameof(TestCase.ExpectedOutputs):
					valueAsString = RtfConverter.ConvertFromPlainText(valueAsString, DefaultFont.FontFamily, DefaultFont.FontSize);
					valueChanged = artefact.ExpectedOutputs != valueAsString;
					artefact.ExpectedOutputs = valueAsString;
					return true;
				// Unknown names, including ones with different casing, fall through here without
				// modifying the artefact.
				default:
					return false;
			}
		}
	}
}
