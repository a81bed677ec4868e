/*
 * A dialog payload listing the separator strings on offer and the selected one. SelectedSeparator
 * is its own string, not an index into Separators.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas
{
    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas" )]
    public class SelectCSVSeparatorDialogData : ViewData
    {
        [DataMember]
        public List<string> Separators { get; set; }

        [DataMember]
        public string SelectedSeparator { get; set; }
    }
}
