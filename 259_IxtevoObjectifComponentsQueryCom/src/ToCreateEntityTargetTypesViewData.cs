/*
 * Carries three independent string lists, named for target types, stereotypes and sub stereotypes.
 * Each list is null until assigned, and nothing here relates an entry in one list to an entry in
 * another.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas
{
    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas" )]
    public class ToCreateEntityTargetTypesViewData : ViewData
    {
        [DataMember]
        public List<string> EntityTargetTypes { get; set; }

        [DataMember]
        public List<string> EntityTargetStereoTypes { get; set; }

        [DataMember]
        public List<string> EntityTargetSubStereoTypes { get; set; }
    }
}
