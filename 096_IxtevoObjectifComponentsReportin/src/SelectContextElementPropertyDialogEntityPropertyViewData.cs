/*
 * Describes one selectable property of an entity node in the property selection dialog, as a data
 * contract with its name, checked state, localization key and kinds.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReportingComponent/ReportingViewDatas")]
    public class SelectContextElementPropertyDialogEntityPropertyViewData : ViewData
    {
        [DataMember]
        public string PropertyName
        { get; set; }

        [DataMember]
        public bool IsChecked
        { get; set; }

        [DataMember]
        public string LocalizationKey
        { get; set; }

        [DataMember]
        public string CalculatedPropertyFullTypeName
        { get; set; }

        /// <summary>
        /// These are enums here, whereas PowerPointBookmarkMappingViewData carries the same-named
        /// kinds as longs, so moving values between the two needs a cast.
        /// </summary>
        [DataMember]
        public QueryPropertyKind PropertyKind
        { get; set; }

        [DataMember]
        public PropertyTypeKind PropertyTypeKind
        { get; set; }
    }
}
