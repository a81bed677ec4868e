/*
 * Takes an object that may be a domain entity wrapper and exposes the underlying entity, its
 * runtime type, its IElement view and the wrapper's type, so callers read the same four values
 * whether or not a wrapper was passed.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Models
{
    public class ContextEntityInfo
    {
        public ContextEntityInfo(object instance)
        {
            // For a wrapper, every value except WrapperType comes from the inner instance returned
            // by GetInstance.
            var entityWrapper = instance as IDomainEntityWrapper;
            if (entityWrapper != null)
            {
                ElementInstance = entityWrapper.GetInstance() as IElement;
                EntityType = entityWrapper.GetInstance().GetType();
                EntityInstance = entityWrapper.GetInstance();
                WrapperType = entityWrapper.GetType();
            }
            else
            {
                // ElementInstance is null when the object is not an IElement; a null instance
                // throws at GetType.
                ElementInstance = instance as IElement;
                EntityType = instance.GetType();
                EntityInstance = instance;
                WrapperType = null;
            }
        }

        public IElement ElementInstance { get; }
        public Type EntityType { get; }
        public object EntityInstance { get; }
        public Type WrapperType { get; }
    }
}
