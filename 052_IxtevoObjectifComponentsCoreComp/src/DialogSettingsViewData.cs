/*
 * Stores a dialog's size, tab position settings and maximized state. The plain fields form one
 * set, and the Web-prefixed fields keep a separate width, height and maximized flag for the web
 * client.
 */
using System;
using System.Runtime.Serialization;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class DialogSettingsViewData : ViewData
    {
        [DataMember]
        public long Width { get; set; }

        [DataMember]
        public long Height { get; set; }

        /// <summary>
        /// Tab positions travel as a single string that is not parsed here.
        /// </summary>
        [DataMember]
        public String TabPositionSettings { get; set; }

        [DataMember]
        public long WebClientWidth { get; set; }

        [DataMember]
        public long WebClientHeight { get; set; }

        [DataMember]
        public bool IsMaximized { get; set; }

        [DataMember]
        public bool WebIsMaximized { get; set; }
    }
}
