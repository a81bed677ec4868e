/*
 * Lets property reads and writes on a domain entity wrapper act on the object it wraps, passing
 * each call to a ClassPropertyResolver together with that instance. Owners that are not
 * IDomainEntityWrapper are not handled: CanResolveProperty returns false, reads return null and
 * writes do nothing.
 */
using System;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.PropertyResolvers
{
    public class WrapperInstanceClassPropertyResolver : IPropertyResolver
    {
        /// <summary>
        /// One ClassPropertyResolver per resolver instance, shared by all of its calls.
        /// </summary>
        private readonly ClassPropertyResolver _classPropertyResolver = new ClassPropertyResolver();

        public bool CanResolveProperty(object propertyOwner, string propertyName)
        {
            if (propertyOwner is not IDomainEntityWrapper iDomainEntityWrapper)
            {
                return false;
            }

            // Resolvability is decided by the wrapped instance's class, so properties declared
            // only on the wrapper are not found here.
            return _classPropertyResolver.CanResolveProperty(iDomainEntityWrapper.GetInstance(), propertyName);
        }

        public object GetPropertyValue(object propertyOwner, string propertyName)
        {
            // Plain reads use getRtfValueAsPlainText false, as does the overload taking only
            // relatedUnitType.
            return GetPropertyValue(propertyOwner, propertyName, getRtfValueAsPlainText: false);
        }

        public object GetPropertyValue(object propertyOwner, string propertyName, bool getRtfValueAsPlainText)
        {
            if (propertyOwner is not IDomainEntityWrapper iDomainEntityWrapper)
            {
                return null;
            }

            return _classPropertyResolver.GetPropertyValue(iDomainEntityWrapper.GetInstance(), propertyName, getRtfValueAsPlainText);
        }

        public object GetPropertyValue(object propertyOwner, string propertyName, out Type relatedUnitType)
        {
            return GetPropertyValue(propertyOwner, propertyName, false, out relatedUnitType);
        }

        public object GetPropertyValue(object propertyOwner, string propertyName, bool getRtfValueAsPlainText, out Type relatedUnitType)
        {
            // Cleared first so the out value is null even when the owner is not a wrapper.
            relatedUnitType = null;

            if (propertyOwner is not IDomainEntityWrapper iDomainEntityWrapper)
            {
                return null;
            }

            return _classPropertyResolver.GetPropertyValue(iDomainEntityWrapper.GetInstance(), propertyName, getRtfValueAsPlainText, out relatedUnitType);
        }

        public Type GetPropertyType(object propertyOwner, string propertyName)
        {
            if (propertyOwner is not IDomainEntityWrapper iDomainEntityWrapper)
            {
                return null;
            }

            // The reported type comes from the wrapped instance's property.
            return _classPropertyResolver.GetPropertyType(iDomainEntityWrapper.GetInstance(), propertyName);
        }

        public void SetPropertyValue(object propertyOwner, string propertyName, object propertyValue)
        {
            if (propertyOwner is not IDomainEntityWrapper iDomainEntityWrapper)
            {
                return;
            }

            // Writes go to the wrapped instance, not to the wrapper.
            _classPropertyResolver.SetPropertyValue(iDomainEntityWrapper.GetInstance(), propertyName, propertyValue);
        }
    }
}
