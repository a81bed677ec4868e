/*
 * Extends any IStateMachine with a method that finds the client dependencies whose subtype names
 * ViewGroupReferenceItem and wraps each one, with the session, in a new wrapper.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers
{
    using System.Collections.Generic;
    using System.Linq;
    using System.ComponentModel.DataAnnotations;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using Ixtevo.RiaFramework.RiaEntityAttributes;

    [EntityWrapperExtension(typeof(IStateMachine))]
    public static class WorkspaceEntityWrappersStateMachineExt
    {
        #region IStateMachine::ViewGroupReferenceItem

        [SubsetsAttribute(typeof(IElement), "Clients")]
        [ExtensionMethodWrapperType(typeof(ViewGroupReferenceItem))]

        public static IList<ViewGroupReferenceItem> GetViewGroupReferenceItems(this IStateMachine iStateMachine, RiaSession session)
        {
            IList<ViewGroupReferenceItem> result = new List<ViewGroupReferenceItem>();
            // OfType drops clients that are not dependencies, and a client whose SubtypeName
            // differs in any character, including namespace or case, is not returned.
            foreach (IDomainDependency item in iStateMachine.Clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem"))
            {
                // Each wrapper is created fresh on every call, so repeated calls give distinct
                // objects.
                result.Add(new ViewGroupReferenceItem(session, item));
            }

            return result;
        }

        #endregion
    }
}
