/*
 * Compares the type reported by GetObjectifType for a stereotype with param, using exact string
 * equality.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
	[PredicateConfiguration(inverse: true)]
	public class StereoTypeIsObjectifType: PredicateBase<IStereoType>
	{
		public override bool Invoke(RiaSession session, IStereoType stereotype, string propertyName, string param)
		{
			if (stereotype == null)
			{
				throw new ArgumentNullException(nameof(stereotype));
			}

			// An empty param places no restriction and every stereotype passes, while a null
			// stereotype throws.
			if (string.IsNullOrEmpty(param))
			{
				return true;
			}

			return stereotype.GetObjectifType() == param;
		}

	}
}
