/*
 * View model for one user property type offered in a dialog. It holds the type's name, its kind, a
 * value child and an enum-property child. CopyFromViewData fills these from a
 * DialogUserPropertyTypeViewData and obtains the child view models through
 * ViewModelFactory.GetOrCreate. The property setters raise a change notification only when the
 * value really differs, and they make this object the parent of any non-null child. GetChildren
 * and AddChild expose and accept the two children under the property names "Value" and
 * "EnumProperty", so those names must match the setters' notification names.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

    /// <summary>
    /// ViewModel class for DialogUserPropertyTypeViewModel
    /// </summary>
    [ViewModel(typeof(DialogUserPropertyTypeViewData))]
    public class DialogUserPropertyTypeViewModel : ViewModel
    {
        private string _name;
        private PropertyTypeType _type;
        /// <summary>
        /// Child holding the entered value. UserPropertyValueDialogModel reads and writes its
        /// ValueAs... members according to Type.
        /// </summary>
        private DialogUserPropertyViewModel _value;
        /// <summary>
        /// Child used for enum property types. UserPropertyValueDialogModel searches its Values to
        /// turn an enum value id into a display name.
        /// </summary>
        private DialogUserEnumPropertyTypeViewModel _enumProperty;

        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            get { return _name; }
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }


        /// <summary>
        /// Type
        /// </summary>
        public PropertyTypeType Type
        {
            get { return _type; }
            internal set
            {
                if (_type != value)
                {
                    _type = value;
                    FirePropertyChanged("Type");
                }
            }
        }

        /// <summary>
        /// Value
        /// </summary>
        public DialogUserPropertyViewModel Value
        {
            get { return _value; }
            private set
            {
                if (_value != value)
                {
                    _value = value;
                    if (_value != null)
                        _value.SetParentViewModel(this);
                    FirePropertyChanged("Value");
                }
            }
        }
        ///<summary/>
        protected override List<ViewModel> GetChildren()
        {
            // GetChildren appends both child fields to whatever the base class returns.
            var children = base.GetChildren();
            children.Add(_value);
            children.Add(_enumProperty);
            return children;
        }

        ///<summary/>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // AddChild writes the fields directly rather than going through the setters, so no
            // PropertyChanged is raised here. Any other property name is passed to the base class.
            if (propertyName == "Value")
                _value = (DialogUserPropertyViewModel)childViewModel;
            else
                if (propertyName == "EnumProperty")
                    _enumProperty = (DialogUserEnumPropertyTypeViewModel)childViewModel;
                else
                    base.AddChild(childViewModel, propertyName);
            // The parent link is set in every branch, including the one handled by the base class.
            childViewModel.SetParentViewModel(this);
        }

        ///<summary/>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (DialogUserPropertyTypeViewData)viewData;
            Name = data.Name;
            Type = data.Type;
            // When the view data carries no value, the child is cleared to null rather than left
            // from a previous copy. Otherwise an existing view model may be reused for the same
            // data.
            Value = data.Value != null ? ViewModelFactory.GetOrCreate<DialogUserPropertyViewModel>(this, data.Value) : null;
            EnumProperty = data.EnumProperty != null ? ViewModelFactory.GetOrCreate<DialogUserEnumPropertyTypeViewModel>(this, data.EnumProperty) : null;
        }

        ///<summary/>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Only this object's own entity is observed. Nothing is yielded when EntityId is null.
            if (EntityId != null)
                yield return EntityId;
        }

        /// <summary>
        /// Used only needed for Enums
        /// </summary>
        public DialogUserEnumPropertyTypeViewModel EnumProperty
        {
            get { return _enumProperty; }
            // Unlike Name and Type, this setter is public.
            set
            {
                if (_enumProperty != value)
                {
                    _enumProperty = value;
                    if (_enumProperty != null)
                        _enumProperty.SetParentViewModel(this);
                    FirePropertyChanged("EnumProperty");
                }
            }
        }
    }
}
