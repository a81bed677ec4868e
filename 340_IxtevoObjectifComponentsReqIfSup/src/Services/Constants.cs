using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Services
{
    /// <summary>
    /// Stored values of the attribute definition and property types, as the mapping reads them back
    /// with a cast to <see cref="ReqIfAttributeType"/> and <see cref="ReqIfPropertyType"/>.
    /// </summary>
    internal static class Constants
    {
        internal static class SystemEnums
        {
            /// <summary>
            /// Attribute definition types; the server numbers them in the same order.
            /// </summary>
            internal static class AttributeDefinitionEnum
            {
                internal const long String = (long)ReqIfAttributeType.String;
                internal const long Boolean = (long)ReqIfAttributeType.Boolean;
                internal const long Datetype = (long)ReqIfAttributeType.Date;
                internal const long Enum = (long)ReqIfAttributeType.Enumeration;
                internal const long Integer = (long)ReqIfAttributeType.Integer;
                internal const long Real = (long)ReqIfAttributeType.Real;
                internal const long Xhtml = (long)ReqIfAttributeType.XHTML;
            }

            internal static class ReqIFPropertyEnum
            {
                internal const long StringValue = (long)ReqIfPropertyType.StringValue;
                internal const long BoolValue = (long)ReqIfPropertyType.BoolValue;
                internal const long DateValue = (long)ReqIfPropertyType.DateValue;
                internal const long EnumValue = (long)ReqIfPropertyType.EnumValue;
                internal const long IntegerValue = (long)ReqIfPropertyType.IntegerValue;
                internal const long RealValue = (long)ReqIfPropertyType.RealValue;
                internal const long XHTMLValue = (long)ReqIfPropertyType.XHTMLValue;
            }
        }
    }
}
