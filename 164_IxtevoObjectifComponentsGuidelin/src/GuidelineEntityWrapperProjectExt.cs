/*
 * Returns a project's domain elements whose subtype name is exactly Guideline's full type name,
 * each wrapped in a new Guideline bound to the given session.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper
{
	/// <summary>
	/// The live counterpart of GuidelineEntityWrapperRevisionsProjectExt: the Guideline elements a project contains.
	/// </summary>
	[EntityWrapperExtension(typeof(Project))]
	public static class GuidelineEntityWrapperProjectExt
	{
		[ExtensionMethodWrapperType(typeof(Guideline))]
		[Subsets(typeof(IElement), "DomainElements")]
		public static IList<Guideline> GetGuideline(this Project project, RiaSession session)
		{
			IList<Guideline> result = new List<Guideline>();
			// Elements of any other subtype are skipped; a project with none gives an empty list
			// rather than null.
			foreach (var element in project.DomainElements.Where(p => p.SubtypeName == typeof(Guideline).FullName))
			{
				// A new wrapper per element on every call.
				result.Add(new Guideline(session, element));
			}
			return result;
		}
	}
}
