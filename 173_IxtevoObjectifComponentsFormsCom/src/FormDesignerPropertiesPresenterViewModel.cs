/*
 * Builds and runs the property panel of a form designer, holding shared state in
 * `_foundProperties`, the `_isSettingPropertyValue` flag and the `_changedPropertiesDuringSetting`
 * queue. `InitPresenterWithAllProperties` scans the executing assembly for `FormControlViewModel`
 * types and builds one group view model per property group, plus a frequently used group at
 * position 0. `TriggerSelectedFormControlsChanged` then calls `FindPropertiesForContext` to narrow
 * the found properties to those shared by the whole selection, and calls
 * `SetupPropertiesItemForContext` to copy the shared values into each item.
 * `ChangeSelectedControlProperties` runs the other way and writes item values back onto the layout
 * and controls through `SetPropertyValue`.
 */
using System;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Services;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
    /// <summary>
    /// The attribute pairs this view model with `FormDesignerPropertiesPresenterViewData`, whose
    /// `Groups` are read in `CopyFromViewData`.
    /// </summary>
    [ViewModel(typeof(FormDesignerPropertiesPresenterViewData))]
    public class FormDesignerPropertiesPresenterViewModel
         : ViewModel
    {
        #region Fields

        /// <summary>
        /// Liste der Unterelemente für das TreeView und die Property-Liste
        /// </summary>
        ObservableCompositeList _subElements;

        /// <summary>
        /// Vollständiges Property-Objekt
        /// </summary>
        struct FoundPropertyInfo
        {
            /// <summary>
            /// A value-type record that pairs a reflected property with its
            /// `CustomizablePropertyAttribute`. For a property found on an item of a customizable
            /// collection, it also keeps the collection property name, the name of the identifier
            /// property on the item and that identifier's text. Being a struct, `List.Remove` finds
            /// it by comparing all fields.
            /// </summary>
            private readonly CustomizablePropertyAttribute _customizableAttr;
            private readonly PropertyInfo _propertyInfo;
            private readonly bool _isDefaultProperty;
            private readonly bool _isFrequentlyUsed;
            private readonly string _collectionPropertyName;
            private readonly string _collectionItemIdentifierProperty;
            private readonly string _collectionItemIdentifier;

            /// <summary>
            /// `customizableAttr` is read at once, so it must not be null. The three optional
            /// strings stay null for ordinary properties, which keeps `IsCollectionPropertyItem`
            /// false for them.
            /// </summary>
            public FoundPropertyInfo(CustomizablePropertyAttribute customizableAttr, PropertyInfo propertyInfo,
                string collectionPropertyName = null, string collectionItemIdentifierProperty = null,
                string collectionItemIdentifier = null)
            {
                _customizableAttr = customizableAttr;
                _propertyInfo = propertyInfo;
                // The two flags are copied out of the attribute when the struct is built, so later
                // reads do not touch the attribute again.
                _isDefaultProperty = customizableAttr.IsDefaultProperty;
                _isFrequentlyUsed = customizableAttr.IsFrequentlyUsed;
                _collectionPropertyName = collectionPropertyName;
                _collectionItemIdentifierProperty = collectionItemIdentifierProperty;
                _collectionItemIdentifier = collectionItemIdentifier;
            }

            public CustomizablePropertyAttribute CustomizableAttr
            {
                get { return _customizableAttr; }
            }

            /// <summary>
            /// PropertyInfo of the customizable property (e.g. of FormControlViewModel)
            /// </summary>
            public PropertyInfo PropertyInfo
            {
                get { return _propertyInfo; }
            }

            /// <summary>
            /// Is this the default property?
            /// </summary>
            public bool IsDefaultProperty
            {
                get { return _isDefaultProperty; }
            }

            /// <summary>
            /// Is this property considered as being frequently used?
            /// </summary>
            public bool IsFrequentlyUsed
            {
                get { return _isFrequentlyUsed; }
            }

            /// <summary>
            /// The name of the collection were this item is part of
            /// </summary>
            public string CollectionPropertyName
            {
                get { return _collectionPropertyName; }
            }

            /// <summary>
            /// The propery name of the item to identify the item within the collection
            /// </summary>
            public string CollectionItemIdentifierProperty
            {
                get { return _collectionItemIdentifierProperty; }
            }

            /// <summary>
            /// The value of the item identifier 
            /// </summary>
            public string CollectionItemIdentifier
            {
                get { return _collectionItemIdentifier; }
            }

            /// <summary>
            /// Is it an collection property item?
            /// </summary>
            public bool IsCollectionPropertyItem
            {
                // Only `CollectionPropertyName` decides this. An entry with an identifier but no
                // collection name still counts as an ordinary property here.
                get { return !string.IsNullOrEmpty(CollectionPropertyName); }
            }
        }
        
        /// <summary>
        /// Die gefundenen Eigenschaften der Objekte
        /// </summary>
        readonly List<FoundPropertyInfo> _foundProperties = new List<FoundPropertyInfo>();

        /// <summary>
        /// Werden gerade Eigenschaftswerte der Controls gesetzt
        /// </summary>
        bool _isSettingPropertyValue = false;

        /// <summary>
        /// Hier werden die Eigenschaften gespeichert, die während des Setzens geändert worden sind.
        /// </summary>
        readonly List<FormDesignerPropertiesItemViewModel> _changedPropertiesDuringSetting = new List<FormDesignerPropertiesItemViewModel>();

        /// <summary>
        /// These are the controls selected besides the layout. Callers change the collection
        /// directly, and the panel only reflects that change after
        /// `TriggerSelectedFormControlsChanged` runs.
        /// </summary>
        readonly ObservableCollection<FormControlViewModel> _selectedFormControls = new ObservableCollection<FormControlViewModel>();
        
        /// <summary>
        /// Gerade werden die Eigenschaftsgruppen erzeugt
        /// </summary>
        bool _isSettingAllPropertiesItemUp;

        /// <summary>
        /// Gerade wird die Eigenschaftsgruppe erzeugt
        /// </summary>
        bool _isSettingPropertiesItemUp;

        /// <summary>
        /// Kurzform für PropertyGroupKind Typ voll qualifiziert
        /// </summary>
        private readonly string PropertyGroupKindFullName = typeof(PropertyGroupKind).FullName;

        #endregion // Fields

        /// <summary>
        /// Raised through `OnSelectedElementsPropertiesChanged`, only at the end of the outermost
        /// `ChangeSelectedControlProperties` call. Nested calls never raise it.
        /// </summary>
        public event EventHandler<EventArgs> SelectedElementsPropertiesChanged;

        #region Public

        /// <summary>
        /// Property für die Selektion des TopElement (Layout)
        /// </summary>
        FormLayoutViewModel _selectedLayout = null;

        private int SelectedElementsCount
        {
            // The layout counts as one element when set. A layout plus two controls gives 3, which
            // is the threshold `FindPropertiesForContext` uses to keep only the properties found
            // on every element.
            get { return (_selectedLayout != null ? 1 : 0) + _selectedFormControls.Count; }
        }

        /// <summary>
        /// TopElement (Layout) der Selektion
        /// </summary>
        public FormLayoutViewModel SelectedLayout
        {
            get { return _selectedLayout; }
            set
            {
                // The notification fires only on a real change.
                // `TriggerSelectedFormControlsChanged` fires `SelectedLayout` again anyway, so
                // listeners also refresh when the same layout stays selected.
                if (_selectedLayout != value)
                {
                    _selectedLayout = value;
                    FirePropertyChanged("SelectedLayout");
                }
            }
        }

        /// <summary>
        /// Die selektierten Controls
        /// </summary>
        public ObservableCollection<FormControlViewModel> SelectedFormControls
        {
            get { return _selectedFormControls; }
        }

        /// <summary>
        /// Die Eigenschaftsgruppen.
        /// </summary>
        public ReadOnlyObservableCollection<FormDesignerPropertiesGroupViewModel> Groups { get; private set; }

        /// <summary>
        /// für den Observer
        /// wird im CRUD Create -> method item create( in typed) aufgerufen(, Aggregattion 1..N)
        /// </summary>
        readonly ViewModelCollection<FormDesignerPropertiesGroupViewModel> _groups = new ViewModelCollection<FormDesignerPropertiesGroupViewModel>();

        /// <summary>
        /// item erzeugen on typed(ojects) wird aufgerufen
        /// </summary>
        public FormDesignerPropertiesGroupViewModel CreateItemInGroups(bool localInitialization)
        {
            FormDesignerPropertiesGroupViewModel itemCreated;

            // `true` builds the group in memory and initialises it with this presenter's
            // `EntityId`. Every caller in this class passes `true`. `false` lets
            // `ViewModelService` create it with the view-model location type.
            if (localInitialization) // just create it - no database access
            {
                itemCreated = new FormDesignerPropertiesGroupViewModel();
                itemCreated.InitNew(EntityId, this);
            }
            else
            {
                itemCreated = ViewModelService.InitViewModel<FormDesignerPropertiesGroupViewModel>(this, (int)ModelLocationType.ViewModels, null);
            }

            // Adding through `_groups` with this presenter as owner is what makes the group
            // visible through `Groups`, `GetChildren` and `SubElements`.
            _groups.Add(this, itemCreated);
            return itemCreated;
        }

        /// <summary>
        /// Remove item from typed(Objects)
        /// </summary>
        public void RemoveItemFromGroups(FormDesignerPropertiesGroupViewModel item)
        {
            // The group leaves `Groups` and the composite `SubElements` list, because both wrap
            // `_groups`.
            _groups.Remove(item);
        }
        /// <summary>
        /// Ob es Gruppen gibt.
        /// </summary>
        public bool IsEmpty
        {
            // No groups counts as empty. Otherwise every group must report empty: two groups where
            // one holds an item gives `false`.
            get { return Groups.Count == 0 ? true : Groups.All(group => group.IsEmpty); }
        }

        /// <summary>
        /// Die Unterelemente für das TreeView und die PropertyListe
        /// </summary>
        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

        /// <summary>
        /// Werden gerade die Eigenschaftsgruppen aufgebaut
        /// </summary>
        public bool IsSettingAllPropertiesItemUp
        {
            // The value is read by no code in this class. It is raised around the full rebuild in
            // `ShowPropertyGroupsAndItemsForContext` so that bound observers can tell a rebuild
            // from user edits.
            get { return _isSettingAllPropertiesItemUp; }
            set
            {
                // Notification only on a real change, so a `true`/`false` pair around a rebuild
                // produces exactly two events.
                if (_isSettingAllPropertiesItemUp != value)
                {
                    _isSettingAllPropertiesItemUp = value;
                    FirePropertyChanged("IsSettingAllPropertiesItemUp");
                }
            }
        }

        /// <summary>
        /// Wird gerade eine Eigenschaft aufgebaut
        /// </summary>
        public bool IsSettingPropertiesItemUp
        {
            // While `true`, `SetPropertyValue` returns at once. Assigning item values during setup
            // therefore never writes back into the controls.
            get { return _isSettingPropertiesItemUp; }
            set
            {
                if (_isSettingPropertiesItemUp != value)
                {
                    _isSettingPropertiesItemUp = value;
                    FirePropertyChanged("IsSettingPropertiesItemUp");
                }
            }
        }

        /// <summary>
        /// Die Eigenschaft, nach der sortiert werden soll
        /// </summary>
        TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;

        /// <summary>
        /// Die Eigenschaft, nach der die Unterelemente im TreeView sortiert werden.
        /// </summary>
        public TreeViewSortCriteria SubElementsSortCriteria
        {
            // Only stored and announced here. It starts as sort by name.
            get { return _subElementsSortCriteria; }
            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged("SubElementsSortCriteria");
                }
            }
        }

        #endregion // Public

        #region Methods

        public FormDesignerPropertiesPresenterViewModel()
        {
            // The read-only wrapper must exist before `InitSubElements`, which adds `Groups` to
            // the composite list.
            Groups = new ReadOnlyObservableCollection<FormDesignerPropertiesGroupViewModel>(_groups);

            InitSubElements();

            // observer IsEmpty
            _groups.Observe(this, delegate () { FirePropertyChanged(nameof(IsEmpty)); }, nameof(IsEmpty));
            // The `CollectionChanged` handler re-announces `IsEmpty` on every add or remove of a
            // group. The `Observe` registration above is keyed to the same property name.
            _groups.CollectionChanged += (sender, e) => FirePropertyChanged(nameof(IsEmpty));
        }

        protected override List<ViewModel> GetChildren()
        {
            // Appending the groups lets framework code that walks children reach every group and,
            // through them, their items.
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_groups.Cast<ViewModel>());
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Children arriving under the name `"Groups"` go straight into `_groups`. Every child,
            // whatever its property name, gets this presenter as parent.
            if (propertyName == "Groups")
            {
                _groups.Add((FormDesignerPropertiesGroupViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast assumes the framework passes the view data type named in the class
            // attribute. A different type throws `InvalidCastException`.
            var presenterViewData = (FormDesignerPropertiesPresenterViewData)viewData;
            _groups.CopyFromViewDataCollection<FormDesignerPropertiesGroupViewData>(this, presenterViewData.Groups);
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Without an `EntityId` the sequence is empty, so nothing is observed.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        /// <summary>
        /// Erzeugt die Eigenschaftsgruppen mit allen Eigenschaften aller Controls
        /// </summary>
        public void InitPresenterWithAllProperties(FormUsageKind formUsageKind, string stereoTypeHierarchyOfContextEntity = null)
        {
            // When no customizable property is found, the method returns before creating any
            // group, not even the frequently used one.
            if (!FindAllProperties(formUsageKind, stereoTypeHierarchyOfContextEntity))
                return;

            // The frequently used group is created first, expanded, and placed at position 0, so
            // it sorts ahead of every kind group, whose positions start at 1.
            FormDesignerPropertiesGroupViewModel frequentlyUsedGroup = CreateItemInGroups(true);
            frequentlyUsedGroup.Name = "FrequentlyUsedPropertiesGroup";
            frequentlyUsedGroup.IsExpanded = true;
            frequentlyUsedGroup.Position = 0;

            // The frequent group is passed as the target and `null` as the lookup group, so each
            // frequently used property gets its own item here. The kind groups below then reuse
            // these item instances.
            foreach (FoundPropertyInfo property in _foundProperties.Where(prop => prop.IsFrequentlyUsed))
            {
                InsertPropertyItemIntoGroup(formUsageKind, property, frequentlyUsedGroup, null);
            }

            // Properties are grouped by their attribute's `PropertyGroupKind`, and the groups are
            // created in enum value order.
            foreach (IGrouping<PropertyGroupKind, FoundPropertyInfo> propertyGroup in _foundProperties
                .GroupBy(prop => prop.CustomizableAttr.PropertyGroup)
                .OrderBy(group => group.Key))
            {
                FormDesignerPropertiesGroupViewModel newGroup = CreateItemInGroups(true);
                // The four listed kinds are named from the full enum type name plus the kind, such
                // as `"<namespace>.PropertyGroupKind.Layout"`.
                // `EnsureCustomizableCollectionItemsAreCreated` looks groups up by this same
                // format. Every other kind gets its own group under the shared name
                // `FormDesignerPropertiesGroupView_Other`.
                switch (propertyGroup.Key)
                {
                    case PropertyGroupKind.Common:
                    case PropertyGroupKind.Label:
                    case PropertyGroupKind.Layout:
                    case PropertyGroupKind.Display:
                        newGroup.Name = $"{PropertyGroupKindFullName}.{propertyGroup.Key}";
                        break;
                    default:
                        newGroup.Name = "FormDesignerPropertiesGroupView_Other";
                        break;
                }

                // The position is the kind's index among the enum values plus one. The first enum
                // value lands at 1, directly after the frequent group at 0.
                int position = Array.IndexOf(Enum.GetValues(typeof(PropertyGroupKind)), propertyGroup.Key) + 1;
                newGroup.Position = position >= 0 ? position : int.MaxValue;

                foreach (FoundPropertyInfo property in propertyGroup)
                {
                    // Passing the frequent group lets an item already created there be added to
                    // this kind group too. A frequently used property then shows in both places as
                    // one shared item view model.
                    InsertPropertyItemIntoGroup(formUsageKind, property, newGroup, frequentlyUsedGroup);
                }
            }
        }

        public void TriggerSelectedFormControlsChanged(FormUsageKind formUsageKind, bool newlyCreatedControl)
        {
            if (!_isSettingPropertyValue)
            {
                // While a write is in progress, the property change handlers queue changed items
                // instead of rebuilding. Rebuilding here would overwrite item values that are
                // still being written.
                ShowPropertyGroupsAndItemsForContext(formUsageKind, newlyCreatedControl);
                // Visibilities are recomputed only after the items have been set up for the new
                // selection.
                PropertyVisibilityService.SetPropertyVisibilities(this);
            }

            // wir müssen auf unterschiedliches reagieren
            FirePropertyChanged("SelectedLayout");
            FirePropertyChanged("SelectedFormControls");

            // wir müssen auf unterschiedliches reagieren
            FirePropertyChanged(nameof(IsTabControlSelected));
            FirePropertyChanged(nameof(IsSingleTabControlSelected));
            FirePropertyChanged(nameof(IsSingleTabPageSelected));
            FirePropertyChanged(nameof(IsEmptyPanelSelected));
        }

        #endregion // Methods

        #region Private Methods

        /// <summary>
        /// Initialisieren der Sub-Elemente 
        /// </summary>
        void InitSubElements()
        {
            // The composite list starts out holding only the live `Groups` collection. Groups
            // added or removed later show up through it without rebuilding the list.
            var list = new ObservableCompositeList();
            list.AddList(Groups);
            _subElements = list;
        }

        /// <summary>
        /// Fügt eine Eigenschaft in die Gruppe bzw. in deren Untergruppe ein
        /// </summary>
        private void InsertPropertyItemIntoGroup(FormUsageKind formUsageKind, FoundPropertyInfo property,
            FormDesignerPropertiesGroupViewModel newPropertyGroup, FormDesignerPropertiesGroupViewModel frequentlyUsedPropertiesGroup)
        {
            // A missing target group makes the call a no-op.
            if (newPropertyGroup == null)
                return;

            FormDesignerPropertiesItemViewModel propertyItem = null;
            // With a lookup group given, an item that matches by technical name and collection
            // identifier is searched for first among its direct items, then in its subgroups.
            if (frequentlyUsedPropertiesGroup != null)
            {
                propertyItem = frequentlyUsedPropertiesGroup.Items.FirstOrDefault(item => IsMatchingPropertiesItem(item, property))
                               ?? frequentlyUsedPropertiesGroup.SubGroups.SelectMany(subGroup => subGroup.Items)
                                   .FirstOrDefault(item => IsMatchingPropertiesItem(item, property));
            }

            // The property goes into a subgroup when its attribute names one or when it is a
            // collection item. The collection identifier wins over the attribute's subgroup. For
            // example, identifier `"Save"` under `EditQueryFilter` yields subgroup
            // `FormDesignerPropertiesSubGroupView_Search`.
            if (property.CustomizableAttr.PropertySubGroup != null || !string.IsNullOrEmpty(property.CollectionItemIdentifier))
            {
                string subGroupIdentifier = !string.IsNullOrEmpty(property.CollectionItemIdentifier)
                    ? property.CollectionItemIdentifier
                    : property.CustomizableAttr.PropertySubGroup;
                string subGroupTechnicalName = GetSubGroupTechnicalName(formUsageKind, subGroupIdentifier);

                // Subgroups are reused by technical name, so properties sharing a subgroup
                // identifier land together.
                var subGroup = newPropertyGroup.SubGroups.FirstOrDefault(g => g.TechnicalName == subGroupTechnicalName);
                if (subGroup == null)
                {
                    subGroup = newPropertyGroup.CreateItemInSubGroups(true);
                    subGroup.TechnicalName = subGroupTechnicalName;
                    // A new subgroup starts expanded only when it is built inside the frequent
                    // group itself, which is the only case where no lookup group is passed.
                    if (frequentlyUsedPropertiesGroup == null)
                        subGroup.IsExpanded = true;
                }

                // In the subgroup case, the earlier lookup is replaced by a search through all
                // groups and their subgroups. An item found anywhere is added to this subgroup as
                // the same instance, not as a copy.
                propertyItem = Groups.SelectMany(group => group.Items).FirstOrDefault(item => IsMatchingPropertiesItem(item, property))
                               ?? Groups.SelectMany(group => group.SubGroups).SelectMany(sGroup => sGroup.Items)
                                   .FirstOrDefault(item => IsMatchingPropertiesItem(item, property));

                if (propertyItem == null)
                    propertyItem = subGroup.CreateItemInItems(true);
                else
                    subGroup.AddItem(propertyItem);
            }
            else if (propertyItem == null)
            {
                // The item is not in the lookup group, so a new top-level item is created in the
                // target group.
                propertyItem = newPropertyGroup.CreateItemInItems(true);
            }
            else
            {
                // The existing item from the frequent group is shared into this group as well.
                newPropertyGroup.AddItem(propertyItem);
            }

            // `InitItem` runs on reused items too. Their metadata is rewritten and
            // `AvailableInContext` drops back to `false` until the next context setup.
            InitItem(propertyItem, property);
        }

        /// <summary>
        /// Finde alle Propertyinformationen
        /// </summary>
        bool FindAllProperties(FormUsageKind formUsageKind, string stereoTypeHierarchyOfContextEntity)
        {
            // The list is rebuilt from scratch on every call, so entries from an earlier selection
            // never leak in.
            _foundProperties.Clear();

            // Every type in the executing assembly that is assignable to `FormControlViewModel` is
            // scanned, including `FormControlViewModel` itself.
            foreach (Type type in Assembly.GetExecutingAssembly().GetTypes())
            {
                if (typeof(FormControlViewModel).IsAssignableFrom(type))
                {
                    FormControlAttribute formControlAttribute = FormControlAttribute.GetAttribute(type);
                    // Types without a `FormControlAttribute` are skipped, as are types whose
                    // usability is `Disabled` and types marked as customizable collection items.
                    // Collection items are read only through their parent's collection, in
                    // `ReadCustomizableProperties`.
                    if (formControlAttribute == null || formControlAttribute.Usability == UsabilityKind.Disabled ||
                        type.GetCustomAttributes(typeof(CustomizableCollectionItemAttribute), true).Any())
                        continue;

                    foreach (PropertyInfo propertyInfo in ReflectionService.GetProperties(type))
                    {
                        foreach (CustomizablePropertyAttribute attribute in ReflectionService.GetCustomAttributes(propertyInfo, typeof(CustomizablePropertyAttribute), true))
                        {
                            // An attribute is dropped when it is disabled, when it does not
                            // support the requested usage kind, or when the context entity's
                            // stereotype hierarchy is blacklisted for it.
                            if (attribute.IsDisabled || !SupportsFormUsageKind(attribute, formUsageKind)
                                || !SupportsStereoTypeHierarchyOfContextEntity(attribute, stereoTypeHierarchyOfContextEntity)
                                || attribute.IsDisabled)
                                continue;

                            // Entries are deduplicated by declaring type full name plus property
                            // name. A property declared on a base type, and met through many
                            // derived types, is kept only once.
                            if (_foundProperties.Any(foundProp => foundProp.PropertyInfo.DeclaringType.FullName == propertyInfo.DeclaringType.FullName
                                                                  && foundProp.PropertyInfo.Name == propertyInfo.Name))
                                continue;

                            _foundProperties.Add(new FoundPropertyInfo(attribute, propertyInfo));
                        }
                    }
                }
            }

            // `true` means at least one property survived. The caller then builds the groups.
            if (!_foundProperties.Any())
                return false;

            return true;
        }

        private bool SupportsFormUsageKind(CustomizablePropertyAttribute attribute, FormUsageKind formUsageKind)
        {
            // Any usage kind other than `EditElementProperties` is treated as `EditQueryFilter`.
            var formControlSupportedUsageKind =
                formUsageKind == FormUsageKind.EditElementProperties
                    ? FormControlSupportedUsageKind.EditElementProperties
                    : FormControlSupportedUsageKind.EditQueryFilter;
            // The flag test keeps the attribute when the masked value is non-zero. An attribute
            // supporting both usage kinds passes for either one.
            var support = attribute.SupportedUsageKind & formControlSupportedUsageKind;
            return support > 0;
        }

        private bool SupportsStereoTypeHierarchyOfContextEntity(CustomizablePropertyAttribute attribute, string stereoTypeHierarchyOfContextEntity)
        {
            // With no context hierarchy, or an empty blacklist, everything is allowed.
            if (stereoTypeHierarchyOfContextEntity == null)
                return true;

            if (attribute.BlacklistedStereoTypeHierarchies.Length == 0)
                return true;

            // Null entries are ignored, and a match is a suffix match. A context hierarchy ending
            // in `"Customer"` rejects an attribute that blacklists `"Customer"`.
            return !attribute.BlacklistedStereoTypeHierarchies.Any(blacklisted => blacklisted != null && stereoTypeHierarchyOfContextEntity.EndsWith(blacklisted));
        }

        /// <summary>
        /// Finde alle Propertyinformationen
        /// </summary>
        bool FindPropertiesForContext(FormUsageKind formUsageKind)
        {
            // Unlike `FindAllProperties`, this version reads the live selected instances. The list
            // holds one entry per element and property, plus one per collection item property,
            // until the pruning below.
            _foundProperties.Clear();

            // The layout is read before the controls, so its entries come first. Later lookups
            // take the first match, which makes the layout's entry the one that survives.
            if (_selectedLayout != null)
            {
                ReadCustomizableProperties(formUsageKind, _selectedLayout);
            }

            foreach (FormControlViewModel formControl in _selectedFormControls)
            {
                ReadCustomizableProperties(formUsageKind, formControl);
            }

            // collection items that are selected more than once, but not for all selected items, are not contained in all selected items
            // because we only allow changes for all selected items, we have to remove this properties
            if ((SelectedLayout != null && SelectedFormControls.Count > 0) || SelectedFormControls.Count > 1)
            {
                // Ordinary properties all share the null collection name as their key. They pass
                // through the same count checks and end at the name-based intersection below.
                foreach (IGrouping<string, FoundPropertyInfo> collectionGroup in _foundProperties.GroupBy(prop => prop.CollectionPropertyName))
                {
                    // if foreach items of this collection, the collection property is not set, remove this collection
                    if (collectionGroup.Count() < SelectedElementsCount)
                    {
                        _foundProperties.RemoveAll(prop => prop.CollectionPropertyName == collectionGroup.Key);
                    }
                    else
                    {
                        // Within a collection, entries are grouped by item identifier. An
                        // identifier with fewer entries than selected elements loses all of its
                        // entries.
                        foreach (IGrouping<string, FoundPropertyInfo> itemGroup in collectionGroup.GroupBy(prop => prop.CollectionItemIdentifier))
                        {
                            // if for all items of this collection, the collection item is not set, remove the whole item
                            if (itemGroup.Count() < SelectedElementsCount)
                            {
                                // Entries of this collection whose CollectionItemIdentifier matches
                                // the item group key are removed.
                                _foundProperties.RemoveAll(prop => prop.CollectionPropertyName == collectionGroup.Key && prop.CollectionItemIdentifier == itemGroup.Key);
                            }
                            else
                            {
                                // The grouping here is by property name over the whole collection
                                // group, not over the single item group.
                                foreach (IGrouping<string, FoundPropertyInfo> nameGroup in collectionGroup.GroupBy(prop => prop.PropertyInfo.Name))
                                {
                                    // if for all items of this collection, the collection item is not set, remove the whole item
                                    if (nameGroup.Count() < SelectedElementsCount)
                                    {
                                        // A name found on fewer elements than selected is removed
                                        // everywhere in the list. With a layout and one control, a
                                        // property only the control has (1 < 2) disappears.
                                        _foundProperties.RemoveAll(prop => prop.PropertyInfo.Name == nameGroup.Key);
                                    }
                                    else
                                    {
                                        // A name found on every element keeps exactly one entry.
                                        // With three elements, two passes each remove the first
                                        // entry carrying that name, and one stays.
                                        for (int i = 0; i < SelectedElementsCount - 1; i++)
                                        {
                                            var prop = _foundProperties.Where(found => found.PropertyInfo.Name == nameGroup.Key).Cast<FoundPropertyInfo?>().FirstOrDefault();
                                            if (prop != null)
                                                _foundProperties.Remove(prop.Value); // remove all but one of the items, because they are handled like one property
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // The layout is added as a `FormControlViewModel`, ahead of the controls, so the
            // frequent-property checks see it as one more selected control.
            var selectedControls = new List<FormControlViewModel>();
            if (SelectedLayout != null)
                selectedControls.Add(SelectedLayout);
            selectedControls.AddRange(SelectedFormControls);
            // The frequent properties are ensured before the collection items, and both work from
            // the pruned list. Items only get added here for properties shared by the whole
            // selection.
            EnsureFrequentlyUsedPropertiesAreCreated(formUsageKind, selectedControls);
            EnsureCustomizableCollectionItemsAreCreated(formUsageKind);

            if (!_foundProperties.Any())
                return false;

            return true;
        }

        /// <summary>
        /// Make sure that all frequently used properties that are also set at for all selected items are available
        /// </summary>
        private void EnsureFrequentlyUsedPropertiesAreCreated(FormUsageKind formUsageKind, IEnumerable<FormControlViewModel> selectedControls)
        {
            // The sequence is copied to a list so that the counts and loops below never enumerate
            // the caller's sequence again. An empty selection changes nothing.
            selectedControls = selectedControls.ToList();
            if (!selectedControls.Any())
                return;

            // we should not contain any frequently used properties that do not exist at all selected items
            // Remove completely
            FormDesignerPropertiesGroupViewModel frequentPropertyGroup = Groups.FirstOrDefault(group => group.IsFrequentyUsedPropertiesGroup);
            // Without the frequent group built by `InitPresenterWithAllProperties`, nothing is
            // done.
            if (frequentPropertyGroup == null)
                return;

            // Items that are neither flagged frequently used nor collection items were added for
            // an earlier selection. They are removed before this selection's set is built, and
            // `ToList` allows removal while looping.
            foreach (FormDesignerPropertiesItemViewModel item in frequentPropertyGroup.Items
                .Where(item => !item.IsFrequentlyUsed && !item.IsCollectionPropertyItem).ToList())
            {
                frequentPropertyGroup.RemoveItemFromItems(item);
            }

            // The same cleanup runs in each subgroup of the frequent group.
            foreach (FormDesignerPropertiesSubGroupViewModel subGroup in frequentPropertyGroup.SubGroups.ToList())
            {
                foreach (FormDesignerPropertiesItemViewModel item in subGroup.Items
                    .Where(item => !item.IsFrequentlyUsed && !item.IsCollectionPropertyItem).ToList())
                {
                    subGroup.RemoveItemFromItems(item);
                }
            }

            // construct a dictionary of frequently used properties, as well as a count of all selected items
            var frequentProperties = new Dictionary<string, int>();
            // The loop counts, for each property name, how many selected controls list it.
            // `Distinct` stops one control from counting twice. A default property is entered with
            // 1 only when the name is still absent, and is never incremented. With two controls
            // that share only the default `"Value"`, it stays at 1 and is dropped.
            foreach (FormControlViewModel controlViewModel in selectedControls)
            {
                if (controlViewModel.FrequentlyUsedPropertiesFromBaseClass != null)
                    foreach (string frequentProperty in controlViewModel.FrequentlyUsedPropertiesFromBaseClass.Distinct())
                    {
                        if (!frequentProperties.ContainsKey(frequentProperty))
                        {
                            frequentProperties.Add(frequentProperty, 1);
                        }
                        else
                        {
                            frequentProperties[frequentProperty]++;
                        }
                    }

                if (controlViewModel.DefaultPropertyFromBaseClass != null
                    && !frequentProperties.ContainsKey(controlViewModel.DefaultPropertyFromBaseClass))
                {
                    frequentProperties.Add(controlViewModel.DefaultPropertyFromBaseClass, 1);
                }
            }

            var requestedPropertyInfos = new List<PropertyInfo>();

            // if the frequentProperty is contained by all selected items, get the PropertyInfo
            foreach (KeyValuePair<string, int> pair in frequentProperties)
            {
                // A name qualifies only when its count equals the number of selected controls.
                // With three controls, a name listed by two of them is skipped.
                if (pair.Value == selectedControls.Count())
                {
                    PropertyInfo requestedPropertyInfo = null;
                    // check if it's an really specific prop, because not all UserConrols do contain all these properties
                    foreach (FormControlViewModel selectedControl in selectedControls)
                    {
                        requestedPropertyInfo = selectedControl.GetType().GetProperty(pair.Key);
                        if (requestedPropertyInfo == null)
                            break;
                        if (ReflectionService.GetCustomAttributes(requestedPropertyInfo, typeof(CustomizablePropertyAttribute), true)
                            .Cast<CustomizablePropertyAttribute>().FirstOrDefault() != null)
                            break;

                        requestedPropertyInfo = null;
                        break;
                    }

                    if (requestedPropertyInfo != null)
                        requestedPropertyInfos.Add(requestedPropertyInfo);
                }
            }

            // only save the ones that are selected for all selected controls
            var requestedPropertyInfosWithAddedTypePropertyInfos = new List<PropertyInfo>();
            foreach (var requestedPropertyInfo in requestedPropertyInfos)
            {
                // The property is kept only when every selected control is an instance of its
                // declaring type, so the property can be read on each of them.
                if (selectedControls
                    .All(control => requestedPropertyInfo.DeclaringType != null && requestedPropertyInfo.DeclaringType.IsInstanceOfType(control)))
                {
                    requestedPropertyInfosWithAddedTypePropertyInfos.Add(requestedPropertyInfo);
                }
            }

            // check if the property and type is supported by every selected control, and if so, add it to the designer
            foreach (var requestedPropertyInfo in requestedPropertyInfosWithAddedTypePropertyInfos)
            {
                // The candidate must also have survived pruning in `_foundProperties`. It is
                // inserted only when the frequent group has no top-level item matching it yet.
                FoundPropertyInfo? propInfo = _foundProperties.Where(found => found.PropertyInfo == requestedPropertyInfo).Cast<FoundPropertyInfo?>().FirstOrDefault();
                if (propInfo != null && !frequentPropertyGroup.Items.Any(item => IsMatchingPropertiesItem(item, propInfo.Value)))
                {
                    InsertPropertyItemIntoGroup(formUsageKind, propInfo.Value, frequentPropertyGroup, null);
                }
            }
        }

        private void EnsureCustomizableCollectionItemsAreCreated(FormUsageKind formUsageKind)
        {
            // The collection item entries left after pruning are taken, one per property of each
            // item identifier.
            var collectionItems = _foundProperties.Where(p => p.IsCollectionPropertyItem).ToList();

            FormDesignerPropertiesGroupViewModel frequentPropertyGroup =
                Groups.FirstOrDefault(group => group.IsFrequentyUsedPropertiesGroup);
            // The Common group is found by the name format used in
            // `InitPresenterWithAllProperties`. Its position is reused for kind groups created
            // below.
            FormDesignerPropertiesGroupViewModel commonPropertyGroup = this.Groups.FirstOrDefault(group => group.Name ==
                $"{PropertyGroupKindFullName}.{PropertyGroupKind.Common}");

            if (frequentPropertyGroup != null)
            {
                foreach (var collectionProperty in collectionItems.Where(prop => prop.IsFrequentlyUsed))
                {
                    // The frequent subgroup name combines the group kind name, the collection name
                    // and the sub-group technical name, joined with `'#'`. Kind Common, collection
                    // `"Items"` and identifier `"Save"` give
                    // `"<namespace>.PropertyGroupKind.Common#Items#FormDesignerPropertiesSubGroupView_Save"`.
                    string groupName =
                        $"{PropertyGroupKindFullName}.{collectionProperty.CustomizableAttr.PropertyGroup}";
                    string collectionPropName = collectionProperty.CollectionPropertyName;
                    string collectionItemIdentifier = GetSubGroupTechnicalName(formUsageKind,collectionProperty.CollectionItemIdentifier);
                    string newSubGroupName = $"{groupName}#{collectionPropName}#{collectionItemIdentifier}";
                    var subGroup = frequentPropertyGroup.SubGroups.FirstOrDefault(g => g.TechnicalName == newSubGroupName);

                    // check if the collection was selected, if yes, remove it from the frequently used group
                    string freqUsedNameToCheck = $"{collectionPropName}.{collectionItemIdentifier.Split('_').Last()}";
                    // When the layout lists that name neither as a frequently used collection
                    // property nor as its default, any existing frequent subgroup for it is
                    // removed and the entry is skipped.
                    if (_selectedLayout != null && !_selectedLayout.FrequentlyUsedCollectionProperties.Contains(freqUsedNameToCheck) &&
                        _selectedLayout.DefaultPropertyFromCollectionProperties != freqUsedNameToCheck)
                    {
                        if (subGroup != null && frequentPropertyGroup.SubGroups.Contains(subGroup))
                        {
                            frequentPropertyGroup.RemoveItemFromSubGroups(subGroup);
                        }
                        continue;
                    }

                    // The same rule holds for every selected control. One control lacking the name
                    // is enough to remove the subgroup.
                    if (SelectedFormControls.Any(control => !control.FrequentlyUsedCollectionProperties.Contains(freqUsedNameToCheck) &&
                        control.DefaultPropertyFromCollectionProperties != freqUsedNameToCheck))
                    {
                        if (subGroup != null && frequentPropertyGroup.SubGroups.Contains(subGroup))
                        {
                            frequentPropertyGroup.RemoveItemFromSubGroups(subGroup);
                        }
                        continue;
                    }

                    // The subgroup is created on first use and expanded so that it opens in the
                    // frequent group.
                    if (subGroup == null)
                    {
                        subGroup = frequentPropertyGroup.CreateItemInSubGroups(true);
                        subGroup.TechnicalName = newSubGroupName;
                        subGroup.IsExpanded = true;
                    }

                    // Items are identified within the subgroup by technical name, which keeps a
                    // second entry for the same property from adding a duplicate item.
                    string itemName =
                        $"{collectionProperty.PropertyInfo.DeclaringType.FullName}#{collectionProperty.PropertyInfo.Name}";
                    if (subGroup.Items.FirstOrDefault(i => i.TechnicalName == itemName) != null)
                        continue;

                    var newControl = subGroup.CreateItemInItems(true);
                    InitItem(newControl, collectionProperty);
                }
            }

            // add collection items that are marked to be customizable, but did not appear in a frequently used property group
            foreach (var collectionProperty in collectionItems)
            {
                var groupName = $"{PropertyGroupKindFullName}.{collectionProperty.CustomizableAttr.PropertyGroup}";

                // A kind group missing since the initial build is created here. It takes the
                // Common group's position, or 1 when Common does not exist, and `SubElements` is
                // re-announced so the tree picks it up.
                var group = Groups.FirstOrDefault(g => g.Name == groupName);
                if (group == null)
                {
                    group = CreateItemInGroups(true);
                    group.Name = groupName;
                    group.Position = commonPropertyGroup != null ? commonPropertyGroup.Position : 1;
                    FirePropertyChanged(nameof(SubElements));
                }

                // The subgroup names here carry only the sub-group technical name, without the
                // kind and collection prefix used in the frequent group.
                var subGroupName = GetSubGroupTechnicalName(formUsageKind, collectionProperty.CollectionItemIdentifier);
                var subGroup = group.SubGroups.FirstOrDefault(g => g.TechnicalName == subGroupName);
                if (subGroup == null)
                {
                    subGroup = group.CreateItemInSubGroups(true);
                    subGroup.TechnicalName = subGroupName;
                }

                var itemName =
                    $"{collectionProperty.PropertyInfo.DeclaringType.FullName}#{collectionProperty.PropertyInfo.Name}";
                // An item must match both the technical name and the collection identifier.
                // Otherwise an item from the frequent subgroups is shared in, and only when none
                // exists is a new item created and initialised.
                var item = subGroup.Items.FirstOrDefault(i => i.TechnicalName == itemName && i.CollectionPropertyItemIdentifier == collectionProperty.CollectionItemIdentifier);
                if (item == null && frequentPropertyGroup != null)
                {
                    item = frequentPropertyGroup.SubGroups.SelectMany(sGroup => sGroup.Items).FirstOrDefault(i =>
                        i.TechnicalName == itemName && i.CollectionPropertyItemIdentifier ==
                        collectionProperty.CollectionItemIdentifier);

                    if (item != null)
                        subGroup.AddItem(item);
                }

                if (item == null)
                {
                    item = subGroup.CreateItemInItems(true);
                    InitItem(item, collectionProperty);
                }
            }
        }
        
        private string GetSubGroupTechnicalName(FormUsageKind formUsageKind, string collectionItemIdentifier)
        {
            // Element property editing keeps the identifier as it is, while query filter editing
            // maps it first. Under `EditElementProperties`, `"Save"` gives
            // `"FormDesignerPropertiesSubGroupView_Save"`; under `EditQueryFilter` it gives
            // `"FormDesignerPropertiesSubGroupView_Search"`.
            var subGroupTechnicalName = formUsageKind == FormUsageKind.EditElementProperties
                ? collectionItemIdentifier
                : GetEditQueryFilterSubGroupTechnicalName(collectionItemIdentifier);
            return "FormDesignerPropertiesSubGroupView_" + subGroupTechnicalName;
        }

        /// <summary>
        /// Bildet den eigentlich Wert auf den Suchwert aus dem Efp-Modell ab, da sie aber sehr ähnlich sind, wird er direkt übernommen,
        /// bei Bedarf könnte hier aber auch ein entsprechendes Mapping eingeführt werden.
        /// </summary>
        /// <param name="collectionItemIdentifier"></param>
        /// <returns></returns>
        private string GetEditQueryFilterSubGroupTechnicalName(string collectionItemIdentifier)
        {
            // `"Save"` is the only value mapped; every other identifier passes through unchanged.
            if (collectionItemIdentifier == "Save")
                return "Search";
            return collectionItemIdentifier;
        }

        private static void InitItem(FormDesignerPropertiesItemViewModel newItem, FoundPropertyInfo properties)
        {
            // The technical name `"<declaring type full name>#<property name>"` is the key that
            // `IsMatchingPropertiesItem` compares. `SetPropertyValue` splits it on `'#'` to get
            // the property name.
            newItem.TechnicalName = $"{properties.PropertyInfo.DeclaringType.FullName}#{properties.PropertyInfo.Name}";
            // Every enum property gets the `System.Enum` type name. The concrete enum type is kept
            // separately in `EnumType`.
            newItem.TypeName = properties.PropertyInfo.PropertyType.IsEnum
                ? typeof(System.Enum).FullName
                : properties.PropertyInfo.PropertyType.FullName;
            newItem.EnumType =
                properties.PropertyInfo.PropertyType.IsEnum ? properties.PropertyInfo.PropertyType : null;
            newItem.ValueSource = properties.CustomizableAttr.ValueSource;
            // Only referencing attributes supply an element reference and a query usage. Other
            // attributes fall back to `None` and `Unspecified`.
            var referencingCustomizablePropertyAttribute = properties.CustomizableAttr as ReferencingCustomizablePropertyAttribute;
            newItem.ElementReference =
                referencingCustomizablePropertyAttribute?.ElementReference ?? ElementReferenceKind.None;
            newItem.ElementReferenceName = null;
            newItem.QueryUsage =
                referencingCustomizablePropertyAttribute?.QueryUsage ?? FormReferenceKind.Unspecified;
            // An item is editable exactly when its attribute is an
            // `EditableCustomizablePropertyAttribute`.
            newItem.IsEditableProperty = properties.CustomizableAttr is EditableCustomizablePropertyAttribute;
            newItem.PreferedControl = properties.CustomizableAttr.PreferedControl;

            // Both lists are cleared before being filled, so re-initialising a reused item does
            // not stack entries.
            newItem.AcceptedTypes.Clear();
            newItem.AcceptedTypes.AddRange(properties.CustomizableAttr.AcceptedTypes);

            newItem.RejectedTypeFormats.Clear();
            newItem.RejectedTypeFormats.AddRange(properties.CustomizableAttr.RejectedTypesFormats);

            newItem.RelationshipProperty = properties
                .CustomizableAttr
                .RelationshipProperty;
            newItem.RelationshipPropertyDirection =
                properties.CustomizableAttr.RelationshipPropertyDirection;
            // `AvailableInContext` starts as `false`. Only `SetupPropertiesItemForContext` sets it
            // to `true`, for items matched by the current selection.
            newItem.AvailableInContext = false;

            newItem.IsCollectionPropertyItem = properties.IsCollectionPropertyItem;
            newItem.CollectionPropertyName = properties.CollectionPropertyName;
            newItem.CollectionPropertyItemIdentifier = properties.CollectionItemIdentifier;

            newItem.IsFrequentlyUsed = properties.CustomizableAttr.IsFrequentlyUsed;
        }

        void ShowPropertyGroupsAndItemsForContext(FormUsageKind formUsageKind, bool newlyCreatedControl)
        {
            // The found properties are narrowed to the selection first. The setup below looks up
            // each item in that narrowed list.
            FindPropertiesForContext(formUsageKind);

            IsSettingAllPropertiesItemUp = true;

            // remark: wir können nicht auf 'ContextIsSource' , 'IsDefaultValueSet' , 'DefaultValue' und 'IsVisible' vertrauen, die im Layouter bereits gesetzt sind.
            // Aus diesem Grund müssen wir vom Wert des Layoutcontrols ausgehen.
            foreach (FormDesignerPropertiesGroupViewModel group in Groups)
            {
                foreach (FormDesignerPropertiesItemViewModel item in group.Items)
                {
                    SetupPropertiesItemForContext(item, newlyCreatedControl);
                }

                foreach (FormDesignerPropertiesItemViewModel item in group.SubGroups
                    .SelectMany(subGroupViewModel => subGroupViewModel.Items))
                {
                    SetupPropertiesItemForContext(item, newlyCreatedControl);
                }
            }

            IsSettingAllPropertiesItemUp = false;
        }

        void SetupPropertiesItemForContext(FormDesignerPropertiesItemViewModel propertyItem, bool newlyCreatedControl)
        {
            // The flag blocks `SetPropertyValue` while item values are assigned below, and the
            // `finally` block clears it again.
            IsSettingPropertiesItemUp = true;

            try
            {
                // After pruning, at most one entry per shared property is expected, and the first
                // match is taken.
                var matchingPropertyInfo = _foundProperties.Where(prop => IsMatchingPropertiesItem(propertyItem, prop)).Cast<FoundPropertyInfo?>().FirstOrDefault();
                // A property the selection does not share is marked unavailable, and its value,
                // binding, localizations, conditions and reference name are all wiped.
                if (matchingPropertyInfo == null)
                {
                    propertyItem.AvailableInContext = false;
                    propertyItem.Value = null;
                    propertyItem.ClearBinding();
                    propertyItem.ClearLocalizations();
                    propertyItem.ClearConditions();
                    propertyItem.ConditionsDefaultValue = null;
                    propertyItem.ContextIsSource = null;
                    propertyItem.ElementReferenceName = null;
                    return;
                }

                // The item is made visible before values are assigned, so its value displays
                // correctly.
                propertyItem.IsVisible = true; // auf sichtbar setzen, da ansonsten keine korrekte Werteanzeige stattfindet
                propertyItem.AvailableInContext = true;

                // The handler watches the property by name on each selected object. During a
                // write, it only queues the item once; otherwise it sets the item up again at once
                // with `newlyCreatedControl` set to `false`.
                PropertyChangedEventHandler formControlPropertyChangedEventHandler = (sender, e) =>
                {
                    if (e.PropertyName == matchingPropertyInfo.Value.PropertyInfo.Name)
                    {
                        if (_isSettingPropertyValue)
                        {
                            if (!_changedPropertiesDuringSetting.Contains(propertyItem))
                            {
                                _changedPropertiesDuringSetting.Add(propertyItem);
                            }
                        }
                        else
                        {
                            SetupPropertiesItemForContext(propertyItem, false);
                        }
                    }
                };

                // Each element is compared with the one before it, since the `firstElement*`
                // variables roll forward at the end of each pass. Any difference along the chain
                // clears the shared values.
                bool allFormControlsHaveSameValues = true;

                object firstElementValue = null;
                string firstElementBoundPropertyName = null;
                bool? firstElementContextIsSource = null;
                bool? firstElementIsDefaultValueSet = null;
                object firstElementDefaultValue = null;
                IEnumerable<LocalizationViewModel> firstElementLocalizations = null;
                IEnumerable<ConditionViewModel> firstElementConditions = null;
                object firstElementConditionsDefaultValue = null;

                // The layout's values seed the comparison chain when a layout is selected.
                if (_selectedLayout != null)
                {
                    // For collection properties, `GetPropertyInfo` switches to the matching
                    // collection item, and the values below are then read from that item.
                    var layoutPropertyInfo =
                        GetPropertyInfo(_selectedLayout, matchingPropertyInfo.Value, matchingPropertyInfo.Value.PropertyInfo.Name, out var layoutObject);
                        
                    if (layoutPropertyInfo != null)
                    {
                        firstElementValue = layoutPropertyInfo.GetValue(layoutObject, null);
                    }

                    // BindingViewModel
                    BindingViewModel bindingViewModel = null;
                    if (layoutObject.Bindings != null)
                    {
                        // A binding is found by its `Key`, the property name. `SingleOrDefault`
                        // expects at most one binding per property.
                        bindingViewModel = layoutObject.Bindings.SingleOrDefault(bind => bind.Key == matchingPropertyInfo.Value.PropertyInfo.Name);
                    }

                    firstElementBoundPropertyName = bindingViewModel?.Name;
                    firstElementContextIsSource = bindingViewModel?.ContextIsSource;
                    firstElementIsDefaultValueSet = bindingViewModel?.IsDefaultValueSet;
                    firstElementDefaultValue = bindingViewModel?.DefaultValue;

                    // LocalizationViewModel
                    firstElementLocalizations = layoutObject.Localizations.Where(target => target.Name == matchingPropertyInfo.Value.PropertyInfo.Name)
                        .SelectMany(target => target.Values);

                    // ConditionViewModel
                    ConditionTargetViewModel condition = layoutObject.Conditions.FirstOrDefault(target => target.Name == matchingPropertyInfo.Value.PropertyInfo.Name);
                    if (condition != null)
                    {
                        firstElementConditions = condition.Conditions;
                        firstElementConditionsDefaultValue = condition.DefaultValue;
                    }

                    // The handler stored on the item from the last setup is detached first, so
                    // repeated setups do not stack handlers on the same object.
                    if (propertyItem.FormControlPropertyChangedEventHandler != null)
                        layoutObject.PropertyChanged -= propertyItem.FormControlPropertyChangedEventHandler;
                    layoutObject.PropertyChanged += formControlPropertyChangedEventHandler;
                }

                foreach (FormControlViewModel selectedElement in this._selectedFormControls)
                {
                    object elementValue = null;
                    object conditionsDefaultValue = null;

                    // Each control goes through the same collection redirection as the layout.
                    var formControlPropertyInfo = GetPropertyInfo(selectedElement, matchingPropertyInfo.Value,
                        matchingPropertyInfo.Value.PropertyInfo.Name, out var correspondingFormControl);

                    if (formControlPropertyInfo != null)
                    {
                        elementValue = formControlPropertyInfo.GetValue(correspondingFormControl, null);
                    }

                    if (firstElementValue != null && !firstElementValue.Equals(elementValue))
                        allFormControlsHaveSameValues = false;

                    BindingViewModel bindingViewModel = null;
                    if (correspondingFormControl.Bindings != null)
                    {
                        bindingViewModel = correspondingFormControl.Bindings.SingleOrDefault(bind => bind.Key == matchingPropertyInfo.Value.PropertyInfo.Name);
                    }

                    if (bindingViewModel != null)
                    {
                        // The binding is compared only when this element has one: the name, the
                        // default-value flag and the default value must match the previous
                        // element's.
                        if (firstElementBoundPropertyName != null && !firstElementBoundPropertyName.Equals(bindingViewModel.Name)
                                                                  || firstElementIsDefaultValueSet != null && !firstElementIsDefaultValueSet.Equals(bindingViewModel.IsDefaultValueSet)
                                                                  || firstElementDefaultValue != null && !firstElementDefaultValue.Equals(bindingViewModel.DefaultValue))
                            allFormControlsHaveSameValues = false;
                    }

                    var localizationsOfElement =
                        (IEnumerable<LocalizationViewModel>)null;
                    if (correspondingFormControl.Localizations != null)
                    {
                        localizationsOfElement =
                            correspondingFormControl.Localizations.Where(target =>
                                    target.Name == matchingPropertyInfo.Value.PropertyInfo.Name)
                                .SelectMany(target => target.Values);
                    }

                    if (firstElementLocalizations != null && localizationsOfElement != null)
                    {
                        // Localizations match when their counts are equal and, for each culture of
                        // the previous element, the value equals this element's value for the same
                        // culture.
                        if (firstElementLocalizations.Count() != localizationsOfElement.Count()
                            || firstElementLocalizations.Any(loc =>
                                loc.Value == null
                                || !loc.Value.Equals(localizationsOfElement.First(otherLoc => otherLoc.Culture == loc.Culture)
                                    .Value)))
                        {
                            allFormControlsHaveSameValues = false;
                        }
                    }

                    // Differing condition default values also clear the shared values.
                    conditionsDefaultValue = correspondingFormControl.Conditions?.FirstOrDefault(target => target.Name == matchingPropertyInfo.Value.PropertyInfo.Name)?.DefaultValue;
                    if (firstElementConditionsDefaultValue != null && !firstElementConditionsDefaultValue.Equals(conditionsDefaultValue))
                        allFormControlsHaveSameValues = false;

                    var conditionsOfElement = (IEnumerable<ConditionViewModel>)null;
                    if (correspondingFormControl.Conditions != null)
                    {
                        ConditionTargetViewModel condition = correspondingFormControl.Conditions.FirstOrDefault(target => target.Name == matchingPropertyInfo.Value.PropertyInfo.Name);
                        if (condition != null)
                        {
                            conditionsOfElement = condition.Conditions;
                            conditionsDefaultValue = condition.DefaultValue;
                        }

                        if (firstElementConditionsDefaultValue != null && !firstElementConditionsDefaultValue.Equals(conditionsDefaultValue))
                            allFormControlsHaveSameValues = false;
                    }

                    if (firstElementConditions != null && conditionsOfElement != null)
                    {
                        // Conditions are paired by `ValueToSet`. The compared value, the operator
                        // and the bound property name must all match the paired condition.
                        if (firstElementConditions.Count() != conditionsOfElement.Count() ||
                            firstElementConditions.Any(con =>
                                !con.ValueToCompare.Equals(
                                    conditionsOfElement.FirstOrDefault(otherCon => otherCon.ValueToSet == con.ValueToSet)
                                        ?.ValueToCompare)) ||
                            firstElementConditions.Any(con =>
                                !con.Operator.Equals(
                                    conditionsOfElement.FirstOrDefault(otherCon => otherCon.ValueToSet == con.ValueToSet)
                                        ?.Operator)) ||
                            firstElementConditions.Any(con =>
                                !con.BoundPropertyName.Equals(
                                    conditionsOfElement.FirstOrDefault(otherCon => otherCon.ValueToSet == con.ValueToSet)
                                        ?.BoundPropertyName)))
                        {
                            allFormControlsHaveSameValues = false;
                        }
                    }

                    // This element's values become the reference for the next element.
                    firstElementValue = elementValue;
                    firstElementBoundPropertyName = bindingViewModel?.Name;
                    firstElementContextIsSource = bindingViewModel?.ContextIsSource;
                    firstElementIsDefaultValueSet = bindingViewModel != null ? bindingViewModel.IsDefaultValueSet : false;
                    firstElementDefaultValue = bindingViewModel?.DefaultValue;

                    firstElementLocalizations = localizationsOfElement;
                    firstElementConditionsDefaultValue = conditionsDefaultValue;
                    firstElementConditions = conditionsOfElement;
                    if (propertyItem.FormControlPropertyChangedEventHandler != null)
                        correspondingFormControl.PropertyChanged -= propertyItem.FormControlPropertyChangedEventHandler;
                    correspondingFormControl.PropertyChanged += formControlPropertyChangedEventHandler;
                }

                // The handler is kept on the item so that the next setup can detach it.
                propertyItem.FormControlPropertyChangedEventHandler = formControlPropertyChangedEventHandler;

                // Only values shared by all elements are shown. Two controls with widths 100 and
                // 120 give a null value, and binding, localization and condition details are
                // cleared the same way.
                propertyItem.Value = allFormControlsHaveSameValues ? firstElementValue : null;
                propertyItem.BoundPropertyName = allFormControlsHaveSameValues ? firstElementBoundPropertyName : null;
                propertyItem.ContextIsSource = allFormControlsHaveSameValues ? firstElementContextIsSource : null;
                propertyItem.IsBindingDefaultValueSet = allFormControlsHaveSameValues && firstElementIsDefaultValueSet != null ? firstElementIsDefaultValueSet.Value : false;
                propertyItem.BindingDefaultValue = allFormControlsHaveSameValues ? firstElementDefaultValue : null;

                // Localizations are rebuilt as new entries that copy the shared ones, so editing
                // them later does not change a control's own list.
                if (propertyItem.Localizations.Any())
                    propertyItem.ClearLocalizations();
                if (allFormControlsHaveSameValues && firstElementLocalizations != null)
                {
                    foreach (var localization in firstElementLocalizations.ToList())
                    {
                        var newLocalization = propertyItem.CreateItemInLocalizations(true);
                        newLocalization.Culture = localization.Culture;
                        newLocalization.Value = localization.Value;
                        newLocalization.IsEnumValue = localization.IsEnumValue;
                    }
                }

                // Conditions are rebuilt the same way, as copies in new entries.
                if (propertyItem.Conditions.Any())
                    propertyItem.ClearConditions();
                propertyItem.ConditionsDefaultValue = allFormControlsHaveSameValues ? firstElementConditionsDefaultValue : null;
                if (allFormControlsHaveSameValues && firstElementConditions != null)
                {
                    foreach (var condition in firstElementConditions.ToList())
                    {
                        var newCondition = propertyItem.CreateItemInConditions(true);
                        newCondition.ValueToSet = condition.ValueToSet;
                        newCondition.BoundPropertyName = condition.BoundPropertyName;
                        newCondition.Operator = condition.Operator;
                        newCondition.ValueToCompare = condition.ValueToCompare;
                    }
                }

                // For reference properties under a designer window root, the query name comes from
                // the first child form reference that matches any selected control's name and the
                // item's query usage.
                var rootViewModel = TopMostViewModel as FormDesignerWindowModel;
                if (rootViewModel != null && propertyItem.ElementReference != ElementReferenceKind.None)
                {
                    var selectedControls = new List<FormControlViewModel>();
                    if (SelectedLayout != null)
                    {
                        selectedControls.Add(SelectedLayout);
                    }
                    selectedControls.AddRange(SelectedFormControls);

                    var formReferenceViewModel = rootViewModel.ChildFormReferences.FirstOrDefault(formRef =>
                        selectedControls.Any(control => control.Name == formRef.ControlName) &&
                        formRef.ReferenceKind == propertyItem.QueryUsage);
                    propertyItem.ElementReferenceName = formReferenceViewModel?.SelectedQueryName;
                }
                else
                {
                    propertyItem.ElementReferenceName = null;
                }

                // The flag is set last, together with the other values, just before the item
                // announces its changes in one batch.
                propertyItem.IsNewlyCreatedControl = newlyCreatedControl;

                propertyItem.FireRelevantPropertiesChanged();
            }
            finally
            {
                IsSettingPropertiesItemUp = false;
            }
        }

        void ReadCustomizableProperties(FormUsageKind formUsageKind, FormControlViewModel formControl,
            string collectionPropertyName = null, string collectionItemIdentifierProperty = null,
            string collectionItemIdentifier = null)
        {
            FormControlAttribute.GetAttribute(formControl);

            // Each property of the control's runtime type is scanned, and every custom attribute
            // on it is checked.
            foreach (PropertyInfo propertyInfo in ReflectionService.GetProperties(formControl.GetType()))
            {
                foreach (var attr in ReflectionService.GetCustomAttributes(propertyInfo, true))
                {
                    var customizableAttribute = attr as CustomizablePropertyAttribute;
                    if (customizableAttribute != null)
                    {
                        // An attribute is skipped when it lacks the current usage flag, is
                        // disabled, or its property is hidden on this control.
                        if ((formUsageKind == FormUsageKind.EditElementProperties &&
                             (customizableAttribute.SupportedUsageKind &
                              FormControlSupportedUsageKind.EditElementProperties) == 0) ||
                            (formUsageKind == FormUsageKind.EditQueryFilter &&
                             (customizableAttribute.SupportedUsageKind &
                              FormControlSupportedUsageKind.EditQueryFilter) == 0) ||
                            (customizableAttribute.IsDisabled || formControl.IsHiddenProperty(propertyInfo.Name)))
                            continue;

                        // The collection arguments pass straight through, so properties read from
                        // a collection item carry their parent's collection name and item
                        // identifier.
                        _foundProperties.Add(new FoundPropertyInfo(customizableAttribute, propertyInfo,
                            collectionPropertyName, collectionItemIdentifierProperty, collectionItemIdentifier));
                    }
                    else
                    {
                        var customizableCollectionAttribute = attr as CustomizableCollectionAttribute;
                        // Only customizable collections that are not hidden on this control are
                        // walked into.
                        if (customizableCollectionAttribute == null || formControl.HiddenProperties.Contains(propertyInfo.Name))
                            continue;

                        // The collection is read from the live control, so the entries reflect the
                        // items it holds now.
                        var items = (IEnumerable) propertyInfo.GetValue(formControl, null);
                        foreach (var item in items)
                        {
                            var collectionItem = item as FormControlViewModel;
                            if (collectionItem == null)
                                continue;

                            string collectionItemIdentifierPropertyValue = null;
                            // The identifier text comes from `ToString` of the item's identifier
                            // property. When the item has no such property, the identifier stays
                            // null.
                            var identifierProperty = collectionItem.GetType().GetProperty(customizableCollectionAttribute.IdentifierPropertyName);
                            if (identifierProperty != null)
                            {
                                collectionItemIdentifierPropertyValue =
                                    identifierProperty.GetValue(item, null).ToString();
                            }

                            // Each item is read recursively as a control of its own, tagged with
                            // this collection's property name and identifier.
                            ReadCustomizableProperties(formUsageKind, collectionItem, propertyInfo.Name,
                                customizableCollectionAttribute.IdentifierPropertyName,
                                collectionItemIdentifierPropertyValue);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Setzt die Eigenschaften des selektierten Controls.
        /// </summary>
        public void ChangeSelectedControlProperties(bool propertyChangedByLostFocusOrEnterKey = false)
            => ChangeSelectedControlProperties(_foundProperties, propertyChangedByLostFocusOrEnterKey);

        /// <summary>
        /// Setzt die Eigenschaften des selektierten Controls.
        /// </summary>
        public void ChangeSelectedControlProperties(FormDesignerPropertiesItemViewModel propertyItem, bool propertyChangedByLostFocusOrEnterKey = false)
            => ChangeSelectedControlProperties(_foundProperties.Where(prop => IsMatchingPropertiesItem(propertyItem, prop)), propertyChangedByLostFocusOrEnterKey);

        private static bool IsMatchingPropertiesItem(FormDesignerPropertiesItemViewModel propertyItem,
            FoundPropertyInfo prop)
        {
            // A plain item matches on technical name alone. Item `"Ns.TextViewModel#Text"` matches
            // a property named `Text` declared on `Ns.TextViewModel`, and a collection item must
            // also have the same identifier.
            bool isMatchingPropertiesItem = $"{prop.PropertyInfo.DeclaringType.FullName}#{prop.PropertyInfo.Name}" ==
                                            propertyItem.TechnicalName;
            if (isMatchingPropertiesItem && propertyItem.IsCollectionPropertyItem)
                isMatchingPropertiesItem = propertyItem.CollectionPropertyItemIdentifier ==
                                           prop.CollectionItemIdentifier;
            return isMatchingPropertiesItem;
        }

        private void ChangeSelectedControlProperties(IEnumerable<FoundPropertyInfo> foundProperties, bool propertyChangedByLostFocusOrEnterKey = false)
        {
            // A call made while another write is running counts as nested. Only the outermost call
            // owns the flag, the queue and the final event.
            bool isNestedSetting = _isSettingPropertyValue;
            _isSettingPropertyValue = true;
            // Only the outermost call starts with an empty queue, so items queued by nested writes
            // survive until it finishes.
            if (!isNestedSetting)
                _changedPropertiesDuringSetting.Clear();

            try
            {
                foreach (var foundProperty in foundProperties)
                {
                    // The item for each entry is searched among direct group items first, then in
                    // subgroups. Entries with no item on screen are skipped.
                    var propertyItem = Groups.SelectMany(group => group.Items).FirstOrDefault(item => IsMatchingPropertiesItem(item, foundProperty));
                    if (propertyItem == null)
                    {
                        propertyItem = Groups.SelectMany(group => group.SubGroups)
                            .SelectMany(subGroup => subGroup.Items).FirstOrDefault(item => IsMatchingPropertiesItem(item, foundProperty));

                        if (propertyItem == null)
                            continue;
                    }

                    // set value on layout first
                    if (_selectedLayout != null)
                        SetPropertyValue(_selectedLayout, propertyItem, foundProperty, propertyChangedByLostFocusOrEnterKey);

                    // then set it on all selected formControls
                    foreach (FormControlViewModel selectedElement in this._selectedFormControls)
                    {
                        // Every selected control gets the same item value, after the layout.
                        SetPropertyValue(selectedElement, propertyItem, foundProperty, propertyChangedByLostFocusOrEnterKey);
                    }

                    // Items whose controls changed properties during the writes are set up again
                    // from their controls. The copy protects the loop because those setups can
                    // queue more items.
                    var changedPropertiesDuringSetting = _changedPropertiesDuringSetting.ToList();
                    foreach (FormDesignerPropertiesItemViewModel changedProperty in changedPropertiesDuringSetting) // the change handlers could update the list, so iterate over a copy
                    {
                        SetupPropertiesItemForContext(changedProperty, false);
                    }
                }
            }
            finally
            {
                // A nested call leaves the flag, the queue and the notification to the outer call;
                // the outer call clears the flag even when a write throws.
                if (!isNestedSetting)
                    _isSettingPropertyValue = false;
            }

            // Nested calls stop here and leave clearing and notification to the outer call.
            if (isNestedSetting)
                return;

            _changedPropertiesDuringSetting.Clear();

            // Listeners hear once per outermost write, after all values and follow-up setups are
            // done.
            OnSelectedElementsPropertiesChanged(new EventArgs());
        }

        private void SetPropertyValue(FormControlViewModel selectedElement, FormDesignerPropertiesItemViewModel propertyItem, FoundPropertyInfo foundProperty, bool propertyChangedByLostFocusOrEnterKey = false)
        {
            // Writing during setup would push values that are only being displayed back into the
            // controls, and could reset filter properties.
            if (IsSettingPropertiesItemUp)
            {
                // sonst koennten die Filtereigenschaften zurueckgesetzt werden.
                return;
            }

            // The property name is the text after the last `'#'`. `"Ns.TextViewModel#Text"` gives
            // `"Text"`.
            string targetName = propertyItem.TechnicalName.Split('#').Last();

            // `correspondingObject` is the element itself, or the matching collection item. A
            // property missing on that object makes the write a no-op.
            PropertyInfo propertyInfo = GetPropertyInfo(selectedElement, foundProperty, targetName, out var correspondingObject);
            if (propertyInfo == null)
                return;

            if (correspondingObject.Bindings == null)
            {
                correspondingObject.ClearBinding();
            }

            // A binding counts as changed unless an existing binding already has the same name and
            // `ContextIsSource` value.
            bool hasChanged = true;

            // BindingViewModel
            BindingViewModel bindingViewModel = correspondingObject.Bindings.SingleOrDefault(bind => bind.Key == propertyInfo.Name);

            // An existing binding is removed when the item has no bound name, and updated
            // otherwise. Without a binding, one is created only when the item names a bound
            // property.
            if (bindingViewModel != null)
            {
                if (propertyItem.BoundPropertyName == null)
                {
                    correspondingObject.RemoveItemFromBindings(bindingViewModel);
                }
                else
                {
                    if (bindingViewModel.Name == propertyItem.BoundPropertyName && bindingViewModel.ContextIsSource == propertyItem.ContextIsSource)
                        hasChanged = false;

                    bindingViewModel.Name = propertyItem.BoundPropertyName;
                    bindingViewModel.ContextIsSource = propertyItem.ContextIsSource;
                    bindingViewModel.RelationshipPropertyKind = propertyItem.RelationshipProperty;
                    bindingViewModel.IsDefaultValueSet = propertyItem.IsBindingDefaultValueSet;
                    bindingViewModel.DefaultValue = propertyItem.BindingDefaultValue;
                }
            }
            else if (propertyItem.BoundPropertyName != null)
            {
                bindingViewModel = correspondingObject.CreateItemInBindings(true);
                bindingViewModel.Key = propertyInfo.Name;
                bindingViewModel.Name = propertyItem.BoundPropertyName;
                bindingViewModel.ContextIsSource = propertyItem.ContextIsSource;
                bindingViewModel.RelationshipPropertyKind = propertyItem.RelationshipProperty;
                bindingViewModel.IsDefaultValueSet = propertyItem.IsBindingDefaultValueSet;
                bindingViewModel.DefaultValue = propertyItem.BindingDefaultValue;
            }

            bool targetIsNavigationProperty = false;
            // The post-select service and the visibility update run for a real binding change, a
            // committing edit, or a binding set by the selection dialog. The dialog flag is then
            // reset so it fires only once.
            if (hasChanged || propertyChangedByLostFocusOrEnterKey || propertyItem.IsBindingSetBySelectionDialog)
            {
                targetIsNavigationProperty = PostSelectPropertyService.HandleBoundPropertyChanged(
                    propertyItem, this, propertyChangedByLostFocusOrEnterKey, propertyItem.IsBindingSetBySelectionDialog);
                PropertyVisibilityService.SetPropertyVisibilities(this);
                propertyItem.IsBindingSetBySelectionDialog = false;
            }

            // LocalizationViewModel
            LocalizationTargetViewModel localizationViewModel = correspondingObject.Localizations.FirstOrDefault(target => target.Name == propertyInfo.Name);

            // The element's localization entry for this property is removed when the item has
            // none, refilled otherwise, or created when missing and the item has localizations.
            if (localizationViewModel != null)
            {
                if (!propertyItem.Localizations.Any())
                {
                    correspondingObject.RemoveItemFromLocalizations(localizationViewModel);
                }
                else
                {
                    localizationViewModel.ClearValues();
                    foreach (var localization in propertyItem.Localizations)
                    {
                        localizationViewModel.AddLocalization(localization);
                    }
                }
            }
            else if (propertyItem.Localizations.Count > 0)
            {
                localizationViewModel = correspondingObject.CreateItemInLocalizations(true);
                localizationViewModel.Name = propertyInfo.Name;
                foreach (var localization in propertyItem.Localizations)
                {
                    localizationViewModel.AddLocalization(localization);
                }
            }

            // ConditionViewModel
            ConditionTargetViewModel conditionViewModel = correspondingObject.Conditions.FirstOrDefault(target => target.Name == propertyInfo.Name);

            // Conditions are synced the same way, and the default value is carried over with them.
            if (conditionViewModel != null)
            {
                if (!propertyItem.Conditions.Any())
                {
                    correspondingObject.RemoveItemFromConditions(conditionViewModel);
                }
                else
                {
                    conditionViewModel.DefaultValue = propertyItem.ConditionsDefaultValue;
                    conditionViewModel.ClearConditions();
                    conditionViewModel.DefaultValue = propertyItem.ConditionsDefaultValue;
                    foreach (var condition in propertyItem.Conditions)
                    {
                        conditionViewModel.AddCondition(condition);
                    }
                }
            }
            else if (propertyItem.Conditions.Count > 0)
            {
                conditionViewModel = correspondingObject.CreateItemInConditions(true);
                conditionViewModel.Name = propertyInfo.Name;
                conditionViewModel.DefaultValue = propertyItem.ConditionsDefaultValue;
                foreach (var condition in propertyItem.Conditions)
                {
                    conditionViewModel.AddCondition(condition);
                }
            }

            // Text from the editor is converted for numeric targets. `"12"` becomes 12, unparsable
            // text becomes 0, and empty text for a nullable target becomes null. `double` parses
            // with the current culture, so `"1,5"` gives 1.5 under a culture whose decimal
            // separator is a comma.
            if (propertyItem.Value is string && propertyInfo.PropertyType == typeof(int))
            {
                int value;
                int.TryParse((string)propertyItem.Value, out value);
                propertyInfo.SetValue(correspondingObject, value, null);
            }
            else if (propertyItem.Value is string && propertyInfo.PropertyType == typeof(int?))
            {
                if (string.IsNullOrEmpty((string)propertyItem.Value))
                {
                    propertyInfo.SetValue(correspondingObject, null, null);
                }
                else
                {
                    int value;
                    int.TryParse((string)propertyItem.Value, out value);
                    propertyInfo.SetValue(correspondingObject, value, null);
                }
            }
            else if (propertyItem.Value is string && propertyInfo.PropertyType == typeof(long))
            {
                long value;
                long.TryParse((string)propertyItem.Value, out value);
                propertyInfo.SetValue(correspondingObject, value, null);
            }
            else if (propertyItem.Value is string && propertyInfo.PropertyType == typeof(long?))
            {
                if (string.IsNullOrEmpty((string)propertyItem.Value))
                {
                    propertyInfo.SetValue(correspondingObject, null, null);
                }
                else
                {
                    long value;
                    long.TryParse((string)propertyItem.Value, out value);
                    propertyInfo.SetValue(correspondingObject, value, null);
                }
            }
            else if (propertyItem.Value is string && propertyInfo.PropertyType == typeof(double))
            {
                double value;
                double.TryParse((string)propertyItem.Value, System.Globalization.NumberStyles.Float,
                    System.Threading.Thread.CurrentThread.CurrentCulture, out value);
                propertyInfo.SetValue(correspondingObject, value, null);
            }
            else if (propertyItem.Value is string && propertyInfo.PropertyType == typeof(double?))
            {
                if (string.IsNullOrEmpty((string)propertyItem.Value))
                {
                    propertyInfo.SetValue(correspondingObject, null, null);
                }
                else
                {
                    double value;
                    double.TryParse((string)propertyItem.Value, System.Globalization.NumberStyles.Float,
                        System.Threading.Thread.CurrentThread.CurrentCulture, out value);
                    propertyInfo.SetValue(correspondingObject, value, null);
                }
            }
            else
            {
                // Any other value is assigned as it is. Reflection throws `ArgumentException` when
                // the value does not fit the property type.
                propertyInfo.SetValue(correspondingObject, propertyItem.Value, null);
            }

            // Writing a navigation property triggers a full rewrite of all found properties. The
            // call is nested because the write flag is still set.
            if (targetIsNavigationProperty)
            {
                ChangeSelectedControlProperties(false);
            }
        }

        protected virtual void OnSelectedElementsPropertiesChanged(EventArgs e)
        {
            // The handler is copied to a local before the null check, so a listener removed in
            // between cannot cause a null call.
            EventHandler<EventArgs> handler = SelectedElementsPropertiesChanged;
            if (null != handler) handler(this, e);
        }

        /// <summary>
        /// For collection items this returns the property on the item whose identifier text
        /// matches. If no item matches, it returns null and correspondingObject is the
        /// element itself.
        /// </summary>
        private static PropertyInfo GetPropertyInfo(FormControlViewModel selectedElement, FoundPropertyInfo foundProperty, string propertyName, out FormControlViewModel correspondingObject)
        {
            // `correspondingObject` starts as the element itself. Plain properties are looked up
            // directly on the element's runtime type.
            correspondingObject = selectedElement;
            var selectedType = selectedElement.GetType();

            if (foundProperty.IsCollectionPropertyItem)
            {
                // For collection entries, the element's collection is read and each item is tested
                // by its identifier property.
                var collectionProperty = selectedType.GetProperty(foundProperty.CollectionPropertyName);
                if (collectionProperty == null)
                    return null;

                if(!(collectionProperty.GetValue(selectedElement, null) is IEnumerable items))
                    return null;

                foreach (var item in items)
                {
                    // Items that are not `FormControlViewModel`s are skipped.
                    correspondingObject = item as FormControlViewModel;
                    if (correspondingObject == null)
                        continue;

                    var itemType = item.GetType();
                    var identifierProperty = itemType.GetProperty(foundProperty.CollectionItemIdentifierProperty);
                    if (identifierProperty == null)
                        return null;

                    var identifierValue = identifierProperty.GetValue(item, null);
                    // Identifiers are compared as text, so a numeric identifier 3 matches `"3"`,
                    // which is the form `ReadCustomizableProperties` stored.
                    if (identifierValue != null && identifierValue.ToString() == foundProperty.CollectionItemIdentifier)
                    {
                        return itemType.GetProperty(propertyName);
                    }
                }

                correspondingObject = selectedElement;
                return null;
            }

            return selectedType.GetProperty(propertyName);
        }
        #endregion // Private Methods

        #region ReadOnly Properties

        /// <summary>
        /// `true` when any selected control is a tab control, whether or not a layout is selected.
        /// </summary>
        public bool IsTabControlSelected => SelectedFormControls.OfType<FormControlTabControlViewModel>().Any();

        /// <summary>
        /// `true` only for exactly one selected control that is a tab control, with no layout
        /// selected.
        /// </summary>
        public bool IsSingleTabControlSelected => SelectedLayout == null && SelectedFormControls.Count() == 1 &&
                                    SelectedFormControls.OfType<FormControlTabControlViewModel>().Count() == 1;

        /// <summary>
        /// `true` only for exactly one selected control that is a tab page, with no layout
        /// selected.
        /// </summary>
        public bool IsSingleTabPageSelected => SelectedLayout == null && SelectedFormControls.Count() == 1 &&
                                 SelectedFormControls.OfType<FormControlTabPageViewModel>().Count() == 1;

        /// <summary>
        /// Empty means a layout alone with no child controls, or a single panel with no controls
        /// and no layout.
        /// </summary>
        public bool IsEmptyPanelSelected => SelectedLayout != null && !SelectedLayout.Controls.Any() && !SelectedFormControls.Any()
                                                || SelectedLayout == null && SelectedFormControls.Count() == 1 && SelectedFormControls.Single() is FormControlPanelViewModel && !((FormControlPanelViewModel) SelectedFormControls.Single()).Controls.Any();

        #endregion // ReadOnly Properties

        public void UpdateNamesForCultureChange()
        {
            // The culture change is passed on to each group.
            foreach (var group in Groups)
            {
                group.UpdateNamesForCultureChange();
            }
        }
    }
}
