/*
 * Sorts each property of an NHibernate-mapped class into values, references, reference collections
 * or child collections, and converts values to and from XMI attribute text. EntityExport and
 * EntityImport both draw on these same lists, so what one writes the other reads back. The Uuid,
 * Ouid, Cuid and Stub properties are found by name and handled apart from values. Collections
 * count as owned when their cascade style cascades deletes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using NHibernate;
using NHibernate.Engine;
using NHibernate.Metadata;
using NHibernate.Persister.Collection;
using NHibernate.Persister.Entity;
using NHibernate.Type;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// What the NHibernate mapping of an entity type says the XMI export and import carry: its
    /// values (written as attributes), its many-to-one references and the entity collections it
    /// does not own (attributes holding the xmi ids of the referenced entities), and the entity
    /// collections it owns (mapped to cascade deletes to their entities: its children, exported with
    /// it).
    /// </summary>
    internal static class MappedEntity
    {
        /// <summary>
        /// These names are looked up in each mapping; a type without such a property gets no unique
        /// id and no stub flag.
        /// </summary>
        internal const string Uuid = "Uuid";
        internal const string Ouid = "Ouid";
        internal const string Cuid = "Cuid";
        internal const string Stub = "Stub";

        /// <summary>
        /// Enums and nullable forms of these types also count as values through IsValueType;
        /// non-entity properties of any other type are not carried.
        /// </summary>
        private static readonly Type[] ValueTypes =
        {
            typeof(string), typeof(bool), typeof(byte), typeof(short), typeof(int), typeof(long), typeof(float), typeof(double),
            typeof(decimal), typeof(char), typeof(DateTime), typeof(TimeSpan), typeof(Guid), typeof(byte[])
        };

        /// <summary>The mapped classes that can be created, one export and import handler each.</summary>
        internal static IEnumerable<Type> MappedTypes(ISession session)
        {
            // Only concrete classes with a public parameterless constructor are kept, matching the
            // new() constraint on EntityExport and EntityImport.
            return session.SessionFactory.GetAllClassMetadata().Values.Select(m => m.MappedClass)
                .Where(t => t != null && t.IsClass && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null);
        }

        internal static IClassMetadata Metadata(Type type, IContext context)
        {
            return context.NHibernateSession.SessionFactory.GetClassMetadata(type);
        }

        /// <summary>Mapped values of a type the XMI can hold; the version and the unique ids (xmi attributes of their own) are left out.</summary>
        internal static IEnumerable<string> Values(IClassMetadata metadata)
        {
            // The index i serves PropertyNames, PropertyTypes and VersionProperty alike, since
            // VersionProperty is an index into the properties.
            return Enumerable.Range(0, metadata.PropertyNames.Length)
                .Where(i => !(metadata.IsVersioned && metadata.VersionProperty == i) && IsValueType(metadata.PropertyTypes[i].ReturnedClass))
                .Select(i => metadata.PropertyNames[i])
                .Where(name => name != Uuid && name != Ouid && name != Cuid && name != Stub);
        }

        internal static IEnumerable<string> References(IClassMetadata metadata)
        {
            // IsEntityType holds for single-entity associations such as many-to-one.
            return Enumerable.Range(0, metadata.PropertyNames.Length).Where(i => metadata.PropertyTypes[i].IsEntityType).Select(i => metadata.PropertyNames[i]);
        }

        internal static IEnumerable<string> ReferenceCollections(IClassMetadata metadata, IContext context)
        {
            // Inverse collections are left out because NHibernate persists such an association
            // from the entity on the other side.
            return EntityCollections(metadata, context).Where(c => !c.Value.IsOwned && !c.Value.Persister.IsInverse).Select(c => c.Key);
        }

        internal static IEnumerable<string> ChildCollections(IClassMetadata metadata, IContext context)
        {
            return EntityCollections(metadata, context).Where(c => c.Value.IsOwned).Select(c => c.Key);
        }

        private static IEnumerable<KeyValuePair<string, (ICollectionPersister Persister, bool IsOwned)>> EntityCollections(IClassMetadata metadata, IContext context)
        {
            // PropertyCascadeStyles runs parallel to PropertyNames, so cascades[i] belongs to the
            // property at index i.
            var cascades = ((IEntityPersister)metadata).PropertyCascadeStyles;
            for (int i = 0; i < metadata.PropertyNames.Length; i++)
            {
                var collectionType = metadata.PropertyTypes[i] as CollectionType;
                var persister = collectionType == null ? null : context.NHibernateSession.SessionFactory.GetCollectionMetadata(collectionType.Role) as ICollectionPersister;
                if (persister != null && persister.ElementType.IsEntityType)
                {
                    // A collection is owned when its cascade style cascades deletes, e.g. "all" or
                    // "all-delete-orphan"; "save-update" leaves it a reference collection.
                    yield return new KeyValuePair<string, (ICollectionPersister, bool)>(metadata.PropertyNames[i],
                        (persister, cascades != null && cascades[i] != null && cascades[i].DoCascade(CascadingAction.Delete)));
                }
            }
        }

        internal static IEnumerable<object> Items(object collection)
        {
            return collection == null ? Enumerable.Empty<object>() : ((IEnumerable)collection).Cast<object>().Where(item => item != null);
        }

        internal static EntityIdentifier Identify(object entity, IContext context)
        {
            // Unproxying makes the identifier's type the real mapped class rather than a proxy
            // class, which XmiId and the exporter lookup rely on.
            return EntityIdentifier.CreateFromEntity(EntityManager.UnproxyEntity(entity), context);
        }

        /// <summary>The xmi id the exporter of the entity gives it: type name and identifier.</summary>
        internal static string XmiId(object entity, IContext context)
        {
            var identifier = Identify(entity, context);
            return string.Format("{0}_{1}", identifier.Type.Name, identifier.Id);
        }

        internal static string GetUniqueId(object entity, string property, IContext context)
        {
            var metadata = Metadata(entity.GetType(), context);
            if (!metadata.PropertyNames.Contains(property))
            {
                return null;
            }
            var value = metadata.GetPropertyValue(entity, property) as Guid?;
            // Guid.Empty counts as no id; XmlConvert writes the Guid in hyphenated lowercase form.
            return value.HasValue && value.Value != Guid.Empty ? XmlConvert.ToString(value.Value) : null;
        }

        internal static void SetUniqueId(object entity, string property, string value, IContext context)
        {
            var metadata = Metadata(entity.GetType(), context);
            if (!string.IsNullOrEmpty(value) && metadata.PropertyNames.Contains(property))
            {
                metadata.SetPropertyValue(entity, property, XmlConvert.ToGuid(value));
            }
        }

        private static bool IsValueType(Type type)
        {
            // A nullable property counts as a value when its underlying type does, e.g. int? as
            // int.
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsEnum || ValueTypes.Contains(type);
        }

        internal static string ToXml(object value)
        {
            if (value is DateTime)
            {
                // RoundtripKind keeps the DateTime kind: a Utc value ends in "Z", a Local one
                // carries its offset, an Unspecified one has neither.
                return XmlConvert.ToString((DateTime)value, XmlDateTimeSerializationMode.RoundtripKind);
            }
            if (value is byte[])
            {
                return Convert.ToBase64String((byte[])value);
            }
            if (value is bool || value is double || value is float || value is TimeSpan || value is Guid)
            {
                // Reflection picks the XmlConvert.ToString overload for the runtime type, giving
                // XML Schema forms, e.g. true as "true", not "True", and a one-hour TimeSpan as
                // "PT1H".
                return (string)typeof(XmlConvert).GetMethod("ToString", new[] { value.GetType() }).Invoke(null, new[] { value });
            }
            // Strings, integers, decimal, char and enums use the invariant culture; an enum is
            // written as its name.
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        internal static object FromXml(string text, Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(DateTime))
            {
                return XmlConvert.ToDateTime(text, XmlDateTimeSerializationMode.RoundtripKind);
            }
            if (type == typeof(byte[]))
            {
                return Convert.FromBase64String(text);
            }
            if (type.IsEnum)
            {
                // Enum.Parse reads back the names ToXml writes, matching case.
                return Enum.Parse(type, text);
            }
            if (type == typeof(bool) || type == typeof(double) || type == typeof(float) || type == typeof(TimeSpan) || type == typeof(Guid))
            {
                // The method name is built from the type name, e.g. float gives
                // XmlConvert.ToSingle and TimeSpan gives ToTimeSpan.
                return typeof(XmlConvert).GetMethod("To" + type.Name, new[] { typeof(string) }).Invoke(null, new object[] { text });
            }
            // All remaining value types (string, integers, decimal, char) are parsed with the
            // invariant culture, as ToXml wrote them.
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
