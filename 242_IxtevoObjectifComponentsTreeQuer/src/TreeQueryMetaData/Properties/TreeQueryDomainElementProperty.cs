/*
 * Describes a query column whose value comes from a domain element property instead of a table
 * field, and maps the property's value kind to the name of the column that holds the value. The
 * display column is worked out on each read of ValueColumnName from the kind and the current
 * LargeTextFormat. The static filter lookup depends on the kind alone.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties
{
	public class TreeQueryDomainElementProperty : TreeQueryProperty
	{
        /// <summary>
        /// Name of the domain element property in the data, kept apart from the display Name given
        /// to the base class.
        /// </summary>
        public string PropertyName { get; set; }

        internal string ValueColumnName
        {
            // Computed on every read, so changing LargeTextFormat after construction changes the
            // column this returns.
            get { return GetValueColumnName(PropertyTypeKind); }
        }

        internal TreeQueryDomainElementPropertyTypeKind PropertyTypeKind { get; private set; }

        public TreeQueryDomainElementProperty(TreeQueryTable table, TreeQueryDomainElementPropertyTypeKind propertyTypeKind, System.Type propertyType, string name, string columnCaption, string domainElementPropertyName)
			: base(table, name, columnCaption, ViewAttributeKind.DOMAIN_ELEMENT_PROPERTY, propertyType)
		{
            PropertyName = domainElementPropertyName;
            PropertyTypeKind = propertyTypeKind;
        }

        private string GetValueColumnName(TreeQueryDomainElementPropertyTypeKind propertyTypeKind)
        {
            switch (propertyTypeKind)
            {
                case TreeQueryDomainElementPropertyTypeKind.Boolean:
                    return "ValueAsBool";
                case TreeQueryDomainElementPropertyTypeKind.Text:
                    return "ValueAsString";
                case TreeQueryDomainElementPropertyTypeKind.LargeText:
					// LargeTextFormat starts as Undefined in the base constructor, so a large text
					// property reads ValueAsString until its format is set to RTF.
					if (LargeTextFormat == LargeTextFormat.RTF)
					{
						return "ValueAsRtf";
                    }
                    else
                    {
                        return "ValueAsString";
					}
                case TreeQueryDomainElementPropertyTypeKind.Long:
                    return "ValueAsLong";
                case TreeQueryDomainElementPropertyTypeKind.Double:
                    return "ValueAsDouble";
                case TreeQueryDomainElementPropertyTypeKind.Binary:
                    return "ValueAsByteArray";
                case TreeQueryDomainElementPropertyTypeKind.DateTime:
                    return "ValueAsDateTime";
                // Any kind without a case here throws, so a kind needs a case both here and in
                // GetFilterValueColumnName.
                default:
                    throw new System.Exception(string.Format("PropertyType {0} is not supported.", propertyTypeKind));
            }
        }


        /// <summary>
        /// Filters ignore LargeTextFormat: large text is matched against the plain text column
        /// whatever its format, while every other kind uses the same column as GetValueColumnName.
        /// </summary>
        public static string GetFilterValueColumnName(TreeQueryDomainElementPropertyTypeKind propertyTypeKind)
        {
            switch (propertyTypeKind)
            {
                case TreeQueryDomainElementPropertyTypeKind.Boolean:
                    return "ValueAsBool";
                case TreeQueryDomainElementPropertyTypeKind.Text:
                    return "ValueAsString";
                case TreeQueryDomainElementPropertyTypeKind.LargeText:
                    return "ValueAsRtfAsPlainText";
                case TreeQueryDomainElementPropertyTypeKind.Long:
                    return "ValueAsLong";
                case TreeQueryDomainElementPropertyTypeKind.Double:
                    return "ValueAsDouble";
                case TreeQueryDomainElementPropertyTypeKind.Binary:
                    return "ValueAsByteArray";
                case TreeQueryDomainElementPropertyTypeKind.DateTime:
                    return "ValueAsDateTime";
                default:
                    throw new System.Exception(string.Format("PropertyType {0} is not supported.", propertyTypeKind));
            }
        }
    }
}
