/*
 * Exports one class-extension-point constraint revision as an XMI element. Value attributes carry
 * its Kind and an optional Value, and a Reference attribute carries the XMI id of the referenced
 * entity. MarkDependencies marks the owning class extension point and the referenced entity for
 * export. It also files this constraint under the parent's "Constraints" key, which the parent's
 * exporter later reads to write nested elements. GetEntity stamps each loaded revision with the
 * context's revision point.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	public class ClassExtensionPointConstraintRevisionExport : EntityRevisionExportBase<ClassExtensionPointConstraintRevision, RevisionExportContext> 
	{
		public override void WriteXmiValueAttributes(ClassExtensionPointConstraintRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// Kind is always written, converted through the context's enum converter. Value is
			// written only when the context exports that property and it is non-null, so a null
			// Value leaves the attribute out.
			writer.WriteAttributeString("Kind", context.XmlEnumConvert.ToString(entity.Kind));
			if (ExportProperty("Value", context))
			{
				if (entity.Value != null)
				{
					writer.WriteAttributeString("Value", entity.Value);
				}
			}
		}

		public override void WriteXmiReferenceAttributes(ClassExtensionPointConstraintRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// The reference comes from the revision export cache. When it is null, no Reference
			// attribute is written; otherwise the element exporter in the context formats its id.
			var reference = entity.GetReference(context.RevisionExportCache);
			if (reference != null)
			{
				writer.WriteAttributeString("Reference", context.IElementRevisionExportInstance.GetXmiId(reference, context));
			}
		}

		/// <summary>
		/// Constraints have no file streams, nested object elements or children, so these overrides
		/// are empty.
		/// </summary>
		public override void WriteFileStreamReferences(ClassExtensionPointConstraintRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
		}

		public override void WriteFileStreams(ClassExtensionPointConstraintRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
		}
		
		public override void WriteXmiObjectElements(ClassExtensionPointConstraintRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
		}

		public override void MarkDependencies(ClassExtensionPointConstraintRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			// The parent lookup may return null; the parent is marked only when it is found.
			var parentClassExtensionPointEntityIdentifier = GetParentClassExtensionPointIdentifier(entity, context);
			if (parentClassExtensionPointEntityIdentifier != null)
			{
				// The constraint is recorded under the parent's "Constraints" key, the same key
				// ClassExtensionPointRevisionExport reads in WriteXmiObjectElements.
				entityIdentifier.HasParent = true;
			
				context.GetExporterInstance(parentClassExtensionPointEntityIdentifier.Type).MarkForExport(parentClassExtensionPointEntityIdentifier, context);
				AddMarkedChildEntity(parentClassExtensionPointEntityIdentifier, "Constraints", entityIdentifier, context);
			}
			
			// A missing reference is skipped; a found one is marked by the exporter for its
			// runtime type.
			var referenceEntityIdentifier = GetAssociatedReferenceIdentifier(entity, context);
			if (referenceEntityIdentifier != null)
			{
				context.GetExporterInstance(referenceEntityIdentifier.Type).MarkForExport(referenceEntityIdentifier, context);
			}
		}

		public override void MarkChildren(ClassExtensionPointConstraintRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
		}
			
		public override string GetUuid(ClassExtensionPointConstraintRevision entity, RevisionExportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}
		
		public override string GetOuid(ClassExtensionPointConstraintRevision entity, RevisionExportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}
		
		public override string GetCuid(ClassExtensionPointConstraintRevision entity, RevisionExportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}
		
		public override object GetEntityIdentifier(ClassExtensionPointConstraintRevision entity, RevisionExportContext context)
		{
			return entity.ClassExtensionPointConstraintId;
		}
		public override string GetXmiId(ClassExtensionPointConstraintRevision entity, RevisionExportContext context)
		{
			var attribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// With an entity type named T and an identifier of 42, the result is "T_42".
			return string.Format("{0}_{1}",attribute.EntityType.Name, GetEntityIdentifier(entity,context));
		}

		public override void WriteTypeAttribute(ClassExtensionPointConstraintRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			var attribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// Writes the XMI type attribute as a qualified name, resolving the prefix for the
			// context's entities namespace.
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(attribute.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		/// <summary>
		/// Wraps the owning class extension point's runtime type and EntityManager id in an
		/// EntityIdentifier, or returns null when the cache has no owner.
		/// </summary>
		private static EntityIdentifier GetParentClassExtensionPointIdentifier(ClassExtensionPointConstraintRevision entity, RevisionExportContext context)
		{
			var classExtensionPoint = entity.GetClassExtensionPoint(context.RevisionExportCache);
			if (classExtensionPoint != null)
			{
				var classExtensionPointId = EntityManager.GetIdentifier(classExtensionPoint, context);
			    return new EntityIdentifier(classExtensionPoint.GetType(), classExtensionPointId);
			}

		    return null;
		}
		
		public override ClassExtensionPointConstraintRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			var entity = base.GetEntity(entityIdentifier, context);
			// Stamps the context's revision point on the revision before the export steps use it.
			entity.ContextRevisionPointId = context.ContextRevisionPointId;
			return entity;
		}

		private EntityIdentifier GetAssociatedReferenceIdentifier(ClassExtensionPointConstraintRevision entity, RevisionExportContext context)
		{
			var reference = entity.GetReference(context.RevisionExportCache);
			if (reference != null)
			{
				var referenceId = EntityManager.GetIdentifier(reference, context);
				return new EntityIdentifier(reference.GetType(), referenceId);
			}
			return null;
		}
	}
}
