using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper
{
    /// <summary>
    /// Wrapper class for IDomainDependencies with subtype GoalDiagramReference
    /// </summary>
    public class GoalDiagramReference : Entity<IDomainDependency>
    {
        public const string FullName = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagramReference";

        #region Constructor
        /// <summary>
        /// Adds no state of its own. The session and the wrapped dependency go straight to the base
        /// Entity, so the wrapper is only a typed view of that dependency for the given session.
        /// </summary>
        public GoalDiagramReference(RiaSession session, IDomainDependency domainDependency) : base(session, domainDependency)
        {
        }
        
        #endregion
    }
}
