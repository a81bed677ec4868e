/*
 * Equality comparer for elements that defers to each element's Equals and GetHashCode. Equals
 * returns false whenever either argument is null, including when both are.
 */
using System;
using NHibernate;
using NHibernate.Criterion;

using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaServices;

using Ixtevo.Objectif.Components.EntityComponent.Entities;


namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
	public class IElementComparer : System.Collections.Generic.IEqualityComparer<IElement>
  {
    public bool Equals(IElement x, IElement y)
    {
      return x != null && y != null && x.Equals(y);
    }

    public int GetHashCode(IElement obj)
    {
      return obj.GetHashCode();
    }
  }
}
