/*
 * Carries a generalisation set's name plus its stereotype name, id and hierarchy, where the
 * hierarchy is held as a single string.
 */
using System;
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    public partial class GeneralisationSetViewData : ViewData
    {
        #region Managed

        [DataMember]
        public String Name { get; set; }

        [DataMember]
        public String StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// This is plain text, and the class checks nothing about its contents or structure.
        /// </summary>
        [DataMember]
        public String StereoTypeHierarchy { get; set; }
        #endregion
    }
}
