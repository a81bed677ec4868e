using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
    /// <summary>
    /// Returns true if an extension supports the specified stereotype by checking if the context stereotype 
    /// of the extension equals or is a sub sterotype of the specified stereotype
    /// </summary>
    [PredicateConfiguration(true)]
    public class ExtensionSupportsStereoType : PredicateBase<Extension>
    {
        /// <summary>
        /// Determines whether the extension supports a selected stereotype
        /// </summary>
        /// <param name="session"></param>
        /// <param name="extension">The extension</param>
        /// <param name="propertyName">NOt used</param>
        /// <param name="param">Hierarchical id of the stereotype</param>
        /// <returns>True if the stereotype equals or is a sub stereotype of the context stereotype of the extension</returns>
        public override bool Invoke(RiaSession session, Extension extension, String propertyName, String param)
        {
            // A null extension throws, and an extension without a context stereotype also throws
            // rather than returning false.
            if (extension == null)
            {
                throw new ArgumentNullException("extension");
            }
            if (extension.ContextStereoType == null)
            {
                throw new NotSupportedException("Extensions are supposed to have a context stereotype assigned.");
            }

            var stereoTypeHierarchicalId = param;
            var contextStereoTypeHierarchicalId = extension.ContextStereoType.HierarchicalSuperStereotypeId;
            // Param is the hierarchical id of the stereotype being tested, and the extension's
            // context stereotype is the parent side of the check.
            return IsStereoTypeEqualOrSubStereoType(contextStereoTypeHierarchicalId, stereoTypeHierarchicalId);
        }

        private bool IsStereoTypeEqualOrSubStereoType(string parentStereoTypeHierarchicalId, string stereoTypeHierarchicalId)
        {
            // A plain prefix test, so equal ids also match. A null param throws here.
            return stereoTypeHierarchicalId.StartsWith(parentStereoTypeHierarchicalId);
        }
    }
}
