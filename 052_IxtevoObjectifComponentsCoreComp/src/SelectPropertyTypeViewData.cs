/*
 * Names one property type, with its PropertyTypeType kind and its enum values as strings.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class SelectPropertyTypeViewData : RiaFramework.RiaViewData.ViewData
    {
        [DataMember] public string Name { get; set; }

        [DataMember] public PropertyTypeType Type { get; set; }

        /// <summary>
        /// Nothing here ties this list to Type, and it stays null unless assigned.
        /// </summary>
        [DataMember] public List<string> EnumPropertyValues { get; set; }
    }
}
