/*
 * Exports one remote project revision as XMI and pulls in the records it depends on. The exporter
 * writes the project's name and remote uuid as value attributes and the linked service
 * authentication as an XMI id reference. During marking, it queues the owning project and
 * registers this entity as that project's child under "RemoteProjectReferences". It also queues
 * the service authentication, so the referenced id points at an entity that is exported too.
 * Entities loaded through GetEntity carry the context's revision point before any of these methods
 * use them.
 */
#region Using Directives

using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

#endregion

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	/// <summary>
	/// This class handles the export of the <see cref="RemoteProjectRevision"/> entity.
	/// </summary>
	public class RemoteProjectRevisionExport : EntityRevisionExportBase<RemoteProjectRevision, RevisionExportContext>
	{
		/// <summary>
		/// Writes the value elements of the given entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="writer">The xml writer.</param>
		/// <param name="context">The ExportContext.</param>
		public override void WriteXmiValueAttributes(RemoteProjectRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// XmlConvert.ToString renders the uuid in its culture-independent XML form, the same
			// way GetUuid, GetOuid and GetCuid render theirs.
			writer.WriteAttributeString("Name", entity.Name);
			writer.WriteAttributeString("RemoteProjectUuid", XmlConvert.ToString(entity.RemoteProjectUuid));
		}

		/// <summary>
		/// Writes the reference elements of the given entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="writer">The xml writer.</param>
		/// <param name="context">The ExportContext.</param>
		public override void WriteXmiReferenceAttributes(RemoteProjectRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// The authentication is resolved through the context's revision export cache. Its id
			// comes from the endpoint-authentication exporter held by the context, so the
			// reference value equals the id that exporter builds for the same entity: entity type
			// name, underscore, endpoint authentication id.
			writer.WriteAttributeString("ServiceAuthentication", context.RemoteServiceEndpointAuthenticationRevisionExportInstance.GetXmiId(entity.GetServiceAuthentication(context.RevisionExportCache), context));
		}

		/// <summary>
		/// Writes the file stream references of the given entity to the given writer.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="entityIdentifier">The entity to serialize</param>
		/// <param name="writer">The XML writer.</param>
		/// <param name="context">The export context.</param>
		public override void WriteFileStreamReferences(RemoteProjectRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			// do nothing
		}

		/// <summary>
		/// Write all file streams to the given writer.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="entityIdentifier">The entity to serialize</param>
		/// <param name="writer">The XML writer.</param>
		/// <param name="context">The export context.</param>
		public override void WriteFileStreams(RemoteProjectRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			// do nothing
		}

		/// <summary>
		/// Writes the object elements of the given entity to the given writer.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="entityIdentifier">The entity to serialize</param>
		/// <param name="writer">The XML writer.</param>
		/// <param name="context">The ExportContext.</param>
		public override void WriteXmiObjectElements(RemoteProjectRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			// do nothing
		}

		/// <summary>
		/// Marks dependencies of the given entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="entityIdentifier">The entity to serialize</param>
		/// <param name="context">The export context.</param>
		public override void MarkDependencies(RemoteProjectRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			// The parent is looked up first because both the marking below and the child
			// registration need its identifier.
			EntityIdentifier parentProjectIdentifier = GetParentProjectIdentifier(entity, context);
			// This entity is flagged as parented before its parent is marked, so the export treats
			// it as owned by the project rather than as a free-standing entity.
			entityIdentifier.HasParent = true;
			// The exporter is chosen by the parent's runtime type, taken from the identifier, so
			// whatever ProjectRevision subtype the cache returns is handled by its own exporter.
			context.GetExporterInstance(parentProjectIdentifier.Type).MarkForExport(parentProjectIdentifier, context);
			// This entity is recorded under the parent's "RemoteProjectReferences" collection,
			// which links it to the project it was marked from.
			AddMarkedChildEntity(parentProjectIdentifier, "RemoteProjectReferences", entityIdentifier, context);

			// The service authentication is marked as a plain dependency, not as a parent, so this
			// entity's HasParent flag and child registration stay tied to the project only.
			EntityIdentifier associatedServiceAuthenticationIdentifier = GetAssociatedServiceAuthenticationIdentifier(entity, context);
			context.GetExporterInstance(associatedServiceAuthenticationIdentifier.Type).MarkForExport(associatedServiceAuthenticationIdentifier, context);
		}

		/// <summary>
		/// Marks children of the given entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="entityIdentifier">The entity to serialize</param>
		/// <param name="context">The context.</param>
		public override void MarkChildren(RemoteProjectRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			// do nothing
		}

		/// <summary>
		/// Retrieve the uuid for the given entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The export context.</param>
		/// <returns>The uuid.</returns>
		public override string GetUuid(RemoteProjectRevision entity, RevisionExportContext context)
		{
			// The uuid comes straight from the entity and does not depend on the context.
			return XmlConvert.ToString(entity.Uuid);
		}

		/// <summary>
		/// Gets the identifier of the parent riaProject.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The export context.</param>
		/// <returns>The unique identifier of the parent riaProject.</returns>
		private static EntityIdentifier GetParentProjectIdentifier(RemoteProjectRevision entity, RevisionExportContext context)
		{
			// Returns null when the cache yields no project for this entity.
			ProjectRevision riaProject = entity.GetProject((context.RevisionExportCache));
			if (riaProject != null)
			{
				// The identifier pairs the project's runtime type with the id EntityManager
				// assigns in this context; MarkDependencies uses that type to pick the project's
				// exporter.
				return new EntityIdentifier(riaProject.GetType(), EntityManager.GetIdentifier(riaProject, context));
			}

			return null;
		}

		/// <summary>
		/// Retrieve the ouid for the given entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The export context.</param>
		/// <returns>The uuid.</returns>
		public override string GetOuid(RemoteProjectRevision entity, RevisionExportContext context)
		{
			// Like the uuid, the ouid is converted with XmlConvert and ignores the context.
			return XmlConvert.ToString(entity.Ouid);
		}

		/// <summary>
		/// Gets the identifier of the associated service authentication.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The export context.</param>
		/// <returns>The unique identifier of the associated service authentication.</returns>
		private EntityIdentifier GetAssociatedServiceAuthenticationIdentifier(RemoteProjectRevision entity, RevisionExportContext context)
		{
			// Mirrors GetParentProjectIdentifier: resolves the authentication through the export
			// cache and yields null when there is none.
			var serviceAuthentication = entity.GetServiceAuthentication((context.RevisionExportCache));
			if (serviceAuthentication != null)
			{
				// The runtime type is kept, so MarkDependencies asks the exporter registered for
				// that exact authentication type to mark it.
				return new EntityIdentifier(serviceAuthentication.GetType(), EntityManager.GetIdentifier(serviceAuthentication, context));
			}

			return null;
		}

		/// <summary>
		/// Retrieve the cuid for the given entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The export context.</param>
		/// <returns>The cuid.</returns>
		public override string GetCuid(RemoteProjectRevision entity, RevisionExportContext context)
		{
			// Same conversion as the uuid and ouid, so all three ids share one text format.
			return XmlConvert.ToString(entity.Cuid);
		}

		/// <summary>
		/// Gets the entity identifier.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The export context.</param>
		/// <returns>The entity identifier.</returns>
		public override object GetEntityIdentifier(RemoteProjectRevision entity, RevisionExportContext context)
		{
			// The remote project id is what GetXmiId appends after the type name.
			return entity.RemoteProjectId;
		}

		/// <summary>
		/// Retrieves the XMI id of the given entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The export context.</param>
		/// <returns>The XMI id.</returns>
		public override string GetXmiId(RemoteProjectRevision entity, RevisionExportContext context)
		{
			// The attribute is read from the runtime type. For example, an EntityType named X and
			// a RemoteProjectId of 42 give "X_42".
			RevisionedEntityTypeAttribute retypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			return string.Format("{0}_{1}", retypeAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
		}

		/// <summary>
		/// Write the entity type attribute to the xmi stream.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="xmlWriter">The writer.</param>
		/// <param name="context">The xml context.</param>
		public override void WriteTypeAttribute(RemoteProjectRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			// The XMI type attribute is written in three steps: open the attribute in the XMI
			// namespace, write the qualified type name, then close it.
			RevisionedEntityTypeAttribute retypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			// WriteQualifiedName writes the entity type name qualified by the prefix the writer
			// uses for context.EntitiesNamespace, so the value reads like prefix:Name.
			xmlWriter.WriteQualifiedName(retypeAttribute.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		/// <summary>
		/// Gets the entity.
		/// </summary>
		/// <param name="entityIdentifier">The entity identifier.</param>
		/// <param name="context">The export context.</param>
		 public override RemoteProjectRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		 {
		    // The base exporter loads the entity; this override only adds the revision point
		    // afterwards.
		    var entity = base.GetEntity(entityIdentifier, context);
		    // Every entity handed out here carries the export's revision point. Later calls on it,
		    // such as GetProject and GetServiceAuthentication with the export cache, run on an
		    // entity already stamped with that point.
		    entity.ContextRevisionPointId = context.ContextRevisionPointId;
		    return entity;
		 }
	}
}
