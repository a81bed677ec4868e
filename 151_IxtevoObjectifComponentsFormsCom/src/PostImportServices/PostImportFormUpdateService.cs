/*
 * Runs after an import merge to keep default forms consistent. It decides from the import type
 * whether to run, loads the inserted and updated Form entities, and then fixes defaults twice: for
 * element-property editing forms it hands the work to
 * PostImportEditElementPropertiesFormUpdateService within one context project or organization, and
 * for query filter forms it works inline per context query instance. Both passes follow the same
 * order: inserted defaults win over existing ones, and updated defaults are applied only where no
 * inserted default already settled the group.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.PostImportServices
{
    public class PostImportFormUpdateService : PostImportServiceBase
    {
        public override bool CanExecutePostSystemMergeOperation(
            RiaSession session,
            ImportContextBase importContextBase)
        {
            // System imports never trigger this step; variant-in-project imports run it only when
            // the configuration's IsVariantInProject flag is set; every other import type runs it.
            switch (importContextBase.Configuration.ImportType)
            {
                case ImportType.System:
                    return false;
                case ImportType.VariantInProject:
                    return importContextBase.Configuration.IsVariantInProject;
                default:
                    return true;
            }
        }

        public override void ExecutePostSystemMergeOperation(
            RiaSession session,
            ImportContextBase importContextBase,
            IEnumerable<EntityId> insertedEntities,
            IEnumerable<EntityId> updatedEntities,
            IEnumerable<EntityId> deletedEntities)
        {
            var insertedForms = this.GetEntities<Form>(session, insertedEntities.ToList());
            var updatedForms = this.GetEntities<Form>(session, updatedEntities.ToList());

            // Element-property defaults are fixed before query filter defaults; the two passes
            // work on separate usage kinds.
            UpdateDefaultFormId(session, insertedForms, updatedForms);
            UpdateQueryInstanceDefaultFormId(session, insertedForms, updatedForms);
        }

        private static void UpdateDefaultFormId(
            RiaSession session,
            IList<Form> insertedForms,
            IList<Form> updatedForms)
        {
            // The context comes from a single form and is applied to all forms of the import; with
            // no forms at all nothing is done.
            var contextProjectOrOrganization = GetContextProjectOrOrganization(session, insertedForms, updatedForms);

            if (contextProjectOrOrganization == null)
            {
                return;
            }

            var postImportEditElementPropertiesFormUpdateService = new PostImportEditElementPropertiesFormUpdateService(session, contextProjectOrOrganization, insertedForms, updatedForms);
            postImportEditElementPropertiesFormUpdateService.Execute();
        }

        private static void UpdateQueryInstanceDefaultFormId(
            RiaSession session,
            IList<Form> insertedForms,
            IList<Form> updatedForms)
        {
            // Forms demoted by inserted defaults; the updated pass skips them.
            IList<Form> modifiedForms = new List<Form>();
            var contextQueryInstancesWithFixedForms = new List<QueryInstance>();
            // Materialized so the grouping is fixed before IsDefault flags change; unlike
            // element-property forms, grouping ignores execution kind and queryInstance.Forms is
            // not filtered by owner.
            var insertedFormsGroupedByContextQueryInstance = insertedForms
                .Where(f => f.UsageKind == FormUsageKind.EditQueryFilter && f.ContextQueryInstance != null)
                .GroupBy(f => f.ContextQueryInstance).ToList();
            var updatedFormsGroupedByContextQueryInstance = updatedForms
                .Where(f => f.UsageKind == FormUsageKind.EditQueryFilter && f.ContextQueryInstance != null)
                .GroupBy(f => f.ContextQueryInstance);

            foreach (var insertedFormsGrouping in insertedFormsGroupedByContextQueryInstance)
            {
                var queryInstance = insertedFormsGrouping.Key;
                var newDefaultForm = insertedFormsGrouping.FirstOrDefault(f => f.IsDefault);

                if (newDefaultForm == null)
                {
                    continue;
                }

                // Only query instances that received an inserted default are recorded; the updated
                // pass then skips them completely.
                contextQueryInstancesWithFixedForms.Add(insertedFormsGrouping.Key);
                foreach (var form in queryInstance.Forms)
                {
                    if (form.IsDefault &&
                        form.Id != newDefaultForm.Id)
                    {
                        form.IsDefault = false;
                        AddModifiedForm(form, modifiedForms, insertedForms);
                    }
                }
            }

            // The Where runs lazily, after the inserted loop has filled
            // contextQueryInstancesWithFixedForms, so the exclusion sees every fixed instance.
            foreach (var formsGrouping in updatedFormsGroupedByContextQueryInstance.Where(gr => !contextQueryInstancesWithFixedForms.Contains(gr.Key)))
            {
                var queryInstance = formsGrouping.Key;
                var newDefaultForm = formsGrouping.FirstOrDefault(f => f.IsDefault);

                if (newDefaultForm == null)
                {
                    continue;
                }

                foreach (var form in queryInstance.Forms)
                {
                    if (form.IsDefault &&
                        form.Id != newDefaultForm.Id
                        && !modifiedForms.Contains(form))
                    {
                        form.IsDefault = false;
                    }
                }
            }
        }

        /// <summary>
        /// Uses Contains on the lists, so membership follows Form's equality; inserted forms are
        /// never added.
        /// </summary>
        private static void AddModifiedForm(Form updatedForm, IList<Form> modifiedForms, IList<Form> insertedForms = null)
        {
            if (modifiedForms.Contains(updatedForm))
            {
                return;
            }

            if (insertedForms != null && insertedForms.Contains(updatedForm))
            {
                return;
            }

            modifiedForms.Add(updatedForm);
        }

        private static IElement GetContextProjectOrOrganization(
            RiaSession session,
            IList<Form> insertedForms,
            IList<Form> updatedForms)
        {
            // Inserted forms take priority; the first updated form is used only when nothing was
            // inserted.
            var firstForm = insertedForms.Count > 0 ? insertedForms[0] : updatedForms.FirstOrDefault();
            if (firstForm == null)
            {
                return null;
            }

            // The boolean result is ignored; whatever the out value holds, null included, is
            // returned to the caller, which skips the element-property pass on null.
            firstForm.TryGetElementContext(session, null, out var contextProjectOrOrganization);
            return contextProjectOrOrganization;
        }
    }
}
