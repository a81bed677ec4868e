/*
 * Extends QueryInstance with a method that returns its client dependencies tagged as view group
 * reference items, each wrapped with the given session.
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

    [EntityWrapperExtension(typeof(QueryInstance))]
    public static class WorkspaceEntityWrappersQueryInstanceExt
    {
        #region QueryInstance::ViewGroupReferenceItem

        [SubsetsAttribute(typeof(IElement), "Clients")]
        [ExtensionMethodWrapperType(typeof(ViewGroupReferenceItem))]

        public static IList<ViewGroupReferenceItem> GetViewGroupReferenceItems(this QueryInstance queryInstance, RiaSession session)
        {
            IList<ViewGroupReferenceItem> result = new List<ViewGroupReferenceItem>();
            // Only IDomainDependency clients are considered, and the subtype test is an exact,
            // case-sensitive string match against the full ViewGroupReferenceItem type name.
            foreach (IDomainDependency item in queryInstance.Clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem"))
            {
                result.Add(new ViewGroupReferenceItem(session, item));
            }

            // A new list is built on every call, so when no client matches the caller gets an
            // empty list rather than null.
            return result;
        }

        #endregion
    }
}
