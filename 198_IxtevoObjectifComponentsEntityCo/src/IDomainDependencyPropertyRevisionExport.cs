/*
 * Writes one dependency-property revision into an XMI export and marks the entities that revision
 * needs. Its values and its single element reference become attributes on the XML element, while
 * the file-stream and object-element hooks write nothing. MarkDependencies pulls in the parent
 * domain dependency and any referenced element, and registers this entity as the parent's child.
 * Entities are loaded through GetEntity, which stamps them with the context's revision point.
 */
using System;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	///<summary>
	/// The exporter class of IDomainDependencyPropertyRevision
	///</summary>
	public class IDomainDependencyPropertyRevisionExport : EntityRevisionExportBase<IDomainDependencyPropertyRevision, RevisionExportContext>
	{
		public override void WriteXmiValueAttributes(IDomainDependencyPropertyRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// PropertyName is written with no filter or null check. Each typed value after it is
			// written only when ExportProperty allows that name and the value is present, so a
			// missing attribute covers both cases.
			writer.WriteAttributeString("PropertyName", entity.PropertyName);
			if (ExportProperty("ValueAsString", context))
			{
				if (entity.ValueAsString != null)
					writer.WriteAttributeString("ValueAsString", (entity).ValueAsString);
			}
			// Booleans, longs and doubles go through XmlConvert so the text does not depend on
			// culture; for example, true becomes "true" and 1.5 becomes "1.5".
			if (ExportProperty("ValueAsBool", context))
			{
				if (entity.ValueAsBool != null)
					writer.WriteAttributeString("ValueAsBool", System.Xml.XmlConvert.ToString(((Boolean)(entity).ValueAsBool)));
			}
			if (ExportProperty("ValueAsLong", context))
			{
				if (entity.ValueAsLong != null)
					writer.WriteAttributeString("ValueAsLong", System.Xml.XmlConvert.ToString(((Int64)(entity).ValueAsLong)));
			}
			if (ExportProperty("ValueAsDouble", context))
			{
				if (entity.ValueAsDouble != null)
					writer.WriteAttributeString("ValueAsDouble", System.Xml.XmlConvert.ToString(((Double)(entity).ValueAsDouble)));
			}
			// The date is serialized with XmlDateTimeSerializationMode.Utc, so it is written as
			// UTC.
			if (ExportProperty("ValueAsDateTime", context))
			{
				if (entity.ValueAsDateTime != null)
					writer.WriteAttributeString("ValueAsDateTime", System.Xml.XmlConvert.ToString(((DateTime)(entity).ValueAsDateTime), XmlDateTimeSerializationMode.Utc));
			}
			// Bytes are written as a Base64 string, so every three bytes become four characters.
			if (ExportProperty("ValueAsByteArray", context))
			{
				if (entity.ValueAsByteArray != null)
					writer.WriteAttributeString("ValueAsByteArray", System.Convert.ToBase64String((entity).ValueAsByteArray));
			}
			if (ExportProperty("ValueAsRtf", context))
			{
				if (entity.ValueAsRtf != null)
					writer.WriteAttributeString("ValueAsRtf", (entity).ValueAsRtf);
			}
		}

		public override void WriteXmiReferenceAttributes(IDomainDependencyPropertyRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// The reference is resolved through the export cache and written as the XMI id the
			// element exporter gives the target. No attribute is written when there is no
			// reference.
			IElementRevision valueAsReference = entity.GetValueAsReference(context.RevisionExportCache);
			if (valueAsReference != null)
				writer.WriteAttributeString("ValueAsReference", context.IElementRevisionExportInstance.GetXmiId(valueAsReference,context));
		}

		/// <summary>
		/// This entity has no file streams and no nested object elements, so these hooks are empty.
		/// </summary>
		public override void WriteFileStreamReferences(IDomainDependencyPropertyRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
		}

		public override void WriteFileStreams(IDomainDependencyPropertyRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
		}

		public override void WriteXmiObjectElements(IDomainDependencyPropertyRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
		}

		public override void MarkDependencies(IDomainDependencyPropertyRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			// The parent is marked for export first, and this entity is then recorded under the
			// parent's DomainDependencyProperties collection. HasParent is set on the identifier
			// passed in.
			EntityIdentifier domainDependencyIdentifier = GetParentDomainDependencyIdentifier(entity, context);
			entityIdentifier.HasParent = true;
			context.GetExporterInstance(domainDependencyIdentifier.Type).MarkForExport(domainDependencyIdentifier, context);
			AddMarkedChildEntity(domainDependencyIdentifier, "DomainDependencyProperties", entityIdentifier, context);

			// The referenced element, if any, is marked as well, so the ValueAsReference id
			// written above points into the same export.
			EntityIdentifier valueAsReferenceIdentifier = GetAssociatedValueAsReferenceIdentifier(entity, context);
			if (valueAsReferenceIdentifier != null)					
				context.GetExporterInstance(valueAsReferenceIdentifier.Type).MarkForExport(valueAsReferenceIdentifier, context);
		}

		public override void MarkChildren(IDomainDependencyPropertyRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
		}

		public override string GetUuid(IDomainDependencyPropertyRevision entity, RevisionExportContext context)
		{
			return XmlConvert.ToString((entity).Uuid);
		}
		public override string GetOuid(IDomainDependencyPropertyRevision entity, RevisionExportContext context)
		{
			return XmlConvert.ToString((entity).Ouid);
		}
		public override string GetCuid(IDomainDependencyPropertyRevision entity, RevisionExportContext context)
		{
			return XmlConvert.ToString((entity).Cuid);
		}
		public override object GetEntityIdentifier(IDomainDependencyPropertyRevision entity, RevisionExportContext context)
		{
			return (entity).IDomainDependencyPropertyId;
		}
		public override string GetXmiId(IDomainDependencyPropertyRevision entity, RevisionExportContext context)
		{
			// The XMI id joins the revisioned entity type name, read from the attribute on the
			// runtime type, with IDomainDependencyPropertyId; for example, type name Foo and id 42
			// give Foo_42.
			var ret = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			return string.Format("{0}_{1}", ret.EntityType.Name, GetEntityIdentifier(entity, context));
		}

		public override void WriteTypeAttribute(IDomainDependencyPropertyRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			var ret = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// Writes a type attribute in the XMI namespace whose value is the entity type name
			// qualified by the context's entities namespace.
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(ret.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		/// <summary>
		/// Returns null when the cache yields no parent. Otherwise it builds an identifier from the
		/// parent's runtime type and its EntityManager id.
		/// </summary>
		private static EntityIdentifier GetParentDomainDependencyIdentifier(IDomainDependencyPropertyRevision entity, RevisionExportContext context)
		{
			IDomainDependencyRevision parent = entity.GetDomainDependency(context.RevisionExportCache);
			if (parent != null)
				return new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
			else
				return null;
		}

		public override IDomainDependencyPropertyRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			var entity = base.GetEntity(entityIdentifier, context);
			// Every entity loaded through the base loader carries the context's revision point id
			// before any writer or marker reads it.
			entity.ContextRevisionPointId = context.ContextRevisionPointId;
			return entity;
		}

        /// <summary>
        /// Uses the same lookup as WriteXmiReferenceAttributes but turns the result into an
        /// identifier for marking. It returns null when no element is referenced.
        /// </summary>
        private EntityIdentifier GetAssociatedValueAsReferenceIdentifier(IDomainDependencyPropertyRevision entity, RevisionExportContext context)
        {
			IElementRevision valueAsReference = entity.GetValueAsReference(context.RevisionExportCache);
			if (valueAsReference == null)
				return null;

			return new EntityIdentifier(valueAsReference.GetType(), EntityManager.GetIdentifier(valueAsReference, context));
		}
	} // IDomainDependencyPropertyRevisionExport
}
