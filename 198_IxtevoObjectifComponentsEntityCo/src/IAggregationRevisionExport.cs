/*
 * Writes aggregation revisions as XMI for a revision export, with one override for each export
 * step. Most overrides first call the element-revision exporter held by the context, then add the
 * aggregation's own data. Related classes, class properties and attributes are looked up through
 * context.RevisionExportCache. They are written as XMI id references in
 * WriteXmiReferenceAttributes, and the same six links are queued for export in MarkDependencies.
 * XMI ids join the revisioned entity type name and IAggregationId, and GetEntity stamps each
 * loaded entity with the context's revision point.
 */
using System;
using System.Xml;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
   /// <summary>
   /// Exporter for IAggregationRevision entities. The aggregation links a container end to a part
   /// end, each with a role name, a cardinality, ordering, uniqueness and standard flags, and
   /// optional property and attribute links.
   /// </summary>
   public class IAggregationRevisionExport : EntityRevisionExportBase<IAggregationRevision, RevisionExportContext>
   {
      /// <summary>
      /// Writes the common element attributes through the element exporter first, then the
      /// container-end and part-end settings, then Constraints, Composition and Note. XmlConvert
      /// writes the booleans in XML schema form, as "true" or "false".
      /// </summary>
      public override void WriteXmiValueAttributes(IAggregationRevision entity, XmlWriter writer, RevisionExportContext context)
      {
         context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);

         writer.WriteAttributeString("ContainerRoleName", entity.ContainerRoleName);
         writer.WriteAttributeString("ContainerCardinality", entity.ContainerCardinality);
         writer.WriteAttributeString("ContainerIsOrdered", XmlConvert.ToString(entity.ContainerIsOrdered));
         writer.WriteAttributeString("ContainerIsUnique", XmlConvert.ToString(entity.ContainerIsUnique));
         writer.WriteAttributeString("ContainerIsStandard", XmlConvert.ToString(entity.ContainerIsStandard));
         writer.WriteAttributeString("PartRoleName", entity.PartRoleName);
         writer.WriteAttributeString("PartCardinality", entity.PartCardinality);
         writer.WriteAttributeString("PartIsOrdered", XmlConvert.ToString(entity.PartIsOrdered));
         writer.WriteAttributeString("PartIsUnique", XmlConvert.ToString(entity.PartIsUnique));
         writer.WriteAttributeString("PartIsStandard", XmlConvert.ToString(entity.PartIsStandard));
         // Constraints is optional. It is written only when ExportProperty selects it for this
         // context and the value is not null, so a missing attribute means the value was absent or
         // not exported.
         if (ExportProperty("Constraints", context) && entity.Constraints != null)
         {
            writer.WriteAttributeString("Constraints", entity.Constraints);
         }

         // Composition is always written, unlike the optional Constraints and Note around it.
         writer.WriteAttributeString("Composition", XmlConvert.ToString(entity.Composition));
         // Note follows the same rule as Constraints: the property must be selected for export and
         // the value must be non-null.
         if (ExportProperty("Note", context) && entity.Note != null)
         {
            writer.WriteAttributeString("Note", entity.Note);
         }
      }

      /// <summary>
      /// Writes links to related revisions as XMI ids. Each related entity is resolved from
      /// context.RevisionExportCache, and its id comes from the exporter that matches its kind
      /// (class property, class or attribute).
      /// </summary>
      public override void WriteXmiReferenceAttributes(IAggregationRevision entity, XmlWriter writer, RevisionExportContext context)
      {
         context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

         // The part property is optional; when GetPartProperty returns null, no PartProperty
         // attribute is written at all.
         IClassPropertyRevision partProperty = entity.GetPartProperty(context.RevisionExportCache);
         if (partProperty != null)
         {
            writer.WriteAttributeString("PartProperty", context.IClassPropertyRevisionExportInstance.GetXmiId(partProperty, context));
         }

         IClassPropertyRevision containerProperty = entity.GetContainerProperty(context.RevisionExportCache);
         if (containerProperty != null)
         {
            writer.WriteAttributeString("ContainerProperty", context.IClassPropertyRevisionExportInstance.GetXmiId(containerProperty, context));
         }

         // Container and Part are written without a null check, unlike the four optional links
         // around them. Their ids come from the class-revision exporter.
         writer.WriteAttributeString("Container", context.IClassRevisionExportInstance.GetXmiId(entity.GetContainer(context.RevisionExportCache), context));
         writer.WriteAttributeString("Part", context.IClassRevisionExportInstance.GetXmiId(entity.GetPart(context.RevisionExportCache), context));
         // The container and part attributes are optional links, written only when the cache
         // resolves them.
         IAttributeRevision containerAttribute = entity.GetContainerAttribute(context.RevisionExportCache);
         if (containerAttribute != null)
         {
            writer.WriteAttributeString("ContainerAttribute", context.IAttributeRevisionExportInstance.GetXmiId(containerAttribute, context));
         }

         IAttributeRevision partAttribute = entity.GetPartAttribute(context.RevisionExportCache);
         if (partAttribute != null)
         {
            writer.WriteAttributeString("PartAttribute", context.IAttributeRevisionExportInstance.GetXmiId(partAttribute, context));
         }
      }

      /// <summary>
      /// File stream references come only from the element level; the aggregation adds none of its
      /// own.
      /// </summary>
      public override void WriteFileStreamReferences(IAggregationRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
      {
         context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
      }

      /// <summary>
      /// File stream content is likewise delegated in full to the element exporter.
      /// </summary>
      public override void WriteFileStreams(IAggregationRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
      {
         context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
      }

      /// <summary>
      /// Nested object elements are also delegated; an aggregation writes no child elements of its
      /// own.
      /// </summary>
      public override void WriteXmiObjectElements(IAggregationRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
      {
         context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
      }

      /// <summary>
      /// Queues every entity that WriteXmiReferenceAttributes refers to, so the targets of those
      /// references are part of the same export. Each identifier is passed to the exporter that
      /// context.GetExporterInstance returns for the identifier's runtime type.
      /// </summary>
      public override void MarkDependencies(IAggregationRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
      {
         context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);

         // The part and container properties may be absent; the helpers return null then, and
         // nothing is marked.
         EntityIdentifier associatedPropertyIdentifier1 = GetAssociatedPartPropertyIdentifier(entity, context);
         if (associatedPropertyIdentifier1 != null)
         {
            context.GetExporterInstance(associatedPropertyIdentifier1.Type).MarkForExport(associatedPropertyIdentifier1, context);
         }

         EntityIdentifier associatedPropertyIdentifier2 = GetAssociatedContainerPropertyIdentifier(entity, context);
         if (associatedPropertyIdentifier2 != null)
         {
            context.GetExporterInstance(associatedPropertyIdentifier2.Type).MarkForExport(associatedPropertyIdentifier2, context);
         }

         // Container and part are marked without a null check. This matches the unconditional
         // Container and Part attributes in WriteXmiReferenceAttributes.
         EntityIdentifier associatedContainerIdentifier = GetAssociatedContainerIdentifier(entity, context);
         context.GetExporterInstance(associatedContainerIdentifier.Type).MarkForExport(associatedContainerIdentifier, context);

         EntityIdentifier associatedPartIdentifier = GetAssociatedPartIdentifier(entity, context);
         context.GetExporterInstance(associatedPartIdentifier.Type).MarkForExport(associatedPartIdentifier, context);

         // The container and part attributes are optional, like the properties above, and are
         // marked only when present.
         EntityIdentifier associatedAttributeIdentifier1 = GetAssociatedContainerAttributeIdentifier(entity, context);
         if (associatedAttributeIdentifier1 != null)
         {
            context.GetExporterInstance(associatedAttributeIdentifier1.Type).MarkForExport(associatedAttributeIdentifier1, context);
         }

         EntityIdentifier associatedAttributeIdentifier2 = GetAssociatedPartAttributeIdentifier(entity, context);
         if (associatedAttributeIdentifier2 != null)
         {
            context.GetExporterInstance(associatedAttributeIdentifier2.Type).MarkForExport(associatedAttributeIdentifier2, context);
         }
      }

      /// <summary>
      /// Child marking is left to the element exporter; the aggregation adds no children.
      /// </summary>
      public override void MarkChildren(IAggregationRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
      {
         context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
      }

      /// <summary>
      /// The UUID, OUID and CUID all come from the element exporter, so an aggregation is
      /// identified the same way as its element base.
      /// </summary>
      public override string GetUuid(IAggregationRevision entity, RevisionExportContext context)
      {
         return context.IElementRevisionExportInstance.GetUuid(entity, context);
      }

      public override string GetOuid(IAggregationRevision entity, RevisionExportContext context)
      {
         return context.IElementRevisionExportInstance.GetOuid(entity, context);
      }

      public override string GetCuid(IAggregationRevision entity, RevisionExportContext context)
      {
         return context.IElementRevisionExportInstance.GetCuid(entity, context);
      }

      /// <summary>
      /// The identifier is IAggregationId. GetXmiId uses it, so two revisions with the same
      /// IAggregationId get the same XMI id.
      /// </summary>
      public override object GetEntityIdentifier(IAggregationRevision entity, RevisionExportContext context)
      {
         return entity.IAggregationId;
      }

      /// <summary>
      /// Looks up RevisionedEntityTypeAttribute on the runtime type and joins its EntityType name
      /// with the identifier. For example, an entity type named X with IAggregationId 42 gives
      /// "X_42"; string.Format uses the identifier's ToString.
      /// </summary>
      public override string GetXmiId(IAggregationRevision entity, RevisionExportContext context)
      {
         RevisionedEntityTypeAttribute revisionedAttributes = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
         return string.Format("{0}_{1}", revisionedAttributes.EntityType.Name, GetEntityIdentifier(entity, context));
      }

      /// <summary>
      /// Writes the XMI type attribute. Its value is the revisioned entity type name, qualified
      /// with context.EntitiesNamespace, so readers see the entity type rather than the revision
      /// class.
      /// </summary>
      public override void WriteTypeAttribute(IAggregationRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
      {
         RevisionedEntityTypeAttribute revisionedAttributes = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
         xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
         xmlWriter.WriteQualifiedName(revisionedAttributes.EntityType.Name, context.EntitiesNamespace);
         xmlWriter.WriteEndAttribute();

      }

      #region Association Methods

      /// <summary>
      /// Builds an EntityIdentifier from the related entity's runtime type and
      /// EntityManager.GetIdentifier, or returns null when the aggregation has no part property.
      /// MarkDependencies uses the Type in the result to pick the exporter.
      /// </summary>
      private EntityIdentifier GetAssociatedPartPropertyIdentifier(IAggregationRevision entity, RevisionExportContext context)
      {
         IClassPropertyRevision associatedPartProperty = entity.GetPartProperty(context.RevisionExportCache);
         if (associatedPartProperty != null)
         {
            return new EntityIdentifier(associatedPartProperty.GetType(), EntityManager.GetIdentifier(associatedPartProperty, context));
         }
         else
         {
            return null;
         }
      }

      /// <summary>
      /// Same pattern as the part-property helper, for the container-end class property.
      /// </summary>
      private EntityIdentifier GetAssociatedContainerPropertyIdentifier(IAggregationRevision entity, RevisionExportContext context)
      {
         IClassPropertyRevision associatedContainerProperty = entity.GetContainerProperty(context.RevisionExportCache);
         if (associatedContainerProperty != null)
         {
            return new EntityIdentifier(associatedContainerProperty.GetType(), EntityManager.GetIdentifier(associatedContainerProperty, context));
         }
         else
         {
            return null;
         }
      }

      /// <summary>
      /// Loads the entity through the base exporter, then sets ContextRevisionPointId from the
      /// context, so the returned entity carries the revision point of this export run.
      /// </summary>
      public override IAggregationRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
      {
         IAggregationRevision ret = base.GetEntity(entityIdentifier, context);
         ret.ContextRevisionPointId = context.ContextRevisionPointId;
         return ret;
      }
      /// <summary>
      /// Resolves the container class revision from the export cache and wraps it as an identifier;
      /// returns null when none is found.
      /// </summary>
      private EntityIdentifier GetAssociatedContainerIdentifier(IAggregationRevision entity, RevisionExportContext context)
      {
         IClassRevision associatedContainer = entity.GetContainer(context.RevisionExportCache);
         if (associatedContainer != null)
         {
            return new EntityIdentifier(associatedContainer.GetType(), EntityManager.GetIdentifier(associatedContainer, context));
         }
         else
         {
            return null;
         }
      }

      /// <summary>
      /// Resolves the part class revision in the same way as the container.
      /// </summary>
      private EntityIdentifier GetAssociatedPartIdentifier(IAggregationRevision entity, RevisionExportContext context)
      {
         IClassRevision associatedPart = entity.GetPart(context.RevisionExportCache);
         if (associatedPart != null)
         {
            return new EntityIdentifier(associatedPart.GetType(), EntityManager.GetIdentifier(associatedPart, context));
         }
         else
         {
            return null;
         }
      }

      /// <summary>
      /// Returns an identifier for the container-end attribute revision, or null when the
      /// aggregation has none.
      /// </summary>
      private EntityIdentifier GetAssociatedContainerAttributeIdentifier(IAggregationRevision entity, RevisionExportContext context)
      {
         IAttributeRevision associatedContainerAttribute = entity.GetContainerAttribute(context.RevisionExportCache);
         if (associatedContainerAttribute != null)
         {
            return new EntityIdentifier(associatedContainerAttribute.GetType(), EntityManager.GetIdentifier(associatedContainerAttribute, context));
         }
         else
         {
            return null;
         }
      }
      /// <summary>
      /// Returns an identifier for the part-end attribute revision, or null when the aggregation
      /// has none.
      /// </summary>
      private EntityIdentifier GetAssociatedPartAttributeIdentifier(IAggregationRevision entity, RevisionExportContext context)
      {
         IAttributeRevision associatedPartAttribute = entity.GetPartAttribute(context.RevisionExportCache);
         if (associatedPartAttribute != null)
         {
            return new EntityIdentifier(associatedPartAttribute.GetType(), EntityManager.GetIdentifier(associatedPartAttribute, context));
         }
         else
         {
            return null;
         }
      }

      #endregion
   }
}
