/*
 * Builds the StereoTypeHierarchy column of the domain backlog tree grid as a custom string
 * property on the attribute table; CreateProperty calls it for that attribute name.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementQueryServices
{
	public partial class DomainBacklogViewTreeGridService : TreeGridServiceBase
	{
		#region Factory Method

		private TreeQueryProperty CreateStereoTypeHierarchyProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			var property = new TreeQueryCustomProperty(attributeTable, typeof(String), viewAttribute.Name, displayName);
			// The property keeps the view attribute's name as its own name and StereoTypeHierarchy
			// as its built-in name.
			property.BuiltInPropertyName = "StereoTypeHierarchy";
			property.IsBuiltInProperty = true;
			return property;
		}
		#endregion
	}
}
