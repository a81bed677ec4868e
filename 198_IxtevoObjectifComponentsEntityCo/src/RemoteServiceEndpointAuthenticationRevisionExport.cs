/*
 * Exports one remote service endpoint authentication revision as XMI, reusing the plain
 * service-authentication exporter held by the context. Value attributes, references, file streams,
 * object elements, dependency and child marking, and the uuid, ouid and cuid are all delegated to
 * that exporter with this entity. Passing the entity through requires it to be usable as a
 * RemoteServiceAuthenticationRevision. Only the endpoint url attribute, the entity identifier, the
 * XMI id, the type attribute and revision-point stamping are handled here. The XMI id built here
 * is the one a remote project's reference attribute points to.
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
	/// This class handles the export of the <see cref="RemoteServiceEndpointAuthenticationRevision"/> entity.
	/// </summary>
	public class RemoteServiceEndpointAuthenticationRevisionExport : EntityRevisionExportBase<RemoteServiceEndpointAuthenticationRevision, RevisionExportContext>
	{
		/// <summary>
		/// Writes the value elements of the given entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="writer">The xml writer.</param>
		/// <param name="context">The ExportContext.</param>
		public override void WriteXmiValueAttributes(RemoteServiceEndpointAuthenticationRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// The shared authentication values are written first and the endpoint url is appended
			// last, so the element carries all the service-authentication attributes plus this
			// one.
			context.RemoteServiceAuthenticationRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
			writer.WriteAttributeString("ServiceEndpointUrl", entity.ServiceEndpointUrl);
		}

		/// <summary>
		/// Writes the reference elements of the given entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="writer">The xml writer.</param>
		/// <param name="context">The ExportContext.</param>
		public override void WriteXmiReferenceAttributes(RemoteServiceEndpointAuthenticationRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// The delegate writes no reference attributes, so endpoint authentications currently
			// export none.
			context.RemoteServiceAuthenticationRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
		}

		/// <summary>
		/// Writes the file stream references of the given entity to the given writer.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="entityIdentifier">The entity to serialize</param>
		/// <param name="writer">The XML writer.</param>
		/// <param name="context">The export context.</param>
		public override void WriteFileStreamReferences(RemoteServiceEndpointAuthenticationRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			// Delegated; the service-authentication exporter writes nothing here.
			context.RemoteServiceAuthenticationRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		/// <summary>
		/// Write all file streams to the given writer.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="entityIdentifier">The entity to serialize</param>
		/// <param name="writer">The XML writer.</param>
		/// <param name="context">The export context.</param>
		public override void WriteFileStreams(RemoteServiceEndpointAuthenticationRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			// Delegated; no file streams are written for either entity kind.
			context.RemoteServiceAuthenticationRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		/// <summary>
		/// Writes the object elements of the given entity to the given writer.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="entityIdentifier">The entity to serialize</param>
		/// <param name="writer">The XML writer.</param>
		/// <param name="context">The ExportContext.</param>
		public override void WriteXmiObjectElements(RemoteServiceEndpointAuthenticationRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			// Delegated; the delegate emits no object elements.
			context.RemoteServiceAuthenticationRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		/// <summary>
		/// Marks dependencies of the given entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="entityIdentifier">The entity to serialize</param>
		/// <param name="context">The export context.</param>
		public override void MarkDependencies(RemoteServiceEndpointAuthenticationRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			// The delegate marks the owning project and registers this entity as its child under
			// "RemoteServiceAuthentications", using this entity's own identifier.
			context.RemoteServiceAuthenticationRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
		}

		/// <summary>
		/// Marks children of the given entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="entityIdentifier">The entity to serialize</param>
		/// <param name="context">The context.</param>
		public override void MarkChildren(RemoteServiceEndpointAuthenticationRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			// Delegated; the delegate marks no children.
			context.RemoteServiceAuthenticationRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		/// <summary>
		/// Retrieve the uuid for the given entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The export context.</param>
		/// <returns>The uuid.</returns>
		public override string GetUuid(RemoteServiceEndpointAuthenticationRevision entity, RevisionExportContext context)
		{
			// The uuid, ouid and cuid are read by the delegate, so all three use the same
			// XmlConvert form as plain service authentications.
			return context.RemoteServiceAuthenticationRevisionExportInstance.GetUuid(entity, context);
		}

		/// <summary>
		/// Retrieve the ouid for the given entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The export context.</param>
		/// <returns>The uuid.</returns>
		public override string GetOuid(RemoteServiceEndpointAuthenticationRevision entity, RevisionExportContext context)
		{
			// Delegated ouid lookup, with the same format as the uuid.
			return context.RemoteServiceAuthenticationRevisionExportInstance.GetOuid(entity, context);
		}

		/// <summary>
		/// Retrieve the cuid for the given entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The export context.</param>
		/// <returns>The cuid.</returns>
		public override string GetCuid(RemoteServiceEndpointAuthenticationRevision entity, RevisionExportContext context)
		{
			// Delegated cuid lookup, with the same format as the uuid.
			return context.RemoteServiceAuthenticationRevisionExportInstance.GetCuid(entity, context);
		}

		/// <summary>
		/// Gets the entity identifier.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The export context.</param>
		/// <returns>The entity identifier.</returns>
		public override object GetEntityIdentifier(RemoteServiceEndpointAuthenticationRevision entity, RevisionExportContext context)
		{
			// Unlike the other members, the identifier is not delegated: it is the endpoint
			// authentication's own id, and both GetXmiId here and a remote project's
			// ServiceAuthentication reference are built from it.
			return entity.RemoteServiceEndpointAuthenticationId;
		}

		/// <summary>
		/// Retrieves the XMI id of the given entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The export context.</param>
		/// <returns>The XMI id.</returns>
		public override string GetXmiId(RemoteServiceEndpointAuthenticationRevision entity, RevisionExportContext context)
		{
			// The attribute comes from the runtime type, and the local GetEntityIdentifier is
			// used. For example, an EntityType named X and an endpoint id of 5 give "X_5".
			RevisionedEntityTypeAttribute retypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			return string.Format("{0}_{1}", retypeAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
		}

		/// <summary>
		/// Write the entity type attribute to the xmi stream.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="xmlWriter">The writer.</param>
		/// <param name="context">The xml context.</param>
		public override void WriteTypeAttribute(RemoteServiceEndpointAuthenticationRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			// The type attribute is written locally, opening it in the XMI namespace with the
			// runtime type's entity type name.
			RevisionedEntityTypeAttribute retypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			// The name is qualified by the prefix the writer maps to context.EntitiesNamespace.
			xmlWriter.WriteQualifiedName(retypeAttribute.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		/// <summary>
		/// Gets the entity.
		/// </summary>
		/// <param name="entityIdentifier">The entity identifier.</param>
		/// <param name="context">The export context.</param>
		 public override RemoteServiceEndpointAuthenticationRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		 {
		    // The base exporter loads the entity; the delegate is not involved in loading.
		    var entity = base.GetEntity(entityIdentifier, context);
			// The context's revision point is stamped on before the entity is returned, so the
			// methods delegated above receive an entity that already carries it.
			entity.ContextRevisionPointId = context.ContextRevisionPointId;
		    return entity;
		 }
	}
}
