/*
 * Describes who has an item checked out, at which path and on which computer.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProductComponent/ProductViewDatas")]
    public class QueryCurrentCheckOutUserData : ViewData
    {
        [DataMember]
        public EntityId CheckOutUserId { get; set; }

        [DataMember]
        public string CheckOutUserFullName { get; set; }

        [DataMember]
        public string CheckOutPath { get; set; }

        /// <summary>
        /// The date is nullable, so a missing date stays null rather than becoming
        /// DateTime.MinValue, and readers test HasValue first.
        /// </summary>
        [DataMember]
        public DateTime? CheckOutDate { get; set; }

        [DataMember]
        public string CheckOutComputer { get; set; }
    }
}
