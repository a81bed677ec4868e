/*
 * Maps property type descriptions to a TreeQueryPropertyTypeKind. One overload starts from an
 * isPropertyTypeType constant. The other starts from a CLR type and, for byte arrays, a
 * ByteArrayFormat. Both overloads fall back to Unknown for anything they do not match.
 */
#region NameSpaces

using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using ISIConstants = Ixtevo.Objectif.Components.UtilsComponent.ISIConstants;
using isPropertyTypeType = Ixtevo.Objectif.Components.UtilsComponent.ISIConstants.isPropertyTypeType;

#endregion

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDataServices.Utils
{
	public static class TreeQueryPropertyTypeKindUtils
	{
		// ------------------------------------------------------------------ EXTERNAL INTERFACE

		#region Public Methods

		public static TreeQueryPropertyTypeKind GetPropertyTypeKind(ISIConstants.isPropertyTypeType propertyTypeType)
		{
			// Only the decimal, boolean, string and native enum constants get a specific kind.
			// Integer, date, byte array and the other listed constants yield Unknown, the same
			// result as the default branch.
			switch (propertyTypeType)
			{
				case isPropertyTypeType.ptDecimal:
				{
					return TreeQueryPropertyTypeKind.Decimal;
				}
				case isPropertyTypeType.ptBoolean:
				{
					return TreeQueryPropertyTypeKind.Boolean;
				}
				case isPropertyTypeType.ptString:
				{
					return TreeQueryPropertyTypeKind.Text;
				}
				case isPropertyTypeType.ptEnumNative:
				{
					return TreeQueryPropertyTypeKind.Enum;
				}
				case isPropertyTypeType.ptInteger:
				case isPropertyTypeType.ptDate:
				case isPropertyTypeType.ptByteArray:
				case isPropertyTypeType.ptByte:
				case isPropertyTypeType.ptChar:
				case isPropertyTypeType.ptDateTime:
				case isPropertyTypeType.ptGuid:
				case isPropertyTypeType.ptShort:
				case isPropertyTypeType.ptSmallDateTime:
				case isPropertyTypeType.ptStringAnsi:
				case isPropertyTypeType.ptTicks:
				case isPropertyTypeType.ptTime:
					return TreeQueryPropertyTypeKind.Unknown;
				default:
					return TreeQueryPropertyTypeKind.Unknown;
			}
		}

		/// <summary>
		/// The type is dereferenced at once, so it must not be null.
		/// </summary>
		public static TreeQueryPropertyTypeKind GetPropertyTypeKind(System.Type type, EntityComponent.EntityEnums.ByteArrayFormat byteArrayFormat)
		{
			// Enums are checked first, so they are never classified by their underlying numeric
			// type.
			if (type.IsEnum)
				return TreeQueryPropertyTypeKind.Enum;
			if (typeof(bool).IsAssignableFrom(type) ||
				typeof(bool?).IsAssignableFrom(type))
			{
				return TreeQueryPropertyTypeKind.Boolean;
			}
			// IsAssignableFrom matches value types only exactly or through their nullable form. So
			// only long and long? map to Integer, while int or short fall through to Unknown.
			if (typeof(long).IsAssignableFrom(type) ||
				typeof(long?).IsAssignableFrom(type))
			{
				return TreeQueryPropertyTypeKind.Integer;
			}
			// Only double and double? map to Decimal; float and decimal end as Unknown.
			if (typeof(double).IsAssignableFrom(type) ||
				typeof(double?).IsAssignableFrom(type))
			{
				return TreeQueryPropertyTypeKind.Decimal;
			}
			if (typeof(System.DateTime).IsAssignableFrom(type) ||
				typeof(System.DateTime?).IsAssignableFrom(type))
			{
				return TreeQueryPropertyTypeKind.Date;
			}
			// A byte array whose format is neither BASE64 nor BINARY falls through to Unknown.
			if (typeof(byte[]).IsAssignableFrom(type))
			{
				if (byteArrayFormat == EntityComponent.EntityEnums.ByteArrayFormat.BASE64)
				{
					return TreeQueryPropertyTypeKind.Base64Object;
				}
				else if (byteArrayFormat == EntityComponent.EntityEnums.ByteArrayFormat.BINARY)
				{
					return TreeQueryPropertyTypeKind.BinaryObject;
				}
			}
			return TreeQueryPropertyTypeKind.Unknown;
		}
		#endregion
	}
}
