using System;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
    /// <summary>
    /// Matches when param is one of this element's comma-separated hierarchical owner ids, or when
    /// the element param names sits below this element. Example: owner ids "1,5,9" with param "5"
    /// gives true without a query.
    /// </summary>
    [PredicateConfiguration(true)]
    public class IsParentOrInHierarchyOf : PredicateBase <IElement>
    {
        /// <summary>
        /// Returns true if the specified element hierarchy stems directly or indirectly(inside a hierarchy) of the param
        /// </summary>
        /// <param name="session">Current session</param>
        /// <param name="element">Current element</param>
        /// <param name="propertyName">Not used</param>
        /// <param name="param">The check value</param>
        public override bool Invoke(RiaSession session, IElement element, String propertyName, String param)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            // An empty param can name no element, so it never matches.
            if (String.IsNullOrEmpty(param))
            {
                return false;
            }

            if (element.HierarchicalOwnerId.Split(',').Contains(param))
            {
                return true;
            }

            // Only reached when param is not among the owner ids; a lookup that finds nothing
            // gives false.
            var id = new EntityId(typeof (IElement), param, 0);
            var param2 = EntityService.QueryEntity(session, id) as IElement;

            // Prefix test on the hierarchical id: "1,5" is a prefix of "1,5,9", so the loaded
            // element lies inside this element's hierarchy.
            return param2 != null && param2.HierarchicalOwnerId.StartsWith(element.HierarchicalOwnerId);
        }
    }
}
