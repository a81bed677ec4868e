/*
 * Datatype definitions derived from Identifiable: boolean, date, enumeration, integer, real,
 * string and XHTML. The numeric and string kinds carry bounds, accuracy or length. Only the
 * enumeration holds a list of values and overrides Merge to combine them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel
{
    public abstract class DatatypeDefinition : Identifiable
    {}
    public class DatatypeDefinitionBoolean : DatatypeDefinition
    {}
    public class DatatypeDefinitionDate : DatatypeDefinition
    {}
    public class DatatypeDefinitionEnumeration : DatatypeDefinition
    {
        readonly IList<EnumValue> _specifiedValues = new List<EnumValue>();
        /// <summary>
        /// Returns the same list as the field, so adding through this property skips the identifier
        /// check in AddToSpecifiedValues.
        /// </summary>
        public IList<EnumValue> SpecifiedValues { get { return _specifiedValues; } }
        internal void AddToSpecifiedValues(EnumValue value)
        {
            // Skips a value whose Identifier equals one already present. Two null identifiers
            // count as equal.
            if(SpecifiedValues.All(cur => cur.Identifier != value.Identifier))
                _specifiedValues.Add(value);
        }
        void RemoveFromSpecifiedValues(EnumValue value)
        {
            _specifiedValues.Remove(value);
        }

        /// <summary>
        /// Keeps this object's values and folds in the old ones. Example: this has A and B and old
        /// has B and C; B is merged with old B, and C is added, giving A, B and C. The cast throws
        /// if oldData is another Identifiable type.
        /// </summary>
        public override void Merge(Identifiable oldData)
        {
            if(oldData == null) return;
            base.Merge(oldData);
            foreach(var enumValue in ((DatatypeDefinitionEnumeration)oldData).SpecifiedValues)
            {
                var dst = SpecifiedValues.FirstOrDefault(cur => cur.Identifier == enumValue.Identifier);
                if(dst == null)
                    AddToSpecifiedValues(enumValue);
                else
                    dst.Merge(enumValue);
            }
        }
    }
    public class DatatypeDefinitionInteger : DatatypeDefinition
    {
        public Int32 Max { get; set; }
        public Int32 Min { get; set; }
}
    public class DatatypeDefinitionReal : DatatypeDefinition
    {
        public Int32 Accuracy { get; set; }
        public Double Max { get; set; }
        public Double Min { get; set; }
}
    public class DatatypeDefinitionString : DatatypeDefinition
    {
        public Int32 MaxLength { get; set; }
}
    public class DatatypeDefinitionXHTML : DatatypeDefinition
    {}
}
