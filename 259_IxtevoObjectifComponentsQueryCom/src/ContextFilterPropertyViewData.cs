/*
 * Describes one property that can be used as a context filter. It gives the property's navigation
 * path and name, two kinds taken from enums in other components, an optional list of accepted
 * values, and localization strings for the path and for the property.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas
{
    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas" )]
    public class ContextFilterPropertyViewData : ViewData
    {
        [DataMember]
        public string NavigationPath { get; set; }

        [DataMember]
        public string PropertyName { get; set; }

        [DataMember]
        public QueryPropertyKind PropertyKind { get; set; }

        [DataMember]
        public PropertyTypeKind PropertyTypeKind { get; set; }

        /// <summary>
        /// No initializer is given and deserialization runs no constructor, so this list is null
        /// unless assigned.
        /// </summary>
        [DataMember]
        public List<string> AcceptedValues { get; set; }

        /// <summary>
        /// Held as a list of strings, separate from the single NavigationPath string.
        /// </summary>
        [DataMember]
        public List<string> NavigationPathLocalizationStrings { get; set; }

        [DataMember]
        public string PropertyLocalizationString { get; set; }
    }
}
