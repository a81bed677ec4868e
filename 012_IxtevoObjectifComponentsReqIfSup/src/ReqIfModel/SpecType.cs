/*
 * Abstract base for spec types, holding their attribute definitions. Merge fills base fields,
 * merges definitions whose Identifier matches and appends the rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel
{
    public abstract class SpecType : Identifiable
    {
        readonly IList<AttributeDefinition> _specAttributes = new List<AttributeDefinition>();
        public IList<AttributeDefinition> SpecAttributes{ get { return _specAttributes; } }
        void AddToSpecAttributes(AttributeDefinition value)
        {
            if(!SpecAttributes.Contains(value))
                _specAttributes.Add(value);
        }
        void RemoveFromSpecAttributes(AttributeDefinition value)
        {
            _specAttributes.Remove(value);
        }


        public override void Merge(Identifiable oldData)
        {
            if(oldData == null) return;
            base.Merge(oldData);
            // Example: this has X and old has X and Y. X is merged with the old X, and Y is
            // appended as the same instance. The cast throws if oldData is not a SpecType.
            foreach(var enumValue in ((SpecType)oldData).SpecAttributes)
            {
                var atrDef = SpecAttributes.FirstOrDefault(cur => cur.Identifier == enumValue.Identifier);
                if(atrDef == null)
                    AddToSpecAttributes(enumValue);
                else
                    atrDef.Merge(enumValue);
            }
        }
    }
}
