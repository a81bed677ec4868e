/*
 * Copies type details from query definitions onto the query property view data of form references,
 * and seeds a dialog's editable data properties with default values from its layout bindings. Each
 * dialog-level overload walks the dialog's child references and hands each one to the matching
 * reference-level overload. Those load either the query instance or its revision, fetch property
 * type infos through the session (and revision point), and update only view data entries whose Id
 * matches. No entries are created or removed, so entries without a matching info keep their
 * values.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.Extensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.Extensions;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.Helpers
{
    public static class FormDialogExtensions
    {
        /// <summary>
        /// Sets query property infos for for query context properties
        /// </summary>
        /// <parameter name="formDialog">Form dialog</parameter>
        /// <parameter name="session">Current session</parameter>
        public static void AddQueryPropertyInfos(this FormDialogData formDialog, RiaSession session)
        {
            if (session == null)
                return;
            foreach (FormReferenceViewData formReference in formDialog.ChildFormReferences.Items)
            {
                AddQueryPropertyInfos(formReference, session);
            }
        }

        /// <summary>
        /// Sets query property infos for for query context properties
        /// </summary>
        /// <parameter name="reference">Form reference</parameter>
        /// <parameter name="session">Current session</parameter>
        public static void AddQueryPropertyInfos(this FormReferenceViewData reference, RiaSession session)
        {
            // Only selection references are processed here. Any other kind, a missing query
            // instance or a null info map ends the call without changes.
            if (reference == null ||
                reference.ReferenceKind != FormReferenceKind.Selection ||
                session == null)
                return;

            QueryInstance queryInstance = EntityService.QueryEntity<QueryInstance>(session, reference.QueryInstanceId);
            if (queryInstance == null)
                return;

            Dictionary<QueryProperty, QueryPropertyTypeInfo> propertyTypeInfos = queryInstance.GetQueryPropertyInfos(session);
            if (propertyTypeInfos == null)
                return;

            foreach (var propertyInfo in propertyTypeInfos)
            {
                // Matching compares the view data Id with the query property's ElementId. The
                // first match gets updated, and infos with no match are skipped.
                var queryPropertyVD =
                    reference.QueryProperties.Items.FirstOrDefault(
                        queryProp => queryProp.Id == propertyInfo.Key.ElementId);
                if (queryPropertyVD != null)
                {
                    queryPropertyVD.IsUserDefinedProperty = propertyInfo.Value.IsUserDefinedProperty;
                    queryPropertyVD.PropertyType = propertyInfo.Value.PropertyTypeKind;
                    queryPropertyVD.LargeTextFormat = propertyInfo.Value.LargeTextFormat;
                    queryPropertyVD.IsUtc = propertyInfo.Value.IsUtc;
                }
            }
        }

        /// <summary>
        /// Sets query property infos for for query context properties
        /// </summary>
        /// <parameter name="formDialog">Form dialog</parameter>
        /// <parameter name="session">Current session</parameter>
        /// <parameter name="revisionPointId">Revision point to get property values from</parameter>
        public static void AddQueryPropertyInfos(this FormDialogData formDialog, RiaSession session, long revisionPointId)
        {
            if (session == null)
                return;
            // The revision point is passed unchanged to every reference, so all references read
            // their property infos at the same revision.
            foreach (FormReferenceViewData formReference in formDialog.ChildFormReferences.Items)
            {
                AddQueryPropertyInfos(formReference, session, revisionPointId);
            }
        }

        /// <summary>
        /// Sets query property infos for for query context properties
        /// </summary>
        /// <parameter name="reference">Form reference</parameter>
        /// <parameter name="session">Current session</parameter>
        /// <parameter name="revisionPointId">Revision point to get property values from</parameter>
        public static void AddQueryPropertyInfos(this FormReferenceViewData reference, RiaSession session, long revisionPointId)
        {
            // Unlike the overload without a revision point, this one processes references of every
            // kind.
            if (reference == null || session == null)
                return;

            QueryInstanceRevision queryInstance = EntityService.QueryEntity<QueryInstanceRevision>(session, reference.QueryInstanceId);
            if (queryInstance == null)
                return;

            var propertyTypeInfos = queryInstance.GetQueryPropertyInfos(session, revisionPointId);
            if (propertyTypeInfos == null)
                return;

            foreach (var propertyInfo in propertyTypeInfos)
            {
                // Here the match key is the property's Id formatted with the invariant culture, so
                // the string does not depend on the current culture's formatting.
                string propertyInfoKeyId = propertyInfo.Key.Id.ToString(CultureInfo.InvariantCulture);
                var queryPropertyVD =
                    reference.QueryProperties.Items.FirstOrDefault(
                        queryProp => queryProp.Id == propertyInfoKeyId);
                if (queryPropertyVD != null)
                {
                    queryPropertyVD.IsUserDefinedProperty = propertyInfo.Value.IsUserDefinedProperty;
                    queryPropertyVD.PropertyType = propertyInfo.Value.PropertyTypeKind;
                    queryPropertyVD.LargeTextFormat = propertyInfo.Value.LargeTextFormat;
                    queryPropertyVD.IsUtc = propertyInfo.Value.IsUtc;
                }
            }
        }

        /// <summary>
        /// Applies the binding default values from form layout on query properties
        /// </summary>
        /// <parameter name="formDialog">Form dialog</parameter>
        /// <parameter name="session">Current session</parameter>
        public static void ApplyBindingDefaultValues(this FormDialogData formDialog, RiaSession session)
        {
            // A null dialog, layout or data leaves everything unchanged. Read-only properties are
            // skipped, and each property takes the first binding whose Name equals its Key.
            // Bindings without a default value set leave the property alone.
            if (formDialog == null || formDialog.Layout == null || formDialog.Data == null)
                return;

            if (formDialog.ContextStereoTypeId != null)
            {
                EntityService.QueryEntity<IStereoType>(session, formDialog.ContextStereoTypeId);
            }

            IEnumerable<BindingViewData> bindings = formDialog.Layout.GetBindings();
            foreach (QueryPropertyViewData property in formDialog.Data.Properties.Items.Where(prop => !prop.IsReadOnly))
            {
                BindingViewData binding = bindings.FirstOrDefault(b => b.Name == property.Key);
                if (binding != null && binding.IsDefaultValueSet)
                {
                    // Strings in the special default form are parsed rather than copied. Of their
                    // kinds, only DateTimeNow assigns a value here, so for other kinds the
                    // property's existing DefaultValue is kept and still applied below.
                    if (binding.DefaultValue is string && ((string)binding.DefaultValue).StartsWith("{BindingSpecialDefaultValue"))
                    {
                        BindingSpecialDefaultValue result = BindingSpecialDefaultValue.ConvertFromString(  (string)binding.DefaultValue);
                        if (result.Type == BindingSpecialDefaultValueKind.DateTimeNow)
                        {
                            // Uses the local clock. Example: 14:37:52.481 becomes 14:37:00 on the
                            // same day, and with a delay of 2 days the default is two days later
                            // at 14:37:00. The rebuilt value has DateTimeKind.Unspecified.
                            var dateTimeNow = System.DateTime.Now;
                            //remove millisek & seconds from datetime
                            dateTimeNow = new System.DateTime(dateTimeNow.Year, dateTimeNow.Month, dateTimeNow.Day, dateTimeNow.Hour, dateTimeNow.Minute, 0);
                            if (result.DateTimeNowDelayedInDays != null)
                                property.DefaultValue = dateTimeNow.AddDays(result.DateTimeNowDelayedInDays.Value);
                            else
                                property.DefaultValue = dateTimeNow;
                        }
                    }
                    else
                    {
                        property.DefaultValue = binding.DefaultValue;
                    }

                    property.DefaultValue = property.DefaultValue;
                    // This runs for every property whose binding has a default set, including
                    // special defaults whose kind assigned nothing above.
                    property.Value = property.DefaultValue;
                    property.InitiallyEmptyOrDefault = true;
                }
            }

            foreach (QueryEnumPropertyViewData enumProperty in formDialog.Data.EnumProperties.Items.Where(prop => !prop.IsReadOnly))
            {
                BindingViewData binding = bindings.FirstOrDefault(b => b.Name == enumProperty.Key);
                if (binding != null && binding.IsDefaultValueSet)
                {
                    // Enum defaults pick the first available value whose Key equals the binding's
                    // default. If none matches, DefaultValue and SelectedValue both become null,
                    // yet the property is still flagged as initially default.
                    enumProperty.DefaultValue = enumProperty.AvailableValues.Items.FirstOrDefault(val => val.Key.Equals(binding.DefaultValue));
                    enumProperty.SelectedValue = enumProperty.DefaultValue;
                    enumProperty.InitiallyEmptyOrDefault = true;
                }
            }
        }
    }
}
