/*
 * Holds the entity names offered in a selection dialog, together with the localization key for the
 * dialog title.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class SelectEntityNamesDialogData : RiaFramework.RiaViewData.ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<EntityNameViewData> EntityNames { get; set; }

        /// <summary>
        /// A key rather than text, so the title is resolved by the consumer.
        /// </summary>
        [DataMember] public string DialogTitleLocalizationKey { get; set; }
    }
}
