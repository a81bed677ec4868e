/*
 * Represents one selectable entry of a static parameter list. It holds a display name, a raw
 * value, localization keys and a value kind, and it owns two child collections: nested static
 * lists and input parameters. CopyFromViewData fills the entry from server data and then derives
 * LocalizedDisplayName from what it has just assigned. When IsSelected changes, the entry climbs
 * its parent chain to the enclosing ProcessConfigurationTypeModel, rewrites that model's "Value"
 * input from the selected enum entries, and asks its parent list to re-announce its display name.
 * Clone copies the entry and recursively clones both child collections, re-parenting every copy to
 * the new entry.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;


namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels
{
    /// <summary>
    /// Bound to ParameterListValueData. The setters below are internal, so values are assigned by
    /// CopyFromViewData or other code in the same assembly, and each setter raises PropertyChanged
    /// only when the stored value differs from the new one.
    /// </summary>
    [ViewModel(typeof(ParameterListValueData))]
    public class ParameterListValueModel : ViewModel, ICloneable
    {
        #region Fields
        private String _displayName;
        private object _value;
        private List<LocalizationKeyInfo> _localizationKeyInfos;
        private String _localizedDisplayName;
        private ConfigurationParameterValueKind _valueKind;

        #endregion


        #region Properties
        /// <summary>
        /// Name that is diplayed for the parameter list value.
        /// <para> Data type: String </para>
        /// <para> Value kind: regular</para>
        /// </summary>
        public String DisplayName
        {
            get
            {
                return _displayName;
            }

            internal set
            {
                if (_displayName != value)
                {
                    _displayName = value;

                    FirePropertyChanged("DisplayName");
                }
            }
        }


        /// <summary>
        /// <para> Data type: Object </para>
        /// <para> Value kind: regular</para>
        /// </summary>
        public object Value
        {
            get
            {
                return _value;
            }

            internal set
            {
                // On object this is a reference comparison, so a newly boxed value equal to the
                // old one (for example a new box holding 5 replacing another box holding 5) still
                // counts as a change and fires "Value".
                if (_value != value)
                {
                    _value = value;

                    FirePropertyChanged("Value");
                }
            }
        }
        #endregion

        #region Methods
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if data of any other type is passed in.
            var data = (ParameterListValueData)viewData;

            DisplayName = data.DisplayName;
            Value = data.Value;
            LocalizationKeyInfos = data.LocalizationKeyInfos;
            ValueKind = data.ValueKind;

            // Both child collections are synchronized with this entry passed as owner, before the
            // localized name below is computed.
            this._subParameter.CopyFromViewDataCollection(this, data.SubParameter);
            this._subInputParameter.CopyFromViewDataCollection(this, data.SubInputParameter);

            // This must come after the assignments above, because it reads the
            // LocalizationKeyInfos and DisplayName just set; "." is passed to the helper as the
            // path separator.
            LocalizedDisplayName = LocalizationExtension.GetLocalizedNavigationPath(LocalizationKeyInfos, DisplayName, ".");
        }


        /// <summary>
        /// Only this entry's own EntityId is observed, and nothing is yielded while it is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion



        #region Navigation Properties

        #region SubParameter
        /// <summary>
        /// Backing store for SubParameter. The public property is a read-only wrapper over it, so
        /// items are added only through CreateItemInSubParameter, AddChild or Clone.
        /// </summary>
        private readonly ViewModelCollection<StaticParameterListModel> _subParameter = new ViewModelCollection<StaticParameterListModel>();
        /// <summary>
        /// Owned list of the selectable values
        /// </summary>
        public ReadOnlyObservableCollection<StaticParameterListModel> SubParameter { get; private set; } 

        /// <summary>
        /// Creates and initializes new StaticParameterListModel with the default values and adds it to the SubParameter.
        /// <para> Multiplicity: 0..1  </para>
        /// </summary>
        /// <param name="localInitialization">Whether the new item is initialized locally instead of by the view model service</param>
        public StaticParameterListModel CreateItemInSubParameter(bool localInitialization)
        {
            StaticParameterListModel newSubParameter;
            // With local initialization the item is built here and given this entry's EntityId and
            // this entry as parent; otherwise the view model service creates it with this entry as
            // parent.
            if (localInitialization)
            {
                newSubParameter = new StaticParameterListModel();
                newSubParameter.InitNew(EntityId, this); 
            }
            else
            {
                newSubParameter = ViewModelService.InitViewModel<StaticParameterListModel>(this, 0);
            }
            
            // Both branches add through the owner-taking overload, so the new item joins the
            // collection that SubParameter exposes.
            _subParameter.Add(this, newSubParameter);
            return newSubParameter;
        }


        /// <summary>
        /// Removes the association between item and the SubParameter.
        /// <para> Multiplicity: 0..1  </para>
        /// </summary>
        public void RemoveItemFromSubParameter(StaticParameterListModel item)
        {
            _subParameter.Remove(item);
        }

        #endregion


        #region SubInputParameter
        /// <summary>
        /// Backing store for SubInputParameter, wrapped read-only in the constructor just like
        /// _subParameter.
        /// </summary>
        private readonly ViewModelCollection<InputParameterModel> _subInputParameter = new ViewModelCollection<InputParameterModel>();
        /// <summary>
        /// Owned list of static configurations
        /// </summary>
        public ReadOnlyObservableCollection<InputParameterModel> SubInputParameter { get; private set; } 

        /// <summary>
        /// Creates and initializes new InputParameterModel with the default values and adds it to the SubInputParameter.
        /// <para> Multiplicity: 0..1  </para>
        /// </summary>
        /// <param name="localInitialization">Whether the new item is initialized locally instead of by the view model service</param>
        public InputParameterModel CreateItemInSubInputParameter(bool localInitialization)
        {
            InputParameterModel newSubInputParameter;
            if (localInitialization)
            {
                newSubInputParameter = new InputParameterModel();
                newSubInputParameter.InitNew(EntityId, this); 
            }
            else
            {
                newSubInputParameter = ViewModelService.InitViewModel<InputParameterModel>(this, 0);
            }
            
            _subInputParameter.Add(this, newSubInputParameter);
            return newSubInputParameter;
        }


        /// <summary>
        /// Removes the association between item and the SubInputParameter.
        /// <para> Multiplicity: 0..1  </para>
        /// </summary>
        public void RemoveItemFromSubInputParameter(InputParameterModel item)
        {
            _subInputParameter.Remove(item);
        }

        #endregion
        #endregion
        public ParameterListValueModel() : base()
        {
            #region Initializations
            // A ReadOnlyObservableCollection reads the wrapped list live, so later additions to
            // the backing collections appear in SubParameter and SubInputParameter without
            // re-creating the wrappers.
            SubParameter = new System.Collections.ObjectModel.ReadOnlyObservableCollection<StaticParameterListModel>(_subParameter);
            SubInputParameter = new System.Collections.ObjectModel.ReadOnlyObservableCollection<InputParameterModel>(_subInputParameter);


            #endregion


            #region Event handling
            // Registers a callback that raises "SubParameter" on this entry, with "SelectedValue"
            // and "SubParameter" passed as the property names to watch on the child lists.
            _subParameter.Observe(this, () => FirePropertyChanged("SubParameter"), "SelectedValue", "SubParameter");

            PropertyChanged += delegate(System.Object sender, PropertyChangedEventArgs e)
            {
                // Only IsSelected changes do work here. Other notifications, including the ones
                // this handler itself causes, return at once.
                if (e.PropertyName != "IsSelected") return;

                HandleEnumSelectionChanged();
                // If the parent is missing or is not a StaticParameterListModel, the
                // null-conditional call does nothing.
                var parameterListValueModel = ParentViewModel as StaticParameterListModel;
                parameterListValueModel?.NotifyChildSelectionChanged();
            };
            #endregion
        }


        #region Instance Methods
        /// <summary>
        /// Rebuilds the configuration's "Value" input parameter from the enum entries that are
        /// selected. The path it follows is: the nearest ProcessConfigurationTypeModel ancestor,
        /// then its static list "ContextEntity" and that list's selected value, then the sub list
        /// "Property" and its selected value, which must be of kind Enum, UserDefinedEnum or
        /// RawEnum, then that value's sub list "EnumValues". If any link is missing, the method
        /// returns without changing anything.
        /// </summary>
        private void HandleEnumSelectionChanged()
        {
            ProcessConfigurationTypeModel configTypeModel = null;
            var parentModel = ParentViewModel;
            // Climbs ancestors until the first ProcessConfigurationTypeModel is found, and stops
            // at the root, where ParentViewModel is null.
            while (parentModel != null)
            {
                if (parentModel is ProcessConfigurationTypeModel)
                {
                    configTypeModel = (ProcessConfigurationTypeModel)parentModel;
                    break;
                }

                parentModel = parentModel.ParentViewModel;
            }

            if (configTypeModel == null)
            {
                return;
            }

            // Ids are matched with string equality, which is case-sensitive, and the first match
            // wins.
            var contextEntity = configTypeModel.StaticParameterList.FirstOrDefault(para => para.Id == "ContextEntity");
            if (contextEntity?.SelectedValue == null)
            {
                return;
            }

            var property = contextEntity.SelectedValue.SubParameter.FirstOrDefault(list => list.Id == "Property");
            if (property?.SelectedValue == null ||
                (property.SelectedValue.ValueKind != ConfigurationParameterValueKind.Enum &&
                 property.SelectedValue.ValueKind != ConfigurationParameterValueKind.UserDefinedEnum &&
                 property.SelectedValue.ValueKind != ConfigurationParameterValueKind.RawEnum))
            {
                return;
            }

            var enumValues = property.SelectedValue.SubParameter.FirstOrDefault(para => para.Id == "EnumValues");
            if (enumValues == null)
            {
                return;
            }

            var inputValue = configTypeModel.InputParameter.FirstOrDefault(para => para.Id == "Value");
            if (inputValue == null)
            {
                return;
            }

            // Selected values are joined in list order with '¶' between them. For example,
            // selected values A and C give "A¶C"; when no entry is selected the input becomes the
            // empty string.
            inputValue.Value = string.Join(
                '¶'.ToString(),
                enumValues.StaticParameterListValues
                          .Where(enumVal => enumVal.IsSelected)
                          .Select(enumVal => enumVal.Value));
        }

        #endregion
        /// <summary>
        /// Appends the children of both owned collections to the base list: nested lists first,
        /// then input parameters.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();

            children.AddRange(this._subParameter.Cast<ViewModel>());
            children.AddRange(this._subInputParameter.Cast<ViewModel>());

            return children;
        }


        /// <summary>
        /// Routes the child into the collection named by propertyName, and unknown names fall
        /// through to the base class. Whichever branch runs, the child is then re-parented to this
        /// entry.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case ("SubParameter"):
                    this._subParameter.Add((StaticParameterListModel)childViewModel);
                    break;
                case ("SubInputParameter"):
                    this._subInputParameter.Add((InputParameterModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Forwards the refresh only when the parent is a StaticParameterListModel, which passes it
        /// further up; for any other parent, or none, nothing happens.
        /// </summary>
        public void RefreshProperties()
        {
            if (ParentViewModel is StaticParameterListModel)
            {
                (ParentViewModel as StaticParameterListModel).RefreshProperties();
            }
        }

        /// <summary>
        /// DisplayName and Value are written straight to their fields, so no change events fire for
        /// them. IsSelected, LocalizedDisplayName and ValueKind are set through their setters on
        /// the new, still parentless object.
        /// </summary>
        public object Clone()
        {
            var clonedObject = new ParameterListValueModel();

            clonedObject._displayName = this._displayName;
            clonedObject._value = this._value;
            clonedObject.IsSelected = this.IsSelected;
            clonedObject.LocalizedDisplayName = this._localizedDisplayName;
            clonedObject.ValueKind = this._valueKind;

            // Each child is cloned through its own Clone and re-parented to the new entry before
            // being added, so the copied children point back to the copy rather than to the
            // original.
            foreach (var originalSubParameter in this._subParameter)
            {
                var clonedSubParameter = (StaticParameterListModel)originalSubParameter.Clone();
                clonedSubParameter.SetParentViewModel(clonedObject);
                clonedObject._subParameter.Add(clonedSubParameter);
            }

            foreach (var originalSubInputParameter in this._subInputParameter)
            {
                var clonedSubInputParameter = (InputParameterModel)originalSubInputParameter.Clone();
                clonedSubInputParameter.SetParentViewModel(clonedObject);
                clonedObject._subInputParameter.Add(clonedSubInputParameter);
            }

            return clonedObject;
        }

        /// <summary>
        /// Localization key information of the displayed name
        /// <para> Data type: List{LocalizationKeyInfo} </para>
        /// <para> Value kind: regular</para>
        /// </summary>
        public List<LocalizationKeyInfo> LocalizationKeyInfos
        {
            get
            {
                return _localizationKeyInfos;
            }

            internal set
            {
                // This is a reference comparison, so assigning a different list instance with the
                // same contents still raises "LocalizationKeyInfos".
                if (_localizationKeyInfos != value)
                {
                    _localizationKeyInfos = value;

                    FirePropertyChanged("LocalizationKeyInfos");
                }
            }
        }


        /// <summary>
        /// The localized display name resolved with localization keys
        /// <para> Data type: String </para>
        /// <para> Value kind: regular</para>
        /// </summary>
        public String LocalizedDisplayName
        {
            get
            {
                return _localizedDisplayName;
            }

            internal set
            {
                if (_localizedDisplayName != value)
                {
                    _localizedDisplayName = value;

                    FirePropertyChanged("LocalizedDisplayName");
                }
            }
        }


        /// <summary>
        /// Technical name of the value kind
        /// <para> Data type: ConfigurationParameterValueKind </para>
        /// <para> Value kind: regular</para>
        /// </summary>
        public ConfigurationParameterValueKind ValueKind
        {
            get
            {
                return _valueKind;
            }

            internal set
            {
                if (_valueKind != value)
                {
                    _valueKind = value;

                    FirePropertyChanged("ValueKind");
                }
            }
        }

    }
}
