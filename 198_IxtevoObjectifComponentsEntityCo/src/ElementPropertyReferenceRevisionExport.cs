/*
 * Exports an element property reference revision. Its Position goes out as a value attribute, and
 * the XMI id of the element it points to goes out as a reference attribute. MarkDependencies sets
 * HasParent and marks the owning property for export. It then files this reference under the
 * property's "ElementPropertyReferences" key and marks the referenced element as well. The
 * revision has no file streams, nested elements or children. Its XMI id joins the revisioned
 * entity type name with the reference id.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	public class ElementPropertyReferenceRevisionExport : EntityRevisionExportBase<ElementPropertyReferenceRevision, RevisionExportContext> 
	{
		public override void WriteXmiValueAttributes(ElementPropertyReferenceRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// XmlConvert formats Position in invariant XML form, so 3 is written as "3" whatever
			// the current culture.
			writer.WriteAttributeString("Position", XmlConvert.ToString(entity.Position));
		}

		public override void WriteXmiReferenceAttributes(ElementPropertyReferenceRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// The referenced element is resolved from the cache, and its id is formatted by the
			// element exporter held in the context.
			writer.WriteAttributeString("ReferencedElement", context.IElementRevisionExportInstance.GetXmiId(entity.GetReferencedElement(context.RevisionExportCache), context));
		}

		public override void WriteFileStreamReferences(ElementPropertyReferenceRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
		}

		public override void WriteFileStreams(ElementPropertyReferenceRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
		}
	
		public override void WriteXmiObjectElements(ElementPropertyReferenceRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer,  RevisionExportContext context)
		{
		}
		
		public override void MarkDependencies(ElementPropertyReferenceRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			var parentPropertyEntityIdentifier = GetParentPropertyIdentifier(entity, context);
			// The reference is recorded under the property's "ElementPropertyReferences" key once
			// the property itself has been marked.
			entityIdentifier.HasParent = true;

			context.GetExporterInstance(parentPropertyEntityIdentifier.Type).MarkForExport(parentPropertyEntityIdentifier, context);
			AddMarkedChildEntity(parentPropertyEntityIdentifier, "ElementPropertyReferences", entityIdentifier,context);

			var referencedElementEntityIdentifier = GetAssociatedReferencedElementIdentifier(entity, context);
			// The referenced element is marked by the exporter chosen from its runtime type, so it
			// is exported as well.
			context.GetExporterInstance(referencedElementEntityIdentifier.Type).MarkForExport(referencedElementEntityIdentifier, context);
		}

		public override void MarkChildren(ElementPropertyReferenceRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
		}
			
		public override string GetUuid(ElementPropertyReferenceRevision entity, RevisionExportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}
		
		public override string GetOuid(ElementPropertyReferenceRevision entity, RevisionExportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}
		
		public override string GetCuid(ElementPropertyReferenceRevision entity, RevisionExportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}
		
		public override object GetEntityIdentifier(ElementPropertyReferenceRevision entity, RevisionExportContext context)
		{
			return entity.ElementPropertyReferenceId;
		}
		public override string GetXmiId(ElementPropertyReferenceRevision entity, RevisionExportContext context) 
		{
			var attribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// With an entity type named T and an identifier of 12, the result is "T_12".
			return string.Format("{0}_{1}",attribute.EntityType.Name, GetEntityIdentifier(entity,context));
		}

		public override void WriteTypeAttribute(ElementPropertyReferenceRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			var attribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// Writes the XMI type attribute as a qualified name in the context's entities
			// namespace.
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(attribute.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		/// <summary>
		/// Builds the owning property's identifier from its runtime type and EntityManager id, or
		/// returns null when the cache has no property.
		/// </summary>
		private static EntityIdentifier GetParentPropertyIdentifier(ElementPropertyReferenceRevision entity, RevisionExportContext context)
		{
			var property = entity.GetProperty(context.RevisionExportCache);
			if (property != null)
			{
				var propertyId = EntityManager.GetIdentifier(property, context);
			    return new EntityIdentifier(property.GetType(), propertyId);
			}

		    return null;
		}
		
		public override ElementPropertyReferenceRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			var entity = base.GetEntity(entityIdentifier, context);
			// Stamps the context's revision point on the loaded revision before it is returned.
			entity.ContextRevisionPointId = context.ContextRevisionPointId;
			return entity;
		}

		/// <summary>
		/// Builds the referenced element's identifier from its runtime type and EntityManager id,
		/// or returns null when none is found.
		/// </summary>
		private EntityIdentifier GetAssociatedReferencedElementIdentifier(ElementPropertyReferenceRevision entity, RevisionExportContext context)
		{
			var elementRevision = entity.GetReferencedElement(context.RevisionExportCache);
			if (elementRevision != null)
			{
				var elementId = EntityManager.GetIdentifier(elementRevision, context);
				return new EntityIdentifier(elementRevision.GetType(), elementId);
			}
			return null;
		}
	}
}
