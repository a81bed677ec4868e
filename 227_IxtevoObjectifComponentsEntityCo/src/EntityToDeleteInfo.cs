/*
 * Identifies one entity for deletion ordering by id and type name. Equality and the XOR hash both
 * use this pair, so sorter nodes built separately for the same entity merge into one.
 */
using System;


namespace Ixtevo.Objectif.Components.EntityComponent.EntityConflicts
{
    public class EntityToDeleteInfo : IEquatable<EntityToDeleteInfo>
    {
        public long EntityId
        {
            get;
            set;
        }

        public string EntityTypeName
        {
            get;
            set;
        }

        public bool Equals(EntityToDeleteInfo other)
        {
            if (other == null)
                return false;

            // EntityTypeName must be non-null, since both Equals and GetHashCode call members on
            // it.
            return EntityId == other.EntityId && EntityTypeName.Equals(other.EntityTypeName);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as EntityToDeleteInfo);
        }

        public override int GetHashCode()
        {
            return EntityId.GetHashCode() ^ EntityTypeName.GetHashCode();
        }
    }
}
