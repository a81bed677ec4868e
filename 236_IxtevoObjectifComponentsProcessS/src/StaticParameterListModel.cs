/*
 * Models a named static parameter list whose entries are ParameterListValueModel items.
 * AllowsMultipleSelection chooses the mode: single selection uses SelectedValue, multiple
 * selection uses each entry's IsSelected. The save methods turn the current selection into
 * configuration Parameter objects, recursing through the selected entries' nested lists and input
 * parameters, and LoadParameter reverses this by matching stored values to entries and handing
 * sub-parameters down by Id. Setting SelectedValue starts RefreshProperties, which climbs through
 * parent entries and lists to a ProcessConfigurationTypeModel. DisplayName is recomputed on each
 * read and announced through NotifyChildSelectionChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;

using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;


namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels
{
    /// <summary>
    /// Bound to StaticParameterListData. As a ValidatingViewModel, changing Id or
    /// AllowsMultipleSelection reruns Validate before the change event is raised.
    /// </summary>
    [ViewModel(typeof(StaticParameterListData))]
    public class StaticParameterListModel : ValidatingViewModel, ICloneable
    {
        #region Fields
        private String _id;
        private ParameterListValueModel _selectedValue;
        private Boolean _allowsMultipleSelection;

        #endregion



        public StaticParameterListModel() : base()
        {
            #region Initializations
            // Live read-only view over _staticParameterListValues, so entries added later are
            // visible through StaticParameterListValues.
            StaticParameterListValues = new System.Collections.ObjectModel.ReadOnlyObservableCollection<ParameterListValueModel>(_staticParameterListValues);

            #endregion


            #region Event handling
            // Registers a callback that raises "StaticParameterListValues" on this list, with
            // "SubParameter" passed as the property name to watch on the entries.
            _staticParameterListValues.Observe(this, () => FirePropertyChanged("StaticParameterListValues"), "SubParameter");

            PropertyChanged += delegate(System.Object sender, PropertyChangedEventArgs e)
            {
                // In single-selection mode a SelectedValue change re-announces DisplayName. In
                // multiple-selection mode the entries call NotifyChildSelectionChanged themselves
                // when their IsSelected changes.
                if ((e.PropertyName == "SelectedValue") && (!AllowsMultipleSelection))
                {
                    NotifyChildSelectionChanged();
                }
            };
            #endregion
        }



        #region Properties
        /// <summary>
        /// Technical identifyer
        /// <para> Data type: String </para>
        /// <para> Value kind: regular</para>
        /// </summary>
        public String Id
        {
            get
            {
                return _id;
            }

            set
            {
                if (_id != value)
                {
                    var oldValue = _id;
                    _id = value;

                    // Validation runs before listeners are notified, so validation state is
                    // already current when they react to "Id".
                    Validate();
                    FirePropertyChanged("Id");
                }
            }
        }


        /// <summary>
        /// The currently selected value of the list
        /// <para> Data type: ParameterListValueModel </para>
        /// <para> Value kind: regular</para>
        /// </summary>
        public ParameterListValueModel SelectedValue
        {
            get
            {
                return _selectedValue;
            }

            set
            {
                if (_selectedValue != value)
                {
                    _selectedValue = value;

                    FirePropertyChanged("SelectedValue");
                    // A list whose Id is "Operation" skips the upward refresh; for every other Id
                    // the refresh runs after the change event has been raised.
                    if (Id != "Operation")
                    {
                        RefreshProperties();
                    }
                }
            }
        }


        #endregion


        #region Methods
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (StaticParameterListData)viewData;

            // Both values go through their setters, so each actual change runs Validate and raises
            // its event. SelectedValue is not set here.
            Id = data.Id;
            AllowsMultipleSelection = data.AllowsMultipleSelection;

            this._staticParameterListValues.CopyFromViewDataCollection(this, data.StaticParameterListValues);
        }


        /// <summary>
        /// Only this list's own EntityId is observed, and nothing is yielded while it is null.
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

        #region StaticParameterListValues
        private readonly ViewModelCollection<ParameterListValueModel> _staticParameterListValues = new ViewModelCollection<ParameterListValueModel>();
        /// <summary>
        /// Owned list of the selectable values
        /// </summary>
        public ReadOnlyObservableCollection<ParameterListValueModel> StaticParameterListValues { get; private set; } 

        /// <summary>
        /// Creates and initializes new ParameterListValueModel with the default values and adds it to the StaticParameterListValues.
        /// <para> Multiplicity: 0..1  </para>
        /// </summary>
        /// <param name="localInitialization">Whether the new item is initialized locally instead of by the view model service</param>
        public ParameterListValueModel CreateItemInStaticParameterListValues(bool localInitialization)
        {
            ParameterListValueModel newStaticParameterListValue;
            // With local initialization the entry gets this list's EntityId and this list as
            // parent; otherwise the view model service creates it with this list as parent.
            if (localInitialization)
            {
                newStaticParameterListValue = new ParameterListValueModel();
                newStaticParameterListValue.InitNew(EntityId, this); 
            }
            else
            {
                newStaticParameterListValue = ViewModelService.InitViewModel<ParameterListValueModel>(this, 0);
            }
            
            _staticParameterListValues.Add(this, newStaticParameterListValue);
            return newStaticParameterListValue;
        }


        /// <summary>
        /// Removes the association between item and the StaticParameterListValues.
        /// <para> Multiplicity: 0..1  </para>
        /// </summary>
        public void RemoveItemFromStaticParameterListValues(ParameterListValueModel item)
        {
            _staticParameterListValues.Remove(item);
        }

        #endregion



        #endregion

        #region Validation
        /// <summary>
        /// Runs the per-property checks in a fixed order, each storing its result under the
        /// property's name through SetValidationError.
        /// </summary>
        protected override void Validate()
        {
            ValidateId();
            ValidateStaticParameterListValues();
            ValidateSelectedValue();
            ValidateAllowsMultipleSelection();
        }


        private void ValidateId()
        {
            String errorMessage = null;

            SetValidationError("Id", errorMessage);
        }
        #endregion

        #region Children
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();

            children.AddRange(this._staticParameterListValues.Cast<ViewModel>());

            return children;
        }


        /// <summary>
        /// Only "StaticParameterListValues" is routed here, and other names go to the base class.
        /// The child is re-parented to this list in every case.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case ("StaticParameterListValues"):
                    this._staticParameterListValues.Add((ParameterListValueModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            childViewModel.SetParentViewModel(this);
        }
        #endregion

        /// <summary>
        /// "Copies node attributes into the corresponding SerializableData structure for transfering the information to the server."
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            // Only Id and AllowsMultipleSelection are written to the outgoing data; the entries
            // and the selection are not copied here.
            var data = (StaticParameterListData)viewData;

            data.Id = Id;
            data.AllowsMultipleSelection = AllowsMultipleSelection;
        }

        /// <summary>
        /// Climbs one level. A ProcessConfigurationTypeModel parent ends the chain, and a
        /// ParameterListValueModel parent forwards to its own parent list. Any other parent, or
        /// none, stops the chain.
        /// </summary>
        public void RefreshProperties()
        {
            if (ParentViewModel is ProcessConfigurationTypeModel)
            {
                (ParentViewModel as ProcessConfigurationTypeModel).RefreshProperties();
            }
            else if (ParentViewModel is ParameterListValueModel)
            {
                (ParentViewModel as ParameterListValueModel).RefreshProperties();
            }
        }

        /// <summary>
        /// Id and the flag are copied into fields, so Validate does not run and no events fire.
        /// SelectedValue is not carried over, so a copied single-selection list starts with nothing
        /// selected. Multiple-selection state does survive, through each cloned entry's IsSelected.
        /// </summary>
        public object Clone()
        {
            var clonedObject = new StaticParameterListModel();

            clonedObject._id = this._id;
            clonedObject._allowsMultipleSelection = this._allowsMultipleSelection;

            foreach (var originalStaticParameterListValue in this._staticParameterListValues)
            {
                var clonedStaticParameterListValue = (ParameterListValueModel)originalStaticParameterListValue.Clone();
                clonedStaticParameterListValue.SetParentViewModel(clonedObject);
                clonedObject._staticParameterListValues.Add(clonedStaticParameterListValue);
            }

            return clonedObject;
        }

        /// <summary>
        /// Writes the single selected value as a top-level parameter of the configuration type;
        /// nothing is written when no value is selected. This top level and both selection paths of
        /// SaveSubParameter also save the sub input parameters of the selected values.
        /// </summary>
        public void SaveParameter(ConfigurationType configurationType)
        {
            if (this.SelectedValue == null)
            {
                return;
            }

            var parameter = new Parameter
            {
                Id = this._id,
                Value = this.SelectedValue.Value
            };

            // Nested lists are written first and input parameters second, each adding to this
            // parameter's SubParameter. The parameter joins configurationType.Parameter only after
            // its whole subtree is built.
            foreach (StaticParameterListModel subparam in this.SelectedValue.SubParameter)
            {
                subparam.SaveSubParameter(parameter);
            }

            foreach (InputParameterModel inputSubparam in this.SelectedValue.SubInputParameter)
            {
                inputSubparam.SaveSubParameter(parameter);
            }

            configurationType.Parameter.Add(parameter);
        }

        /// <summary>
        /// Adds this list's selection as a child of the given parent parameter. In
        /// multiple-selection mode it writes one Parameter with Value set to null and Values
        /// holding the values of all selected entries in list order; for example, entries A, B and
        /// C with A and C selected give Values [A, C]. Single mode produces one Parameter carrying
        /// SelectedValue's Value. In both modes nothing is added when nothing is selected.
        /// </summary>
        public void SaveSubParameter(Parameter parameter)
        {
            if (AllowsMultipleSelection)
            {
                var selectedValues = this.StaticParameterListValues
                                         .Where(plv => plv.IsSelected)
                                         .ToList();
                if (!selectedValues.Any())
                {
                    return;
                }

                var param = new Parameter
                {
                    Id = this._id,
                    Value = null,
                    Values = selectedValues.Select(p => p.Value)
                                           .ToList()
                };

                // SelectMany keeps entry order, so the children of an earlier selected entry are
                // written before those of a later one, all into the same param.
                foreach (StaticParameterListModel subparam in selectedValues.SelectMany(plv => plv.SubParameter))
                {
                    subparam.SaveSubParameter(param);
                }
                foreach (InputParameterModel inputSubparam in selectedValues.SelectMany(plv => plv.SubInputParameter))
                {
                    inputSubparam.SaveSubParameter(param);
                }

                parameter.SubParameter.Add(param);
                return;
            }

            if (this.SelectedValue == null)
            {
                return;
            }

            var plistParameter = new Parameter
            {
                Id = this._id,
                Value = this.SelectedValue.Value
            };
            foreach (StaticParameterListModel subparam in this.SelectedValue.SubParameter)
            {
                subparam.SaveSubParameter(plistParameter);
            }
            foreach (InputParameterModel inputSubparam in this.SelectedValue.SubInputParameter)
            {
                inputSubparam.SaveSubParameter(plistParameter);
            }
            parameter.SubParameter.Add(plistParameter);
        }


        /// <summary>
        /// Marks the entries that match and hands each stored sub-parameter to the child with the
        /// same Id, trying nested lists before input parameters. Sub-parameters with no matching Id
        /// are ignored, and selections made earlier are never cleared.
        /// </summary>
        public void LoadParameter(Parameter parameter)
        {
            if (parameter == null)
            {
                return;
            }

            if (this.AllowsMultipleSelection)
            {
                // A stored single Value takes precedence over Values, so data saved by a
                // single-selection list still loads into a multiple-selection one. If both are
                // absent the list is empty and nothing gets selected.
                var valuesList = parameter.Value != null
                                         ? new List<object> { parameter.Value }
                                         : parameter.Values ?? new List<object>();

                // List.Contains compares with Equals. Every stored sub-parameter is offered to
                // every matched entry, so two matched entries that each hold a nested list "X"
                // both load from the same stored "X".
                foreach (var staticListValue in StaticParameterListValues.Where(plv => plv.Value != null && valuesList.Contains(plv.Value)))
                {
                    staticListValue.IsSelected = true;
                    foreach (var subParameter in parameter.SubParameter)
                    {
                        var subStaticParameter = staticListValue.SubParameter.FirstOrDefault(sp => sp.Id == subParameter.Id);
                        if (subStaticParameter != null)
                        {
                            subStaticParameter.LoadParameter(subParameter);
                            continue;
                        }
                        var subInputParameter = staticListValue.SubInputParameter.FirstOrDefault(sp => sp.Id == subParameter.Id);
                        subInputParameter?.LoadParameter(subParameter);
                    }
                }
                return;
            }

            // Items are compared with Equals on the item's value; an item whose Value is null is
            // skipped, as in multiple selection mode.
            var listValue = StaticParameterListValues.FirstOrDefault(plv => plv.Value != null && plv.Value.Equals(parameter.Value));
            if (listValue == null)
            {
                return;
            }

            // This assignment fires the SelectedValue handler and, unless Id is "Operation", the
            // upward refresh, and both run before the sub-parameters below are loaded.
            this.SelectedValue = listValue;
            foreach (var subParameter in parameter.SubParameter)
            {
                var subStaticParameter = listValue.SubParameter.FirstOrDefault(sp => sp.Id == subParameter.Id);
                if (subStaticParameter != null)
                {
                    subStaticParameter.LoadParameter(subParameter);
                    continue;
                }
                var subInputParameter = listValue.SubInputParameter.FirstOrDefault(sp => sp.Id == subParameter.Id);
                subInputParameter?.LoadParameter(subParameter);
            }
        }
        private void ValidateSelectedValue()
        {
            String errorMessage = null;

            SetValidationError("SelectedValue", errorMessage);
        }

        private void ValidateStaticParameterListValues()
        {
            String errorMessage = null;

            SetValidationError("StaticParameterListValues", errorMessage);
        }

        private void ValidateAllowsMultipleSelection()
        {
            String errorMessage = null;

            SetValidationError("AllowsMultipleSelection", errorMessage);
        }

        /// <summary>
        ///  If the parameter should have multiple values.
        ///  <para> Data type: Boolean </para>
        /// <para> Value kind: regular</para>
        /// </summary>
        public Boolean AllowsMultipleSelection
        {
            get
            {
                return _allowsMultipleSelection;
            }
            set
            {
                if (_allowsMultipleSelection != value)
                {
                    var oldValue = _allowsMultipleSelection;
                    _allowsMultipleSelection = value;

                    Validate();
                    FirePropertyChanged("AllowsMultipleSelection");
                }
            }
        }


        /// <summary>
        /// Single-selection mode returns the selected entry's localized name, or null if nothing is
        /// selected. Multiple-selection mode joins the plain DisplayName of each selected entry
        /// with ", " (for example "Red" and "Blue" give "Red, Blue") and returns null when none is
        /// selected.
        /// </summary>
        public string DisplayName
        {
            get
            {
                if (!this.AllowsMultipleSelection)
                {
                    return this.SelectedValue?.LocalizedDisplayName;
                }

                var selectedValues = this.StaticParameterListValues
                                         .Where(plv => plv.IsSelected)
                                         .ToList();
                if (!selectedValues.Any())
                {
                    return null;
                }


                return selectedValues.Select(plv => plv.DisplayName)
                                     .Aggregate(String.Empty, (acc, st) =>
                                     {
                                         // A separator is added only once the accumulator is
                                         // non-empty, so an empty first name leaves it empty and
                                         // the next name is also written without a leading comma.
                                         if (acc != string.Empty)
                                         {
                                             return acc += $", {st}";
                                         }

                                         return acc += st;
                                     });
            }
        }

        /// <summary>
        /// If a value of a static parameter list has changed.
        /// </summary>
        internal void NotifyChildSelectionChanged()
        {
            // DisplayName has no setter and is computed on each read, so raising its name makes
            // bindings read the current single or joined name again.
            FirePropertyChanged(nameof(DisplayName));
        }
    }
}
