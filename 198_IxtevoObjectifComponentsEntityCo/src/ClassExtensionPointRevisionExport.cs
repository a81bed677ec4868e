/*
 * Exports a class extension point revision by handing the generic element parts to the element
 * exporter held in the context. Those parts are ids, value and reference attributes, file streams,
 * object elements, dependencies and children. It then adds its own Note attribute and nested
 * constraints. MarkChildren loads each constraint from the revision export cache, marks it for
 * export with its children and records it under the "Constraints" key. WriteXmiObjectElements
 * reads that key to have each constraint's exporter write it as a nested "Constraints" element, so
 * marking has to happen before writing for constraints to appear.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	public class ClassExtensionPointRevisionExport : EntityRevisionExportBase<ClassExtensionPointRevision, RevisionExportContext> 
	{
		public override void WriteXmiValueAttributes(ClassExtensionPointRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// The shared element attributes are written first. Note follows only when the context
			// exports that property and the value is non-null.
			context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
			if (ExportProperty("Note", context))
			{
				if (entity.Note != null)
				{
					writer.WriteAttributeString("Note", entity.Note);
				}
			}
        }

		public override void WriteXmiReferenceAttributes(ClassExtensionPointRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
		}

		public override void WriteFileStreamReferences(ClassExtensionPointRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		public override void WriteFileStreams(ClassExtensionPointRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}
	
		public override void WriteXmiObjectElements(ClassExtensionPointRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
			// Each marked constraint is written by the exporter for its runtime type, under the
			// element name "Constraints".
			foreach (var marked in GetMarkedChildrenIdentifiers(entityIdentifier, "Constraints", context))
			{
				context.GetExporterInstance(marked.Type).Write(marked, "Constraints", writer, context);
			}
		}
		
		public override void MarkDependencies(ClassExtensionPointRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
		}

		public override void MarkChildren(ClassExtensionPointRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
			// Every constraint gathered from the cache is marked together with its children and
			// then attached to this class extension point.
			foreach (var childIdentifier in GetChildConstraintsIdentifiers(entity, context))
			{
				context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
				AddMarkedChildEntity(entityIdentifier, "Constraints", childIdentifier, context);
			}
		}
			
		public override string GetUuid(ClassExtensionPointRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetUuid(entity, context);
		}
		
		public override string GetOuid(ClassExtensionPointRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetOuid(entity, context);
		}
		
		public override string GetCuid(ClassExtensionPointRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetCuid(entity, context);
		}
		
		public override object GetEntityIdentifier(ClassExtensionPointRevision entity, RevisionExportContext context)
		{
			// The XMI id below is built from this id: type name T and id 7 give "T_7". Uuid, Ouid
			// and Cuid come from the element exporter instead.
			return entity.ClassExtensionPointId;
		}
	
		public override string GetXmiId(ClassExtensionPointRevision entity, RevisionExportContext context) 
		{
			var attribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			return string.Format("{0}_{1}",attribute.EntityType.Name, GetEntityIdentifier(entity,context));
		}

		private Collection<EntityIdentifier> GetChildConstraintsIdentifiers(ClassExtensionPointRevision entity, RevisionExportContext context)
		{
		    // The criteria accepts every constraint, so all constraints from the cache are
		    // collected in the order GetConstraints returns them.
		    Func<ClassExtensionPointConstraintRevision, bool> markChildCriteria = childEntityInstance => true;

			var identifierCollection = new Collection<EntityIdentifier>();
			foreach (var childEntity in entity.GetConstraints(context.RevisionExportCache).Where(markChildCriteria))
			{
				// The runtime type stored here is what MarkChildren and WriteXmiObjectElements use
				// to pick the constraint's exporter.
				var ossChildIdentifier = new EntityIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context));
				identifierCollection.Add(ossChildIdentifier);
			}
			return identifierCollection;
		}

		public override void WriteTypeAttribute(ClassExtensionPointRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			var attribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// Emits the XMI type attribute as the entity type name qualified by the context's
			// entities namespace.
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(attribute.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}
		
		public override ClassExtensionPointRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			var entity = base.GetEntity(entityIdentifier, context);
			// Stamps the context's revision point on the loaded revision before it is returned.
			entity.ContextRevisionPointId = context.ContextRevisionPointId;
			return entity;
		}
	}
}
