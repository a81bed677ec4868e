/*
 * Writes an activity cost revision as XMI and works out which related entities must be exported
 * with it. The value attributes are the name, planned and actual costs, registration date and
 * payment due. The reference attributes hold the XMI ids of the project user and cost category,
 * which other exporters produce. During marking, the cost marks its owning activity, project user
 * and cost category for export, and registers itself under the activity's "ActivityCosts"
 * children. Related entities are always loaded through context.RevisionExportCache. The XMI id
 * joins the revisioned entity type name and ActivityCostId.
 */
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using System.Xml;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    /// <summary>
    /// Responsible for exporting  <see cref="ActivityCostRevision"/> to XMI format
    /// </summary>
    public class ActivityCostRevisionExport : EntityRevisionExportBase<ActivityCostRevision, RevisionExportContext>
    {
        #region Value attributes

        /// <inheritdoc />
        public override void WriteXmiValueAttributes(ActivityCostRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // Name is written only when ExportProperty allows it for this context and the value is
            // a non-null string; otherwise the attribute is left out.
            if (ExportProperty("Name", context)
                && entity.Name is string propertyValueForName)
                writer.WriteAttributeString("Name", propertyValueForName);

            // Both cost attributes are always written, and XmlConvert makes the text
            // culture-invariant, so 1234.5 is written as "1234.5" even under a locale that uses a
            // decimal comma.
            writer.WriteAttributeString("PlannedCosts",
                XmlConvert.ToString(entity.PlannedCosts));

            writer.WriteAttributeString("ActualCosts",
                XmlConvert.ToString(entity.ActualCosts));

            // The `is {}` pattern skips a null date; UTC serialization mode converts a local time
            // to UTC before formatting.
            if (ExportProperty("RegistrationDate", context)
                && entity.RegistrationDate is {} propertyValueForRegistrationDate)
                writer.WriteAttributeString("RegistrationDate", 
                    XmlConvert.ToString(propertyValueForRegistrationDate, XmlDateTimeSerializationMode.Utc));

            // Payment due is always written, turned into text by the context's enum converter
            // rather than by Enum.ToString.
            writer.WriteAttributeString("PaymentDue",
                context.XmlEnumConvert.ToString(entity.PaymentDue));
        }

        #endregion

        #region Reference attributes

        /// <inheritdoc />
        public override void WriteXmiReferenceAttributes(ActivityCostRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // The project user is optional, and the attribute is left out when none is found.
            var refOfProjectUser = entity.GetProjectUser(context.RevisionExportCache);
            if (refOfProjectUser != null)
            {
                writer.WriteAttributeString("ProjectUser",
                    context.ProjectUserRevisionExportInstance.GetXmiId(refOfProjectUser, context));
            }

            // The cost category is written unconditionally, using the id that the cost category
            // exporter builds.
            writer.WriteAttributeString("CostCategory",
                context.CostCategoryRevisionExportInstance.GetXmiId(entity.GetCostCategory(context.RevisionExportCache),
                    context));
        }

        #endregion

        #region FileStream references

        /// <inheritdoc />
        public override void WriteFileStreamReferences(ActivityCostRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer,
            RevisionExportContext context)
        {
        }

        #endregion

        #region FileStreams

        /// <inheritdoc />
        public override void WriteFileStreams(ActivityCostRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        #endregion

        #region XmiObject

        /// <inheritdoc />
        public override void WriteXmiObjectElements(ActivityCostRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer,
            RevisionExportContext context)
        {
        }

        #endregion

        #region Marking

        /// <inheritdoc />
        public override void MarkDependencies(ActivityCostRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The parent activity is marked first, and HasParent is set so this cost is treated as
            // nested under that activity.
            var parentActivityIdentifier = GetParentActivityIdentifier(entity, context);
            entityIdentifier.HasParent = true;
            context.GetExporterInstance(parentActivityIdentifier.Type).MarkForExport(parentActivityIdentifier, context);
            AddMarkedChildEntity(parentActivityIdentifier, "ActivityCosts", entityIdentifier, context); // Add child element to marked children in parent entity

            // The project user is optional and is marked only when present, which matches the
            // reference attribute written above.
            var identifierOfAssociatedProjectUser = GetAssociatedProjectUserIdentifier(entity, context);
            if (identifierOfAssociatedProjectUser != null)
            {
                context.GetExporterInstance(identifierOfAssociatedProjectUser.Type).MarkForExport(identifierOfAssociatedProjectUser, context);
            }
            
            // The cost category is marked so that the id written in its reference attribute points
            // at an exported object.
            var identifierOfAssociatedCostCategory = GetAssociatedCostCategoryIdentifier(entity, context);
            context.GetExporterInstance(identifierOfAssociatedCostCategory.Type).MarkForExport(identifierOfAssociatedCostCategory, context);

        }

        /// <inheritdoc />
        public override void MarkChildren(ActivityCostRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            
        }

        #endregion 

        #region Entity identity

        /// <inheritdoc />
        public override string GetUuid(ActivityCostRevision entity, RevisionExportContext context)
        {
                // XmlConvert gives a culture-invariant text form of the identity value.
                return XmlConvert.ToString(entity.Uuid);
        }

        /// <inheritdoc />
        public override string GetOuid(ActivityCostRevision entity, RevisionExportContext context)
        {
                return XmlConvert.ToString(entity.Ouid);
        }

        /// <inheritdoc />
        public override string GetCuid(ActivityCostRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <inheritdoc />
        public override object GetEntityIdentifier(ActivityCostRevision entity, RevisionExportContext context)
        {
            // This value is the suffix of the XMI id and the key used to identify this revision.
            return entity.ActivityCostId;
        }

        /// <inheritdoc />
        public override string GetXmiId(ActivityCostRevision entity, RevisionExportContext context)
        {
            // The type name comes from the revisioned-entity attribute, not from the revision
            // class. For example, entity type ActivityCost with identifier 42 gives
            // "ActivityCost_42".
            var revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return $"{revisionedEntityTypeAttribute.EntityType.Name}_{GetEntityIdentifier(entity, context)}";
        }

        /// <inheritdoc />
        public override void WriteTypeAttribute(ActivityCostRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            var revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // This writes an xmi:type attribute whose value is a qualified name in the entities
            // namespace; the writer picks the prefix that is in scope for that namespace.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(revisionedEntityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// This returns null when the cost has no owning activity in the cache.
        /// </summary>
        private static EntityIdentifier GetParentActivityIdentifier(ActivityCostRevision entity,
            RevisionExportContext context)
        {
            // The identifier pairs the owner's runtime type, which later chooses its exporter,
            // with its key from EntityManager.
            var owningEntity = entity.GetActivity(context.RevisionExportCache);
            if (owningEntity != null)
            {
                return new EntityIdentifier(owningEntity.GetType(), EntityManager.GetIdentifier(owningEntity, context));
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// This resolves the optional project user into an identifier, or null when there is none.
        /// </summary>
        private EntityIdentifier GetAssociatedProjectUserIdentifier(ActivityCostRevision entity,
            RevisionExportContext context)
        {
            var refEntity = entity.GetProjectUser(context.RevisionExportCache);
            return refEntity != null
                ? new EntityIdentifier(refEntity.GetType(), EntityManager.GetIdentifier(refEntity, context))
                : null;
        }

        /// <inheritdoc />
        public override ActivityCostRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The revision loaded by the base class gets the context's revision point before any
            // caller sees it.
            var activityCostRevision = base.GetEntity(entityIdentifier, context);
            activityCostRevision.ContextRevisionPointId = context.ContextRevisionPointId;
            return activityCostRevision;
        }
        /// <summary>
        /// This resolves the cost category into an identifier, or null when the cache returns none.
        /// </summary>
        private EntityIdentifier GetAssociatedCostCategoryIdentifier(ActivityCostRevision entity,
            RevisionExportContext context)
        {
            var refEntity = entity.GetCostCategory(context.RevisionExportCache);
            return refEntity != null
                ? new EntityIdentifier(refEntity.GetType(), EntityManager.GetIdentifier(refEntity, context))
                : null;
        }

        #endregion
    }
}
