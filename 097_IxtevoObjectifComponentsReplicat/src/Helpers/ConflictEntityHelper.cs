/*
 * Extension helpers that prepare conflict view data for replication. LoadEntity fetches an entity
 * by type and id from the NHibernate session behind a RiaSession and unwraps lazy proxies into the
 * real object. The remaining helpers fill the name, stereotype name, stereotype hierarchy and
 * localization keys of a ConflictEntityViewData, either from a live entity or from XMI import data
 * (entity type, stereotype strings and an attribute dictionary). A non-blank Name is never
 * overwritten, and localization keys come from a subtype name for domain elements, domain
 * dependencies and diagram elements, otherwise from the full type name.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate.Proxy;
using System;
using System.Collections.Generic;
using System.Reflection;
namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.Helpers
{
	internal static class ConflictEntityHelper
	{
		/// <summary>
		/// Load may return an uninitialized proxy; initializing it and taking the implementation
		/// hands callers the concrete entity, so checks such as `is IElement` or GetType see the
		/// real class instead of the proxy subclass. Non-proxy objects are returned as they are.
		/// </summary>
		public static object LoadEntity(this RiaSession session, Type type, long id)
		{
			object obj = session.GetNHibernateSession().Load(type, id);
			if (obj is INHibernateProxy iNHibernateProxy)
			{
				ILazyInitializer hibernateLazyInitializer = iNHibernateProxy.HibernateLazyInitializer;
				if (hibernateLazyInitializer.IsUninitialized)
				{
					hibernateLazyInitializer.Initialize();
				}
				obj = hibernateLazyInitializer.GetImplementation();
			}
			return obj;
		}

		/// <summary>
		/// Recursively walks the BaseType chain: true when type or any ancestor class equals
		/// baseType, false once BaseType becomes null. Interfaces are not checked.
		/// </summary>
		public static bool IsTypeOrSubTypeOf(this Type type, Type baseType)
		{
			if (type == baseType)
			{
				return true;
			}
			return type.BaseType?.IsTypeOrSubTypeOf(baseType) ?? false;
		}

		/// <summary>
		/// True only when the property carries a DomainElementPropertyAttribute whose ReferenceType
		/// is exactly IDomainElementProperty; a null property or a missing attribute gives false.
		/// </summary>
		public static bool IsDomainReferenceAsValueProperty(this PropertyInfo propertyInfo)
		{
			if ((object)propertyInfo == null)
			{
				return false;
			}
			DomainElementPropertyAttribute fromType = DomainElementPropertyAttribute.GetFromType(propertyInfo);
			if (fromType == null)
			{
				return false;
			}
			return fromType.ReferenceType == typeof(IDomainElementProperty);
		}

		/// <summary>
		/// Works on the target of a group item. The stereotype key is cleared first and set again
		/// only for a non-IElement entity when setLocalizationKeys is true. A blank Name takes the
		/// stereotype name, and a blank NameLocalizationKey falls back to the stereotype key, then
		/// to the entity type name.
		/// </summary>
		public static void SetNameAndStereoTypeFromEntity(this ConflictEntityViewData conflictData, object entity, bool setLocalizationKeys)
		{
			object redirectedEntity = GetRedirectedEntity(entity);
			conflictData.StereoTypeLocalizationKey = null;
			if (string.IsNullOrWhiteSpace(conflictData.StereoTypeName))
			{
				conflictData.StereoTypeName = "Element";
			}
			if (!(redirectedEntity is IElement) & setLocalizationKeys)
			{
				conflictData.StereoTypeLocalizationKey = redirectedEntity.GetEntityTypeName();
			}
			if (string.IsNullOrWhiteSpace(conflictData.StereoTypeHierarchy))
			{
				conflictData.StereoTypeHierarchy = "Element";
			}
			if (!string.IsNullOrWhiteSpace(conflictData.Name))
			{
				return;
			}
			conflictData.Name = conflictData.StereoTypeName;
			if (string.IsNullOrWhiteSpace(conflictData.NameLocalizationKey))
			{
				conflictData.NameLocalizationKey = conflictData.StereoTypeLocalizationKey ?? redirectedEntity.GetEntityTypeName();
			}
		}

		/// <summary>
		/// An ElementGroupItem stands for its GroupItemTarget when one is set; any other entity, or
		/// a group item without a target, is returned unchanged.
		/// </summary>
		private static object GetRedirectedEntity(object entity)
		{
			if (!(entity is ElementGroupItem elementGroupItem) || elementGroupItem.GroupItemTarget == null)
			{
				return entity;
			}
			return elementGroupItem.GroupItemTarget;
		}

		/// <summary>
		/// The stereotype must be set first, because both the hierarchy and the name fall back to
		/// the stereotype name and its key.
		/// </summary>
		public static void SetNameAndStereoTypeFromXmi(this ConflictEntityViewData conflictData, Type entityType, string stereoTypeName, string stereoTypeHierarchy, IDictionary<string, string> attributes)
		{
			conflictData.SetStereoTypeFromXmi(entityType, stereoTypeName, attributes);
			conflictData.SetStereoTypeHierarchyFromXmi(stereoTypeHierarchy);
			conflictData.SetNameFromXmi(entityType, attributes);
		}

		/// <summary>
		/// A non-empty stereotype name is used as given and leaves StereoTypeLocalizationKey
		/// untouched; otherwise the short CLR type name is shown and the key comes from the XMI
		/// attributes.
		/// </summary>
		private static void SetStereoTypeFromXmi(this ConflictEntityViewData conflictData, Type entityType, string stereoTypeName, IDictionary<string, string> attributes)
		{
			if (!string.IsNullOrEmpty(stereoTypeName))
			{
				conflictData.StereoTypeName = stereoTypeName;
				return;
			}
			conflictData.StereoTypeName = entityType.Name;
			conflictData.StereoTypeLocalizationKey = GetXmiEntityLocalizationKey(entityType, attributes);
		}

		private static string GetEntityTypeName(this object entity)
		{
			if (entity == null)
			{
				return null;
			}
			if (entity is IDomainElement domainElement)
			{
				return domainElement.SubtypeName;
			}
			if (entity is IDomainDependency domainDependency)
			{
				return domainDependency.SubtypeName;
			}
			if (entity is IDiagramElement diagramElement)
			{
				return diagramElement.SubtypeName;
			}
			return entity.GetType().FullName;
		}

		private static void SetStereoTypeHierarchyFromXmi(this ConflictEntityViewData conflictData, string stereoTypeHierarchy)
		{
			conflictData.StereoTypeHierarchy = (string.IsNullOrEmpty(stereoTypeHierarchy) ? conflictData.StereoTypeName : stereoTypeHierarchy);
		}

		private static void SetNameFromXmi(this ConflictEntityViewData conflictData, Type entityType, IDictionary<string, string> attributes)
		{
			if (!string.IsNullOrWhiteSpace(conflictData.Name))
			{
				return;
			}
			conflictData.Name = conflictData.StereoTypeName;
			if (string.IsNullOrWhiteSpace(conflictData.NameLocalizationKey))
			{
				conflictData.NameLocalizationKey = (string.IsNullOrEmpty(conflictData.StereoTypeLocalizationKey) ? GetXmiEntityLocalizationKey(entityType, attributes) : conflictData.StereoTypeLocalizationKey);
			}
		}

		/// <summary>
		/// For the three domain interface types, a non-blank SubtypeName attribute wins; because an
		/// absent attribute reads as an empty string, the full type name is used in that case.
		/// Other types give their full name, and a null type gives null, since
		/// IsAssignableFrom(null) is false.
		/// </summary>
		private static string GetXmiEntityLocalizationKey(Type entityType, IDictionary<string, string> attributes)
		{
			if (typeof(IDomainDependency).IsAssignableFrom(entityType) || typeof(IDomainElement).IsAssignableFrom(entityType) || typeof(IDiagramElement).IsAssignableFrom(entityType))
			{
				string subtypeNameAttribute = XmiAttributeHelper.GetSubtypeNameAttribute(attributes);
				if (!string.IsNullOrWhiteSpace(subtypeNameAttribute))
				{
					return subtypeNameAttribute;
				}
				return entityType.FullName;
			}
			if (!(entityType != null))
			{
				return null;
			}
			return entityType.FullName;
		}
	}
}
