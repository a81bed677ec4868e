namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties
{
	/// <summary>
	/// Plain column property; its alias follows the table alias rule, e.g. "t0_Name".
	/// </summary>
	public class TreeQueryColumnValueProperty : TreeQueryProperty
	{
		public TreeQueryColumnValueProperty(TreeQueryTable table, System.Type propertyType, string name, string columnCaption, string fieldName)
			: base(table, name, columnCaption, EntityComponent.EntityEnums.ViewAttributeKind.BUILD_IN_PROPERTY, propertyType)
		{
			FieldName = fieldName;
			FieldAlias = table.TableAlias + "_" + fieldName;
			// Only these DateTime columns are marked as UTC; all other DateTime values keep IsUtc
			// false.
			if (propertyType == typeof(System.DateTime))
			{
				if (table.EntityName == "IElement" && name == "TimeStamp")
				{
					IsUtc = true;
				}

				else if (table.EntityName == "FileProduct")
				{
					if (name == "FileCreationDate" || name == "FileModificationDate" || name == "FileAccessDate")
					{
						IsUtc = true;
					}
				}
				else if (table.EntityName == "DirectoryProduct")
				{
					if (name == "CreationDate")
					{
						IsUtc = true;
					}
				}
			}
		}

		public TreeQueryColumnValueProperty(TreeQueryTable table, System.Type propertyType, string fieldName)
			: this(table, propertyType, fieldName, null, fieldName)
		{
		}

		/// <summary>
		/// The same property for callers that name its arguments in their own words: the attribute
		/// table, the value type (resultType, dataType or memberValueType), the name (or memberName),
		/// the caption (displayName) and the column (columnName, fieldName or aliasName). Without a
		/// column the name is the column, as with the three-argument form.
		/// </summary>
		public TreeQueryColumnValueProperty(TreeQueryTable attributeTable, System.Type resultType = null, System.Type dataType = null,
			System.Type memberValueType = null, string name = null, string memberName = null, string displayName = null,
			string columnName = null, string fieldName = null, string aliasName = null)
			: this(attributeTable, resultType ?? dataType ?? memberValueType, name ?? memberName, displayName,
				columnName ?? fieldName ?? aliasName ?? name ?? memberName)
		{
		}

		public string FieldName { get; private set; }

		public string FieldAlias { get; private set; }
	}
}
