/*
 * Writes a method revision as XMI. Each override first hands the entity to the element revision
 * exporter held in the context, which covers what a method shares with other elements, and then
 * adds the method's own data. The return type is read through the context's revision export cache
 * in two places. It is written as a reference attribute, and it is also marked for export, so the
 * reference has a matching element in the output. The XMI id and the xmi:type attribute both take
 * their type name from the revisioned-entity attribute, and GetEntity stamps the context's
 * revision point on each revision it loads.
 */
using System;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    public class IMethodRevisionExport : EntityRevisionExportBase<IMethodRevision, RevisionExportContext>
    {
        /// <see cref="Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityExportBase.WriteXmiValueAttributes"/>
        public override void WriteXmiValueAttributes(IMethodRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // The element-level attributes are written first, so the method-specific attributes
            // below follow them on the same element.
            context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);

            // TechnicalName, Kind and the flag attributes are always written. Script and Note are
            // written only when ExportProperty allows them and the value is non-null, so a missing
            // attribute can mean either case.
            writer.WriteAttributeString("TechnicalName", entity.TechnicalName);
            if ( ExportProperty("Script", context) )
            {
                if ( entity.Script != null ) writer.WriteAttributeString("Script", entity.Script);
            }
            // Enum values go through the context's XmlEnumConvert. The booleans and numbers below
            // use XmlConvert, so a boolean comes out as "true" or "false".
            writer.WriteAttributeString("Kind", context.XmlEnumConvert.ToString(entity.Kind));
            if ( ExportProperty("Note", context) )
            {
                if ( entity.Note != null ) writer.WriteAttributeString("Note", entity.Note);
            }
            writer.WriteAttributeString("ClassMethod", XmlConvert.ToString(entity.ClassMethod));
            writer.WriteAttributeString("Abstract", XmlConvert.ToString(entity.Abstract));
            writer.WriteAttributeString("Generic", XmlConvert.ToString(entity.Generic));
            writer.WriteAttributeString("MddId", XmlConvert.ToString(entity.MddId));
            writer.WriteAttributeString("IsPartial", XmlConvert.ToString(entity.IsPartial));
            writer.WriteAttributeString("IsPartialDefinition", XmlConvert.ToString(entity.IsPartialDefinition));
            writer.WriteAttributeString("AccessType", context.XmlEnumConvert.ToString(entity.AccessType));
            writer.WriteAttributeString("Specifiers", XmlConvert.ToString(entity.Specifiers));
        }

        /// <see cref="Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityExportBase.WriteXmiReferenceAttributes"/>
        public override void WriteXmiReferenceAttributes(IMethodRevision entity, XmlWriter writer,
            RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

            // A method with no return type gets no ReturnType attribute. Otherwise the value is
            // the type exporter's XMI id, which is the same id that type carries when it is
            // written itself.
            ITypeRevision returnType = entity.GetReturnType(context.RevisionExportCache);
            if ( returnType != null )
            {
                writer.WriteAttributeString("ReturnType", context.ITypeRevisionExportInstance.GetXmiId(returnType, context));
            }
        }

        /// <see cref="EntityExportBase.WriteFileStreamReferences"/>
        public override void WriteFileStreamReferences(IMethodRevision entity, EntityIdentifier entityIdentifier,
            XmlWriter writer,
            RevisionExportContext context)
        {
            // File streams, object elements, child marking and the uuid, ouid and cuid carry
            // nothing specific to methods, so these overrides only forward to the element
            // exporter.
            context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        /// <see cref="EntityExportBase.WriteFileStreams"/>
        public override void WriteFileStreams(IMethodRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer,
            RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        /// <see cref="Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityExportBase.WriteXmiObjectElements"/>
        public override void WriteXmiObjectElements(IMethodRevision entity, EntityIdentifier entityIdentifier,
            XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        /// <see cref="Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityExportBase.MarkDependencies"/>
        public override void MarkDependencies(IMethodRevision entity, EntityIdentifier entityIdentifier,
            RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);

            // The return type is marked so that it is exported too, and the ReturnType reference
            // then resolves within the same output. The exporter is chosen from the identifier's
            // type, which is the runtime type of the return type revision.
            EntityIdentifier methodReturnTypeIdentifier = GetAssociatedReturnTypeIdentifier(entity, context);
            if ( methodReturnTypeIdentifier != null )
            {
                context.GetExporterInstance(methodReturnTypeIdentifier.Type).MarkForExport(methodReturnTypeIdentifier, context);
            }
        }

        public override void MarkChildren(IMethodRevision entity, EntityIdentifier entityIdentifier,
            RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        /// <see cref="Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityExportBase.GetUuid"/>
        public override string GetUuid(IMethodRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetUuid(entity, context);
        }

        /// <see cref="Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityExportBase.GetOuid"/>
        public override string GetOuid(IMethodRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetOuid(entity, context);
        }

        /// <see cref="Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityExportBase.GetCuid"/>
        public override string GetCuid(IMethodRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// The raw IMethodId is the identifier, and GetXmiId places it after the type name.
        /// </summary>
        public override object GetEntityIdentifier(IMethodRevision entity, RevisionExportContext context)
        {
            return entity.IMethodId;
        }

        /// <see cref="Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityExportBase.GetXmiId"/>
        public override string GetXmiId(IMethodRevision entity, RevisionExportContext context)
        {
            // The prefix is the name of the attribute's EntityType, read from the entity's runtime
            // type. For example, if that type is named M and IMethodId is 42, the id is M_42.
            RevisionedEntityTypeAttribute revisionTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return string.Format("{0}_{1}", revisionTypeAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        /// <see cref="Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityExportBase.WriteTypeAttribute"/>
        public override void WriteTypeAttribute(IMethodRevision entity, XmlWriter xmlWriter,
            RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute revisionTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // This writes xmi:type in the OMG XMI namespace as a qualified name in the context's
            // entities namespace, using the same type name as the XMI id prefix.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(revisionTypeAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        /// This repeats the cache lookup made by WriteXmiReferenceAttributes, so both methods agree
        /// on whether a return type exists. It returns null when there is none, and
        /// MarkDependencies then marks nothing.
        /// </summary>
        private EntityIdentifier GetAssociatedReturnTypeIdentifier(IMethodRevision entity, RevisionExportContext context)
        {
            ITypeRevision returnType = entity.GetReturnType(context.RevisionExportCache);
            if ( returnType != null )
            {
                // The identifier pairs the return type revision's runtime type with the id that
                // EntityManager assigns to it under this context.
                return new EntityIdentifier(returnType.GetType(), EntityManager.GetIdentifier(returnType, context));
            }
            return null;
        }

        public override IMethodRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            IMethodRevision exportRevision = base.GetEntity(entityIdentifier, context);

            // After the base class loads the revision, it receives the export's revision point id,
            // so every method revision this exporter returns carries the context's revision point.
            exportRevision.ContextRevisionPointId = context.ContextRevisionPointId;

            return exportRevision;
        }
    }
}
