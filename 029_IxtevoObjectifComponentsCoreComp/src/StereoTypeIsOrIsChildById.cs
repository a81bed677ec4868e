/*
 * Relates a stereotype to the hierarchical id in param by a string prefix in either direction; an
 * empty param passes every stereotype.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
	[PredicateConfiguration(inverse:true)]
	public class StereoTypeIsOrIsChildById : PredicateBase<IStereoType>
	{
		public override bool Invoke(RiaSession session, IStereoType stereotype, string propertyName, string param)
		{
			if (stereotype == null)
			{
				throw new ArgumentNullException(nameof(stereotype));
			}

			if (string.IsNullOrEmpty(param))
			{
				return true;
			}

			// With "1,4," as the stereotype's id, both "1,4,9," and "1," pass, but "1,5," fails.
			return stereotype.HierarchicalSuperStereotypeId.StartsWith(param) || param.StartsWith(stereotype.HierarchicalSuperStereotypeId);
		}
	}
}
