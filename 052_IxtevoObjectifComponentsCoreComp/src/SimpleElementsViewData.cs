/*
 * Wraps a collection of SimpleElementViewData items, so a list of named elements is sent as one
 * object.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://schemas.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class SimpleElementsViewData : ViewData
    {
        #region Properties

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<SimpleElementViewData> Elements { get; set; }

        #endregion
    }
}
