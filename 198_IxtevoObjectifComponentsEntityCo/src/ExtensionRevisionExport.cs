/*
 * Exports an extension revision to XMI in two phases, marking and then writing. In the marking
 * phase, MarkDependencies marks the referenced main script, request and response schemas and
 * context stereotype for export. MarkChildren marks stereotype-extension relationships and
 * extension parameters along with their own children, recording each under a property name on this
 * entity's identifier. WriteXmiObjectElements later reads the children back by those same names,
 * so MarkChildren has to run first. Most overrides first forward to the element exporter held by
 * the context for the shared element data, then add extension-specific output; related revisions
 * are fetched through the context's RevisionExportCache.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	/// <summary>
	/// Generic revision exporter for ExtensionRevision; the id getters and file stream writers only
	/// forward to the element exporter on the context.
	/// </summary>
	public class ExtensionRevisionExport : EntityRevisionExportBase<ExtensionRevision, RevisionExportContext>
	{
		/// <summary>
		/// Writes the element part's value attributes first, then this type's own. The entity type
		/// string and the access rights are written unconditionally; each other attribute appears
		/// only when ExportProperty allows it for this context and the value is present.
		/// </summary>
		public override void WriteXmiValueAttributes(ExtensionRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);

			writer.WriteAttributeString("EntityOrWrapperType", entity.EntityOrWrapperType);

			if (ExportProperty("ContextFilter", context) && entity.ContextFilter != null)
			{
				writer.WriteAttributeString("ContextFilter", entity.ContextFilter);
			}

			if (ExportProperty("Description", context) && entity.Description != null)
			{
				writer.WriteAttributeString("Description", entity.Description);
			}

			// The enum goes through the context's XmlEnumConvert, which is what controls its text
			// form in the output.
			writer.WriteAttributeString("RequiredAccessRights", context.XmlEnumConvert.ToString(entity.RequiredAccessRights));

			if (ExportProperty("ExecutionTimeout", context))
			{
				if (entity.ExecutionTimeout.HasValue)
				{
					// XmlConvert gives the culture-independent XML text of the value; a null
					// timeout writes no attribute even when the property is allowed.
					writer.WriteAttributeString("ExecutionTimeout", XmlConvert.ToString(entity.ExecutionTimeout.Value));
				}
			}

			if (ExportProperty("FileProductUploadTimeout", context))
			{
				if (entity.FileProductUploadTimeout.HasValue)
				{
					writer.WriteAttributeString("FileProductUploadTimeout", XmlConvert.ToString(entity.FileProductUploadTimeout.Value));
				}
			}

			if (ExportProperty("FileProductDownloadTimeout", context))
			{
				if (entity.FileProductDownloadTimeout.HasValue)
				{
					writer.WriteAttributeString("FileProductDownloadTimeout", XmlConvert.ToString(entity.FileProductDownloadTimeout.Value));
				}
			}
		}

		/// <summary>
		/// Writes each reference as the XMI id of the related revision, produced by that target
		/// type's own exporter. An attribute is left out when the getter returns null or an object
		/// of another type, because the is-pattern fails in both cases.
		/// </summary>
		public override void WriteXmiReferenceAttributes(ExtensionRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

			if (entity.GetMainScript(context.RevisionExportCache) is FileProductRevision mainScript)
			{
				writer.WriteAttributeString("MainScript", context.FileProductRevisionExportInstance.GetXmiId(mainScript, context));
			}

			if (entity.GetResponseSchema(context.RevisionExportCache) is ExtensionSchemaRevision responseSchema)
			{
				writer.WriteAttributeString("ResponseSchema", context.ExtensionSchemaRevisionExportInstance.GetXmiId(responseSchema, context));
			}

			if (entity.GetRequestSchema(context.RevisionExportCache) is ExtensionSchemaRevision requestSchema)
			{
				writer.WriteAttributeString("RequestSchema", context.ExtensionSchemaRevisionExportInstance.GetXmiId(requestSchema, context));
			}

			if (entity.GetContextStereoType(context.RevisionExportCache) is IStereoTypeRevision contextStereoType)
			{
				writer.WriteAttributeString("ContextStereoType", context.IStereoTypeRevisionExportInstance.GetXmiId(contextStereoType, context));
			}
		}

		/// <summary>
		/// Only the element part's file stream references are written; nothing extension-specific
		/// is added.
		/// </summary>
		public override void WriteFileStreamReferences(ExtensionRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		/// <summary>
		/// Same as the references: only the element part's streams are written.
		/// </summary>
		public override void WriteFileStreams(ExtensionRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		/// <summary>
		/// Emits the child elements recorded by MarkChildren. The property names here must match
		/// the names used there exactly. Stereotype relationships are written before parameters,
		/// which fixes their order in the output.
		/// </summary>
		public override void WriteXmiObjectElements(ExtensionRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);

			var stereoTypeExtensionRshipsIdentifiers = GetMarkedChildrenIdentifiers(entityIdentifier, "StereoTypeExtensionRships", context);
			foreach (var childIdentifier in stereoTypeExtensionRshipsIdentifiers)
			{
				// Each child is written by the exporter for its runtime type, passing the property
				// name it was recorded under.
				context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, "StereoTypeExtensionRships", writer, context);
			}

			var extensionParametersChildIdentifiers = GetMarkedChildrenIdentifiers(entityIdentifier, "ExtensionParameters", context);
			foreach (var childIdentifier in extensionParametersChildIdentifiers)
			{
				context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, "ExtensionParameters", writer, context);
			}
		}

		/// <summary>
		/// Marks the four referenced revisions so they are exported with this extension. They use
		/// MarkForExport, not the WithChildren variant that MarkChildren uses for owned children.
		/// </summary>
		public override void MarkDependencies(ExtensionRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);

			// Null means no main script is set, so nothing is marked for it; the other three
			// references follow the same rule.
			var mainScriptIdentifier = GetAssociatedMainScriptIdentifier(entity, context);
			if (mainScriptIdentifier != null)
			{
				context.GetExporterInstance(mainScriptIdentifier.Type).MarkForExport(mainScriptIdentifier, context);
			}

			var responseSchemaIdentifier = GetAssociatedResponseSchemaIdentifier(entity, context);
			if (responseSchemaIdentifier != null)
			{
				context.GetExporterInstance(responseSchemaIdentifier.Type).MarkForExport(responseSchemaIdentifier, context);
			}

			var requestSchemaIdentifier = GetAssociatedRequestSchemaIdentifier(entity, context);
			if (requestSchemaIdentifier != null)
			{
				context.GetExporterInstance(requestSchemaIdentifier.Type).MarkForExport(requestSchemaIdentifier, context);
			}

			var contextStereoTypeIdentifier = GetAssociatedContextStereoTypeIdentifier(entity, context);
			if (contextStereoTypeIdentifier != null)
			{
				context.GetExporterInstance(contextStereoTypeIdentifier.Type).MarkForExport(contextStereoTypeIdentifier, context);
			}
		}

		/// <summary>
		/// Marks each stereotype-extension relationship and parameter together with its children.
		/// Each one is then recorded under its property name on this entity's identifier, for
		/// WriteXmiObjectElements to read back.
		/// </summary>
		public override void MarkChildren(ExtensionRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);

			var stereoTypeExtensionRshipsIdentifiers = GetChildStereoTypeExtensionRshipsIdentifiers(entity, context);
			foreach (var childIdentifier in stereoTypeExtensionRshipsIdentifiers)
			{
				context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
				// The recorded name is the key WriteXmiObjectElements uses to find these children
				// again.
				AddMarkedChildEntity(entityIdentifier, "StereoTypeExtensionRships", childIdentifier, context);
			}

			var extensionParametersChildIdentifiers = GetChildExtensionParametersIdentifiers(entity, context);
			foreach (var childIdentifier in extensionParametersChildIdentifiers)
			{
				context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
				AddMarkedChildEntity(entityIdentifier, "ExtensionParameters", childIdentifier, context);
			}
		}

		/// <summary>
		/// Builds each identifier from the child's runtime type and the id EntityManager assigns
		/// it. The filter accepts every child, so all relationships the cache returns are kept, and
		/// none gives an empty collection.
		/// </summary>
		private IEnumerable<EntityIdentifier> GetChildStereoTypeExtensionRshipsIdentifiers(ExtensionRevision entity, RevisionExportContext context)
		{
			var filter = new Func<StereotypeExtensionRshipRevision, bool>(childEntityInstance => true);

			var identifiers = new Collection<EntityIdentifier>();

			foreach (var child in entity.GetStereoTypeExtensionRships(context.RevisionExportCache).Where(filter))
			{
				var identifier = new EntityIdentifier(child.GetType(), EntityManager.GetIdentifier(child, context));
				identifiers.Add(identifier);
			}

			return identifiers;
		}

		/// <summary>
		/// Uuid, Ouid and Cuid are all taken unchanged from the element part.
		/// </summary>
		public override string GetUuid(ExtensionRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetUuid(entity, context);
		}

		public override string GetOuid(ExtensionRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(ExtensionRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetCuid(entity, context);
		}

		/// <summary>
		/// Returns null when the extension has no main script, which MarkDependencies reads as
		/// nothing to mark.
		/// </summary>
		private EntityIdentifier GetAssociatedMainScriptIdentifier(ExtensionRevision entity, RevisionExportContext context)
		{
			var mainScript = entity.GetMainScript(context.RevisionExportCache);
			return mainScript == null ? null : new EntityIdentifier(mainScript.GetType(), EntityManager.GetIdentifier(mainScript, context));
		}

		private EntityIdentifier GetAssociatedResponseSchemaIdentifier(ExtensionRevision entity, RevisionExportContext context)
		{
			var responseSchema = entity.GetResponseSchema(context.RevisionExportCache);
			return responseSchema == null ? null : new EntityIdentifier(responseSchema.GetType(), EntityManager.GetIdentifier(responseSchema, context));
		}

		/// <summary>
		/// The extension's own ExtensionId is the identifier, not an id taken from the element
		/// part.
		/// </summary>
		public override object GetEntityIdentifier(ExtensionRevision entity, RevisionExportContext context)
		{
			return entity.ExtensionId;
		}

		/// <summary>
		/// Joins the entity type name from the RevisionedEntityTypeAttribute on the runtime type
		/// with the identifier, separated by an underscore. For a type name T and ExtensionId 42
		/// this gives T_42.
		/// </summary>
		public override string GetXmiId(ExtensionRevision entity, RevisionExportContext context)
		{
			var attribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			return $"{attribute.EntityType.Name}_{GetEntityIdentifier(entity, context)}";
		}

		private EntityIdentifier GetAssociatedRequestSchemaIdentifier(ExtensionRevision entity, RevisionExportContext context)
		{
			var requestSchema = entity.GetRequestSchema(context.RevisionExportCache);
			return requestSchema == null ? null : new EntityIdentifier(requestSchema.GetType(), EntityManager.GetIdentifier(requestSchema, context));
		}

		/// <summary>
		/// Writes the type attribute in the XMI namespace. Its value is a qualified name: the
		/// attribute's entity type name in the context's EntitiesNamespace, with the prefix the
		/// writer resolves for that namespace.
		/// </summary>
		public override void WriteTypeAttribute(ExtensionRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			var attribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(attribute.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		private EntityIdentifier GetAssociatedContextStereoTypeIdentifier(ExtensionRevision entity, RevisionExportContext context)
		{
			var contextStereoType = entity.GetContextStereoType(context.RevisionExportCache);
			return contextStereoType == null ? null : new EntityIdentifier(contextStereoType.GetType(), EntityManager.GetIdentifier(contextStereoType, context));
		}

		/// <summary>
		/// Loads the entity through the base, then sets its ContextRevisionPointId from the
		/// context, so callers get it tied to this export's revision point.
		/// </summary>
		public override ExtensionRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			var entity = base.GetEntity(entityIdentifier, context);
			entity.ContextRevisionPointId = context.ContextRevisionPointId;
			return entity;
		}

		/// <summary>
		/// Works the same way as the relationship variant: the filter accepts every parameter, and
		/// each identifier pairs the runtime type with the EntityManager id.
		/// </summary>
		private IEnumerable<EntityIdentifier> GetChildExtensionParametersIdentifiers(ExtensionRevision entity, RevisionExportContext context)
		{
			var filter = new Func<ExtensionParameterRevision, bool>(childEntityInstance => true);

			var identifiers = new Collection<EntityIdentifier>();

			foreach (var child in entity.GetExtensionParameters(context.RevisionExportCache).Where(filter))
			{
				var identifier = new EntityIdentifier(child.GetType(), EntityManager.GetIdentifier(child, context));
				identifiers.Add(identifier);
			}

			return identifiers;
		}
	}
}
