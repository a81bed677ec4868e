/*
 * Describes one source file: stereotype name, extension, path, two flags, a code page number and a
 * repository timestamp.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    using System;
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class SourceFileInfoViewData : ViewData
    {
        [DataMember]
        public String StereotypeName { get; set; }

        [DataMember]
        public String Extension { get; set; }

        [DataMember]
        public String Path { get; set; }

        [DataMember]
        public bool Parse { get; set; }

        [DataMember]
        public bool Binary { get; set; }

        [DataMember]
        public long CodePage { get; set; }

        /// <summary>
        /// Non-nullable, so an unset timestamp arrives as DateTime.MinValue; CodePage likewise
        /// reads 0 when unset.
        /// </summary>
        [DataMember]
        public DateTime RepositoryTimeStamp { get; set; }
    }
}
