/*
 * Creates IDomainEntityWrapper instances bound to the RiaSession passed to the constructor,
 * resolving full names through EntityService's known wrapper types. A wrapper type must have a
 * constructor that accepts that session. On any failure, or when the created object is not a
 * wrapper, null is returned.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.GenericFactories
{
    public class GenericEntityWrapperFactory : IGenericFactory
    {
        private readonly RiaSession _session;

        public GenericEntityWrapperFactory(RiaSession session)
        {
            _session = session;
        }

        public object CreateInstanceOfType(string typeFullName)
        {
            Type wrapperType;
            if (!EntityService.TryGetKnownEntityWrapperTypeByFullName(typeFullName, out wrapperType))
            {
                return null;
            }

            return CreateInstanceOfType(wrapperType);
        }

        public object CreateInstanceOfType(Type type)
        {
            try
            {
                // The session is passed as the only constructor argument, so wrapper types without
                // a matching constructor throw here and end up as null.
                var entityWrapper = Activator.CreateInstance(type, _session) as IDomainEntityWrapper;

                if (entityWrapper == null)
                {
                    return null;
                }

                // When the wrapped instance is an IElement its Name is cleared to empty; a wrapper
                // around any other instance is still returned unchanged.
                var entity = entityWrapper.GetInstance() as IElement;
                if (entity != null)
                {
                    entity.Name = string.Empty;
                }

                return entityWrapper;
            }
            catch
            {
                return null;
            }
        }
    }
}
