/*
 * Exports a pattern composition revision to XMI by passing almost every step to the exporter held
 * in context.IDependsRelationshipRevisionExportInstance. That exporter receives the same entity,
 * writer and context for attribute writing, file streams, nested elements, dependency and child
 * marking, and the uuid, ouid and cuid values. Only identity and typing are handled here. The XMI
 * id is built from the revisioned entity type name and PatternCompositionId, and the xmi:type
 * attribute uses that same type name. Each entity loaded for export is stamped with the context's
 * revision point.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    public class PatternCompositionRevisionExport : EntityRevisionExportBase<PatternCompositionRevision, RevisionExportContext>
    {
        public override void WriteXmiValueAttributes(PatternCompositionRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // The entity is handed over unchanged, so the value attributes written are exactly
            // those the delegate's own method produces for it.
            context.IDependsRelationshipRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
        }

    public override void WriteXmiReferenceAttributes(PatternCompositionRevision entity, XmlWriter writer, RevisionExportContext context)
    {
      context.IDependsRelationshipRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
    }

    public override void WriteFileStreamReferences(PatternCompositionRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
    {
      context.IDependsRelationshipRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
    }

    public override void WriteFileStreams(PatternCompositionRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
    {
      context.IDependsRelationshipRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
    }

    public override void WriteXmiObjectElements(PatternCompositionRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
    {
      context.IDependsRelationshipRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
    }

    /// <summary>
    /// Dependency and child marking are delegated too, so the delegate alone decides which related
    /// entities are pulled into the export.
    /// </summary>
    public override void MarkDependencies(PatternCompositionRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
    {
      context.IDependsRelationshipRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
    }

    public override void MarkChildren(PatternCompositionRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
    {
      context.IDependsRelationshipRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
    }

    /// <summary>
    /// Uuid, ouid and cuid come from the delegate, while the XMI id further down is computed
    /// locally from PatternCompositionId.
    /// </summary>
    public override string GetUuid(PatternCompositionRevision entity, RevisionExportContext context)
    {
      return context.IDependsRelationshipRevisionExportInstance.GetUuid(entity, context);
    }

    public override string GetOuid(PatternCompositionRevision entity, RevisionExportContext context)
    {
      return context.IDependsRelationshipRevisionExportInstance.GetOuid(entity, context);
    }

    public override string GetCuid(PatternCompositionRevision entity, RevisionExportContext context)
    {
      return context.IDependsRelationshipRevisionExportInstance.GetCuid(entity, context);
    }

    /// <summary>
    /// This key is the value GetXmiId appends after the type name.
    /// </summary>
    public override object GetEntityIdentifier(PatternCompositionRevision entity, RevisionExportContext context)
    {
      return entity.PatternCompositionId;
    }

    public override string GetXmiId(PatternCompositionRevision entity, RevisionExportContext context)
    {
      // The attribute is read from the runtime type, so the name comes from the entity type
      // declared on that revision class; for example, a type named X with PatternCompositionId 7
      // gives X_7.
      RevisionedEntityTypeAttribute revisionedEntityTypeAttributeFromType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
      return string.Format("{0}_{1}", (revisionedEntityTypeAttributeFromType.EntityType.Name), GetEntityIdentifier(entity, context));
    }

    public override void WriteTypeAttribute(PatternCompositionRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
    {
      RevisionedEntityTypeAttribute revisionedEntityTypeAttributeFromType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
      // Writes xmi:type as the entity type name qualified against context.EntitiesNamespace, so
      // the prefix is whichever one the writer has for that namespace.
      xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
      xmlWriter.WriteQualifiedName(revisionedEntityTypeAttributeFromType.EntityType.Name, context.EntitiesNamespace);
      xmlWriter.WriteEndAttribute();
    }

    public override PatternCompositionRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
    {
      // The export's ContextRevisionPointId is copied onto the entity loaded by the base lookup
      // before the entity is returned.
      PatternCompositionRevision pattern = base.GetEntity(entityIdentifier, context);
     pattern.ContextRevisionPointId = context.ContextRevisionPointId;
      return pattern;
    }
  }
}
