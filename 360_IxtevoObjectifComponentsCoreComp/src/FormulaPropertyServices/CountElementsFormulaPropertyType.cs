/*
 * Computes a numeric formula property by counting elements below a context element with one raw
 * SQL COUNT query run through NHibernate. Init reads the filter configuration from XML, or falls
 * back to defaults. CalculateValue turns that configuration into stereotype, enum-property, state
 * and ownership conditions. QueryConfiguration exposes the same configuration as view data and
 * adds the enum values that can be chosen for each filtered property. Without a call to Init, the
 * configuration created by the constructor is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.FormulaPropertyServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.FormulaPropertyServices
{
    /// <inheritdoc />
    public class CountElementsFormulaPropertyType : IFormulaPropertyType
    {
        /// <summary>
        /// Shared by QueryConfiguration and CountElementsSql, and replaced as a whole on every Init
        /// call.
        /// </summary>
        private CountElementsFormulaPropertyConfiguration _formulaConfiguration;

        /// <summary>
        /// Creates an instance of <see cref="CountElementsFormulaPropertyType"/>
        /// </summary>
        public CountElementsFormulaPropertyType()
        {
            _formulaConfiguration = new CountElementsFormulaPropertyConfiguration();
        }

        /// <inheritdoc />
        public void Init(System.Xml.Linq.XElement formulaConfigurationElement)
        {
            // A null element resets to defaults instead of keeping an earlier configuration.
            if (formulaConfigurationElement != null)
            {
                _formulaConfiguration = CountElementsFormulaPropertyConfiguration.ReadFromXmlElement(formulaConfigurationElement);
            }
            else
            {
                _formulaConfiguration = new CountElementsFormulaPropertyConfiguration();
            }
        }

        /// <inheritdoc />
        public bool SupportsPropertyTypeType(PropertyTypeType propertyTypeType)
        {
            // Only numeric properties are supported, because the result is a count.
            return propertyTypeType == PropertyTypeType.PTT_NUMERICPROPERTY;
        }

        /// <inheritdoc />
        public FormulaConfigurationContentViewData QueryConfiguration(RiaSession session, IElement elementContext)
        {
            CountElementsFormulaPropertyTypeConfigurationViewData configuration = new CountElementsFormulaPropertyTypeConfigurationViewData
            {
                EntityId = elementContext.GetEntityId(session),
                CountRecursive = _formulaConfiguration.CountRecursive,
                StereoTypes = new RiaFramework.RiaViewData.ViewDataCollection<CountElementsConfigurationStereoTypeViewData>(),
                States = new RiaFramework.RiaViewData.ViewDataCollection<CountElementsConfigurationStateViewData>(),
                PropertyTypes = new RiaFramework.RiaViewData.ViewDataCollection<CountElementsConfigurationPropertyTypeViewData>()
            };

            foreach (KeyValuePair<string, bool> stereoTypeNameWithFlag in _formulaConfiguration.StereoTypesWithRecursiveFlag)
            {
                configuration.StereoTypes.Add(new CountElementsConfigurationStereoTypeViewData
                {
                    Name = stereoTypeNameWithFlag.Key,
                    Hierarchical = stereoTypeNameWithFlag.Value
                });
            }

            foreach (string stateName in _formulaConfiguration.StateNames)
            {
                configuration.States.Add(new CountElementsConfigurationStateViewData
                {
                    Name = stateName
                });
            }

            // The available values for each filtered property are gathered across all configured
            // stereotype names, not just one.
            foreach (KeyValuePair<string, List<string>> propertyEntry in _formulaConfiguration.FilterPropertyTypeValues)
            {
                configuration.PropertyTypes.Add(GetResultPropertyType(
                    session,
                    elementContext,
                    _formulaConfiguration.StereoTypesWithRecursiveFlag.Select(s => s.Key).ToList(),
                    propertyEntry.Key,
                    propertyEntry.Value));
            }

            return configuration;
        }

        /// <summary>
        /// Builds the union of enum value names for propertyName over the given stereotypes. Values
        /// are taken in Position order per property, and duplicates are dropped, so first-seen
        /// order wins. For example, stereotype A with [Open, Closed] and B with [Closed, Done] give
        /// [Open, Closed, Done]. Stereotypes that cannot be resolved add nothing, so
        /// AvailableValues can be empty while SelectedValues still holds the configured list.
        /// </summary>
        private CountElementsConfigurationPropertyTypeViewData GetResultPropertyType(RiaSession session, IElement elementContext, List<string> contextStereoTypeNames, string propertyName, List<string> propertyValues)
        {
            var propertyType = new CountElementsConfigurationPropertyTypeViewData
            {
                Name = propertyName,
                SelectedValues = propertyValues
            };

            var allAvailableValues = new List<string>();
            foreach (string stereoTypeName in contextStereoTypeNames)
            {
                IStereoType stereoTypeContext = session.GetContextOrGlobalStereoType(stereoTypeName, elementContext);
                if (stereoTypeContext == null)
                    continue;

                List<IEnumPropertyType> enumProperties = stereoTypeContext.GetPropertyTypes(elementContext).OfType<IEnumPropertyType>().ToList();
                foreach (IEnumPropertyType enumProperty in enumProperties)
                {
                    if (enumProperty.Name == propertyName)
                    {
                        foreach (IEnumPropertyTypeValue enumValue in enumProperty.Values.OrderBy(v => v.Position))
                        {
                            if (!allAvailableValues.Contains(enumValue.Name))
                            {
                                allAvailableValues.Add(enumValue.Name);
                            }
                        }
                    }
                }
            }

            propertyType.AvailableValues = allAvailableValues;
            return propertyType;
        }

        /// <inheritdoc />
        public object CalculateValue(RiaSession session, IElement contextElement)
        {
            // The long count is returned boxed as object.
            return CountElementsSql(session, contextElement);
        }

        /// <summary>
        /// The WHERE clause has three parts joined with AND: an ownership filter, one OR-branch per
        /// resolved stereotype (each optionally tied to enum-property conditions), and a state
        /// filter. Value names go in through named parameter lists, while ids and hierarchy strings
        /// are formatted into the SQL text.
        /// </summary>
        private long CountElementsSql(RiaSession session, IElement contextElement)
        {
            var element = contextElement.GetElementContext(session);
            // Maps each named parameter to its values. They are bound only after the full SQL text
            // is built.
            var parameterLists = new Dictionary<string, List<string>>();

            // Filter: Stereotypes
            var stereotypeFilterSubSql = new List<string>();
            // Set only for hierarchical stereotypes, because their filter reads a column of
            // IStereoType, which is then joined.
            var hasHierarchicalStereotype = false;
            foreach (KeyValuePair<string, bool> stereoTypeEntry in _formulaConfiguration.StereoTypesWithRecursiveFlag)
            {
                var stereotypeName = stereoTypeEntry.Key;
                var hierarchical = stereoTypeEntry.Value;

                IStereoType stereotype = session.GetContextOrGlobalStereoType(stereotypeName, element);
                // Unresolvable names are skipped. If none resolve, stereotypeFilterSubSql stays
                // empty and the count is not limited by stereotype.
                if (stereotype == null)
                    continue;

                string stereotypeFilter = string.Empty;
                if (hierarchical)
                {
                    // Prefix match with LIKE: it matches every stereotype whose
                    // HierarchicalSuperStereotypeId begins with this one's, including the
                    // stereotype itself.
                    stereotypeFilter = string.Format("IStereoType.HierarchicalSuperStereotypeId Like '{0}%'", stereotype.HierarchicalSuperStereotypeId);
                    hasHierarchicalStereotype = true;
                }
                else
                {
                    // A non-hierarchical entry matches the exact stereotype id only.
                    stereotypeFilter = string.Format("child.StereoTypeID = {0}", stereotype.Id);
                }

                List<string> stereotypeAndPropertiesFilter = new List<string>();
                foreach (KeyValuePair<string, List<string>> propertyEntry in _formulaConfiguration.FilterPropertyTypeValues)
                {
                    List<string> propertyValueNames = propertyEntry.Value;
                    if (propertyValueNames.Any())
                    {
                        // Skip when there is no filtering, otherwise count to 0
                        IPropertyType typeOfProperty = stereotype.GetEnumPropertyTypeByName(session, propertyEntry.Key, contextElement.GetElementContext());
                        // A configured property that is missing on a resolved stereotype stops the
                        // whole calculation with an exception.
                        if (typeOfProperty == null)
                            throw new Exception($"Could not calculate formula properties. Property {propertyEntry.Key} of stereotype {stereotypeName} does not exist");

                        // Suffixing the current dictionary size gives unique names such as
                        // enumValues0 and enumValues1, even across stereotypes.
                        var enumValuesParameter = $"enumValues{parameterLists.Count}";
                        parameterLists.Add(enumValuesParameter, propertyValueNames);
                        var enumValues = $"IEnumPropertyTypeValue.Name  In (:{enumValuesParameter})";

                        // (Exists(SELECT * FROM IProperty INNER JOIN IEnumPropertyTypeValue on ValueAsEnumValueID = IEnumPropertyTypeValueID  WHERE IProperty.PropertyTypeID = 176 AND IProperty.ParentID = child.IElementId And IProperty.valueAsEnumValueId In (1193)))
                        var valueInSetInProperty = $"Exists(SELECT * FROM IProperty" +
                           $"       INNER JOIN IEnumPropertyTypeValue on ValueAsEnumValueID = IEnumPropertyTypeValueID" +
                           $"       WHERE IProperty.PropertyTypeID = {typeOfProperty.Id}" +
                           $"         AND IProperty.ParentID = child.IElementId" +
                           $"         AND {enumValues} ) ";

                        // (Not Exists (SELECT * FROM IProperty              WHERE IProperty.PropertyTypeID = 176                And IProperty.ParentID = child.IElementId)                And Exists (SELECT * FROM IProperty              WHERE PropertyTypeWhereIAmDefaultID = 176 And IProperty.valueAsEnumValueId In (1193)))
                        var valueInSetInDefaultProperty = $" Not Exists (SELECT * FROM IProperty" +
                           $"              WHERE IProperty.PropertyTypeID = {typeOfProperty.Id}" +
                           $"                AND IProperty.ParentID = child.IElementId)" +
                            "  AND Exists (SELECT * FROM IProperty" +
                           "              INNER JOIN IEnumPropertyTypeValue on ValueAsEnumValueID = IEnumPropertyTypeValueID" +
                           $"              WHERE PropertyTypeWhereIAmDefaultID = {typeOfProperty.Id} AND {enumValues})";

                        // A child matches if its own property of this type holds one of the names,
                        // or if it has no own property and the property type's default property
                        // holds one of them.
                        var valueInSet = $" (({valueInSetInProperty}) OR ({valueInSetInDefaultProperty})) ";
                        stereotypeAndPropertiesFilter.Add(valueInSet);
                    }
                }

                if (stereotypeAndPropertiesFilter.Any())
                {
                    // Each property condition must hold, for example "child.StereoTypeID = 12 And
                    // ((p1) AND (p2))".
                    stereotypeFilter = $"{stereotypeFilter} And (({string.Join(") AND (", stereotypeAndPropertiesFilter)}))";
                }

                stereotypeFilterSubSql.Add(stereotypeFilter);
            }

            // Filter: State
            var stateFilter = string.Empty;
            // The state filter, and its join on the current-state element, is added only when
            // state names are configured, so elements without a current state are then excluded.
            if (_formulaConfiguration.StateNames.Any())
            {
                parameterLists.Add("stateNames", _formulaConfiguration.StateNames.ToList());
                stateFilter = "stateElement.Name In (:stateNames) ";
            }

            // SQL
            var queryBuilder = new StringBuilder();
            queryBuilder.AppendLine(" SELECT Count(*) FROM IElement child ");

            // Join Stereotype if filtering
            if (hasHierarchicalStereotype)
                queryBuilder.AppendLine(" INNER JOIN IStereoType On child.StereoTypeID = IStereoTypeID ");

            // Join CurrentState if filtering
            if (!string.IsNullOrWhiteSpace(stateFilter))
                queryBuilder.AppendLine(" INNER JOIN IElement stateElement On child.CurrentStateID = stateElement.IElementID ");

            queryBuilder.AppendLine(" WHERE ");

            string idFilter;
            // The '_' in LIKE matches exactly one character, so only values that extend the
            // context's HierarchicalOwnerId by at least one character match. Non-recursive
            // counting keeps direct children by OwnerId.
            if (_formulaConfiguration.CountRecursive)
            {
                idFilter = string.Format("child.HierarchicalOwnerId Like '{0}_%'", contextElement.HierarchicalOwnerId);
            }
            else
            {
                idFilter = string.Format("child.OwnerId = {0}", contextElement.Id);
            }

            // For TestSetExecution stereotypes, elements on the client side of a depends
            // relationship whose server lies below the context also count. They are joined by OR,
            // so they count even when owned elsewhere, but stereotype and state filters still
            // apply.
            if (contextElement.StereoType != null && contextElement.StereoType.IsStereotypeOrSubStereotypeOf("TestSetExecution"))
            {
                // Additionally filter for test executions that have depends relations to the its children
                var dependsFilter = " SELECT IDependsRelationship.ClientElementID From IDependsRelationship " +
                    " WHERE IDependsRelationship.ServerElementID In " +
                    $" (SELECT IElementId FROM IElement WHERE IElement.HierarchicalOwnerId Like '{contextElement.HierarchicalOwnerId}_%')";

                idFilter = $"({idFilter} OR child.IElementId In ({dependsFilter}))";
            }

            queryBuilder.AppendLine(idFilter);

            if (stereotypeFilterSubSql.Any())
            {
                queryBuilder.AppendLine(" AND ");
                // The stereotype branches are alternatives, so an element counts when it satisfies
                // any one of them.
                queryBuilder.AppendLine($" (( {string.Join(") OR (", stereotypeFilterSubSql)} )) ");
            }

            if (!string.IsNullOrWhiteSpace(stateFilter))
            {
                queryBuilder.AppendLine(" AND ");
                queryBuilder.AppendLine(stateFilter);
            }

            var nHibernateSession = session.GetNHibernateSession();
            ISQLQuery query = nHibernateSession.CreateSQLQuery(queryBuilder.ToString());
            // Each list is bound as a parameter list, so the value names are not formatted into
            // the SQL text.
            foreach (KeyValuePair<string, List<string>> parameterList in parameterLists)
            {
                query.SetParameterList(parameterList.Key, parameterList.Value);
            }

            // The count is read as int and widened to the method's long return type.
            return query.UniqueResult<int>();
        }
    }
}
