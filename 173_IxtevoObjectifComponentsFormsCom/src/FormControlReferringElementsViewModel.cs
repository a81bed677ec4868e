/*
 * Designer view model for a relationship control that binds an inverse reference property, a query
 * instance, a sort order and a list of query columns, with its label starting on the left. Each
 * scalar setter revalidates the whole control and then raises a change event, and Validate runs
 * the base checks followed by one check per member. Query columns live in a private collection
 * exposed read-only. They are filled from view data, by the create, add, set and clear methods, or
 * through AddChild, and they are reported as children. ListViewSettings keeps no state here and
 * passes straight through to the top-most dialog model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using EntityEnums = Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using CoreViewDatas = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using System.ComponentModel;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
    [ViewModel(typeof(FormControlReferringElementsViewData))]
    [Designer.FormControl(Designer.UsabilityKind.Enabled, long.MaxValue, null, Designer.ToolboxGroupKind.Relationship,
        null, Designer.FormControlContextAvailabilityKind.All, FormControlSupportedUsageKind.EditElementProperties)]
    public class FormControlReferringElementsViewModel : FormControlLabeledViewModel
    {
        /// <summary>
        /// Backing store for QueryColumns; every change to the columns goes through this
        /// collection, and the read-only wrapper built in the constructor reflects it directly.
        /// </summary>
        private readonly ViewModelCollection<QueryInstanceQueryPropertyViewModel> _queryColumns = new ViewModelCollection<QueryInstanceQueryPropertyViewModel>();

        public FormControlReferringElementsViewModel()
        {
            // ReadOnlyObservableCollection wraps rather than copies, so outside code sees
            // additions, removals and their collection-change notifications but cannot modify the
            // list itself.
            this.QueryColumns = new ReadOnlyObservableCollection<QueryInstanceQueryPropertyViewModel>(this._queryColumns);
        }

        public override string GetMainPropertyName() {return "Property";}

        private object _property;

        [Designer.EditableCustomizableProperty(
            Designer.PropertyGroupKind.Common
            , "Relationship"
            , Designer.ValueSourceKind.Property
            , new String[] { "PTT_INVERSEREFERENCEPROPERTY" }
            , null
            , RelationshipPropertyKind.Source
            , RelationshipPropertyDirectionKind.SourceOrTarget
            , Designer.PreferedControlKind.None)]
        public object Property
        {
            get { return this._property; }
            set
            {
                // With object-typed operands the inequality is by reference, so assigning a
                // different instance with equal content, such as a second box of the same value,
                // still revalidates and raises the event; reassigning the same instance does
                // nothing.
                if (this._property != value)
                {
                    var old = this._property;
                    this._property = value;
                    // Validation runs before the change event, so listeners reacting to "Property"
                    // already see the updated validation state; QueryInstance and Sorting follow
                    // the same order.
                    this.Validate();
                    this.FirePropertyChanged("Property");
                }
            }
        }

        public override LabelLocationKind? GetInitialVisibleLabel
        {
            get
            {
                // Fixed value: every control of this type starts with its label on the left.
                return LabelLocationKind.Left;
            }
        }

        /// <summary>
        /// Validates this element
        /// </summary>
        protected override void Validate()
        {
            // Base checks come first, then one check per member of this control, each recording
            // its entry under that member's property name.
            base.Validate();
            this.ValidateProperty();
            this.ValidateQueryInstance();
            this.ValidateQueryColumns();
            this.ValidateListViewSettings();
            this.ValidateSorting();
        }

        /// <summary>
        /// Checks for validation errors.
        /// </summary>
        private void ValidateProperty()
        {
            // The error is a constant null, so this check always records a null error for
            // "Property"; the other member checks below follow the same pattern.
            const string error = null;
            this.SetValidationError("Property", error);
        }

        /// <see cref="ViewModel.CopyFromViewData"/>
        protected override void CopyFromViewData(ViewData viewData)
        {
            base.CopyFromViewData(viewData);
            var concreteViewData = (FormControlReferringElementsViewData)viewData;
            // Assigning through the setters means each of these three lines revalidates and may
            // raise a change event, so loading view data notifies listeners member by member,
            // after the base members are loaded.
            this.Property = concreteViewData.Property;
            this.QueryInstance = concreteViewData.QueryInstance;
            this.Sorting = concreteViewData.Sorting;
            // The column collection loads its own items from the view data collection, with this
            // view model passed as owner.
            this._queryColumns.CopyFromViewDataCollection(this, concreteViewData.QueryColumns);
        }

        /// <see cref="ViewModel.CopyToViewData"/>
        protected override void CopyToViewData(ViewData viewData)
        {
            base.CopyToViewData(viewData);
            var concreteViewData = (FormControlReferringElementsViewData)viewData;
            concreteViewData.Property = this.Property;
            concreteViewData.QueryInstance = this.QueryInstance;
            concreteViewData.Sorting = this.Sorting;
        }

        /// <see cref="ViewModel.GetObservedEntityIds"/>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // The control's own id comes first and is skipped when null, then every base id
            // follows, evaluated lazily.
            if (this.EntityId != null) yield return this.EntityId;
            foreach (var id in base.GetObservedEntityIds()) yield return id;
        }

        private object _queryInstance;

        [Designer.ReferencingCustomizableProperty(
            Designer.ElementReferenceKind.QueryInstance, EntityEnums.FormReferenceKind.Selection, Designer.PropertyGroupKind.Common, "Relationship", true)]
        public object QueryInstance
        {
            get { return this._queryInstance; }
            set
            {
                if (this._queryInstance != value)
                {
                    var old = this._queryInstance;
                    this._queryInstance = value;
                    this.Validate();
                    this.FirePropertyChanged("QueryInstance");
                }
            }
        }


        /// <summary>
        /// Checks for validation errors.
        /// </summary>
        private void ValidateQueryInstance()
        {
            const string error = null;
            this.SetValidationError("QueryInstance", error);
        }
        public ReadOnlyObservableCollection<QueryInstanceQueryPropertyViewModel> QueryColumns { get; private set; }

        /// <summary>
        /// Creates a new item of the "QueryColumns" collection.
        /// </summary>
        /// <param name="localInitialization">If <c>true</c> the add will be performed locally on client side. A corresponding "Init" must then be called in order to initialize the view model.</param>
        /// <returns></returns>
        public QueryInstanceQueryPropertyViewModel CreateItemInQueryColumns(bool localInitialization)
        {
            QueryInstanceQueryPropertyViewModel item;
            // Local initialization builds the item on the client and calls InitNew with this
            // control's entity id and this view model as parent; otherwise the view model service
            // creates and initializes it.
            if (localInitialization)
            {
                item = new QueryInstanceQueryPropertyViewModel();
                item.InitNew(base.EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<QueryInstanceQueryPropertyViewModel>(this, 0, null);
            }
            // On either path the item is then added to the column list with this view model passed
            // along, and the same instance is returned to the caller.
            this._queryColumns.Add(this, item);
            return item;
        }

        /// <summary>
        /// Removes an item from the "QueryColumns" collection.
        /// </summary>
        /// <param name="item"></param>
        public void RemoveItemFromQueryColumns(QueryInstanceQueryPropertyViewModel item)
        {
            // Unlike ClearQueryColumns and the helpers after it, this method raises no
            // "QueryColumns" property change of its own.
            this._queryColumns.Remove(item);
        }

        /// <summary>
        /// Checks for validation errors.
        /// </summary>
        private void ValidateQueryColumns()
        {
            const string error = null;
            this.SetValidationError("QueryColumns", error);
        }

        /// <see cref="ViewModel.GetChildren"/>
        protected override List<ViewModel> GetChildren()
        {
            // Children are the base children followed by every query column, in collection order.
            var list = base.GetChildren();
            list.AddRange(this._queryColumns);
            return list;
        }

        /// <see cref="ViewModel.AddChild"/>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Children arriving under "QueryColumns" are cast to the column type, so a child of
            // another type under that name throws InvalidCastException; any other name is handed
            // to the base class.
            if(propertyName == "QueryColumns")
            {
                this._queryColumns.Add((QueryInstanceQueryPropertyViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // The parent link is set after either branch, so every added child, column or not,
            // points back to this view model.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Empties the column list and raises a single "QueryColumns" change on top of the
        /// collection's own notifications; AddQueryColumns does the same for one added column.
        /// </summary>
        internal void ClearQueryColumns()
        {
            this._queryColumns.Clear();
            this.FirePropertyChanged("QueryColumns");
        }

        internal void AddQueryColumns(QueryInstanceQueryPropertyViewModel column)
        {
            this._queryColumns.Add(column);
            this.FirePropertyChanged("QueryColumns");
        }

        /// <summary>
        /// Replaces the whole column list by clearing it, adding each column in order, and raising
        /// one "QueryColumns" change after the last add rather than one per column. A null sequence
        /// throws when the loop starts, by which point the list is already empty.
        /// </summary>
        internal void SetQueryColumns(IEnumerable<QueryInstanceQueryPropertyViewModel> columns)
        {
            this._queryColumns.Clear();
            foreach (var column in columns)
            {
                this._queryColumns.Add(column);
            }
            this.FirePropertyChanged("QueryColumns");
        }

        public override List<string> FrequentlyUsedCollectionProperties
        {
            get
            {
                // Collection properties offered as frequently used: the left and the top label.
                return new List<string>()
                {
                    "Labels.Left",
                    "Labels.Top"
                };
            }
        }

        public override string DefaultPropertyFromCollectionProperties
        {
            get
            {
                // Labels.Top is the default pick and is also one of the two frequently used
                // entries above.
                return "Labels.Top";
            }
        }


        /// <summary>
        /// ListViewSettings related to this view model.
        /// </summary>
        public string ListViewSettings
        {
            get
            {
                // No local state: the value lives on the top-most view model when that is a
                // FormDialogModel; otherwise the getter returns null.
                return (this.TopMostViewModel as FormDialogModel)?.ListViewSettings;
            }
            set
            {
                // When the top-most view model is not a FormDialogModel, the assigned value is
                // dropped without effect.
                if (this.TopMostViewModel is FormDialogModel formDialogModel)
                {
                    formDialogModel.ListViewSettings = value;
                }
            }
        }

        /// <summary>
        /// Checks for validation errors.
        /// </summary>
        private void ValidateListViewSettings()
        {
            const string error = null;
            this.SetValidationError("ListViewSettings", error);
        }

        private RelationshipSortingKind _sorting;

        public RelationshipSortingKind Sorting
        {
            get { return this._sorting; }
            set
            {
                if (this._sorting != value)
                {
                    var old = this._sorting;
                    this._sorting = value;
                    this.Validate();
                    this.FirePropertyChanged("Sorting");
                }
            }
        }

        /// <summary>
        /// Checks for validation errors.
        /// </summary>
        private void ValidateSorting()
        {
            const string error = null;
            this.SetValidationError("Sorting", error);
        }

        /// <summary>
        /// Stretches in both directions, and its frequently used properties go under
        /// "Relationship", the same group name used by the designer attributes on Property and
        /// QueryInstance.
        /// </summary>
        public override StretchingKind PreferedStretching => StretchingKind.Both;

        public override string PreferredFrequentlyUsedSubGroup => "Relationship";
    }
}
