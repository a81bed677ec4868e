/*
 * Exports revisions of a model activity element to XMI on top of the element exporter in the
 * context. Most steps first run the element exporter's version with the same arguments and then
 * add what is specific to this entity. It adds value attributes for the kinds and optional
 * properties, and reference attributes for the associated class and the called model activity.
 * During dependency marking, each of those two targets is marked for export through the exporter
 * for its runtime type. The XMI id written for each reference comes from the class and model
 * activity exporters in the context. File streams, object elements, children and uids are
 * delegated unchanged.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	/// <summary>
	/// Export of revisions of class ModelActivityElement
	/// </summary>
	public class ModelActivityElementRevisionExport : EntityRevisionExportBase<ModelActivityElementRevision, RevisionExportContext>
	{
		/// <inheritdoc />
		public override void WriteXmiValueAttributes(ModelActivityElementRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// The element exporter writes its attributes first, and the attributes specific to
			// this entity follow in call order.
			context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
			// Kind is always written, with no property filter and no null check, and is converted
			// by the context's enum converter.
			writer.WriteAttributeString(
				"Kind",
				context.XmlEnumConvert.ToString(entity.Kind));
			// Optional properties pass two gates: ExportProperty must allow the name, and the
			// value must be non-null. If either fails, the attribute is simply absent.
			if (ExportProperty("Note", context))
			{
				if (entity.Note != null)
				{
					writer.WriteAttributeString(
						"Note",
						entity.Note);
				}
			}

			if (ExportProperty("ObjectIsMultiple", context))
			{
				if (entity.ObjectIsMultiple != null)
				{
					// Only the underlying value of the nullable is converted, and that happens
					// only after the HasValue-equivalent null check above.
					writer.WriteAttributeString(
						"ObjectIsMultiple",
						XmlConvert.ToString(entity.ObjectIsMultiple.Value));
				}
			}

			if (ExportProperty("ObjectState", context))
			{
				if (entity.ObjectState != null)
				{
					writer.WriteAttributeString(
						"ObjectState",
						entity.ObjectState);
				}
			}

			// ForkJoinKind is written last and, like Kind, has no filter.
			writer.WriteAttributeString(
				"ForkJoinKind",
				context.XmlEnumConvert.ToString(entity.ForkJoinKind));
		}

		/// <inheritdoc />
		public override void WriteXmiReferenceAttributes(ModelActivityElementRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// The element's reference attributes come first; the two references below are added
			// only when their targets exist.
			context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
			// The class is resolved through the export cache, and the attribute holds the XMI id
			// that the class exporter assigns to it.
			var objectClass = entity.GetObjectClass(context.RevisionExportCache);
			if (objectClass != null)
			{
				writer.WriteAttributeString(
					"ObjectClass", 
					context.IClassRevisionExportInstance.GetXmiId(objectClass, context));
			}
			
			// The called activity is resolved in the same way as the class, and its XMI id comes
			// from the model activity exporter.
			var calledModelActivity = entity.GetCalledModelActivity(context.RevisionExportCache);
			if (calledModelActivity != null)
			{
				writer.WriteAttributeString(
					"CalledModelActivity", 
					context.ModelActivityRevisionExportInstance.GetXmiId(calledModelActivity, context));
			}
		}

		/// <inheritdoc />
		public override void WriteFileStreamReferences(ModelActivityElementRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		/// <inheritdoc />
		public override void WriteFileStreams(ModelActivityElementRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		/// <inheritdoc />
		public override void WriteXmiObjectElements(ModelActivityElementRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		/// <inheritdoc />
		public override void MarkDependencies(ModelActivityElementRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			// The element's dependencies are marked first, then the two targets referenced in
			// WriteXmiReferenceAttributes, so that each written reference has its target marked as
			// well.
			context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
			
			// A null identifier means no associated class, in which case nothing is marked.
			var objectClassIdentifier = GetAssociatedObjectClassIdentifier(entity, context);
			if (objectClassIdentifier != null)
			{
				context.GetExporterInstance(objectClassIdentifier.Type).MarkForExport(objectClassIdentifier, context);
			}
			
			// The same null-skip applies when no activity is called.
			var calledModelActivityIdentifier = GetAssociatedCalledModelActivityIdentifier(entity, context);
			if (calledModelActivityIdentifier != null)
			{
				context.GetExporterInstance(calledModelActivityIdentifier.Type).MarkForExport(calledModelActivityIdentifier, context);
			}
		}

		/// <inheritdoc />
		public override void MarkChildren(ModelActivityElementRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			// Children come solely from the element exporter; this entity adds none.
			context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		/// <inheritdoc />
		public override string GetUuid(ModelActivityElementRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetUuid(entity, context);
		}

		/// <inheritdoc />
		public override string GetOuid(ModelActivityElementRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetOuid(entity, context);
		}

		/// <inheritdoc />
		public override string GetCuid(ModelActivityElementRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetCuid(entity, context);
		}

		/// <inheritdoc />
		public override object GetEntityIdentifier(ModelActivityElementRevision entity, RevisionExportContext context)
		{
			// The element id is the second half of the XMI id built below, for example Foo_5 for
			// an attribute entity type named Foo and an id of 5.
			return entity.ModelActivityElementId;
		}

		/// <inheritdoc />
		public override string GetXmiId(ModelActivityElementRevision entity, RevisionExportContext context)
		{
			var revisionedTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			return string.Format(
				"{0}_{1}",
				revisionedTypeAttribute.EntityType.Name,
				GetEntityIdentifier(entity, context));
		}

		/// <inheritdoc />
		public override void WriteTypeAttribute(ModelActivityElementRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			var revisionedTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

			// The value is written as a qualified name resolved against EntitiesNamespace, inside
			// an attribute in the XMI namespace.
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(
				revisionedTypeAttribute.EntityType.Name,
				context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		/// <summary>
		/// This repeats the cache lookup used for the ObjectClass attribute and returns null when
		/// no class is associated.
		/// </summary>
		private EntityIdentifier GetAssociatedObjectClassIdentifier(ModelActivityElementRevision entity, RevisionExportContext context)
		{
			var associatedObject = entity.GetObjectClass(context.RevisionExportCache);
			if (associatedObject == null)
				return null;
			// The identifier pairs the class's runtime type with its id from EntityManager, which
			// lets GetExporterInstance pick the matching exporter.
			return new EntityIdentifier(associatedObject.GetType(), EntityManager.GetIdentifier(associatedObject, context));
		}

		public override ModelActivityElementRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			ModelActivityElementRevision entity =  base.GetEntity(entityIdentifier, context);
			// The loaded entity is stamped with the context's revision point id before it is
			// returned.
			entity.ContextRevisionPointId = context.ContextRevisionPointId;	
			
			return entity;
		}
		
		/// <summary>
		/// Like the class lookup, this returns null when no model activity is called.
		/// </summary>
		private EntityIdentifier GetAssociatedCalledModelActivityIdentifier(ModelActivityElementRevision entity, RevisionExportContext context)
		{
			var associatedModelActivity = entity.GetCalledModelActivity(context.RevisionExportCache);
			if (associatedModelActivity == null)
				return null;
			return new EntityIdentifier(associatedModelActivity.GetType(), EntityManager.GetIdentifier(associatedModelActivity, context));
		}
	}
}
