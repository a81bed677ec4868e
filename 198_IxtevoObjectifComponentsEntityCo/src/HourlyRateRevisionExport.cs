/*
 * Writes hourly rate revisions as XMI elements and connects each one to whichever owners it has.
 * Optional validity dates are written first, then both rates, then an optional note. Dependency
 * marking checks five possible owners: user, resource pool, project user, project group and
 * project. Each owner that resolves through the export cache is queued for export and gets this
 * rate added to its "HourlyRates" collection. Loaded entities are stamped with the context's
 * revision point, as in the other revision exporters.
 */
#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using System;
    using System.Xml;

    public class HourlyRateRevisionExport : EntityRevisionExportBase<HourlyRateRevision, RevisionExportContext>
    {
        public override void WriteXmiValueAttributes(HourlyRateRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            if (ExportProperty("ValidFrom", context))
            {
                if (entity.ValidFrom.HasValue)
                {
                    // The date appears only if the context exports ValidFrom and the value is set.
                    // XmlConvert writes it in UTC mode.
                    writer.WriteAttributeString("ValidFrom", XmlConvert.ToString(entity.ValidFrom.Value, XmlDateTimeSerializationMode.Utc));
                }
            }

            if (ExportProperty("ValidTo", context))
            {
                if (entity.ValidTo.HasValue)
                {
                    // The same rule applies as for ValidFrom: it needs both the property switch
                    // and a value, and is then written in UTC.
                    writer.WriteAttributeString("ValidTo", XmlConvert.ToString(entity.ValidTo.Value, XmlDateTimeSerializationMode.Utc));
                }
            }

            // Both rates are written on every export, with no property switch. XmlConvert gives
            // culture-invariant numbers, for example a decimal point and never a comma.
            writer.WriteAttributeString("InternalHourlyRate", XmlConvert.ToString(entity.InternalHourlyRate));

            writer.WriteAttributeString("ExternalHourlyRate", XmlConvert.ToString(entity.ExternalHourlyRate));

            // The note is skipped when the context excludes it or when it is null. A null value is
            // never written as an empty attribute.
            if (ExportProperty("Note", context) && (entity.Note != null))
            {
                writer.WriteAttributeString("Note", entity.Note);
            }
        }

        /// <summary>
        /// Hourly rates write no reference attributes, file streams or nested elements, so these
        /// overrides are empty.
        /// </summary>
        public override void WriteXmiReferenceAttributes(HourlyRateRevision entity, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteFileStreamReferences(HourlyRateRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteFileStreams(HourlyRateRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }
        public override void WriteXmiObjectElements(HourlyRateRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        /// <summary>
        /// The five owner checks are independent and are not mutually exclusive. If a rate resolves
        /// both a user and a project, it is marked under both and listed in each "HourlyRates"
        /// collection. If none resolves, HasParent is left untouched here.
        /// </summary>
        public override void MarkDependencies(HourlyRateRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            EntityIdentifier parentUserIdentifier = GetParentUserIdentifier(entity, context);
            if (parentUserIdentifier != null)
            {
                // HasParent is set before the child link is recorded, so the rate is treated as
                // nested content rather than a top-level element.
                entityIdentifier.HasParent = true;
                // Marking goes through the exporter for the owner's runtime type, so the owner's
                // own dependencies are pulled in as well.
                context.GetExporterInstance(parentUserIdentifier.Type).MarkForExport(parentUserIdentifier, context);
                AddMarkedChildEntity(parentUserIdentifier, "HourlyRates", entityIdentifier, context);
            }

            // The resource pool owner follows the same pattern: resolve it, flag this rate as
            // parented, mark the pool and register the rate as one of its children.
            EntityIdentifier parentResourcePoolIdentifier = GetParentResourcePoolIdentifier(entity, context);
            if (parentResourcePoolIdentifier != null)
            {
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(parentResourcePoolIdentifier.Type).MarkForExport(parentResourcePoolIdentifier, context);
                AddMarkedChildEntity(parentResourcePoolIdentifier, "HourlyRates", entityIdentifier, context);
            }

            // The project user owner is handled the same way and appends this rate to that owner's
            // "HourlyRates".
            EntityIdentifier parentProjectUserIdentifier = GetParentProjectUserIdentifier(entity, context);
            if (parentProjectUserIdentifier != null)
            {
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(parentProjectUserIdentifier.Type).MarkForExport(parentProjectUserIdentifier, context);
                AddMarkedChildEntity(parentProjectUserIdentifier, "HourlyRates", entityIdentifier, context);
            }

            // A project group owner, when present, receives the rate under the same collection
            // name.
            EntityIdentifier parentProjectGroupIdentifier = GetParentProjectGroupIdentifier(entity, context);
            if (parentProjectGroupIdentifier != null)
            {
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(parentProjectGroupIdentifier.Type).MarkForExport(parentProjectGroupIdentifier, context);
                AddMarkedChildEntity(parentProjectGroupIdentifier, "HourlyRates", entityIdentifier, context);
            }

            // The project owner is the last of the five checks and uses the identical marking and
            // registration steps.
            EntityIdentifier parentProjectIdentifier = GetParentProjectIdentifier(entity, context);
            if (parentProjectIdentifier != null)
            {
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(parentProjectIdentifier.Type).MarkForExport(parentProjectIdentifier, context);
                AddMarkedChildEntity(parentProjectIdentifier, "HourlyRates", entityIdentifier, context);
            }
        }

        public override void MarkChildren(HourlyRateRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
        }

        public override string GetUuid(HourlyRateRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        public override string GetOuid(HourlyRateRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override string GetCuid(HourlyRateRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override object GetEntityIdentifier(HourlyRateRevision entity, RevisionExportContext context)
        {
            return entity.HourlyRateId;
        }

        /// <summary>
        /// The id is the revisioned entity type name, an underscore and HourlyRateId. Type name T
        /// with id 7 gives "T_7".
        /// </summary>
        public override string GetXmiId(HourlyRateRevision entity, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return String.Format("{0}_{1}", revisionedEntityTypeAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        public override void WriteTypeAttribute(HourlyRateRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute revisionedEntityTypeAttribute =
                RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // The attribute lives in the XMI namespace. Its value is a qualified name whose prefix
            // comes from the writer's binding for the context's entities namespace.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(
                revisionedEntityTypeAttribute.EntityType.Name,
                context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        /// Resolves the user through the export cache and builds an identifier from its runtime
        /// type and EntityManager key. It returns null when no user is found, which makes
        /// MarkDependencies skip that owner.
        /// </summary>
        private static EntityIdentifier GetParentUserIdentifier(HourlyRateRevision entity, RevisionExportContext context)
        {
            UserRevision entityInstance = entity.GetUser(context.RevisionExportCache);
            if (entityInstance != null)
            {
                return new EntityIdentifier(entityInstance.GetType(), EntityManager.GetIdentifier(entityInstance, context));
            }

            return null;
        }

        public override HourlyRateRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            HourlyRateRevision result = base.GetEntity(entityIdentifier, context);
            // Stamps the context's revision point on the loaded rate before returning it to the
            // export pipeline.
            result.ContextRevisionPointId = context.ContextRevisionPointId;
            return result;
        }

        /// <summary>
        /// Returns null when the rate has no resource pool in the cache. Otherwise it returns the
        /// pool's type and identifier.
        /// </summary>
        private static EntityIdentifier GetParentResourcePoolIdentifier(HourlyRateRevision entity, RevisionExportContext context)
        {
            ResourcePoolRevision entityInstance = entity.GetResourcePool(context.RevisionExportCache);
            if (entityInstance != null)
            {
                return new EntityIdentifier(entityInstance.GetType(), EntityManager.GetIdentifier(entityInstance, context));
            }

            return null;
        }

        private static EntityIdentifier GetParentProjectUserIdentifier(HourlyRateRevision entity, RevisionExportContext context)
        {
            // The project user is looked up through the same export cache. A missing one yields
            // null.
            ProjectUserRevision entityInstance = entity.GetProjectUser(context.RevisionExportCache);
            if (entityInstance != null)
            {
                return new EntityIdentifier(entityInstance.GetType(), EntityManager.GetIdentifier(entityInstance, context));
            }

            return null;
        }

        private static EntityIdentifier GetParentProjectGroupIdentifier(HourlyRateRevision entity, RevisionExportContext context)
        {
            // A rate without a project group in the cache produces null here.
            ProjectGroupRevision entityInstance = entity.GetProjectGroup(context.RevisionExportCache);
            if (entityInstance != null)
            {
                return new EntityIdentifier(entityInstance.GetType(), EntityManager.GetIdentifier(entityInstance, context));
            }

            return null;
        }

        private static EntityIdentifier GetParentProjectIdentifier(HourlyRateRevision entity, RevisionExportContext context)
        {
            // Like the other owner helpers, this pairs the project's runtime type with its
            // EntityManager identifier, or returns null if no project is found.
            ProjectRevision entityInstance = entity.GetProject(context.RevisionExportCache);
            if (entityInstance != null)
            {
                return new EntityIdentifier(entityInstance.GetType(), EntityManager.GetIdentifier(entityInstance, context));
            }

            return null;
        }
    }
}
