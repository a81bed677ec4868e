/*
 * Imports classes into a package from spreadsheet rows. The importer stores Description as RTF in
 * the note and copies TechnicalName, then derives a technical name from the class name when none
 * was given. The meta-info service lists those two columns and declares that classes have no
 * identifier.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.ArtefactImportServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ArtefactImportData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassServices.ExcelImport
{
	public class IClassImporter : ArtefactImporterBase<IClass, IPackage>
	{

		/// <summary>
		/// Returns false for any other column, leaving valueChanged false; the comparison is made
		/// before assignment so it reflects the incoming value.
		/// </summary>
		protected override bool SetArtefactSpecificProperty(IClass artefact, string propertyName, string valueAsString,
			out bool valueChanged, ref ArtefactImportLogEntry artefactImportLogEntry)
		{
			valueChanged = false;
			switch (propertyName)
			{
				case "Description":
					valueAsString = RtfConverter.ConvertFromPlainText(valueAsString, DefaultFont.FontFamily, DefaultFont.FontSize);
					valueChanged = artefact.Note != valueAsString;
					artefact.Note = valueAsString;
					return true;
				case "TechnicalName":
					valueChanged = artefact.TechnicalName != valueAsString;
					artefact.TechnicalName = valueAsString;
					return true;
			}
			return false;
		}

		protected override void PostArtefactSpecificProperty(RiaSession session, IClass artefact, Dictionary<string, string> valuesFromExcel,
			ref ArtefactImportLogEntry artefactImportLogEntry)
		{
			// Only derives a name when the row had no TechnicalName column and the class has none
			// yet, so an explicit empty column value stays empty.
			if (!valuesFromExcel.ContainsKey("TechnicalName")
				&& string.IsNullOrEmpty(artefact.TechnicalName))
			{
				artefact.TechnicalName = RenameElementService.CreateTechnicalName(artefact.Name);
			}
		}

		protected override void SetArtefactTargetOwner(IClass artefact, IPackage targetOwner)
		{
			artefact.ParentAsPackage = targetOwner;
		}

		/// <summary>
		/// The setter ignores input and the getter returns a constant, so every class reports the
		/// same identifier.
		/// </summary>
		protected override void SetArtefactIdentifier(IClass artefact, string identifier)
		{
		}

		protected override string GetArtefactIdentifier(IClass artefact)
		{
			return "Identifier";
		}

	}

	public class IClassMetaInfoService : ArtefactMetaInfoServiceBase<IClass, IPackage>
	{
		protected override IEnumerable<string> GetAvailableBuildInProperties()
		{
			yield return "Description";
			yield return "TechnicalName";
		}

		public override bool HasIdentifier
		{
			get { return false; }
		}
	}
}
