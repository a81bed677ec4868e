/*
 * Compares dependency relationships by their own Equals and GetHashCode for use in hashed
 * collections. A null on either side makes Equals return false, even when both are null.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
	public class IDependsRelationshipComparer : IEqualityComparer<IDependsRelationship>
  {
    public bool Equals(IDependsRelationship x, IDependsRelationship y)
    {
      return x != null && y != null && x.Equals(y);
    }

    public int GetHashCode(IDependsRelationship obj)
    {
      return obj.GetHashCode();
    }
  }
}
