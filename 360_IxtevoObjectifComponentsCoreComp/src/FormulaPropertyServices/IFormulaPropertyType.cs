using System.Xml.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.FormulaPropertyServices
{
    /// <summary>
    /// Plugin formula. Init receives its XML configuration before CalculateValue or
    /// QueryConfiguration is called.
    /// </summary>
    public interface IFormulaPropertyType
    {
        /// <summary>
        /// Initialize current FormulaPropertyType with given xml configuration.
        /// <para>
        /// Should be used by each plugin formula property type to init its environment.
        /// </para>
        /// </summary>
        /// <param name="formulaConfigurationElement">Configuration contained in a xml tag.</param>
        void Init(XElement formulaConfigurationElement);



        /// <summary>
        /// Calculates value from given element using implemented algorithm.
        /// </summary>
        /// <param name="session">Current RiaSession.</param>
        /// <param name="contextElement">Element on which value shoudl be calculated.</param>
        /// <returns>Calculated value.</returns>
        object CalculateValue(RiaSession session, IElement contextElement);



        /// <summary>
        /// Returns true if FormulaPropertyType supports given property type type.
        /// </summary>
        /// <param name="propertyTypeType">Property type type</param>
        /// <returns>True if FormulaPropertyType supports given property type type, false otherwise.</returns>
        bool SupportsPropertyTypeType(PropertyTypeType propertyTypeType);



        /// <summary>
        /// Retrieves FormulaConfigurationContentViewData from stored configuration element. 
        /// <para>
        /// This method should create a custom FormulaConfigurationContentViewData view data that can be interpreted by a
        /// FormulaConfigurationContentControleFactory that supports target view data type.
        /// </para>
        /// </summary>
        /// <param name="session">Current RiaSession.</param>
        /// <param name="elementContext">Context element to use when calculating property value.</param>
        /// <returns></returns>
        FormulaConfigurationContentViewData QueryConfiguration(RiaSession session, IElement elementContext);
    }
}
