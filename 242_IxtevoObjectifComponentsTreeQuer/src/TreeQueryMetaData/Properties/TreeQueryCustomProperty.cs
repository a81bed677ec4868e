using System;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties
{
	/// <summary>
	/// Column whose value type is given by the caller rather than derived from a stored field.
	/// </summary>
	public class TreeQueryCustomProperty : TreeQueryProperty
  {
    public TreeQueryCustomProperty(TreeQueryTable table, Type propertyType, string name, string columnCaption) : base(table, name, columnCaption, ViewAttributeKind.CUSTOM_PROPERTY, propertyType) 
		{
    }

    /// <summary>
    /// The same property for callers that name the value type resultType or dataType and the
    /// caption displayName.
    /// </summary>
    public TreeQueryCustomProperty(TreeQueryTable attributeTable, Type resultType = null, Type dataType = null, string name = null, string displayName = null)
      : this(attributeTable, resultType ?? dataType, name, displayName)
    {
    }
	}
}
