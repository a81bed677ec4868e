/*
 * Serves as the base content type for formula configuration and carries the formula property
 * type's full name; CountElementsFormulaPropertyTypeConfigurationViewData derives from it.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class FormulaConfigurationContentViewData : RiaFramework.RiaViewData.ViewData
    {
        [DataMember] public string FormulaPropertyTypeFullName { get; set; }
    }
}
