/*
 * Exports a value stream revision as an XMI element. Nearly every member first calls
 * context.IElementRevisionExportInstance for the parts shared with other elements, then adds its
 * own: Identifier and Description attributes, a ValueStreamProject reference written as that
 * project's XMI id, and nested Budgets and AssignedResourcePools elements. Marking runs in two
 * steps: MarkDependencies marks the associated project for export, and MarkChildren marks every
 * budget and assigned resource pool along with their children and records each one under its
 * collection name. WriteXmiObjectElements writes only the children recorded that way, so marking
 * must finish before writing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    public class ValueStreamRevisionExport : EntityRevisionExportBase<ValueStreamRevision, RevisionExportContext>
    {
        #region public methods

        public override void WriteXmiValueAttributes(ValueStreamRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // The shared element attributes are written first, so they come before the
            // value-stream attributes on the element.
            context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
            // Identifier is written without an ExportProperty check, while Description also needs
            // a non-null value.
            writer.WriteAttributeString("Identifier", entity.Identifier);
            if (ExportProperty("Description", context) && entity.Description != null)
            {
                writer.WriteAttributeString("Description", entity.Description);
            }
        }

        public override void WriteXmiReferenceAttributes(ValueStreamRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
            var valueStreamProject = entity.GetValueStreamProject(context.RevisionExportCache);
            if (valueStreamProject != null)
            {
                // The reference holds the project's XMI id, not a nested copy; with no project the
                // attribute is left out entirely.
                writer.WriteAttributeString("ValueStreamProject", context.ProjectRevisionExportInstance.GetXmiId(valueStreamProject, context));
            }
        }

        public override void WriteFileStreamReferences(ValueStreamRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(ValueStreamRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(ValueStreamRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
            // Budgets are written before AssignedResourcePools, which fixes their order in the
            // output. Only identifiers recorded through AddMarkedChildEntity are returned: those
            // from MarkChildren and those recorded by
            // ProjectBudgetRevisionExport.MarkDependencies.
            foreach (var childEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "Budgets", context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "Budgets", writer, context);
            }
            foreach (var childEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "AssignedResourcePools", context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "AssignedResourcePools", writer, context);
            }
        }

        public override void MarkDependencies(ValueStreamRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
            // The project is only marked for export; unlike the budget parents, it is not recorded
            // as a child and HasParent is not touched.
            var associatedValueStreamProject = GetAssociatedValueStreamProjectIdentifier(entity, context);
            if (associatedValueStreamProject != null)
            {
                context.GetExporterInstance(associatedValueStreamProject.Type).MarkForExport(associatedValueStreamProject, context);
            }
        }

        public override void MarkChildren(ValueStreamRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
            // MarkForExportWithChildren marks each budget together with its own children, and the
            // child link is recorded afterwards.
            foreach (var childEntityIdentifier in GetChildBudgetsIdentifiers(entity, context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "Budgets", childEntityIdentifier, context);
            }
            foreach (var childEntityIdentifier in GetChildAssignedResourcePoolsIdentifiers(entity, context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "AssignedResourcePools", childEntityIdentifier, context);
            }
        }

        private IEnumerable<EntityIdentifier> GetChildBudgetsIdentifiers(ValueStreamRevision entity, RevisionExportContext context)
        {
            // The predicate accepts every budget, so Where keeps the whole list from the cache.
            Func<ProjectBudgetRevision, bool> predicate =
                (ProjectBudgetRevision childEntityInstance) => true;
            // The identifiers are collected into a Collection, so the cache is read once, when the
            // method is called.
            var childEntityIdentifiers = new Collection<EntityIdentifier>();
            foreach (ProjectBudgetRevision childEntityInstance in entity.GetBudgets(context.RevisionExportCache).Where(predicate))
            {
                var childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                childEntityIdentifiers.Add(childEntityIdentifier);
            }
            return childEntityIdentifiers;
        }

        public override string GetUuid(ValueStreamRevision entity, RevisionExportContext context)
        {
            // Uuid, Ouid and Cuid all come from the shared element exporter rather than being
            // formatted here.
            return context.IElementRevisionExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(ValueStreamRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetOuid(entity, context);
        }

        private IEnumerable<EntityIdentifier> GetChildAssignedResourcePoolsIdentifiers(ValueStreamRevision entity, RevisionExportContext context)
        {
            // As with budgets, this predicate keeps every assigned resource pool.
            Func<AssignedResourcePoolRevision, bool> predicate =
                (AssignedResourcePoolRevision childEntityInstance) => true;
            var childEntityIdentifiers = new Collection<EntityIdentifier>();
            foreach (AssignedResourcePoolRevision childEntityInstance in entity.GetAssignedResourcePools(context.RevisionExportCache).Where(predicate))
            {
                var childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                childEntityIdentifiers.Add(childEntityIdentifier);
            }
            return childEntityIdentifiers;
        }

        public override string GetCuid(ValueStreamRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetCuid(entity, context);
        }

        public override object GetEntityIdentifier(ValueStreamRevision entity, RevisionExportContext context)
        {
            // ValueStreamId is the identifier used both for the XMI id and by the base class.
            return entity.ValueStreamId;
        }

        public override string GetXmiId(ValueStreamRevision entity, RevisionExportContext context)
        {
            // For an entity type named ValueStream and a ValueStreamId of 7, the result is
            // "ValueStream_7".
            var entityType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return string.Format("{0}_{1}", entityType.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        private EntityIdentifier GetAssociatedValueStreamProjectIdentifier(ValueStreamRevision entity, RevisionExportContext context)
        {
            // Returns null when there is no associated project, and MarkDependencies then marks
            // nothing extra.
            var associatedValueStreamProject = entity.GetValueStreamProject(context.RevisionExportCache);
            if (associatedValueStreamProject != null)
            {
                return new EntityIdentifier(associatedValueStreamProject.GetType(), EntityManager.GetIdentifier(associatedValueStreamProject, context));
            }
            return null;
        }

        public override void WriteTypeAttribute(ValueStreamRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            var entityType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // The type attribute is xmi:type, and its value is a qualified name in the context's
            // entities namespace.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(entityType.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        public override ValueStreamRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            var entityInstance = base.GetEntity(entityIdentifier, context);
            // The loaded instance is stamped with the context's revision point before it is handed
            // back.
            entityInstance.ContextRevisionPointId = context.ContextRevisionPointId;
            return entityInstance;
        }

        #endregion
    }
}
