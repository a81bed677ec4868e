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
	}
}
