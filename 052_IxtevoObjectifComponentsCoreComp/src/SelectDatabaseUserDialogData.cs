/*
 * Lists the database users offered by a selection dialog as a child view collection of
 * SelectDatabaseUserViewData; the plural-named dialog type has the same shape.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class SelectDatabaseUserDialogData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<SelectDatabaseUserViewData> DatabaseUsers { get; set; }
    }
}
