/*
 * Exports one IClassRevision entity to XMI. Almost every step is handed to the ITypeRevision
 * exporter held by the context, and this class adds only the class-specific value attributes and a
 * link to an associated model activity element. That element is found through the context's
 * revision export cache in two places. MarkDependencies marks it for export, and
 * WriteXmiReferenceAttributes writes its XMI id as an attribute. GetEntity sets the context's
 * revision point id on each entity it loads.
 */
#pragma warning disable 1591
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    using System;
    using System.Xml;

    using log4net;

    using NHibernate.Proxy;

    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    public  class IClassRevisionExport : EntityRevisionExportBase<IClassRevision, RevisionExportContext>
    {
        /// <summary>
        /// Writes the shared type attributes first, then the class attributes. Script and Note
        /// appear only when ExportProperty allows them and their value is not null, so a missing
        /// attribute can mean either case.
        /// </summary>
        public override void WriteXmiValueAttributes(IClassRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.ITypeRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
            // XmlConvert formats the value as culture-independent XML text, so the output does not
            // change with the machine locale.
            writer.WriteAttributeString("Elementary", XmlConvert.ToString(entity.Elementary));
            if (this.ExportProperty("Script", context))
            {
                if (entity.Script != null) 
                {
                    writer.WriteAttributeString("Script", entity.Script);
                }
            }

            writer.WriteAttributeString("Color", XmlConvert.ToString(entity.Color));
            if (this.ExportProperty("Note", context))
            {
                if (entity.Note != null) 
                {
                    writer.WriteAttributeString("Note", entity.Note);
                }
            }

            writer.WriteAttributeString("MddId", XmlConvert.ToString(entity.MddId));
            writer.WriteAttributeString("IsPartial", XmlConvert.ToString(entity.IsPartial));
            // AccessType goes through the context's own enum converter instead of XmlConvert, so
            // the enum text follows whatever mapping the context applies.
            writer.WriteAttributeString("AccessType", context.XmlEnumConvert.ToString(entity.AccessType));
            writer.WriteAttributeString("Specifiers", XmlConvert.ToString(entity.Specifiers));
            writer.WriteAttributeString("ClassKey", entity.ClassKey);
        }
    
        /// <summary>
        /// The ModelActivityObjectElement attribute is written only when the class has an
        /// associated element. Its value comes from that element's own exporter, so it matches the
        /// XMI id the exporter gives the element.
        /// </summary>
        public override void WriteXmiReferenceAttributes(IClassRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.ITypeRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
            ModelActivityElementRevision modelActivityElementRevision = entity.GetModelActivityObjectElement(context.RevisionExportCache);
            if(modelActivityElementRevision != null)
            {
                writer.WriteAttributeString("ModelActivityObjectElement", context.ModelActivityElementRevisionExportInstance.GetXmiId(modelActivityElementRevision, context));
            }
        }
    
        public override void WriteFileStreamReferences(IClassRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.ITypeRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }
    
        public override void WriteFileStreams(IClassRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.ITypeRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }
    
        public override void WriteXmiObjectElements(IClassRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.ITypeRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }
    
        /// <summary>
        /// Marks the associated model activity element for export, so the element that
        /// WriteXmiReferenceAttributes later names is queued for export as well.
        /// </summary>
        public override void MarkDependencies(IClassRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.ITypeRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
            // Returns null when the class has no associated element, and then nothing extra is
            // marked.
            EntityIdentifier modelActivityElementRevisionIdentifier = this.GetAssociatedModelActivityObjectElementIdentifier(entity, context);
            if(modelActivityElementRevisionIdentifier != null)
            {
                // The exporter is chosen by the identifier's type, which is the element's runtime
                // type.
                context.GetExporterInstance(modelActivityElementRevisionIdentifier.Type).MarkForExport(modelActivityElementRevisionIdentifier, context);
            }
        }

        public override void MarkChildren(IClassRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.ITypeRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
        }
        
        public override string GetUuid(IClassRevision entity, RevisionExportContext context)
        {
            return context.ITypeRevisionExportInstance.GetUuid(entity, context);
        }
        
        public override string GetOuid(IClassRevision entity, RevisionExportContext context)
        {
            return context.ITypeRevisionExportInstance.GetOuid(entity, context);
        }
        
        public override string GetCuid(IClassRevision entity, RevisionExportContext context)
        {
            return context.ITypeRevisionExportInstance.GetCuid(entity, context);
        }
    
        /// <summary>
        /// IClassId is the identifier, and GetXmiId uses it as the suffix of the XMI id.
        /// </summary>
        public override object GetEntityIdentifier(IClassRevision entity, RevisionExportContext context)
        {
            return entity.IClassId;
        }
        
        public override string GetXmiId(IClassRevision entity, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute attr = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // For example, if the attribute's EntityType.Name is "Foo" and IClassId is 42, the XMI
            // id is "Foo_42".
            return string.Format("{0}_{1}", attr.EntityType.Name, this.GetEntityIdentifier(entity, context));
        }
            
        public override void WriteTypeAttribute(IClassRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute attr = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // Writes the type attribute in the XMI namespace. The value is a qualified name, so
            // the writer gives it the prefix bound to the context's entities namespace.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(attr.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        private EntityIdentifier GetAssociatedModelActivityObjectElementIdentifier(IClassRevision entity, RevisionExportContext context)
        {
            ModelActivityElementRevision elem = entity.GetModelActivityObjectElement(context.RevisionExportCache);
            if(elem != null)
            {
                // Pairs the element's runtime type with the id EntityManager gives it, so
                // GetExporterInstance can pick the exporter that matches that type.
                return new EntityIdentifier(elem.GetType(), EntityManager.GetIdentifier(elem, context));
            }

            return null;
         }

        public override IClassRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // Just set the ContextRevisionPoint here
            var entity = base.GetEntity(entityIdentifier, context);
            // Sets the context's revision point id on the entity loaded by the base class before
            // it is returned to the caller.
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }
    }
}
#pragma warning restore 1591
