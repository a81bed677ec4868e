/*
 * Exports revisions of domain dependencies by building on the depends-relationship export. Most
 * write, mark and identity methods first call the relationship exporter held in
 * context.IDependsRelationshipRevisionExportInstance, then add the domain-dependency parts: the
 * SubtypeName and optional TemplateName attributes and the DomainDependencyProperties children.
 * Children go through two steps joined by the key "DomainDependencyProperties". MarkDependencies
 * marks each child property with its children and records it under that key, and
 * WriteXmiObjectElements reads the recorded identifiers back and has each child's exporter write
 * it. For two reference subtypes, MarkAdditionalDependencies also pulls the server element into a
 * full export.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.RiaFramework.RiaEntityAttributes;

    public class IDomainDependencyRevisionExport : EntityRevisionExportBase<IDomainDependencyRevision, RevisionExportContext>
    {
        public override void WriteXmiValueAttributes(IDomainDependencyRevision entity, System.Xml.XmlWriter writer, RevisionExportContext context)
        {
            // The relationship attributes are written first, so they come before SubtypeName and
            // TemplateName on the element. The same entity object is passed on to the relationship
            // exporter.
            context.IDependsRelationshipRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);

            // SubtypeName is always written, without the ExportProperty filter. TemplateName is
            // written only when the filter allows it and the value is non-null.
            writer.WriteAttributeString("SubtypeName", entity.SubtypeName);
            if (ExportProperty("TemplateName", context))
            {
                if (entity.TemplateName != default(string))
                {
                    writer.WriteAttributeString("TemplateName", entity.TemplateName);
                }
            }
        }

        public override void WriteXmiReferenceAttributes(IDomainDependencyRevision entity, System.Xml.XmlWriter writer, RevisionExportContext context)
        {
            context.IDependsRelationshipRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }

        public override void WriteFileStreamReferences(IDomainDependencyRevision entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, RevisionExportContext context)
        {
            context.IDependsRelationshipRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(IDomainDependencyRevision entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, RevisionExportContext context)
        {
            context.IDependsRelationshipRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(IDomainDependencyRevision entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, RevisionExportContext context)
        {
            context.IDependsRelationshipRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);

            // Only children that MarkDependencies recorded under this key are written, each
            // through the exporter for its own runtime type, with the same name passed to Write. A
            // child that was never marked produces nothing here.
            foreach (var entityID in GetMarkedChildrenIdentifiers(entityIdentifier, "DomainDependencyProperties", context))
            {
                context.GetExporterInstance(entityID.Type).Write(entityID, "DomainDependencyProperties", writer, context);
            }
        }

        public override void MarkDependencies(IDomainDependencyRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IDependsRelationshipRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);

            // Each child property is marked together with its own children, then recorded under
            // the key that WriteXmiObjectElements reads. Changing the key in only one of the two
            // places would drop the children from the output.
            foreach (var childEntityID in this.GetChildDomainDependencyPropertiesIdentifiers(entity, context))
            {
                context.GetExporterInstance(childEntityID.Type).MarkForExportWithChildren(childEntityID, context);
                AddMarkedChildEntity(entityIdentifier, "DomainDependencyProperties", childEntityID, context);
            }
        }

        public override void MarkChildren(IDomainDependencyRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IDependsRelationshipRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        public override string GetUuid(IDomainDependencyRevision entity, RevisionExportContext context)
        {
            // Uuid, Ouid and Cuid come from the relationship exporter, while GetEntityIdentifier
            // below uses the domain dependency's own IDomainDependencyId.
            return context.IDependsRelationshipRevisionExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(IDomainDependencyRevision entity, RevisionExportContext context)
        {
            return context.IDependsRelationshipRevisionExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(IDomainDependencyRevision entity, RevisionExportContext context)
        {
            return context.IDependsRelationshipRevisionExportInstance.GetCuid(entity, context);
        }

        public override object GetEntityIdentifier(IDomainDependencyRevision entity, RevisionExportContext context)
        {
            return entity.IDomainDependencyId;
        }

        public override string GetXmiId(IDomainDependencyRevision entity, RevisionExportContext context)
        {
            // The id is the attribute-declared entity type name joined to IDomainDependencyId with
            // an underscore, for example "Foo_7" for type Foo and id 7.
            var revisionedEntityType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return string.Format(
                "{0}_{1}",
                revisionedEntityType.EntityType.Name,
                this.GetEntityIdentifier(entity, context));
        }

        private IEnumerable<EntityIdentifier> GetChildDomainDependencyPropertiesIdentifiers(IDomainDependencyRevision entity, RevisionExportContext context)
        {
            // The predicate accepts every child, so all domain dependency properties returned
            // through the export cache are collected.
            Func<IDomainDependencyPropertyRevision, bool> exportInstancePredicate = (IDomainDependencyPropertyRevision childEntityInstance) =>
            {
                // All isntances will be exported
                return true;
            };

            // Identifiers are gathered into a finished list before returning, in the order
            // GetDomainDependencyProperties yields the children. An entity with no properties
            // gives an empty list.
            var resultingExportChildEntityIdentifiers = new System.Collections.ObjectModel.Collection<EntityIdentifier>();

            foreach (var childEntityInstance in entity.GetDomainDependencyProperties(context.RevisionExportCache)
                .Where(exportInstancePredicate))
            {
                EntityIdentifier entityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));

                resultingExportChildEntityIdentifiers.Add(entityIdentifier);
            }

            return resultingExportChildEntityIdentifiers;
        }

        public override void WriteTypeAttribute(IDomainDependencyRevision entity, System.Xml.XmlWriter xmlWriter, RevisionExportContext context)
        {
            var revisionedEntityType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

            // Writes the element's XMI type attribute as the revisioned entity type name,
            // qualified by the prefix bound to context.EntitiesNamespace.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");

            xmlWriter.WriteQualifiedName(revisionedEntityType.EntityType.Name, context.EntitiesNamespace);

            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        ///     Gets the entity corresponding to given identifier.
        /// </summary>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The export context.</param>
        /// <returns>The import entity.</returns>
        public override IDomainDependencyRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            var resultEntity = base.GetEntity(entityIdentifier, context);

            // The loaded revision takes on the revision point of the current export context before
            // it is returned.
            resultEntity.ContextRevisionPointId = context.ContextRevisionPointId;

            return resultEntity;
        }

        public override void MarkAdditionalDependencies(IDomainDependencyRevision entity, EntityIdentifier entityIdentifier, ExportContextBase context)
        {
            string subtypeName = entity.SubtypeName;

            // Only the requirement-reference and use-case-reference subtypes trigger the extra
            // marking. The comparison is exact and case-sensitive, so any other subtype, including
            // null, marks nothing.
            if (subtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementReference" ||
                subtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseReference")
            {
                // The server element is pulled in only when this dependency's export state is a
                // full export. In that case ServerElement must be non-null, because GetType is
                // called on it, and it is marked with its children through the exporter chosen by
                // its runtime type.
                if (IsExportStateFullExport(entityIdentifier, context))
                {
                    var serverElementIdentifier = new EntityIdentifier(entity.ServerElement.GetType(), EntityManager.GetIdentifier(entity.ServerElement, context));
                    context.GetExporterInstance(serverElementIdentifier.Type).MarkForExportWithChildren(serverElementIdentifier, context);
                }
            }
        }
    }
}
