/*
 * Describes one member of a project group in chat views: a full name and a connection flag, both
 * serialized as data members.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CollaborationComponent/CollaborationViewDatas")]
    public class ChatProjectGroupMemberViewData : ViewData
    {
        [DataMember] public String DatabaseUserFullName { get; set; }
        /// <summary>
        /// A plain serialized flag; nothing in this type sets or updates it.
        /// </summary>
        [DataMember] public Boolean IsConnected { get; set; }
    }
}
