#pragma warning disable 1591
//this file is generated automatically - do not change

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers {
    using System.Linq.Expressions;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

    /// <summary>
    /// Extension methods on the wrappers.
    /// </summary>
    public static class RequirementExtensions
    {
        /// <summary>
        /// Updates all <see cref="RequirementReference"/>s' Name.
        /// </summary>
        /// <param name="session">The <see cref="RiaSession"/>.</param>
        /// <param name="oldName">The old Name.</param>
        /// <param name="newName">The new Name</param>
        public static void UpdateRequirementReferenceNames(this Requirement requirement, RiaSession session, string oldName, string newName)
        {
            // Only references whose Name matches oldName exactly are changed. The match is
            // case-sensitive, and a null oldName matches only unnamed references.
            foreach (RequirementReference requirementReference in requirement.RequirementReferences)
            {
                if (requirementReference.Name == oldName)
                {
                    requirementReference.Name = newName;
                    // Each changed reference is saved right away, one at a time. If a save fails
                    // partway, the references handled earlier stay renamed.
                    session.SaveOrUpdate(requirementReference);
                }
            }
        }
    }
}
