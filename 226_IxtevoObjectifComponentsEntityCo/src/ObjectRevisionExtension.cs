using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions
{
    /// <summary>
    /// ObjectRevisionExtension extension methods class.
    /// </summary>
    public static class ObjectRevisionExtension
    {
        /// <summary>
        /// try to cast the object into an Element revision in various contextes
        /// </summary>
        /// <param name="entity">The object to cast.</param>        
        /// <param name="element">out parameter</param>        
        public static bool TryCastToIElementRevision(this object entity, out IElementRevision element)
        {
            // A direct IElementRevision is returned as it is. Only other objects are checked for a
            // wrapper.
            element = entity as IElementRevision;
            if (element != null)
            {
                return true;
            }

            var entityWrapper = entity as IDomainEntityWrapper;
            if (entityWrapper != null)
            {
                // Only one level of wrapping is unwrapped. If the wrapped instance is not an
                // element, element stays null and the method returns false.
                element = entityWrapper.GetInstance() as IElementRevision;
                if (element != null)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
