/*
 * Serves the dialogs that configure formula property types and switches formula properties on or
 * off for a stereotype. ExecuteCommand sends each operation id to one of five public methods. The
 * query methods turn the context entity into its element context and read their settings from the
 * first input view data of the type they expect, throwing when there is none. The two state and
 * filter queries resolve each configured stereotype name in the same way and skip names that do
 * not resolve. The calculate and reset commands both check, through
 * HasFormulaPropertyTypesDefined, that the stereotype has at least one formula property type
 * before they hand the work to FormulaPropertyService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.FormulaPropertyServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;
namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices
{
    public class FormulaPropertyTypeService : IModelService
    {
        /// <summary>
        /// Works on the element context of the given entity, not on the entity itself. A null or
        /// unconvertible entity becomes an ArgumentNullException before any input is read.
        /// </summary>
        public ViewData QueryFormulaConfiguration(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var contextElement = contextEntity.CastToIElement();
            if (contextElement == null) throw new ArgumentNullException("contextEntity");
            contextElement = contextElement.GetElementContext(session);

            var configureData =
                inputViewDatas.OfType<ConfigureFormulaPropertyTypeDialogData>().FirstOrDefault();
            if (configureData == null)
                throw new Exception(string.Format("inputViewData must be of type {0}", typeof(ConfigureFormulaPropertyTypeDialogData).Name));

            // If no formula property type is selected yet (null, empty or whitespace), the method
            // returns null and FormulaPropertyService is never called.
            if (string.IsNullOrWhiteSpace(configureData.SelectedFormulaPropertyType))
                return null;

            return FormulaPropertyService.QueryFormulaConfiguration(session, contextElement,
                                                                        configureData.SelectedFormulaPropertyType,
                                                                        configureData.FormulaConfiguration);
        }

        /// <summary>
        /// Gathers the state names offered to a count-elements formula from every state machine of
        /// every configured stereotype, with each name appearing only once.
        /// </summary>
        public ViewData QueryAvailableStatesForCountElementsProperty(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var formulaPtConfig = inputViewDatas.OfType<CountElementsFormulaPropertyTypeConfigurationViewData>().FirstOrDefault();
            if (formulaPtConfig == null)
                throw new Exception(string.Format("inputViewData must be of type {0}",typeof(CountElementsFormulaPropertyTypeConfigurationViewData).Name));

            var contextElement = contextEntity.CastToIElement();
            if (contextElement == null) throw new ArgumentNullException("contextEntity");
            contextElement = contextElement.GetElementContext(session);

            var states = new List<IState>();
            foreach (var stereoType in formulaPtConfig.StereoTypes.Items)
            {
                var stereoTypeEntity = IStereoTypeExtension.GetContextOrGlobalStereoType(session, stereoType.Name, contextElement);
                // A stereotype name that resolves neither in the context nor globally is skipped
                // silently, so an unknown name adds nothing and raises no error.
                if (stereoTypeEntity==null)continue;

                // States whose name is already in the list from earlier stereotypes are left out,
                // so the first state found with a given name is kept. Example: stereotype A has
                // Open (position 1) and Done (position 3), and stereotype B has Open (position 1)
                // and Review (position 2). B's Open is skipped, and after sorting the names come
                // out as Open, Review, Done.
                var selectedStates = 
                    from sm in stereoTypeEntity.GetAllContextStateMachine(session, contextElement)
                    from state in sm.States.OfType<IState>()
                    where !states.Any(st => state.Name == st.Name)
                    select state;

                states.AddRange(selectedStates);
            }

            // Only the names go back to the client. States with the same Position keep the order
            // in which they were collected, because OrderBy is a stable sort.
            var vd = new SelectEntityNamesDialogData
            {
                EntityId = contextElement.GetEntityId(session),
                EntityNames = new ViewDataCollection<EntityNameViewData>(states.OrderBy(state => state.Position)
                                                                    .Select(s => new EntityNameViewData { Name = s.Name })
                                                                    .ToList())
            };

            return vd;
        }

        /// <summary>
        /// Matches operation ids by exact string comparison, and every branch forwards the same
        /// arguments unchanged.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;

            if (operationId == "QueryFormulaConfiguration")
            {
                result = QueryFormulaConfiguration(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryAvailableStatesForCountElementsProperty")
            {
                result = QueryAvailableStatesForCountElementsProperty(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryFilterPropertyTypesForCountElementsProperty")
            {
                result = QueryFilterPropertyTypesForCountElementsProperty(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CalculateFormulaProperties")
            {
                result = CalculateFormulaProperties(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "ResetFormulaProperties")
            {
                result = ResetFormulaProperties(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                // An unknown id throws and never returns null, so a misspelled id surfaces at
                // once.
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }
            return result;
        }


        /// <summary>
        /// Builds the list of enumeration property types that a count-elements formula can filter
        /// on, taken from the stereotypes named in the configuration and resolved in the element
        /// context.
        /// </summary>
        public ViewData QueryFilterPropertyTypesForCountElementsProperty(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var formulaPtConfig = inputViewDatas.OfType<CountElementsFormulaPropertyTypeConfigurationViewData>().FirstOrDefault();
            if (formulaPtConfig == null)
                throw new Exception(string.Format("inputViewData must be of type {0}", typeof(CountElementsFormulaPropertyTypeConfigurationViewData).Name));

            var contextElement = contextEntity.CastToIElement();
            if (contextElement == null) throw new ArgumentNullException("contextEntity");
            contextElement = contextElement.GetElementContext(session);


            var propertyTypes = new List<IEnumPropertyType>();
            foreach (var stereoType in formulaPtConfig.StereoTypes.Items)
            {
                var stereoTypeEntity = IStereoTypeExtension.GetContextOrGlobalStereoType(session, stereoType.Name, contextElement);
                if (stereoTypeEntity == null) continue;
                
                // Only enumeration property types are kept. Other property types of the stereotype
                // are not offered as filters.
                propertyTypes.AddRange(stereoTypeEntity.GetPropertyTypes(contextElement).OfType<IEnumPropertyType>()
                                            .ToList());
            }

            var vd = new CountElementsPropertySelectPropertyTypeViewData()
            {
                EntityId = contextElement.GetEntityId(session),
            };

            vd.PropertyTypes = new ViewDataCollection<SelectPropertyTypeViewData>();
            // A property type reached through more than one stereotype is the same entity, so
            // Distinct lists it once. The list is then sorted by Name, while each type's values
            // keep their Position order for display.
            foreach (var pt in propertyTypes.Distinct().OrderBy(p => p.Name).ToList())
            {
                var ptVD = new SelectPropertyTypeViewData()
                {
                    EntityId = session.GetEntityId(pt),
                    Name = pt.Name,
                    Type = pt.Type,
                    EnumPropertyValues = pt.Values.OrderBy(v => v.Position).Select(v => v.Name).ToList()
                };

                vd.PropertyTypes.Add(ptVD);
            }

            return vd;
        }

        /// <summary>
        /// The context entity must be the stereotype itself, but the element context comes from the
        /// session, not from the entity.
        /// </summary>
        public ViewData CalculateFormulaProperties(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var stereoType = contextEntity as IStereoType;
            if (stereoType == null)
                throw new ArgumentNullException("contextEntity");

            var elementContext = session.GetContext();
            // Refuses to run when the stereotype has no formula property types in this context.
            // The exception text is a message key, which is passed on unchanged.
            if (!HasFormulaPropertyTypesDefined(stereoType, elementContext))
                throw new Exception("_MESSAGE_|FormulaPropertyTypeService_Validation_NoFormulaPropertiesOnStereoType");

            // Returns null after the service has switched on and calculated the properties, so the
            // caller gets no view data.
            FormulaPropertyService.ActivateAndCalculateFormulaProperties(session, elementContext, stereoType);
            return null;
        }

        /// <summary>
        /// Has the same checks as CalculateFormulaProperties but hands the work to
        /// DeactivateAndResetFormulaProperties, so the two commands accept exactly the same inputs.
        /// </summary>
        public ViewData ResetFormulaProperties(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var stereoType = contextEntity as IStereoType;
            if (stereoType == null)
                throw new ArgumentNullException("contextEntity");

            var elementContext = session.GetContext();
            if (!HasFormulaPropertyTypesDefined(stereoType, elementContext))
                throw new Exception("_MESSAGE_|FormulaPropertyTypeService_Validation_NoFormulaPropertiesOnStereoType");

            FormulaPropertyService.DeactivateAndResetFormulaProperties(session, elementContext, stereoType);
            return null;
        }

        /// <summary>
        /// True as soon as any property type of the stereotype in the given context has a formula
        /// type. A stereotype with no property types yields false.
        /// </summary>
        private bool HasFormulaPropertyTypesDefined(IStereoType stereoType, IElement elementContext)
        {
            return
                stereoType.GetPropertyTypes(elementContext).Any(pt => 
                    PropertyTypeTypeExtensions.IsFormulaPropertyTypeType(pt.Type));
        }
    }
}
