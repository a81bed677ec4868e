/*
 * Row shape for CanDeleteEntities results: AliasToBeanResultTransformer fills these properties
 * from result columns whose aliases match their names.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityConflicts
{
    public class ConflictInfo
    {
        public long TopMostDeletedEntityId
        {
            get;
            set;
        }

        public long? TopMostReferencingEntityId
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
