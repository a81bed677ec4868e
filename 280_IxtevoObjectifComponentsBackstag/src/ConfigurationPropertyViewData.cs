/*
 * Serializable view-data form of a configuration property, with the same fields as the Import
 * ConfigurationProperty except that context ids are a List<Guid>. PropertyType tells which ValueAs
 * member is meant to hold the value.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://vendor.example/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class ConfigurationPropertyViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public bool RequestReplacement { get; set; }

        [DataMember]
        public string Question { get; set; }

        [DataMember]
        public string ToolTip { get; set; }

        /// <summary>
        /// Guids of the organizations or projects the property applies to. It has no initializer,
        /// so it stays null until a sender assigns it.
        /// </summary>
        [DataMember]
        public List<Guid> ContextOrganizationsOrProjects { get; set; }

        [DataMember]
        public PropertyTypeType PropertyType { get; set; }

        [DataMember]
        public string ValueAsText { get; set; }

        /// <summary>
        /// The typed values are nullable so that an unset number, flag or date differs from 0,
        /// false or DateTime.MinValue.
        /// </summary>
        [DataMember]
        public long? ValueAsLong { get; set; }

        [DataMember]
        public double? ValueAsDouble { get; set; }

        [DataMember]
        public bool? ValueAsBool { get; set; }

        [DataMember]
        public DateTime? ValueAsDateTime { get; set; }

        [DataMember]
        public long Position { get; set; }

        [DataMember]
        public List<string> AvailableEnumValues { get; set; }

        [DataMember]
        public LargeTextFormat LargeTextFormat { get; set; }
    }
}
