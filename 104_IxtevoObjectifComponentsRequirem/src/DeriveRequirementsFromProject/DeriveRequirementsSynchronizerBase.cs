/*
 * Holds the shared state that each derive synchronizer works with: the session, the source and
 * target projects, and the import cache. Subclasses read these fields and never reassign them.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.DeriveRequirementsFromProject
{
    internal abstract class DeriveRequirementsSynchronizerBase
    {
        protected readonly RiaSession _session;
        protected readonly Project _sourceProject;
        protected readonly Project _targetProject;
        /// <summary>
        /// The cache is passed in rather than created here, so synchronizers given the same
        /// instance see each other's mappings.
        /// </summary>
        protected readonly DeriveRequirementsImportCache _cache;

        public DeriveRequirementsSynchronizerBase(
            RiaSession session,
            Project sourceProject,
            Project targetProject,
            DeriveRequirementsImportCache cache)
        {
            _session = session;
            _sourceProject = sourceProject;
            _targetProject = targetProject;
            _cache = cache;
        }
    }
}
