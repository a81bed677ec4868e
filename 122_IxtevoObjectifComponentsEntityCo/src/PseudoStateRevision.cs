using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    ///<summary>
    ///Represents the point-in-time "historic" state of <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.PseudoState">PseudoStates</see> within the model within the respective context.
    ///</summary>
    [RevisionedEntityType(typeof(PseudoState))]
    public class PseudoStateRevision : IStateElementRevision
    {
        /// <summary>
        /// Revision point at which this pseudo state snapshot was written.
        /// </summary>
        private long _pseudoStateRevisionPointId;
        /// <summary>
        /// Id of the live pseudo state, shared across its revisions.
        /// </summary>
        private long _pseudoStateId;
        
        
        /// <summary>
        /// The revision point id of ths revision
        /// </summary>
        public virtual long PseudoStateRevisionPointId { get { return _pseudoStateRevisionPointId; } }

        /// <summary>
        /// The Id of this element on the version it revisioned.
        /// </summary>
        public virtual long PseudoStateId { get { return _pseudoStateId; } }


    }
}
