/*
 * Plain data holders that the Oracle readers fill, one instance per result row, by reading columns
 * by position. Each reader's GetItem maps its SELECT columns in order onto one of these types, so
 * a column added to a query needs a matching property here. PropertyTypeInfo also carries a check
 * that an enumeration property type has a default value that exists among its values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Oracle
{
	/// <summary>
	/// One row of DirectoryProductChildReader: column 0 is the directory ID and column 1 is the
	/// number of its children that matched the count query.
	/// </summary>
	public class ChildCountInfo
	{
		public long Identifier { get; set; }
		public long Count { get; set; }
	}

	internal class FilterMetatypeInfo
	{
		public long Identifier { get; set; }
		public string Name { get; set; }
		public string HierarchyPathId { get; set; }
	}

	/// <summary>
	/// One directory row from DirectoryProductReader; Description is null when the directory has no
	/// description row.
	/// </summary>
	internal class ProductIncrementDirectoryInfo
	{
		public long Identifier { get; set; }
		public long? Oid { get; set; }
		public long? Parent { get; set; }
		public DateTime? CreationDate { get; set; }
		public string ProductName { get; set; }
		public string HierarchyIdPath { get; set; }
		public string StateTypeName { get; set; }
		public string Description { get; set; }
		/// <summary>
		/// DirectoryProductReader.GetItem does not set FilesCount or RequirementsCount, so both
		/// stay 0 until other code assigns them.
		/// </summary>
		public long FilesCount { get; set; }
		public long RequirementsCount { get; set; }
	}

	internal class ProjectInfo
	{
		public long Identifier { get; set; }
		public string Name { get; set; }
		public long CompletionState { get; set; }
	}

	internal class PropertyTypeInfo
	{
		/// <summary>
		/// Filled by PropertyTypeReader.GetItem; IsEnumeration is true for any non-zero
		/// ISENUMERATION, and IsFormattedText is true only when ISFORMATTEDTEXT is -1.
		/// </summary>
		internal long Identifier { get; set; }
		internal long? MetatypeIdentifier { get; set; }
		internal long? DefaultValue { get; set; }
		internal string Default { get; set; }
		internal string Name { get; set; }
		internal long Type { get; set; }
		internal bool IsEnumeration { get; set; }
		internal long Cardinality { get; set; }
		internal bool IsFormattedText { get; set; }
		/// <summary>
		/// PropertyTypeReader does not fill this list, so it stays null until other code assigns
		/// it, and IsValidEnumPropertyType returns false while it is null.
		/// </summary>
		internal List<PropertyTypeValueInfo> EnumValues { get; set; }

		/// <summary>
		/// True only when Type is 3, IsEnumeration is set, DefaultValue has a value, and EnumValues
		/// holds an item whose Identifier equals that value. Example: Type 3, DefaultValue 7 and
		/// EnumValues with identifiers 5 and 7 gives true; the same with DefaultValue null, or with
		/// identifiers 5 and 6, gives false.
		/// </summary>
		internal bool IsValidEnumPropertyType()
		{
			if (Type != 3 || !IsEnumeration)
			{
				return false;
			}

			// Ruling out a null or empty list here keeps the Any call below from running on null.
			if (!DefaultValue.HasValue || EnumValues == null || !EnumValues.Any())
			{
				return false;
			}

			// DefaultValue is known to have a value at this point, so the lifted comparison is a
			// plain match of identifiers.
			return EnumValues.Any(i => i.Identifier == DefaultValue);
		}
	}

	public class ReqMetatypeInfo
	{
		public long Identifier { get; set; }
		public long? ParentIdentifier { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
	}

	internal class FileInfo
	{
		internal long Identifier { get; set; }
		internal long Oid { get; set; }
		internal string Name { get; set; }
		internal string State { get; set; }
		internal long FileSize { get; set; }
		internal DateTime? FileCreationDate { get; set; }
		internal DateTime? FileModificationDate { get; set; }
		internal DateTime? FileAccessDate { get; set; }
		internal long FileAttributes { get; set; }
		internal string FileChecksum { get; set; }
		internal string ContentPath { get; set; }
		internal string Description { get; set; }
	}

	internal class RequirementInfo
	{
		internal long Identifier { get; set; }
		internal long Oid { get; set; }
		internal long MetatypeId { get; set; }
		internal string Name { get; set; }
		internal string State { get; set; }
		internal string ContentPath { get; set; }
	}

	public class PropertyInfo
	{
		public long Id { get; set; }
		public long? Object { get; set; }
		public long? PropertyType { get; set; }
		public long? EnumValue { get; set; }
		public long? RefObject { get; set; }
		public string Value { get; set; }
		public long? LongPropertyId { get; set; }
	}

	internal class PropertyTypeValueInfo
	{
		internal long Identifier { get; set; }
		internal long? PropertyTypeIdentifier { get; set; }
		internal long Value { get; set; }
		internal string Name { get; set; }
	}
}
