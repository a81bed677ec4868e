/*
 * Holds a generalisation set's coverage-complete and overlapping flags, its name, description and
 * tab position settings string, and two child view data objects from the core component: an
 * element and the dialog settings.
 */
using System;
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    public partial class GeneralisationSetDialogData : ViewData
    {
        #region Managed

        [DataMember]
        public bool IsCoverageComplete { get; set; }

        [DataMember]
        public bool IsOverlapping { get; set; }

        [DataMember]
        public String Name { get; set; }

        /// <summary>
        /// This child and DialogSettings are referenced by full namespace, and both are null until
        /// a caller assigns them.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementViewData Element { get; set; }

        [DataMember]
        public String Description { get; set; }

        [DataMember]
        public String TabPositionSettings { get; set; }

        [DataMember]
        [ViewDataChildView]
        public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.DialogSettingsViewData DialogSettings { get; set; }
        #endregion
    }
}
