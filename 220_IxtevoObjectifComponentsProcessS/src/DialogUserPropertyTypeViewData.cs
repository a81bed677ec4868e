/*
 * Describes one user property type for a dialog: its name, its PropertyTypeType, its current value
 * as a DialogUserPropertyViewData child, and the allowed names when the type is an enum.
 * UserPropertyValueDialogData holds a collection of these.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProcessStateMachineComponent/ProcessStateMachineViewDatas")]
    public class DialogUserPropertyTypeViewData : ViewData
    {
        [DataMember]
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// The data contract serializer writes a plain enum by member name, so renaming a
        /// PropertyTypeType member changes the serialized data.
        /// </summary>
        [DataMember]
        public PropertyTypeType Type
        {
            get;
            set;
        }

        [DataMember]
        [ViewDataChildView]
        public DialogUserPropertyViewData Value
        {
            get;
            set;
        }

        [DataMember]
        [ViewDataChildView]
        public DialogUserEnumPropertyTypeViewData EnumProperty
        {
            get;
            set;
        }
    }
}
