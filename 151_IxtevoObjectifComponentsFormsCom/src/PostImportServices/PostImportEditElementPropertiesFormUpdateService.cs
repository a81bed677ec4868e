/*
 * Clears stale default flags on element-property editing forms after an import, so that each
 * context stereo type and execution kind keeps one default. Forms are grouped first by context
 * stereo type and then by execution kind. Inserted groups run before updated ones: each inserted
 * group that brings a default demotes the other defaults and records its stereo type and kind key,
 * and an updated group with the same key is skipped. Every form that an inserted group demotes
 * goes into _updatedFormIds, unless that form was itself inserted, and the updated pass never
 * demotes those forms again. An instance keeps this state and its cache, so Execute is meant to
 * run once.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.PostImportServices
{
    internal class PostImportEditElementPropertiesFormUpdateService
    {
        private readonly RiaSession _session;
        private readonly IElement _contextProjectOrOrganization;
        private readonly IList<Form> _insertedForms;
        private readonly IList<Form> _updatedForms;
        private readonly HashSet<long> _updatedFormIds = new HashSet<long>();

        /// <summary>
        /// Cache of each stereo type's forms under the context element, keyed by stereo type Id, so
        /// that contextStereoType.Forms is filtered only once per run.
        /// </summary>
        private readonly Dictionary<long, IList<Form>> _formsPerStereoType = new Dictionary<long, IList<Form>>();

        /// <summary>
        /// Keys of the form "{stereoTypeId}_{executionKind}" whose default was settled by an
        /// inserted form.
        /// </summary>
        private readonly HashSet<string> _contextStereoTypesPerUsageWithUpdatedForms =
            new HashSet<string>();

        private readonly HashSet<long> _insertedFormIds = new HashSet<long>();

        public PostImportEditElementPropertiesFormUpdateService(
            RiaSession session,
            IElement contextProjectOrOrganization,
            IList<Form> insertedForms,
            IList<Form> updatedForms)
        {
            this._session = session;
            this._contextProjectOrOrganization = contextProjectOrOrganization;
            this._insertedForms = insertedForms;
            this._updatedForms = updatedForms;
            _insertedFormIds.AddRange(_insertedForms.Select(f => f.Id));
        }

        public void Execute()
        {
            // Both groupings are materialized before any IsDefault flag changes, so the demotions
            // below cannot alter which groups exist.
            var insertedFormsGroupedByContextStereoType = GetGroupedForms(this._insertedForms).ToList();
            var updatedFormsGroupedByContextStereoType = GetGroupedForms(this._updatedForms).ToList();

            // NOTE: Inserted forms must be processed first to ensure that updated forms will not change the inserted forms
            foreach (var formsGroupedByStereoType in insertedFormsGroupedByContextStereoType)
            {
                this.ProcessInsertedFormsOfStereoType(formsGroupedByStereoType);
            }

            foreach (var formsGroupedByStereoType in updatedFormsGroupedByContextStereoType)
            {
                this.ProcessUpdatedFormsOfStereoType(formsGroupedByStereoType);
            }
        }

        private void ProcessInsertedFormsOfStereoType(IGrouping<IStereoType, Form> formsGroupedByStereoType)
        {
            var contextStereoType = formsGroupedByStereoType.Key;
            var formsGroupedByExecutionKind = formsGroupedByStereoType.GroupBy(f => f.FormExecutionKind);
            foreach (var formsGroupedByFormExecutionKind in formsGroupedByExecutionKind)
            {
                this.ProcessInsertedFormsOfStereoTypeByExecutionKind(contextStereoType, formsGroupedByFormExecutionKind);
            }
        }

        private void ProcessUpdatedFormsOfStereoType(IGrouping<IStereoType, Form> formsGroupedByStereoType)
        {
            var contextStereoType = formsGroupedByStereoType.Key;
            var formsGroupedByExecutionKind = formsGroupedByStereoType.GroupBy(f => f.FormExecutionKind);
            foreach (var formsGroupedByFormExecutionKind in formsGroupedByExecutionKind)
            {
                this.ProcessUpdatedFormsOfStereoTypeByExecutionKind(contextStereoType, formsGroupedByFormExecutionKind);
            }
        }

        private void ProcessInsertedFormsOfStereoTypeByExecutionKind(IStereoType contextStereoType, IGrouping<FormExecutionKind, Form> formsGroupedByFormExecutionKind)
        {
            // If a group holds several inserted defaults, the first one in list order wins, and
            // the others are demoted as well when they appear among the stereo type's forms.
            var newDefaultForm = formsGroupedByFormExecutionKind.FirstOrDefault(f => f.IsDefault);

            if (newDefaultForm == null)
            {
                return;
            }

            // Recorded only when a new default exists, so updated forms can still settle groups
            // whose inserted forms brought no default.
            var formExecutionKindByStereoTypeKey = this.GetFormExecutionKindByStereoTypeKey(contextStereoType.Id, formsGroupedByFormExecutionKind.Key);
            this._contextStereoTypesPerUsageWithUpdatedForms.Add(formExecutionKindByStereoTypeKey);

            foreach (var form in this.GetStereoTypeDefaultForms(contextStereoType, formsGroupedByFormExecutionKind.Key))
            {
                if (form.Id != newDefaultForm.Id)
                {
                    form.IsDefault = false;
                    // Inserted forms are demoted but not recorded, because AddModifiedForm skips
                    // ids in _insertedFormIds.
                    this.AddModifiedForm(form);
                }
            }
        }

        private void ProcessUpdatedFormsOfStereoTypeByExecutionKind(IStereoType contextStereoType, IGrouping<FormExecutionKind, Form> formsGroupedByFormExecutionKind)
        {
            var contextStereoTypeWithExecutionKindKey = this.GetFormExecutionKindByStereoTypeKey(contextStereoType.Id, formsGroupedByFormExecutionKind.Key);
            // Uses the same key format as the inserted pass, e.g. stereo type 42 gives "42_"
            // followed by the execution kind's name, so a match means the inserted default already
            // won.
            if (this._contextStereoTypesPerUsageWithUpdatedForms.Contains(contextStereoTypeWithExecutionKindKey))
            {
                return;
            }

            var newDefaultForm = formsGroupedByFormExecutionKind.FirstOrDefault(f => f.IsDefault);

            if (newDefaultForm == null)
            {
                return;
            }

            foreach (var form in this.GetStereoTypeDefaultForms(contextStereoType, formsGroupedByFormExecutionKind.Key))
            {
                // Forms already demoted by the inserted pass are left alone here.
                if (form.Id != newDefaultForm.Id && !this._updatedFormIds.Contains(form.Id))
                {
                    form.IsDefault = false;
                }
            }
        }

        private IList<Form> GetStereoTypeDefaultForms(IStereoType contextStereoType, FormExecutionKind formExecutionKind)
        {
            // The filter on IsDefault runs on every call over the cached list, so demotions made
            // earlier in the run are already seen and such forms are not returned again.
            return this.GetStereoTypeForms(contextStereoType).Where(f => f.IsDefault && f.FormExecutionKind == formExecutionKind).ToList();
        }

        private IList<Form> GetStereoTypeForms(IStereoType contextStereoType)
        {
            if (this._formsPerStereoType.TryGetValue(contextStereoType.Id, out var contextStereoTypeFomsFromCache))
            {
                return contextStereoTypeFomsFromCache;
            }

            // Keeps only forms whose HierarchicalOwnerId begins with the context element's
            // HierarchicalOwnerId, so forms owned outside that project or organization are never
            // changed.
            contextStereoTypeFomsFromCache = contextStereoType.Forms.Where(f => f.HierarchicalOwnerId.StartsWith(this._contextProjectOrOrganization.HierarchicalOwnerId)).ToList();
            this._formsPerStereoType[contextStereoType.Id] = contextStereoTypeFomsFromCache;
            return contextStereoTypeFomsFromCache;
        }

        private IEnumerable<IGrouping<IStereoType, Form>> GetGroupedForms(IList<Form> sourceFormsCollection)
        {
            // Forms of other usage kinds, or without a context stereo type, take no part in either
            // pass.
            return sourceFormsCollection
                .Where(f => f.UsageKind == FormUsageKind.EditElementProperties && f.ContextStereoType != null)
                .GroupBy(f => f.ContextStereoType);
        }

        private string GetFormExecutionKindByStereoTypeKey(long stereoTypeId, FormExecutionKind formExecutionKind)
        {
            return $"{stereoTypeId}_{formExecutionKind}";
        }

        /// <summary>
        /// Inserted forms are never recorded, and a duplicate id is ignored.
        /// </summary>
        private void AddModifiedForm(Form updatedForm)
        {
            if (this._updatedFormIds.Contains(updatedForm.Id))
            {
                return;
            }

            if (this._insertedFormIds.Contains(updatedForm.Id))
            {
                return;
            }

            this._updatedFormIds.Add(updatedForm.Id);
        }
    }
}
