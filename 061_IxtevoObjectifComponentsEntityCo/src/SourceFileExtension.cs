/*
 * Finds source files on disk from their name, "Extension" property and package path, reads their
 * text, and creates text fields owned by them. It also keeps a pipe-separated "LibraryImports"
 * property.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
	/// <summary>
	/// Enthaelt Erweiterungen der Klasse SourceFile.
	/// </summary>
	public static class SourceFileExtension
	{
		/// <summary>
		/// Ruft den Quelltext der Quelldatei von der Festplatte ab.
		/// </summary>
		/// <param name="sourceFile">   Die Quelldatei.</param>
		/// <returns>   Der Quelltext der Quelldatei von der Festplatte.</returns>
		public static string GetStringFromHD(this SourceFile sourceFile, IElement contextProjectOrOrganization)
		{
			// Uses GetPath below, so the path is built from the parent package's path.
			string sourceFilePath = GetPath(sourceFile, contextProjectOrOrganization);
			string quelltext = string.Empty;
			try
			{
				var objReader = new StreamReader(sourceFilePath, Encoding.Default);
				quelltext = objReader.ReadToEnd();
				objReader.Close();
			}
			catch (Exception ex)
			{
				// Any read failure is rethrown as a plain Exception that keeps only the original
				// message.
				throw new Exception(string.Format("Die Datei kann nicht von der Festplatte gelesen werden!" + "\n" + "{0}", ex.Message));
			}

			return quelltext;
		}

		public static IUninterpretedTextField CreateTextField(this SourceFile sourceFile, RiaSession session,
			string name, string usings)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentException("Name must not be null or empty.");
			}
			// The usings text becomes the field's "Body" named code, and SetText rejects null.
			var importType = new IUninterpretedTextField { Owner = sourceFile, Name = name };
			importType.SetText(usings);
			importType.SetTargetStereoType(session, "TextField");
			return importType;
		}

		public static string GetPath(this SourceFile sourceFile, IElement contextProjectOrOrganization)
		{
			// The Extension value is appended as-is, so name "Main" with ".cs" gives "Main.cs".
			string fileName = sourceFile.Name + sourceFile.GetPropertyValueAsString("Extension", contextProjectOrOrganization);
			if (sourceFile.ParentAsPackage != null)
			{
				// A file without a parent package returns the bare file name.
				fileName = Path.Combine(sourceFile.ParentAsPackage.GetPath(), fileName);
			}
			return fileName;
		}


		public static Boolean ContainsType(this SourceFile sourceFile)
		{
			// True when any item's element is a type.
			return sourceFile.SourceFileItems.FirstOrDefault(fi => fi.Element is IType) != null;
		}

		public static string GetModelPath(this SourceFile sourceFile)
		{
			if (sourceFile == null)
			{
				throw new ArgumentNullException("sourceFile");
			}
			// Requires a parent package.
			return sourceFile.ParentAsPackage.GetModelPath();
		}

		public static void AddLibraryImport(this SourceFile sourceFile, RiaSession session, string library, IElement contextProjectOrOrganization)
		{
			// Empty entries are dropped when splitting, so a missing property gives an empty list.
			var libraryList =
				(sourceFile.GetPropertyValueAsString("LibraryImports", contextProjectOrOrganization) ?? String.Empty).Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries).ToList();
			// Duplicates are not added and order is kept, so "A|B" plus "C" gives "A|B|C".
			if (!libraryList.Contains(library))
			{
				libraryList.Add(library);
			}
			// The property is written back even when the library was already listed.
			sourceFile.SetPropertyValueAsString(session, "LibraryImports", libraryList.Aggregate(string.Empty, (acc, st) => acc == string.Empty ? acc + st : acc + "|" + st), contextProjectOrOrganization);
		}
	}
}
