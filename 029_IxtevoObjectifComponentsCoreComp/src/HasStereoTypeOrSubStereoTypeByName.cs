/*
 * Tests whether an element's stereotype is the one named in param or lies below it in the
 * stereotype hierarchy. The name is resolved in the element's context. A project uses its own name
 * lookup, and an organization searches all of its stereotypes. A name that cannot be resolved
 * gives false.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
	/// <summary>
	/// A predicate that returns true if the stereotype of the element is the stereotype named by param or derives from it.
	/// </summary>
	[PredicateConfiguration(useCache: true)]
	public class HasStereoTypeOrSubStereoTypeByName : PredicateBase<IElement>
	{
		/// <inheritdoc/>
		public override bool Invoke(RiaSession session, IElement element, string propertyName, string param)
		{
			if (element == null) throw new ArgumentNullException(nameof(element));
			if (string.IsNullOrEmpty(param)) throw new ArgumentException("param must not be null or empty.", nameof(param));

			IStereoType matchSt = null;

			// The resolved context decides where the name is searched; any context other than a
			// project or an organization leaves matchSt null.
			var contextElement = session.GetContextOrDefault(element);
			switch (contextElement)
			{
				case Project project:
					project.TryGetStereoTypeByName(session, param, out matchSt);
					break;
				case Organization organization:
					matchSt = organization.GetAllStereoTypesOfOrganization(session).FirstOrDefault(st => st.Name == param);
					break;
			}

			// An unknown name, or an unsupported context, counts as no match.
			if (matchSt == null)
			{
				return false;
			}

			// Prefix test: a stereotype with id "3,7,2," matches a named stereotype with id "3,7,"
			// and also one with id "3,7,2," itself.
			return element.StereoType.HierarchicalSuperStereotypeId.StartsWith(matchSt.HierarchicalSuperStereotypeId);
		}
	}
}
