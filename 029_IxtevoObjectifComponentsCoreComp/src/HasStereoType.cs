using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
	/// <summary>
	/// A predicate that returns true if the stereotype of the element has the name given in param.
	/// </summary>
	public class HasStereoType : PredicateBase<IElement>
	{
		/// <inheritdoc/>
		public override bool Invoke(RiaSession session, IElement element, string propertyName, string param)
		{
			if (element == null) throw new ArgumentNullException(nameof(element));
			// Unlike most predicates here, an empty param is an error rather than a pass.
			if (string.IsNullOrEmpty(param)) throw new ArgumentException("param must not be null or empty.");

			// The comparison is exact and case-sensitive, and derived stereotypes do not match.
			return element.StereoType.Name == param;
		}
	}
}
