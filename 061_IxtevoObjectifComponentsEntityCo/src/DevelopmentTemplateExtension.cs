/*
 * Builds a template's file path by walking up its parent packages, and finds a template's element
 * context through its parent package, returning null when there is no template or parent.
 */
#region 

using System.IO;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

#endregion

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
	public static class DevelopmentTemplateExtension
	{
		#region Methodes

		public static string GetPath(this DevelopmentTemplate template)
		{
			string path = template.Name;
			// Relative packages prepend their name and the walk goes on; the first non-relative
			// package prepends its Path and ends it. For example, template "T" under relative "B"
			// under a package with Path "/root" gives "/root/B/T".
			for (IPackage package = template.ParentAsPackage; package != null; package = package.ParentAsPackage)
			{
				if (package.IsRelativePath)
				{
					path = Path.Combine(package.Name, path);
					continue;
				}

				// A non-relative package without a Path ends the walk and leaves the path
				// relative.
				if (package.Path == null)
				{
					break;
				}
				
				path = Path.Combine(package.Path, path);
				break;
			}

			return path;
		}

		public static IElement GetElementContext(this DevelopmentTemplate developmentTemplate, RiaSession session)
		{
			IPackage package = developmentTemplate?.ParentAsPackage;
			if (package == null)
			{
				return null;
			}

			return package.GetElementContext(session);
		}
		#endregion
	}
}
