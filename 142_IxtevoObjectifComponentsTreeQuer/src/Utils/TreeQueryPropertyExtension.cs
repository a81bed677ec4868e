/*
 * Builds metamodel localization keys for tree query properties. Domain element properties are
 * keyed by the caller's element full name and the property name. Column value properties are keyed
 * by the table's entity type id and the column's field name. An all upper case field name is first
 * replaced by the matching property name of the known entity type. A primary key column is keyed
 * as "Id" on the root table of its BaseTable chain.
 */
using System;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDataServices.Utils
{
	internal static class TreeQueryPropertyExtension
	{
		/// <summary>
		/// To Localization Key
		/// </summary>
		/// <param name="contextProperty"></param>
		/// <param name="contextElementFullName"></param>
		/// <returns></returns>
		public static string ToLocalizationKey(this TreeQueryProperty contextProperty, string contextElementFullName)
		{
			string localizationkey = null;
			// A null property yields a null key.
			if (contextProperty == null)
			{
				return localizationkey;
			}

			// A domain element property with a null element name matches neither branch, so the
			// method returns null.
			if (contextProperty is TreeQueryDomainElementProperty && contextElementFullName != null)
			{
				TreeQueryDomainElementProperty pr = contextProperty as TreeQueryDomainElementProperty;
				localizationkey = MetamodelLocalizationExtension.ToLocalizationKey(contextElementFullName, pr.PropertyName);
			}
			else if (contextProperty is TreeQueryColumnValueProperty)
			{
				TreeQueryColumnValueProperty pr = contextProperty as TreeQueryColumnValueProperty;
				string entityTypeID = pr.Table.EntityTypeId;
				string fieldName = TryGetNormalizedFieldName(entityTypeID, pr.FieldName);
				// The primary key check uses the raw field name, and its "Id" overrides any
				// normalized name.
				if (IsPrimaryKeyField(pr))
				{
					fieldName = "Id";
					// For example, a table whose BaseTable has no BaseTable of its own is keyed by
					// that base table's EntityTypeId.
					entityTypeID = pr.Table.GetBaseTableEntityTypeId();
				}
				localizationkey = MetamodelLocalizationExtension.ToLocalizationKey(entityTypeID, fieldName);
			}
			return localizationkey;
		}

		public static bool IsPrimaryKeyField(this TreeQueryProperty contextProperty)
		{
			return IsPrimaryKeyField(contextProperty as TreeQueryColumnValueProperty);
		}

		public static bool IsPrimaryKeyField(this TreeQueryColumnValueProperty contextProperty)
		{
			// This is an ordinary case sensitive string comparison. A null property returns false.
			return contextProperty != null && contextProperty.Table.EntityIdentifierField == contextProperty.FieldName;
		}
		// ------------------------------------------------------------------ INTERNAL INTERFACE

		#region Internal Methods

		private static string GetBaseTableEntityTypeId(this TreeQueryTable contextTable)
		{
			// The recursion walks BaseTable links until it reaches a table that has none.
			if (contextTable.BaseTable != null)
				return contextTable.BaseTable.GetBaseTableEntityTypeId();
			return contextTable.EntityTypeId;
		}

		private static string TryGetNormalizedFieldName(string entityTypeFullName, string fieldName)
		{
			// Only names that ToUpper leaves unchanged are normalized. For example, "CUSTOMERNAME"
			// becomes "CustomerName" when the entity type has such a property. A mixed case name
			// is returned as is.
			if (fieldName.ToUpper() == fieldName)
			{
				Type entityType;
				if (EntityService.TryGetKnownEntityTypeByFullName(entityTypeFullName, out entityType))
				{
					PropertyInfo pi = entityType.GetProperties().FirstOrDefault(
						p => p.Name.Equals(fieldName, StringComparison.InvariantCultureIgnoreCase));
					if (pi != null)
						return pi.Name;
				}
			}
			// An unknown entity type or a name with no matching property returns the input
			// unchanged.
			return fieldName;
		}
		#endregion
	}
}
