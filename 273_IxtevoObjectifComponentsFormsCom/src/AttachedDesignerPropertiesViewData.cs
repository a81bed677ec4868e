/*
 * Plain data contract holding two optional Guid values; only the [DataMember] properties are
 * serialized, each under its own property name in the fixed namespace, so renaming one changes the
 * serialized form.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas {
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
    public partial class AttachedDesignerPropertiesViewData : ViewData {
        [DataMember()]
        public Nullable<Guid> Uuid { get; set; }
        [DataMember()]
        public Nullable<Guid> ShownTabPageUuid { get; set; }
    }
}
