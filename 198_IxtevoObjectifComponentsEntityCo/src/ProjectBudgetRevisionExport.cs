/*
 * Exports one project budget revision as an XMI element. The Budget value is always written, and
 * ValidFrom and ValidTo are written only when the export settings allow them and they are set. The
 * budget writes no references, file streams, nested elements or children of its own. During
 * dependency marking it marks its project and value stream parents, whichever exist, for export,
 * and records itself under each parent's "Budgets" collection. Identifiers are formatted with
 * XmlConvert, and the XMI id joins the revisioned entity type name with ProjectBudgetId.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    public class ProjectBudgetRevisionExport : EntityRevisionExportBase<ProjectBudgetRevision, RevisionExportContext>
    {
        #region public methods

        public override void WriteXmiValueAttributes(ProjectBudgetRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // Budget has no ExportProperty check, so every exported budget carries this attribute;
            // XmlConvert keeps the text culture-invariant.
            writer.WriteAttributeString("Budget", XmlConvert.ToString(entity.Budget));
            if (ExportProperty("ValidFrom", context) && entity.ValidFrom != null)
            {
                // The null check above makes GetValueOrDefault return the real value; Utc mode
                // converts local times to UTC before writing.
                writer.WriteAttributeString("ValidFrom", XmlConvert.ToString(entity.ValidFrom.GetValueOrDefault(), XmlDateTimeSerializationMode.Utc));
            }
            if (ExportProperty("ValidTo", context) && entity.ValidTo != null)
            {
                writer.WriteAttributeString("ValidTo", XmlConvert.ToString(entity.ValidTo.GetValueOrDefault(), XmlDateTimeSerializationMode.Utc));
            }
        }

        /// <summary>
        /// The empty overrides from here on mean a budget adds no reference attributes, file
        /// streams or nested object elements beyond the element itself.
        /// </summary>
        public override void WriteXmiReferenceAttributes(ProjectBudgetRevision entity, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteFileStreamReferences(ProjectBudgetRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteFileStreams(ProjectBudgetRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteXmiObjectElements(ProjectBudgetRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        /// <summary>
        /// Project and value stream are checked separately, so a budget that has both is marked
        /// under both parents. HasParent is only set to true here and is left unchanged when
        /// neither parent exists.
        /// </summary>
        public override void MarkDependencies(ProjectBudgetRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            EntityIdentifier parentProject = GetParentProjectIdentifier(entity, context);
            if (parentProject != null)
            {
                entityIdentifier.HasParent = true;
                // The exporter is chosen by the parent's runtime type, and the parent is marked
                // before the child link is recorded against it.
                context.GetExporterInstance(parentProject.Type).MarkForExport(parentProject, context);
                // ValueStreamRevisionExport.WriteXmiObjectElements reads this "Budgets" name back,
                // so the string must match the collection name used there.
                AddMarkedChildEntity(parentProject, "Budgets", entityIdentifier, context);
            }
            EntityIdentifier parentValueStream = GetParentValueStreamIdentifier(entity, context);
            if (parentValueStream != null)
            {
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(parentValueStream.Type).MarkForExport(parentValueStream, context);
                AddMarkedChildEntity(parentValueStream, "Budgets", entityIdentifier, context);
            }
        }

        /// <summary>
        /// MarkChildren is empty because a budget owns no child entities to mark.
        /// </summary>
        public override void MarkChildren(ProjectBudgetRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
        }

        public override string GetUuid(ProjectBudgetRevision entity, RevisionExportContext context)
        {
            // Uuid, Ouid and Cuid are each converted with XmlConvert, so the id text does not
            // depend on the current culture.
            return XmlConvert.ToString(entity.Uuid);
        }

        public override string GetOuid(ProjectBudgetRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override string GetCuid(ProjectBudgetRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override string GetXmiId(ProjectBudgetRevision entity, RevisionExportContext context)
        {
            // For an entity type named Budget and a ProjectBudgetId of 42, the result is
            // "Budget_42".
            var entityType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return string.Format("{0}_{1}", entityType.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        public override object GetEntityIdentifier(ProjectBudgetRevision entity, RevisionExportContext context)
        {
            return entity.ProjectBudgetId;
        }

        public override void WriteTypeAttribute(ProjectBudgetRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            var entityType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // The attribute is xmi:type, and its value is a qualified name in the context's
            // entities namespace.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(entityType.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        public override ProjectBudgetRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            var entityInstance = base.GetEntity(entityIdentifier, context);
            // The instance loaded by the base class is stamped with the export context's revision
            // point before being returned.
            entityInstance.ContextRevisionPointId = context.ContextRevisionPointId;
            return entityInstance;
        }

        #endregion

        #region private methods

        private static EntityIdentifier GetParentProjectIdentifier(ProjectBudgetRevision entity, RevisionExportContext context)
        {
            // A null project leads to a null identifier, and MarkDependencies then skips the
            // project branch.
            var parentProject = entity.GetProject(context.RevisionExportCache);
            if (parentProject != null)
            {
                return new EntityIdentifier(parentProject.GetType(), EntityManager.GetIdentifier(parentProject, context));
            }
            return null;
        }

        private static EntityIdentifier GetParentValueStreamIdentifier(ProjectBudgetRevision entity, RevisionExportContext context)
        {
            // Same pattern as the project lookup: no value stream yields null, so the value stream
            // branch is skipped.
            var parentValueStream = entity.GetValueStream(context.RevisionExportCache);
            if (parentValueStream != null)
            {
                return new EntityIdentifier(parentValueStream.GetType(), EntityManager.GetIdentifier(parentValueStream, context));
            }
            return null;
        }

        #endregion
    }
}
