/*
 * Exports one remote service authentication revision as XMI. The exporter writes its name, service
 * url, client id, client secret, access token and refresh token as value attributes. It has no
 * references, file streams, object elements or children of its own. During marking, it queues the
 * owning project and registers this entity as that project's child under
 * "RemoteServiceAuthentications". The endpoint-authentication exporter delegates most of its work
 * to this class, so every change here also changes how endpoint authentications are exported.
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
	/// This class handles the export of the <see cref="RemoteServiceAuthenticationRevision"/> entity.
	/// </summary>
	public class RemoteServiceAuthenticationRevisionExport : EntityRevisionExportBase<RemoteServiceAuthenticationRevision, RevisionExportContext>
	{
		/// <summary>
		/// Writes the value elements of the given entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="writer">The xml writer.</param>
		/// <param name="context">The ExportContext.</param>
		public override void WriteXmiValueAttributes(RemoteServiceAuthenticationRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// All six values are written as attributes on the entity's element in this fixed
			// order. The endpoint-authentication exporter calls this method first and then appends
			// its own endpoint url after these six.
			writer.WriteAttributeString("Name", entity.Name);
			writer.WriteAttributeString("ServiceUrl", entity.ServiceUrl);
			writer.WriteAttributeString("ClientId", entity.ClientId);
			writer.WriteAttributeString("ClientSecret", entity.ClientSecret);
			writer.WriteAttributeString("AccessToken", entity.AccessToken);
			writer.WriteAttributeString("RefreshToken", entity.RefreshToken);
		}

		/// <summary>
		/// Writes the reference elements of the given entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="writer">The xml writer.</param>
		/// <param name="context">The ExportContext.</param>
		public override void WriteXmiReferenceAttributes(RemoteServiceAuthenticationRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// do nothing
		}

		/// <summary>
		/// Writes the file stream references of the given entity to the given writer.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="entityIdentifier">The entity to serialize</param>
		/// <param name="writer">The XML writer.</param>
		/// <param name="context">The export context.</param>
		public override void WriteFileStreamReferences(RemoteServiceAuthenticationRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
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
		public override void WriteFileStreams(RemoteServiceAuthenticationRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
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
		public override void WriteXmiObjectElements(RemoteServiceAuthenticationRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			// do nothing
		}

		/// <summary>
		/// Marks dependencies of the given entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="entityIdentifier">The entity to serialize</param>
		/// <param name="context">The export context.</param>
		public override void MarkDependencies(RemoteServiceAuthenticationRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			// The endpoint-authentication exporter also reaches this method and passes its own
			// entity and identifier, so endpoint authentications are marked the same way.
			EntityIdentifier parentProjectIdentifier = GetParentProjectIdentifier(entity, context);
			// The entity is flagged as parented before the parent is marked, so it is exported as
			// the project's child and not as a standalone record.
			entityIdentifier.HasParent = true;
			// The project's exporter is picked by the runtime type stored in the parent
			// identifier.
			context.GetExporterInstance(parentProjectIdentifier.Type).MarkForExport(parentProjectIdentifier, context);
			// The child is registered under "RemoteServiceAuthentications". Entities delegated
			// from the endpoint-authentication exporter land in this same collection with their
			// own identifiers.
			AddMarkedChildEntity(parentProjectIdentifier, "RemoteServiceAuthentications", entityIdentifier, context);
		}

		/// <summary>
		/// Marks children of the given entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="entityIdentifier">The entity to serialize</param>
		/// <param name="context">The context.</param>
		public override void MarkChildren(RemoteServiceAuthenticationRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			// do nothing
		}

		/// <summary>
		/// Retrieve the uuid for the given entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The export context.</param>
		/// <returns>The uuid.</returns>
		public override string GetUuid(RemoteServiceAuthenticationRevision entity, RevisionExportContext context)
		{
			// The uuid is taken directly from the entity with XmlConvert and does not use the
			// context.
			return XmlConvert.ToString(entity.Uuid);
		}

		/// <summary>
		/// Retrieve the ouid for the given entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The export context.</param>
		/// <returns>The uuid.</returns>
		public override string GetOuid(RemoteServiceAuthenticationRevision entity, RevisionExportContext context)
		{
			// The ouid is rendered the same way as the uuid.
			return XmlConvert.ToString(entity.Ouid);
		}

		/// <summary>
		/// Gets the identifier of the parent riaProject.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The export context.</param>
		/// <returns>The unique identifier of the parent riaProject.</returns>
		private static EntityIdentifier GetParentProjectIdentifier(RemoteServiceAuthenticationRevision entity, RevisionExportContext context)
		{
			// Yields null when the export cache has no project for this authentication.
			ProjectRevision riaProject = entity.GetProject((context.RevisionExportCache));
			if (riaProject != null)
			{
				// Pairs the project's runtime type with the id EntityManager gives it in this
				// context. MarkDependencies needs both parts: the type to find the exporter and
				// the whole identifier to register the child.
				return new EntityIdentifier(riaProject.GetType(), EntityManager.GetIdentifier(riaProject, context));
			}

			return null;
		}

		/// <summary>
		/// Retrieve the cuid for the given entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The export context.</param>
		/// <returns>The cuid.</returns>
		public override string GetCuid(RemoteServiceAuthenticationRevision entity, RevisionExportContext context)
		{
			// The cuid uses the same XmlConvert form as the uuid and ouid.
			return XmlConvert.ToString(entity.Cuid);
		}

		/// <summary>
		/// Gets the entity identifier.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The export context.</param>
		/// <returns>The entity identifier.</returns>
		public override object GetEntityIdentifier(RemoteServiceAuthenticationRevision entity, RevisionExportContext context)
		{
			// This id is appended after the type name by GetXmiId. The endpoint-authentication
			// exporter overrides this method to return its own id instead.
			return entity.RemoteServiceAuthenticationId;
		}

		/// <summary>
		/// Retrieves the XMI id of the given entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The export context.</param>
		/// <returns>The XMI id.</returns>
		public override string GetXmiId(RemoteServiceAuthenticationRevision entity, RevisionExportContext context)
		{
			// The attribute is read from the runtime type. For example, an EntityType named X and
			// an id of 7 produce "X_7".
			RevisionedEntityTypeAttribute retypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			return string.Format("{0}_{1}", retypeAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
		}

		/// <summary>
		/// Write the entity type attribute to the xmi stream.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="xmlWriter">The writer.</param>
		/// <param name="context">The xml context.</param>
		public override void WriteTypeAttribute(RemoteServiceAuthenticationRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			// The type attribute is opened in the XMI namespace, filled with a qualified name,
			// then closed; all three calls are needed to form one attribute.
			RevisionedEntityTypeAttribute retypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			// The entity type name is qualified by the prefix the writer maps to
			// context.EntitiesNamespace.
			xmlWriter.WriteQualifiedName(retypeAttribute.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		/// <summary>
		/// Gets the entity.
		/// </summary>
		/// <param name="entityIdentifier">The entity identifier.</param>
		/// <param name="context">The export context.</param>
		 public override RemoteServiceAuthenticationRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		 {
		    // The base exporter loads the entity from the identifier.
		    var entity = base.GetEntity(entityIdentifier, context);
		    // The loaded entity is stamped with the context's revision point before it is
		    // returned, so project lookups through the export cache run on an entity that already
		    // carries that point.
		    entity.ContextRevisionPointId = context.ContextRevisionPointId;
		    return entity;
		 }
	}
}
