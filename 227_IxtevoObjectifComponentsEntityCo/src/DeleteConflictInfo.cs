/*
 * One row from GetEntitiesAllDeleteConflicts, filled by AliasToBeanResultTransformer from columns
 * of matching names. It pairs an entity being deleted with an entity that references it.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityConflicts
{
    public class DeleteConflictInfo
    {
        public long DeletedEntityId
        {
            get;
            set;
        }

        public string DeletedEntityType
        {
            get;
            set;
        }

        public long ReferencingEntityId
        {
            get;
            set;
        }

        public string ReferencingEntityType
        {
            get;
            set;
        }

        public bool IsExternalConflict
        {
            get;
            set;
        }
    }
}
