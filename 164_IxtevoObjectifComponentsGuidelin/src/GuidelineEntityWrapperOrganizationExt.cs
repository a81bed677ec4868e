/*
 * Lists an organization's domain elements whose subtype name equals Guideline's full type name,
 * wrapping each in a new Guideline tied to the given session.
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
	/// The live counterpart of GuidelineEntityWrapperRevisionsOrganizationExt: the Guideline elements an organization contains.
	/// </summary>
	[EntityWrapperExtension(typeof(Organization))]
	public static class GuidelineEntityWrapperOrganizationExt
	{
		[ExtensionMethodWrapperType(typeof(Guideline))]
		[Subsets(typeof(IElement), "DomainElements")]
		public static IList<Guideline> GetGuideline(this Organization organization, RiaSession session)
		{
			IList<Guideline> result = new List<Guideline>();
			// An exact string match on the subtype name; with no matches the result is an empty
			// list, never null.
			foreach (var element in organization.DomainElements.Where(p => p.SubtypeName == typeof(Guideline).FullName))
			{
				// Each call builds fresh wrappers.
				result.Add(new Guideline(session, element));
			}
			return result;
		}
	}
}
