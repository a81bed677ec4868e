/*
 * Imports class attributes from spreadsheet rows and gives each attribute a typed code
 * declaration. Per row, Description is converted to RTF and stored as the note, and a missing
 * technical name is derived from the name. The Type value is stashed in
 * _attributeToTypeValueMapping under the attribute's technical name. PostImportArtefacts then
 * reads that map and looks up each type among the types visible from the owning package. A type
 * that is not found becomes a new class in a semantic-types package, which is created and imported
 * on first need. ContextProject is set only in PostImportArtefacts, and the package and class
 * helpers read it, so they depend on that call having run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.ArtefactImportServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ArtefactImportData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageServer;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassServices.ExcelImport
{

	public class IAttributeImporter : ArtefactImporterBase<IAttribute, IClass>
	{
		/// <summary>
		/// Keyed by attribute technical name, so two rows with the same technical name share one
		/// entry and the later Type value wins.
		/// </summary>
		private readonly Dictionary<string, string> _attributeToTypeValueMapping = new Dictionary<string, string>();
		private const string DefaultSemanticTypePackageName = "SemanticTypes";
		private Project ContextProject { get; set; }
		private const string DefaultStereoTypeClass = "SemanticType";
		private const string DefaultStereoTypeImport = "Import";
		private const string FallbackType = "object";

		protected override bool IgnoreImportedArtefactsByIdentifier()
		{
			return true;
		}

		protected override void SetArtefactIdentifier(IAttribute artefact, string identifier)
		{
		}

		/// <summary>
		/// Every attribute reports the same constant and SetArtefactIdentifier discards its input,
		/// so identifiers never tell attributes apart.
		/// </summary>
		protected override string GetArtefactIdentifier(IAttribute artefact)
		{
			return "Identifier";
		}

		/// <summary>
		/// Only Description and TechnicalName are handled here; any other column returns false with
		/// valueChanged left false.
		/// </summary>
		protected override bool SetArtefactSpecificProperty(IAttribute artefact, string propertyName, string valueAsString,
			out bool valueChanged, ref ArtefactImportLogEntry artefactImportLogEntry)
		{
			valueChanged = false;
			switch (propertyName)
			{
				case "Description":
					// Converted before the comparison so that the change check compares RTF
					// against the RTF already stored in Note.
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

		protected override void SetArtefactTargetOwner(IAttribute artefact, IClass targetOwner)
		{
			artefact.Parent = targetOwner;
		}

		/// <summary>
		/// Type is not a settable property above; it is only recorded here for resolution after all
		/// rows are in.
		/// </summary>
		protected override void PostArtefactSpecificProperty(RiaSession session, IAttribute artefact,
			Dictionary<string, string> valuesFromExcel, ref ArtefactImportLogEntry artefactImportLogEntry)
		{
			PostSetRequiredAttributes(artefact, valuesFromExcel);
			if (valuesFromExcel.ContainsKey("Type"))
			{
				FillAttributeToTypeValueMapping(artefact, valuesFromExcel);
			}
		}

		/// <summary>
		/// A declaration is given immediately even before any type is known, for example technical
		/// name "amount" yields "object amount" through the fallback in CreateSignature.
		/// </summary>
		private void PostSetRequiredAttributes(IAttribute artefact, Dictionary<string, string> valuesFromExcel)
		{
			if (!valuesFromExcel.ContainsKey("TechnicalName")
				&&
				string.IsNullOrEmpty(artefact.TechnicalName))
			{
				artefact.TechnicalName = RenameElementService.CreateTechnicalName(artefact.Name);
			}
			if (artefact.Code == null)
			{
				GenerateCodeDeclaration(artefact, string.Empty);
			}
		}

		private void FillAttributeToTypeValueMapping(IAttribute artefact, Dictionary<string, string> valuesFromExcel)
		{
			var value = valuesFromExcel["Type"];
			if (_attributeToTypeValueMapping.ContainsKey(artefact.TechnicalName))
			{
				_attributeToTypeValueMapping[artefact.TechnicalName] = value;
			}
			else
			{
				_attributeToTypeValueMapping.Add(artefact.TechnicalName, value);
			}
		}

		/// <summary>
		/// semanticTypesPackage is passed by reference so the package created for the first unknown
		/// type is reused for all later ones.
		/// </summary>
		protected override void PostImportArtefacts(RiaSession session, IEnumerable<IAttribute> artefacts, IClass targetOwner)
		{
			ContextProject = session.GetProject();
			var ownerPackage = targetOwner.ParentAsPackage;
			var semanticTypesPackage = GetSemanticTypesPackageByImportsRships(ownerPackage);
			// The list is extended with each newly created class, so a type name repeated in later
			// rows resolves to that class instead of creating a duplicate.
			var availableTypes = AvailableTypesHelper.GetAllAvailableTypesFromHierarchy(ownerPackage);
			foreach (var importedArtefact in artefacts)
			{
				GenerateCodeDeclaration(importedArtefact, availableTypes, ownerPackage, ref semanticTypesPackage);
			}
		}

		/// <summary>
		/// Throws if the project has no SemanticTypes stereotype, and returns a child package only
		/// when the owner also imports it; a child without an import gives null, so a further
		/// package gets created.
		/// </summary>
		private IPackage GetSemanticTypesPackageByImportsRships(IPackage ownerPackage)
		{
			var semanticPackageStereoType = ContextProject.GetStereoTypeByName(Session, DefaultSemanticTypePackageName);
			if (semanticPackageStereoType == null)
			{
				throw new Exception();
			}
			var childSemanticTypesPackages = ownerPackage.Packages.Where(cur => cur.StereoType == semanticPackageStereoType);
			if (!childSemanticTypesPackages.Any())
			{
				return null;
			}
			var importToChildSemanticTypesPackage = ownerPackage.PackageImports.FirstOrDefault(cur => childSemanticTypesPackages.Contains(cur.ExportedPackage));
			return importToChildSemanticTypesPackage != null ? importToChildSemanticTypesPackage.ExportedPackage : null;
		}

		private void GenerateCodeDeclaration(IAttribute importedArtefact, List<IType> availableTypes, IPackage ownerPackage, ref IPackage semanticTypesPackage)
		{
			// Attributes without a Type column entry keep the declaration given in
			// PostSetRequiredAttributes.
			if (!_attributeToTypeValueMapping.ContainsKey(importedArtefact.TechnicalName))
			{
				return;
			}
			var typeFromExcel = _attributeToTypeValueMapping[importedArtefact.TechnicalName];
			if (string.IsNullOrEmpty(typeFromExcel))
			{
				typeFromExcel = FallbackType;
			}
			var typeAsTechnicalName = RenameElementService.CreateTechnicalName(typeFromExcel);
			var availableType = availableTypes.FirstOrDefault(cur => cur.TechnicalName == typeAsTechnicalName);
			if (availableType == null)
			{
				if (semanticTypesPackage == null)
				{
					semanticTypesPackage = CreateSemanticTypePackage(ownerPackage);
				}
				availableType = CreateNewClass(semanticTypesPackage, typeFromExcel);
				availableTypes.Add(availableType);
			}
			// The declaration always uses the technical form of the Type text, whether the type
			// was found or just created.
			GenerateCodeDeclaration(importedArtefact, typeAsTechnicalName);
		}

		private void GenerateCodeDeclaration(IAttribute importedArtefact, string typeAsTechnicalName)
		{
			// Must run before UpdateTechnicalPart because it compares against the attribute's
			// current Type.
			UpdateImportLogEntryWhenTypeChanged(importedArtefact, typeAsTechnicalName);
			var signature = CreateSignature(importedArtefact, typeAsTechnicalName);
			LCServer.UpdateTechnicalPart(importedArtefact, Session, importedArtefact.Name, signature, "Modeling.Modeling", false);
		}

		/// <summary>
		/// Empty inputs fall back: an empty type becomes "object" and an empty technical name is
		/// derived from Name, giving "type techName".
		/// </summary>
		private static string CreateSignature(IAttribute importedArtefact, string typeAsTechnicalName)
		{
			if (string.IsNullOrEmpty(typeAsTechnicalName))
			{
				typeAsTechnicalName = FallbackType;
			}
			var techName = importedArtefact.TechnicalName;
			if (string.IsNullOrEmpty(techName))
			{
				techName = RenameElementService.CreateTechnicalName(importedArtefact.Name);
			}
			return $"{typeAsTechnicalName} {techName}";
		}

		private void UpdateImportLogEntryWhenTypeChanged(IAttribute importedArtefact, string typeAsTechnicalName)
		{
			// Matched by artefact name and the first entry wins; entries marked Inserted are left
			// alone, others become Updated when the type was null or its technical name differs.
			var logEntry = ArtefactImportLog.LogEntries.FirstOrDefault(cur => cur.ArtefactName == importedArtefact.Name);
			var logExist = logEntry != null
				&& logEntry.ArtefactImportResult != ArtefactImportResult.Inserted;
			var typeWasNull = importedArtefact.Type == null;
			if (((importedArtefact.Type != null && typeAsTechnicalName != importedArtefact.Type.TechnicalName) || typeWasNull)
				&& logExist)
			{
				logEntry.ArtefactImportResult = ArtefactImportResult.Updated;
			}
		}

		/// <summary>
		/// Needs the SemanticTypes project stereotype and the global Import stereotype and throws
		/// if either is missing.
		/// </summary>
		private IPackage CreateSemanticTypePackage(IPackage ownerPackage)
		{
			var semanticPackageStereoType = ContextProject.GetStereoTypeByName(Session, DefaultSemanticTypePackageName);
			if (semanticPackageStereoType == null)
			{
				throw new Exception();
			}
			var importStereoType = Session.GetGlobalStereoTypeByName(DefaultStereoTypeImport);
			if (importStereoType == null)
			{
				throw new Exception();
			}
			// Create a new semantic type package as parent for semantic type classes.
			var semanticTypesPackage = new IPackage
			{
				Name = DefaultSemanticTypePackageName,
				TechnicalName = DefaultSemanticTypePackageName,
				StereoType = semanticPackageStereoType,
				ParentAsPackage = ownerPackage
			};
			Session.SaveOrUpdate(semanticTypesPackage);
			// Also create an import to the semantic type package.
			ownerPackage.CreatePackageImport(Session, semanticTypesPackage);
			return semanticTypesPackage;
		}

		private IClass CreateNewClass(IPackage semanticTypesPackage, string typeFromExcel)
		{
			var semanticClassStereoType = ContextProject.GetStereoTypeByName(Session, DefaultStereoTypeClass);
			if (semanticClassStereoType == null)
			{
				throw new Exception();
			}
			// The class keeps the raw spreadsheet text as its name and only the technical name is
			// normalized, which is what the lookup above matches.
			var newSemanticClass = new IClass
			{
				Name = typeFromExcel,
				TechnicalName = RenameElementService.CreateTechnicalName(typeFromExcel),
				StereoType = semanticClassStereoType,
				ParentAsPackage = semanticTypesPackage
			};
			Session.SaveOrUpdate(newSemanticClass);
			return newSemanticClass;
		}
	}

	public class IAttributeMetaInfoService : ArtefactMetaInfoServiceBase<IAttribute, IClass>
	{
		/// <summary>
		/// Type is listed as a column although it is consumed in PostArtefactSpecificProperty
		/// rather than SetArtefactSpecificProperty.
		/// </summary>
		protected override IEnumerable<string> GetAvailableBuildInProperties()
		{
			yield return "Description";
			yield return "TechnicalName";
			yield return "Type";
		}

		public override bool HasIdentifier
		{
			get { return false; }
		}
	}
}
