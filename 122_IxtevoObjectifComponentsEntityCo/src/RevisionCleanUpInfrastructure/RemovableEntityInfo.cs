using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.RevisionCleanUpInfrastructure
{
	/// <summary>
	/// Provides information about an object required for removal.
	/// </summary>
	/// <remarks>
	/// Holds all needed attributes plus information about elements for the given object.
	/// </remarks>
	public class RemovableEntityInfo
	{
		/// <summary>
		/// Builds the removal description once from the attribute; every flag is fixed here, so
		/// changing the attribute later does not update them.
		/// </summary>
		public RemovableEntityInfo(
			Type entityType, Type wrapperType, RemovableEntityAttribute removableEntityAttribute)
		{
			EntityType = entityType;
			WrapperType = wrapperType;
			RemovableEntityAttribute = removableEntityAttribute;

			// Starts empty and is filled by callers; a type with no owned elements keeps an empty
			// list rather than null.
			Elements = new List<RemovableEntityInfo>();

			DomainElementUuidReferenceProperties = new Dictionary<string, Type>();

			// The kind is a flag set, so one type can be a setting, a setting element, an all-view
			// entity and a dashboard element at the same time.
			IsRemovableSetting =
				(removableEntityAttribute.RemovableEntityKind & RemovableEntityKind.UserSetting) > 0;
			if (IsRemovableSetting)
			{
				// A setting with a key-kind reference gets only the foreign-key flag; the uuid
				// property scan below runs only for the DomainElementUuid kind.
				if (removableEntityAttribute.SemanticElementReferenceKind == SemanticElementReferenceKind.ForeignKey)
				{
					IsRemovableSettingWithForeignKey = true;
				}
				// Without a wrapper type there are no properties to scan, so a uuid-kind setting
				// with a null wrapper keeps an empty map and its flag stays false.
				if (WrapperType != null &&
				    removableEntityAttribute.SemanticElementReferenceKind ==
				    SemanticElementReferenceKind.DomainElementPropertyWithUuid)
				{
					foreach (var property in WrapperType.GetProperties())
					{
						var identifierReferenceAttribute =
							RemovableEntityIdentifierReferenceAttribute.GetFromProperty(property);
						// A property counts only if it is a single-identifier string reference,
						// marked removable on delete, and points at an IElement type.
						if (identifierReferenceAttribute?.ReferencedEntityType != null &&
						    !identifierReferenceAttribute.ContainsMultipleIdentifiers &&
						    identifierReferenceAttribute.RemovableOnDelete &&
						    typeof(IElement).IsAssignableFrom(identifierReferenceAttribute.ReferencedEntityType) &&
						    typeof(string).IsAssignableFrom(property.PropertyType) &&
						    !DomainElementUuidReferenceProperties.ContainsKey(property.Name))
						{
							DomainElementUuidReferenceProperties[property.Name] =
								identifierReferenceAttribute.ReferencedEntityType;
						}
					}
					// True only if at least one property passed the filter above.
					IsRemovableSettingWithDomainElementUuidReferenceProperty =
						DomainElementUuidReferenceProperties.Count > 0;
				}
			}

			IsRemovableSettingElement =
				(removableEntityAttribute.RemovableEntityKind & RemovableEntityKind.SettingElement) > 0;

			IsRemovableEntity =
				(removableEntityAttribute.RemovableEntityKind & RemovableEntityKind.ViewContextElement) > 0;

			IsDashBoardElement =
				(removableEntityAttribute.RemovableEntityKind & RemovableEntityKind.DashBoardElement) > 0;
		}

		/// <summary>
		/// Indicates whether this instance of a type is a setting.
		/// </summary>
		/// <remarks>It means that the entity is removable only in <see cref="RemovableEntityKind.UserSetting"/> scope.</remarks>
		public bool IsRemovableSetting { get; }

		/// <summary>
		/// Indicates whether this setting instance can reference other instances of the same settings type by a foreign-key kind of natural key (is being a type is a setting).
		/// </summary>
		public bool IsRemovableSettingWithForeignKey { get; }

		/// <summary>
		/// Indicates whether this setting instance can reference other instances by domain element uuid (is being a type is a setting) rather than a simple string.
		/// </summary>
		public bool IsRemovableSettingWithDomainElementUuidReferenceProperty { get; }

		/// <summary>
		/// Indicates whether this instance of a type is an setting element.
		/// </summary>
		/// <remarks>It means that the entity is removable only in <see cref="RemovableEntityKind.SettingElement"/> scope.</remarks>
		public bool IsRemovableSettingElement { get; }

		/// <summary>
		/// Indicates that element is removable in the scope of all view.
		/// </summary>
		/// <remarks>It means that the entity is removable only in <see cref="RemovableEntityKind.ViewContextElement"/> scope.</remarks>
		public bool IsRemovableEntity { get; }

		/// <summary>
		/// Indicates that element is removable in the scope of dashboard view.
		/// </summary>
		/// <remarks>It means that the entity is removable only in <see cref="RemovableEntityKind.DashBoardElement"/> scope.</remarks>
		public bool IsDashBoardElement { get; }

		/// <summary>
		/// Maps a wrapper property name to the element type its uuid string refers to; filled only
		/// for DomainElementUuid settings that have a wrapper.
		/// </summary>
		public IDictionary<string, Type> DomainElementUuidReferenceProperties { get; }

		/// <summary>
		/// A type of entity to remove
		/// </summary>
		public Type EntityType { get; }

		/// <summary>
		/// A type of the entity wrapper.
		/// </summary>
		/// <remarks>A wrapper type can be null for most entities. The wrapper may only be required for some of the setting entity types.</remarks>
		public Type WrapperType { get; }

		/// <summary>
		/// Elements owned by this entity.
		/// </summary>
		public IList<RemovableEntityInfo> Elements { get; }

		/// <summary>
		/// Attribute describing the entity.
		/// </summary>
		public RemovableEntityAttribute RemovableEntityAttribute { get; }
	}
}
