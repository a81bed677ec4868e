using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServices.AccessScope;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.AccessScope
{
    /// <summary>
    /// Stereotype access asked for the entity kind a form works on.
    /// </summary>
    public static class StereoTypeAccessScopeExtensions
    {
        /// <summary>
        /// The access the user has in the context to entities of the stereotype. The scope keeps
        /// one entry per stereotype, for elements and relationships alike, so either kind reads
        /// the stereotype's own entry.
        /// </summary>
        public static AccessKind GetAccessKind(this IStereoTypeAccessScope stereoTypeAccessScope, long contextId, long userId, string stereoTypeId, FormsEntityKind entityKind)
        {
            return stereoTypeAccessScope.GetAccessKind(contextId, userId, stereoTypeId);
        }
    }
}
