/*
 * Exports an element group revision to XMI by adding its own Content and Constraint attributes and
 * two child collections, group items and criteria, on top of the element revision exporter that
 * the context supplies. Most members first pass the same entity to
 * context.IElementRevisionExportInstance and then add their own part. The marking pass reads
 * children from the revision export cache, has each child's exporter mark it with its children,
 * and records each one under a role name. The writing pass reads those records back by the same
 * role names and hands each child to the exporter for its type.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
	using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
	using Ixtevo.RiaFramework.RiaEntityAttributes;
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Xml;
	
	public class ElementGroupRevisionExport : EntityRevisionExportBase<ElementGroupRevision, RevisionExportContext>
	{
        public override void WriteXmiValueAttributes(ElementGroupRevision entity, XmlWriter writer, RevisionExportContext context)
        {
			// The element-level attributes are written first. Content and Constraint are then
			// added only when ExportProperty allows that name and the value is non-null, so a null
			// value leaves no attribute at all.
			context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
			if (ExportProperty("Content", context) && entity.Content != null)
			{
				writer.WriteAttributeString("Content", entity.Content);
			}
			if (ExportProperty("Constraint", context) && entity.Constraint != null)
			{
				writer.WriteAttributeString("Constraint", entity.Constraint);
			}
		}
		
		public override void WriteXmiReferenceAttributes(ElementGroupRevision entity, XmlWriter writer, RevisionExportContext context)
        {
			context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
		}

		public override void WriteFileStreamReferences(ElementGroupRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
			context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		public override void WriteFileStreams(ElementGroupRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
			context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}
		
		public override void WriteXmiObjectElements(ElementGroupRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
			// Element-level object elements are written first, then group items, then criteria.
			// The role strings here match the ones MarkChildren passes to AddMarkedChildEntity, so
			// renaming one side alone would drop those children from the output.
			context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
			// Записывает дочерние сущности (если это включено в операции)
			foreach (EntityIdentifier childEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "GroupItems", context))
			{
				// The exporter is chosen by the child's runtime type carried in its identifier,
				// not by the declared collection type.
				context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "GroupItems", writer, context);
			}
			// Записывает дочерние сущности (если это включено в операции)
			foreach (EntityIdentifier childEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "ElementGroupCriteria", context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "ElementGroupCriteria", writer, context);
			}
		}
		
		public override void MarkDependencies(ElementGroupRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
			context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
		}
		
		public override void MarkChildren(ElementGroupRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
			// Each child is first marked with its own descendants by its type's exporter and then
			// recorded under the parent and role. The writing loops in WriteXmiObjectElements rely
			// on this record.
			context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
			// Добавлять в экспорт дочерние сущности
			foreach (EntityIdentifier childEntityIdentifier in GetChildGroupItemsIdentifiers(entity, context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
				AddMarkedChildEntity(entityIdentifier, "GroupItems", childEntityIdentifier, context);
			}
			// Добавлять в экспорт дочерние сущности
			foreach (EntityIdentifier childEntityIdentifier in GetChildElementGroupCriteriaIdentifiers(entity, context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
				AddMarkedChildEntity(entityIdentifier, "ElementGroupCriteria", childEntityIdentifier, context);
			}
		}
		
		public override string GetUuid(ElementGroupRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetUuid(entity, context);
		}
        
		public override string GetOuid(ElementGroupRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(ElementGroupRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetCuid(entity, context);
		}
        
		public override object GetEntityIdentifier(ElementGroupRevision entity, RevisionExportContext context)
		{
			// The group id, not a revision-specific id, identifies the entity. It also feeds
			// GetXmiId.
			return entity.ElementGroupId;
		}
		
        public override string GetXmiId(ElementGroupRevision entity, RevisionExportContext context)
        {
			RevisionedEntityTypeAttribute revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// The entity type name comes from the RevisionedEntityTypeAttribute on the runtime
			// type. For an entity type named G and an ElementGroupId of 42, the result is "G_42".
			return string.Format("{0}_{1}", revisionedEntityTypeAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
        }

		public override void WriteTypeAttribute(ElementGroupRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			RevisionedEntityTypeAttribute revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// This writes the xmi:type attribute in the XMI namespace. Its value is a qualified
			// name made of the entity type name in context.EntitiesNamespace, and the writer
			// resolves the prefix for that namespace.
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(revisionedEntityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		public override ElementGroupRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			ElementGroupRevision result = base.GetEntity(entityIdentifier, context);
			// Объекту выставляется ревизия точки подключения базы ревизий
			result.ContextRevisionPointId = context.ContextRevisionPointId;
			return result;
		}


		private IEnumerable<EntityIdentifier> GetChildGroupItemsIdentifiers(ElementGroupRevision entity, RevisionExportContext context)
		{
			// The filter accepts every item, so each group item returned by the cache yields
			// exactly one identifier.
			Func<ElementGroupItemRevision, bool> elementGroupItemChildFilter = childEntityInstance => { return true; };
			Collection<EntityIdentifier> result = new Collection<EntityIdentifier>();
			foreach (ElementGroupItemRevision elementGroupItem in entity.GetGroupItems(context.RevisionExportCache).Where(elementGroupItemChildFilter))
			{
				// The identifier pairs the item's runtime type with the id that EntityManager
				// computes for it under this context. MarkChildren uses that type to pick the
				// child's exporter.
				EntityIdentifier entityIdentifier = new EntityIdentifier(elementGroupItem.GetType(), EntityManager.GetIdentifier(elementGroupItem, context));
				result.Add(entityIdentifier);
			}
			return result;
		}

		private IEnumerable<EntityIdentifier> GetChildElementGroupCriteriaIdentifiers(ElementGroupRevision entity, RevisionExportContext context)
		{
			Func<ElementGroupCriterionRevision, bool> elementGroupCriterionChildFilter = childEntityInstance => { return true; };
			Collection<EntityIdentifier> result = new Collection<EntityIdentifier>();
			// The same collection pattern is used for criteria: every criterion from the cache
			// passes the filter and becomes one identifier.
			foreach (ElementGroupCriterionRevision elementGroupItem in entity.GetElementGroupCriteria(context.RevisionExportCache).Where(elementGroupCriterionChildFilter))
			{
				EntityIdentifier entityIdentifier = new EntityIdentifier(elementGroupItem.GetType(), EntityManager.GetIdentifier(elementGroupItem, context));
				result.Add(entityIdentifier);
			}
			return result;
		}
	}
}
