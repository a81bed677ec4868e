/*
 * Exports a mail revision to XMI, reusing the shared element revision exporter from the
 * RevisionExportContext for everything a mail has in common with other elements. Value attributes
 * are the one place content is added: after the shared exporter writes its attributes, the mail's
 * own fields follow, some always and some only when ExportProperty allows them and a value is
 * present. All other writing, the dependency and child marking and the Uuid/Ouid/Cuid lookups are
 * forwarded unchanged. Identity and typing stay local, keyed on MailId and the entity type named
 * by RevisionedEntityTypeAttribute, and each loaded entity gets the context's revision point.
 */
using System;
using System.Xml;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    public class MailRevisionExport : EntityRevisionExportBase<MailRevision, RevisionExportContext>
    {
        public override void WriteXmiValueAttributes(MailRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // Shared element attributes are written first and the mail fields are then appended to
            // the same open element, so the shared attributes precede the mail fields in the
            // output.
            context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer,
                context);
            // Subject, Body, To, From and ThreadTopic have no ExportProperty check or null test,
            // so they are written whenever this method runs.
            writer.WriteAttributeString("Subject", entity.Subject);
            writer.WriteAttributeString("Body", entity.Body);
            writer.WriteAttributeString("To", entity.To);
            // Optional fields need both conditions: a property switched off by ExportProperty is
            // skipped even when set, and a null value is skipped even when the property is on, so
            // the attribute is left out rather than written empty.
            if (this.ExportProperty("CC", context) && entity.CC != null)
            {
                writer.WriteAttributeString("CC", entity.CC);
            }

            if (this.ExportProperty("Bcc", context) && entity.Bcc != null)
            {
                writer.WriteAttributeString("Bcc", entity.Bcc);
            }

            writer.WriteAttributeString("From", entity.From);
            // Enum values are turned into text by the context's XmlEnumConvert rather than by
            // Enum.ToString.
            writer.WriteAttributeString("MailPriority", context.XmlEnumConvert.ToString(entity.MailPriority));
            if (this.ExportProperty("ReceiveDateTime", context))
            {
                // A null ReceiveDateTime writes nothing. A set value is converted to UTC in XML
                // date-time form: a local 10:00 at UTC+2 becomes 08:00 followed by Z.
                DateTime? receiveDateTime = entity.ReceiveDateTime;
                if (receiveDateTime.HasValue)
                {
                    writer.WriteAttributeString("ReceiveDateTime",
                        XmlConvert.ToString(receiveDateTime.Value, XmlDateTimeSerializationMode.Utc));
                }
            }

            writer.WriteAttributeString("ThreadTopic", entity.ThreadTopic);
            if (this.ExportProperty("MessageId", context) && entity.MessageId != null)
            {
                writer.WriteAttributeString("MessageId", entity.MessageId);
            }

            // XmlConvert gives the invariant XML form, so the output does not depend on the
            // current culture.
            writer.WriteAttributeString("Seen", XmlConvert.ToString(entity.Seen));
            writer.WriteAttributeString("MailReceiveProtocol", context.XmlEnumConvert.ToString(entity.MailReceiveProtocol));
        }

        public override void WriteXmiReferenceAttributes(MailRevision entity, XmlWriter writer,
            RevisionExportContext context)
        {
            // Mails add no references, streams or object elements of their own; from here through
            // GetCuid every call forwards to the shared element exporter.
            context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer,
                context);
        }

        public override void WriteFileStreamReferences(MailRevision entity, EntityIdentifier entityIdentifier,
            XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreamReferences(entity,
                entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(MailRevision entity, EntityIdentifier entityIdentifier,
            XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier,
                writer, context);
        }

        public override void WriteXmiObjectElements(MailRevision entity, EntityIdentifier entityIdentifier,
            XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiObjectElements(entity,
                entityIdentifier, writer, context);
        }

        public override void MarkDependencies(MailRevision entity, EntityIdentifier entityIdentifier,
            RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier,
                context);
        }

        public override void MarkChildren(MailRevision entity, EntityIdentifier entityIdentifier,
            RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        public override string GetUuid(MailRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(MailRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(MailRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetCuid(entity, context);
        }

        public override object GetEntityIdentifier(MailRevision entity, RevisionExportContext context)
        {
            // MailId keys GetXmiId below: an attribute naming type Mail with MailId 7 gives the
            // XMI id "Mail_7".
            return entity.MailId;
        }

        public override string GetXmiId(MailRevision entity, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute fromType =
                RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return string.Format("{0}_{1}", fromType.EntityType.Name,
                this.GetEntityIdentifier(entity, context));
        }

        public override void WriteTypeAttribute(MailRevision entity, XmlWriter xmlWriter,
            RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute fromType =
                RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(fromType.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        public override MailRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            MailRevision entity = base.GetEntity(entityIdentifier, context);
            // Each entity loaded through this exporter is tagged with the context's revision point
            // before it is returned.
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }
    }
}
