/*
 * Binds the TempId virtual property to IElement owners: reading returns null for any session and
 * owner, and writing throws NotSupportedException, which fits the base class reporting CanSetValue
 * as false.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExtensionSchemaProperties
{
    public class TempIdExtensionSchemaProperty : TempIdExtensionSchemaPropertyBase<IElement>
    {
        public override string GetValue(RiaSession session, IElement propertyOwner)
        {
            return null;
        }

        public override void SetValue(RiaSession session, IElement propertyOwner, string value)
        {
            throw new NotSupportedException();
        }
    }
}
