/*
 * Connects forms to the extensions that FormExtensionFactory supplies. Each public method resolves
 * the form's context stereotype to a type, asks the factory for extra properties, a template
 * object, a stereotype restriction or a post-query hook, and writes the results into the view data
 * it is given. The edit path and the template path both merge factory properties through one
 * private routine, which skips names already requested and maps each relationship type to single,
 * multiple or none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.FormExtension;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.Helpers
{
    public static class FormExtensionHelper
    {
        /// <summary>
        /// Changes requestedProperties in place: the factory's edit-time properties are appended
        /// after the entries the caller already put there, so on a name clash the caller's entry is
        /// kept.
        /// </summary>
        public static void GetAlwaysRequestedPropertiesForEdit(RiaSession session, object contextEntity, string contextTag, 
            Form form, RequestedPropertiesViewData requestedProperties)
        {
            var formStereoType = form.ContextStereoType.GetObjectifTypeType();
            IEnumerable<RequestedProperty> alwaysRequestedProperties = 
                FormExtensionFactory.GetAlwaysRequestedPropertiesForEdit(session, formStereoType, contextEntity, contextTag);
            AddAlwaysRequestedProperties(alwaysRequestedProperties, requestedProperties);
        }

        /// <summary>
        /// Returns whatever template object the factory gives for creating an element and fills
        /// requestedProperties as a side effect. All three factory calls use the same stereotype
        /// type.
        /// </summary>
        public static object GetFormExtensionForTemplate(RiaSession session, object contextEntity, string contextTag,
            Form form, ref RequestedPropertiesViewData requestedProperties)
        {
            var formStereoType = form.ContextStereoType.GetObjectifTypeType();
            IEnumerable<RequestedProperty> alwaysRequestedProperties = FormExtensionFactory
                .GetAlwaysRequestedProperties(session, formStereoType, contextEntity, contextTag);
            IStereoType stereoTypeRestriction = FormExtensionFactory.GetStereoTypeRestriction(
                    session, formStereoType, contextEntity, contextTag);

            object template = FormExtensionFactory.GetTemplateForCreateElement(
                    session, formStereoType, contextEntity, contextTag);

            AddAlwaysRequestedProperties(alwaysRequestedProperties, requestedProperties);

            // The restriction is applied only when it is the form's context stereotype or one
            // beneath it. With no restriction, or one outside that hierarchy, ContextStereoTypeId
            // keeps the value it already had.
            if (stereoTypeRestriction != null && stereoTypeRestriction.IsStereotypeOrSubStereotypeOf(form.ContextStereoType))
            {
                requestedProperties.ContextStereoTypeId = session.GetEntityId(stereoTypeRestriction);
            }

            return template;
        }

        public static void AfterQueryFormDialog(RiaSession session, object contextEntity, string contextTag, 
            FormDialogData dialogData)
        {
            // Without a context entity there is no type for the factory call below, which needs
            // contextEntity.GetType().
            if (null == contextEntity)
            {
                return;
            }

            // A null dialogData and a null Data both end the call silently, so the factory hook
            // runs only when there is tab data to pass to it.
            var dataTabData = dialogData?.Data;
            if (null == dataTabData)
            {
                return;
            }

            FormExtensionFactory.AfterQueryFormDialog(session, contextEntity.GetType(), contextEntity, contextTag, dataTabData);
        }

        #region private helper

        private static void AddAlwaysRequestedProperties(IEnumerable<RequestedProperty> alwaysRequestedProperties, RequestedPropertiesViewData requestedProperties)
        {
            if (alwaysRequestedProperties != null)
            {
                foreach (var requestedProperty in alwaysRequestedProperties)
                {
                    // Each new entry goes into the same Items list that this check reads. So a
                    // name repeated in the factory result is added only once, and its first
                    // occurrence wins.
                    if (requestedProperties.RequestedProperties.Items.All(prop => prop.PropertyName != requestedProperty.PropertyName))
                    {
                        var propertyViewData = new RequestedPropertyViewData();
                        propertyViewData.PropertyName = requestedProperty.PropertyName;
                        propertyViewData.ContextIsSource = requestedProperty.ContextIsSource;

                        switch (requestedProperty.RelationshipType)
                        {
                            // OneToOne and SelfRelationship map to Single. ManyToMany, OneToMany,
                            // Outgoing and IncomingRole are treated as collections.
                            case CoreComponent.CoreViewDatas.Enumerations.RelationshipType.OneToOne:
                            case CoreComponent.CoreViewDatas.Enumerations.RelationshipType.SelfRelationship:
                                propertyViewData.RelationshipPropertyType = RelationshipPropertyKind.Single;
                                break;
                            case CoreComponent.CoreViewDatas.Enumerations.RelationshipType.ManyToMany:
                            case CoreComponent.CoreViewDatas.Enumerations.RelationshipType.OneToMany:
                            case CoreComponent.CoreViewDatas.Enumerations.RelationshipType.Outgoing:
                            case CoreComponent.CoreViewDatas.Enumerations.RelationshipType.IncomingRole:
                                propertyViewData.RelationshipPropertyType = RelationshipPropertyKind.Multiple;
                                break;
                            case null:
                                propertyViewData.RelationshipPropertyType = RelationshipPropertyKind.None;
                                break;
                            default:
                                // Any relationship type not listed above throws. Entries added
                                // earlier in the loop stay in Items.
                                throw new ArgumentOutOfRangeException();
                        }

                        requestedProperties.RequestedProperties.Items.Add(propertyViewData);
                    }
                }
            }
        }

        #endregion
    }
}
