/*
 * Binds the TempId virtual property to IDomainEntityWrapper owners in the same way as the IElement
 * variant: GetValue returns null for every owner and SetValue throws NotSupportedException.
 */
using System;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExtensionSchemaProperties
{
    public class TempIdWrapperExtensionSchemaProperty : TempIdExtensionSchemaPropertyBase<IDomainEntityWrapper>
    {
        public override string GetValue(RiaSession session, IDomainEntityWrapper propertyOwner)
        {
            return null;
        }

        public override void SetValue(RiaSession session, IDomainEntityWrapper propertyOwner, string value)
        {
            throw new NotSupportedException();
        }
    }
}
