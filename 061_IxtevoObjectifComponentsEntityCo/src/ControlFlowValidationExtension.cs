/*
 * Checks that a control flow stays within one hierarchy. For a flow that is not being deleted,
 * OnValidate finds the root element above the target activity with GetRootElement. It then
 * requires the source activity's hierarchical owner id to start with that root's id. It returns an
 * empty string when the flow is valid, or a message key with the source and target names when it
 * is not.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public class ControlFlowValidationExtension:EntityExtensionBase<ControlFlow>

    {
        /// <see cref="IEntityExtension.GetExtensionType"/>
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.OnValidate;
        }

        public override string OnValidate(ISession session, ControlFlow controlFlow)
        {
            string errorMessage =  string.Empty;
         
            if (!controlFlow.IsEntityDeleted) // Case of deletion, the composition is called during validation in the case of deletion but after the object is created resulting in this error.
            {
                IElement rootElement = GetRootElement(controlFlow.TargetActivity);

                // This is a prefix test, so a source whose owner id equals the root's id or
                // extends it passes.
                if (!controlFlow.SourceActivity.HierarchicalOwnerId.StartsWith(rootElement.HierarchicalOwnerId))
                    errorMessage = string.Format("_MESSAGE_|Entity_ControlFlow_Validation_ActivitiesNotInTheSameHierarchy|{0}|{1}", controlFlow.SourceActivity.Name,controlFlow.TargetActivity.Name);
                    
            }

            return errorMessage;
        }
        /// <summary>
        /// Walks up the Owner chain. It stops at the element directly under a Project, or at the
        /// Pattern that owns it. It returns null if neither is met before the chain ends.
        /// </summary>
        private static IElement GetRootElement(Activity activity)
        {
            IElement element = activity;
            while (element.Owner != null)
            {
                if (element.Owner is Project)
                    return element;

                if (element.Owner is Pattern)
                    return element.Owner;

                element = element.Owner;
            }

            return null;
        }
    }
}
