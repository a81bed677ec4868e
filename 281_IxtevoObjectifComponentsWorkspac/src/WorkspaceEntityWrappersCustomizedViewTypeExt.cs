/*
 * Adds to CustomizedViewType a lookup that collects its client dependencies marked as view group
 * reference items, and wraps each one in a ViewGroupReferenceItem bound to the caller's session.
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

    [EntityWrapperExtension(typeof(CustomizedViewType))]
    public static class WorkspaceEntityWrappersCustomizedViewTypeExt
    {
        #region CustomizedViewType::ViewGroupReferenceItem

        [SubsetsAttribute(typeof(IElement), "Clients")]
        [ExtensionMethodWrapperType(typeof(ViewGroupReferenceItem))]

        public static IList<ViewGroupReferenceItem> GetViewGroupReferenceItems(this CustomizedViewType customizedViewType, RiaSession session)
        {
            IList<ViewGroupReferenceItem> result = new List<ViewGroupReferenceItem>();
            // OfType skips clients that are not IDomainDependency, and SubtypeName must then equal
            // the full wrapper type name exactly; with five clients of which two match, the result
            // holds two new wrappers in enumeration order.
            foreach (IDomainDependency item in customizedViewType.Clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem"))
            {
                result.Add(new ViewGroupReferenceItem(session, item));
            }

            return result;
        }

        #endregion
    }
}
