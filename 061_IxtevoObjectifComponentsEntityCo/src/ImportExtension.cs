/*
 * Reports whether code inside the importing package or its children refers to any element of the
 * exported package or its children. It returns true at the first element found to be used.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
	public static class ImportExtension
	{
		public static Boolean IsUsingTypesOfImportedPackage(this Import import, RiaSession session)
		{
			// Only package imports, which have an importing package, are accepted.
			if (import.PackageImportingPackage == null)
			{
				throw new Exception("Import is not a packageImport.");
			}

			var importingElements = import.PackageImportingPackage.WithChildren();
			foreach (IElement exportElement in import.ExportedPackage.WithChildren())
			{
				int usageCount = exportElement.ToCodeReferences(session).Count(codeRef => importingElements.Contains(codeRef.Code.Element));
				if (usageCount > 0)
				{
					return true;
				}
			}
			return false;
		}
	}
}
