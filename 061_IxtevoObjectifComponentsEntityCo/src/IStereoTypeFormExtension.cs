/*
 * Chooses the forms, and the default create or edit form, available for a stereotype within a
 * project or organization, built on the IElement form query extensions. For artifact entity types,
 * defaults come from the queried forms that pass a stereotype hierarchy check; for other types
 * they come from the stereotype's own Forms collection narrowed to the context.
 * ResetIsDefaultForForms clears the IsDefault flag on other default forms of the same execution
 * kind, so the current form stays the only default among the stereotype's exact-context forms.
 * Most lookups return null or an empty sequence when the stereotype, session or context is null.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public static class IStereoTypeFormExtension
    {
        /// <summary>
        /// Only dispatches on isCreateForm; both branches split again on whether the entity type is
        /// an artifact type.
        /// </summary>
        public static Form GetDefaultFormForEntityType(this IStereoType contextStereoType, RiaSession session, Type contextType, IElement contextProjectOrOrganization, bool isCreateForm)
        {
            if (!isCreateForm)
            {
                return contextStereoType.GetDefaultEditFormForEntityType(session, contextType, contextProjectOrOrganization);
            }

            return contextStereoType.GetDefaultCreateFormForEntityType(session, contextType, contextProjectOrOrganization);
        }

        public static Form GetDefaultCreateFormForEntityType(this IStereoType contextStereoType, RiaSession session, Type contextType, IElement contextProjectOrOrganization)
        {
            // Artifact types use the database query path; all other types use the stereotype's
            // Forms collection filtered to the context.
            if (EntityTypeExtension.IsArtifactType(contextType))
            {
                return contextStereoType.GetDefaultFormForCreate(session, contextProjectOrOrganization);
            }

            return contextStereoType.GetContextForms(contextProjectOrOrganization).GetDefaultFormForCreate(session);
        }

        public static Form GetDefaultEditFormForEntityType(this IStereoType contextStereoType, RiaSession session, Type contextType, IElement contextProjectOrOrganization)
        {
            if (EntityTypeExtension.IsArtifactType(contextType))
            {
                return contextStereoType.GetDefaultFormForEdit(session, contextProjectOrOrganization);
            }

            return contextStereoType.GetContextForms(contextProjectOrOrganization).GetDefaultFormForEdit(session);
        }

        public static IList<Form> GetAvailableEditForms(this IStereoType contextStereoType, RiaSession session, IElement contextProjectOrOrganization)
        {
            // Keeps every form whose execution kind is anything other than Create; the create list
            // below likewise drops only Edit forms.
            return contextProjectOrOrganization.GetAvailableFormsForStereoType(session, contextStereoType).Where(f => f.FormExecutionKind != FormExecutionKind.Create).ToList();
        }

        public static IList<Form> GetAvailableCreateForms(this IStereoType contextStereoType, RiaSession session, IElement contextProjectOrOrganization)
        {
            return contextProjectOrOrganization.GetAvailableFormsForStereoType(session, contextStereoType).Where(f => f.FormExecutionKind != FormExecutionKind.Edit).ToList();
        }

        public static IEnumerable<Form> GetAvailableForms(this IStereoType contextStereoType, RiaSession session, IElement contextProjectOrOrganization)
        {
            // Starts from forms of the stereotype or its ancestors, then applies the objectif-type
            // restriction.
            var allAvailableForms = contextProjectOrOrganization.GetAvailableFormsForStereoType(session, contextStereoType);

            return contextStereoType.GetAvailableFormsWithObjectifTypeRestriction(allAvailableForms);
        }

        public static IEnumerable<Form> GetAvailableFormsWithObjectifTypeRestriction(this IStereoType contextStereoType, IList<Form> allAvailableForms)
        {
            // A form is yielded only when both IsStereotypeOrSubStereotypeOfByHierarchy checks
            // pass: the context stereotype against the form's stereotype, and the form's
            // stereotype against the default stereotype from GetObjectifTypeDefaultStereotype.
            // Results are produced lazily as the caller enumerates.
            var contextRootStereoType = contextStereoType.GetObjectifTypeDefaultStereotype();

            foreach (var f in allAvailableForms)
            {
                if (contextStereoType.IsStereotypeOrSubStereotypeOfByHierarchy(f.ContextStereoType) &&
                    f.ContextStereoType.IsStereotypeOrSubStereotypeOfByHierarchy(contextRootStereoType))
                {
                    yield return f;
                }
            }
        }

        public static IList<Form> GetAvailableFormsForStereoTypeHierarchy(this IStereoType contextStereoType, RiaSession session, IElement contextProjectOrOrganization)
        {
            return contextProjectOrOrganization.GetAvailableFormsForStereoTypeHierarchy(session, contextStereoType);
        }

        public static Form GetDefaultFormForCreate(this IStereoType contextStereoType, RiaSession session, IElement contextProjectOrOrganization)
        {
            Form defaultCreateForm = null;

            // Any null argument returns null instead of querying.
            if (contextStereoType == null || session == null || contextProjectOrOrganization == null)
            {
                return defaultCreateForm;
            }

            return contextStereoType.GetAvailableForms(session, contextProjectOrOrganization).GetDefaultFormForCreate(session);
        }

        public static Form GetDefaultFormForEdit(this IStereoType contextStereoType, RiaSession session, IElement contextProjectOrOrganization)
        {
            Form defaultCreateForm = null;

            if (contextStereoType == null || session == null || contextProjectOrOrganization == null)
            {
                return defaultCreateForm;
            }

            return contextStereoType.GetAvailableForms(session, contextProjectOrOrganization).GetDefaultFormForEdit(session);
        }

        public static Form GetDefaultForm(this IStereoType contextStereoType, RiaSession session, IElement contextProjectOrOrganization)
        {
            Form defaultForm = null;

            if (contextStereoType == null || session == null || contextProjectOrOrganization == null)
            {
                return defaultForm;
            }

            return contextStereoType.GetAvailableForms(session, contextProjectOrOrganization).GetDefaultForm(session);
        }

        public static void ResetIsDefaultForForms(
            this IStereoType contextStereoType,
            RiaSession session,
            Form currentDefaultForm,
            IElement contextProjectOrOrganization)
        {
            // Does nothing for null arguments, or when the current form is not a default form for
            // editing element properties.
            if (contextStereoType == null || currentDefaultForm == null || contextProjectOrOrganization == null)
            {
                return;
            }

            if (currentDefaultForm.UsageKind != FormUsageKind.EditElementProperties ||
                !currentDefaultForm.IsDefault)
            {
                return;
            }

            // Uses the exact-stereotype query, sorted by name, so default forms on ancestor
            // stereotypes keep their flag.
            var formsInContext = contextStereoType.GetContextForms(session, contextProjectOrOrganization);
            var formsWithPossibleOtherDefault = formsInContext.Where(f => f.IsDefaultFormForElementsInContextOf(currentDefaultForm));

            // Only the in-memory IsDefault flags change here; no save call is made.
            foreach (var f in formsWithPossibleOtherDefault)
            {
                f.IsDefault = false;
            }
        }

        /// <summary>
        /// True only for a different form that is itself a default form for editing element
        /// properties with the same FormExecutionKind; a default Create form does not compete with
        /// a default Edit form.
        /// </summary>
        private static bool IsDefaultFormForElementsInContextOf(
            this Form formToCheck,
            Form contextForm)
        {
            if (formToCheck == null || contextForm == null)
            {
                return false;
            }

            // Comparing by Id keeps the current form's flag even when another instance of the same
            // row is loaded.
            if (formToCheck.Id == contextForm.Id)
            {
                return false;
            }

            if (formToCheck.UsageKind != FormUsageKind.EditElementProperties)
            {
                return false;
            }

            if (!formToCheck.IsDefault)
            {
                return false;
            }

            return formToCheck.FormExecutionKind == contextForm.FormExecutionKind;
        }

        /// <summary>
        /// Database query for the exact stereotype, sorted by name; the overload below filters the
        /// stereotype's Forms collection in memory instead.
        /// </summary>
        public static IList<Form> GetContextForms(
            this IStereoType contextStereoType,
            RiaSession session,
            IElement contextProjectOrOrganization)
        {
            return contextProjectOrOrganization
                .GetAvailableFormsForContextStereoType(session, contextStereoType)
                .OrderBy(f => f.Name)
                .ToList();
        }

        public static IEnumerable<Form> GetContextForms(this IStereoType contextStereoType, IElement contextProjectOrOrganization)
        {
            // A null stereotype or null context gives an empty sequence rather than an exception.
            if (contextStereoType == null)
            {
                return Enumerable.Empty<Form>();
            }

            if (contextProjectOrOrganization == null)
            {
                return Enumerable.Empty<Form>();
            }

            return contextStereoType.Forms.GetContextElements(contextProjectOrOrganization);
        }
    }
}
