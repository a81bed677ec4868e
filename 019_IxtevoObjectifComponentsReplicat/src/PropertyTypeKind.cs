/*
 * Lists eleven kinds of property value types, numbered implicitly from 0 (Text) to 10
 * (LocalizedString) in declaration order.
 */
namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas
{
	public enum PropertyTypeKind
	{
		Text,
		Boolean,
		Date,
		DateTime,
		Picture,
		Icon,
		ByteArray,
		RichText,
		WordDocument,
		Enum,
		LocalizedString
	}
}
