/*
 * Exports a user-profile relationship revision as XMI by handing every writing step, the three id
 * getters and the marking calls to context.IDependsRelationshipRevisionExportInstance. Unlike the
 * element exporters, it uses the depends-relationship exporter and has no value attributes of its
 * own. Only the entity identifier, the XMI id, the xmi:type attribute and the revision point set
 * in GetEntity are produced here. They come from UserProfileRshpId, the
 * RevisionedEntityTypeAttribute on the revision's class and the context.
 */
using System.Xml;

using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;


namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	public class UserProfileRshpRevisionExport : EntityRevisionExportBase<UserProfileRshpRevision, RevisionExportContext>
	{
		public override void WriteXmiValueAttributes(UserProfileRshpRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// The depends-relationship exporter writes all value attributes, and this class adds
			// none.
			context.IDependsRelationshipRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
		}

		public override void WriteXmiReferenceAttributes(UserProfileRshpRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			context.IDependsRelationshipRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
		}

		public override void WriteFileStreamReferences(UserProfileRshpRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IDependsRelationshipRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		public override void WriteFileStreams(UserProfileRshpRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IDependsRelationshipRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		public override void WriteXmiObjectElements(UserProfileRshpRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IDependsRelationshipRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		public override void MarkDependencies(UserProfileRshpRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IDependsRelationshipRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
		}

		public override void MarkChildren(UserProfileRshpRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IDependsRelationshipRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		public override string GetUuid(UserProfileRshpRevision entity, RevisionExportContext context)
		{
			return context.IDependsRelationshipRevisionExportInstance.GetUuid(entity, context);
		}

		public override string GetOuid(UserProfileRshpRevision entity, RevisionExportContext context)
		{
			return context.IDependsRelationshipRevisionExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(UserProfileRshpRevision entity, RevisionExportContext context)
		{
			return context.IDependsRelationshipRevisionExportInstance.GetCuid(entity, context);
		}

		public override object GetEntityIdentifier(UserProfileRshpRevision entity, RevisionExportContext context)
		{
			// UserProfileRshpId is returned as object and becomes the suffix of the XMI id.
			return entity.UserProfileRshpId;
		}

		public override string GetXmiId(UserProfileRshpRevision entity, RevisionExportContext context)
		{
			// The XMI id is the revisioned entity type's name, an underscore and the relationship
			// id. For example, a type named UserProfileRshp with id 15 gives "UserProfileRshp_15".
			// The attribute is read from the runtime type of the entity.
			var attribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			return string.Format("{0}_{1}", attribute.EntityType.Name, GetEntityIdentifier(entity, context));
		}

		public override void WriteTypeAttribute(UserProfileRshpRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			var revisionedEntityType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

			// The type attribute lives in the XMI namespace and holds the entity type's name
			// qualified by context.EntitiesNamespace. The start and end calls bracket the value
			// and must stay paired.
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(revisionedEntityType.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		public override UserProfileRshpRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			UserProfileRshpRevision retval = base.GetEntity(entityIdentifier, context);
			// The loaded relationship revision is given the context's ContextRevisionPointId
			// before being returned, replacing any value it came back with.
			retval.ContextRevisionPointId = context.ContextRevisionPointId;

			return retval;
		}
	}
}
