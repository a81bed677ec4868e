/*
 * Holds the state of a dialog that configures a formula property type: the property kind, the
 * formula types offered with the chosen one, a configuration string, and a nested content view.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ConfigureFormulaPropertyTypeDialogData : RiaFramework.RiaViewData.ViewData
    {
        /// <summary>
        /// Declared as the base type, so a derived content such as
        /// CountElementsFormulaPropertyTypeConfigurationViewData can be assigned here.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public FormulaConfigurationContentViewData FormulaConfigurationContent { get; set; }

        [DataMember] public PropertyTypeType PropertyTypeType { get; set; }

        [DataMember] public List<string> AvailableFormulaPropertyTypes { get; set; }

        [DataMember] public string SelectedFormulaPropertyType { get; set; }

        [DataMember] public string FormulaConfiguration { get; set; }
    }
}
