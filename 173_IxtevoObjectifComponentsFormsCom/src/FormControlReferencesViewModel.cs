/*
 * Models a form control that shows and edits a relationship from the form's context. It holds
 * add/remove button flags, the bound relationship `Property`, a listing query and a search query,
 * sorting, a mandatory flag, an error text, and an owned list of query column child view models.
 * Each setter acts only on a real change: it stores the value, reruns `Validate`, and then raises
 * a change notification. `CopyFromViewData` and `CopyToViewData` move state to and from
 * `FormControlReferencesViewData`, with query columns copied inward only. `ListViewSettings` keeps
 * no state of its own and forwards to the top-most `FormDialogModel`.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
   using System.Collections.Generic;
   using System.Collections.ObjectModel;
   using System.Linq;
   using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
   using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
   using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
   using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;
   using Ixtevo.RiaFramework.RiaViewData;
   using Ixtevo.RiaFramework.RiaViewModel;

   /// <summary>
   /// References of query instance
   /// </summary>
   [ViewModel(typeof(FormControlReferencesViewData))]
   [FormControl(UsabilityKind.Enabled, 9223372036854775807, null, ToolboxGroupKind.Relationship, null, FormControlContextAvailabilityKind.All, FormControlSupportedUsageKind.EditElementProperties)]
   public class FormControlReferencesViewModel : FormControlLabeledViewModel
   {
      #region Properties

      /// <summary>
      /// Names `Property` as the control's main property, so it must stay in step with the
      /// `Property` member's name below.
      /// </summary>
      public override string GetMainPropertyName()
      {
         return "Property";
      }

      /// <summary>
      /// Additional ignored properties used to set the dirty flag
      /// </summary>
      protected override string[] AdditionalIgnoredPropertiesForSettingDirtyFlag
      {
         get
         {
            // Rebuilt on every read, putting `SelectedRelationship` ahead of whatever the base
            // class lists, so base entries are kept rather than replaced.
            return new[] { "SelectedRelationship" }.Concat(base.AdditionalIgnoredPropertiesForSettingDirtyFlag).ToArray();
         }
      }

      /// <summary>
      /// Starts as true through the constructor, which writes the field directly.
      /// </summary>
      private bool _isAddButtonVisible;
   
      /// <summary>
      /// Should add button of the query instance control be visible
      /// </summary>
      public bool IsAddButtonVisible
      {
         get
         {
            return _isAddButtonVisible;
         }
         set
         {
            // Comparing first means assigning the current value again triggers neither validation
            // nor a notification.
            if (_isAddButtonVisible != value)
            {
               _isAddButtonVisible = value;
               // Validation runs before the notification, so listeners reacting to the change
               // already see refreshed validation errors.
               Validate();
               FirePropertyChanged("IsAddButtonVisible");
            }
         }
      }

      /// <summary>
      /// Starts as true, set directly in the constructor like the add button flag.
      /// </summary>
      private bool _isRemoveButtonVisible;
   
      /// <summary>
      /// Should remove button of the query instance control be visible
      /// </summary>
      public bool IsRemoveButtonVisible
      {
         get
         {
            return _isRemoveButtonVisible;
         }
         set
         {
            if (_isRemoveButtonVisible != value)
            {
               _isRemoveButtonVisible = value;
               Validate();
               FirePropertyChanged("IsRemoveButtonVisible");
            }
         }
      }

      private object _property;
   
      /// <summary>
      /// Relationship from the context
      /// </summary>
      [EditableCustomizableProperty(PropertyGroupKind.Common, "Relationship", ValueSourceKind.Property, new[] {
         "Collection",
         "ArtifactRelationship"
      }, null, RelationshipPropertyKind.Target, RelationshipPropertyDirectionKind.Directional, PreferedControlKind.None)]
      public object Property
      {
         get
         {
            return _property;
         }
         set
         {
            // Because the field is typed as object, `!=` compares references, so two boxed values
            // that are equal but separately boxed still count as a change and revalidate.
            if (_property != value)
            {
               _property = value;
               Validate();
               FirePropertyChanged("Property");
            }
         }
      }

      #endregion

      #region Query control attributes

      /// <summary>
      /// Owned storage for the query columns; outside code sees it only through the read-only
      /// `QueryColumns` wrapper and changes it through the methods in this class.
      /// </summary>
      private readonly ViewModelCollection<QueryInstanceQueryPropertyViewModel> _queryColumns = new ViewModelCollection<QueryInstanceQueryPropertyViewModel>();

      public FormControlReferencesViewModel()
      {
         // The wrapper is a live view over `_queryColumns`, so later adds and removes show through
         // it without building a new collection.
         QueryColumns = new ReadOnlyObservableCollection<QueryInstanceQueryPropertyViewModel>(_queryColumns);
         // The defaults go straight to the backing fields, which skips `Validate` and change
         // notifications while the object is still being built.
         _isAddButtonVisible = true;
         _isRemoveButtonVisible = true;
         _isAddButtonWithCreateVisible = true;
      }

      /// <summary>
      /// New controls of this kind start with the label placed on the left.
      /// </summary>
      public override LabelLocationKind? GetInitialVisibleLabel
      {
         get { return LabelLocationKind.Left; }
      }
      #endregion

      #region Implementation of ViewModel
      /// <summary>
      /// Validate all properties
      /// </summary>
      protected override void Validate()
      {
         // Each helper below passes a null message to `SetValidationError`, so any property change
         // clears the validation error for every property listed here.
         base.Validate();
         ValidateIsAddButtonVisible();
         ValidateIsRemoveButtonVisible();
         ValidateProperty();
         ValidateSelectedRelationship();
         ValidateQueryInstance();
         ValidateQueryColumns();
         ValidateListViewSettings();
         ValidateSorting();
         ValidateQueryInstanceSelection();
         ValidateIsMandatory();
         ValidateValidationError();
         ValidateIsAddButtonWithCreateVisible();
      }
      #endregion

      #region Validation functions

      private void ValidateIsAddButtonVisible()
      {
         string invalidProperty = null;
         SetValidationError("IsAddButtonVisible", invalidProperty);
      }

      private void ValidateIsRemoveButtonVisible()
      {
         string invalidProperty = null;
         SetValidationError("IsRemoveButtonVisible", invalidProperty);
      }

      private void ValidateProperty()
      {
         string invalidProperty = null;
         SetValidationError("Property", invalidProperty);
      }

      #endregion

      /// <summary>
      /// Every assignment goes through a public setter, so each value that differs from the current
      /// one runs `Validate` and raises its own notification. A view data object of another type
      /// makes the cast throw `InvalidCastException`.
      /// </summary>
      protected override void CopyFromViewData(ViewData viewData)
      {
         base.CopyFromViewData(viewData);
         var theViewData = (FormControlReferencesViewData)viewData;
         IsAddButtonVisible = theViewData.IsAddButtonVisible;
         IsRemoveButtonVisible = theViewData.IsRemoveButtonVisible;
         Property = theViewData.Property;
         QueryInstance = theViewData.QueryInstance;
         Sorting = theViewData.Sorting;
         QueryInstanceSelection = theViewData.QueryInstanceSelection;
         IsMandatory = theViewData.IsMandatory;
         ValidationError = theViewData.ValidationError;
         IsAddButtonWithCreateVisible = theViewData.IsAddButtonWithCreateVisible;
         // Columns are rebuilt from the view data's collection, with this model passed in as their
         // owner.
         _queryColumns.CopyFromViewDataCollection(this, theViewData.QueryColumns);
      }

      /// <summary>
      /// Mirrors `CopyFromViewData` for the scalar properties. `QueryColumns` and
      /// `SelectedRelationship` are not written to the view data here.
      /// </summary>
      protected override void CopyToViewData(ViewData viewData)
      {
         base.CopyToViewData(viewData);
         var theViewData = (FormControlReferencesViewData)viewData;
         theViewData.IsAddButtonVisible = IsAddButtonVisible;
         theViewData.IsRemoveButtonVisible = IsRemoveButtonVisible;
         theViewData.Property = Property;
         theViewData.QueryInstance = QueryInstance;
         theViewData.Sorting = Sorting;
         theViewData.QueryInstanceSelection = QueryInstanceSelection;
         theViewData.IsMandatory = IsMandatory;
         theViewData.ValidationError = ValidationError;
         theViewData.IsAddButtonWithCreateVisible = IsAddButtonWithCreateVisible;
      }

      /// <summary>
      /// Get entity ids
      /// </summary>
      protected override IEnumerable<EntityId> GetObservedEntityIds()
      {
         // The iterator is lazy: this model's own id comes first when set, then each id from the
         // base class, evaluated only as the caller enumerates.
         if(EntityId != null)
         {
            yield return EntityId;
         }

         foreach(var id in base.GetObservedEntityIds())
         {
            yield return id;
         }
      }

      #region Properties

      /// <summary>
      /// Held only in this view model; neither copy method transfers it, and it is in the ignored
      /// list used for the dirty flag.
      /// </summary>
      private QueryRelationshipTargetViewModel _selectedRelationship;
   
      /// <summary>
      /// Selected relationship
      /// </summary>
      public QueryRelationshipTargetViewModel SelectedRelationship
      {
         get
         {
            return _selectedRelationship;
         }
         set
         {
            if (_selectedRelationship != value)
            {
               _selectedRelationship = value;
               Validate();
               FirePropertyChanged("SelectedRelationship");
            }
         }
      }

      #endregion

      #region Validation functions

      private void ValidateSelectedRelationship()
      {
         string invalidProperty = null;
         SetValidationError("SelectedRelationship", invalidProperty);
      }

      #endregion

#pragma warning disable 108
      /// <summary>
      /// Backing field for the query that lists related items. As with `Property`, a change is
      /// detected by reference comparison.
      /// </summary>
      private object _queryInstance;
   
      /// <summary>
      /// Query used to list related items.
      /// Only queries that fit with this and relationship are suggested.
      /// </summary>
      [ReferencingCustomizableProperty(ElementReferenceKind.QueryInstance, FormReferenceKind.Selection, PropertyGroupKind.Common, "Relationship", true)]
      public object QueryInstance
      {
         get
         {
            return _queryInstance;
         }
         set
         {
            if (_queryInstance != value)
            {
               _queryInstance = value;
               Validate();
               FirePropertyChanged("QueryInstance");
            }
         }
      }
#pragma warning restore 108

      #region Validation functions

      private void ValidateQueryInstance()
      {
         string invalidProperty = null;
         SetValidationError("QueryInstance", invalidProperty);
      }

      #endregion

      #region Children management

      public ReadOnlyObservableCollection<QueryInstanceQueryPropertyViewModel> QueryColumns
      {
         get;
         private set;
      }

      /// <summary>
      /// With `localInitialization` the item is built here and initialised against this model's
      /// `EntityId`. Otherwise `ViewModelService` creates it with this model as context. Either way
      /// it is added with this model as owner and returned.
      /// </summary>
      public QueryInstanceQueryPropertyViewModel CreateItemInQueryColumns(bool localInitialization)
      {
         QueryInstanceQueryPropertyViewModel item;
         if(localInitialization)
         {
            item = new QueryInstanceQueryPropertyViewModel();
            item.InitNew(EntityId, this);
         }
         else
         {
            item = ViewModelService.InitViewModel<QueryInstanceQueryPropertyViewModel>(this);
         }
         _queryColumns.Add(this, item);
         return item;
      }

      public void RemoveItemFromQueryColumns(QueryInstanceQueryPropertyViewModel item)
      {
         // No `QueryColumns` notification is raised here, unlike the internal add, clear and set
         // methods below.
         _queryColumns.Remove(item);
      }

      #endregion

      #region Validation functions

      private void ValidateQueryColumns()
      {
         string invalidProperty = null;
         SetValidationError("QueryColumns", invalidProperty);
      }

      /// <summary>
      /// Adds the query columns to the base children, so anything that walks the child tree also
      /// reaches each column.
      /// </summary>
      protected override List<ViewModel> GetChildren()
      {
         var children = base.GetChildren();
         children.AddRange(_queryColumns.Cast<ViewModel>());
         return children;
      }

      /// <summary>
      /// Children arriving under `QueryColumns` go into the local collection and every other name
      /// goes to the base. The parent link is set afterwards in both cases. A child of the wrong
      /// type under `QueryColumns` makes the cast throw.
      /// </summary>
      protected override void AddChild(ViewModel childViewModel, string propertyName)
      {
         switch (propertyName) {
         case "QueryColumns":
             _queryColumns.Add((QueryInstanceQueryPropertyViewModel) childViewModel);
             break;
         default:
             base.AddChild(childViewModel, propertyName);
             break;
         }
         childViewModel.SetParentViewModel(this);
      }

      internal void ClearQueryColumns()
      {
         // One notification for the whole property tells bindings to re-read the collection after
         // it is emptied.
         _queryColumns.Clear();
         FirePropertyChanged("QueryColumns");
      }

      internal void AddQueryColumns(QueryInstanceQueryPropertyViewModel column)
      {
         _queryColumns.Add(column);
         FirePropertyChanged("QueryColumns");
      }
      
      /// <summary>
      /// `columns` is enumerated after the clear, so passing `QueryColumns` itself ends with an
      /// empty collection. Only one notification is raised, after every item has been added.
      /// </summary>
      internal void SetQueryColumns(IEnumerable<QueryInstanceQueryPropertyViewModel> columns)
      {
         _queryColumns.Clear();
         foreach (var c in columns)
         {
            _queryColumns.Add(c);
         }
         FirePropertyChanged("QueryColumns");
      }
      #endregion

      #region Designer implementation

      /// <summary>
      /// A new list is returned on each read, so a caller that changes it does not affect later
      /// reads.
      /// </summary>
      public override List<string> FrequentlyUsedCollectionProperties
      {
         get { return new List<string> {"Labels.Left", "Labels.Top"}; }
      }

      public override string DefaultPropertyFromCollectionProperties
      {
         get { return "Labels.Top"; }
      }

      #endregion

      public string ListViewSettings
      {
         get
         {
            // Returns null whenever the top-most view model is missing or is not a
            // `FormDialogModel`.
            var formDialogModel = TopMostViewModel as FormDialogModel;
            return formDialogModel == null ? null : formDialogModel.ListViewSettings;
         }
         set
         {
            // Writes go only to the dialog model; with no such dialog the value is dropped. No
            // change notification is raised from here.
            var formDialogModel = TopMostViewModel as FormDialogModel;
            if (formDialogModel == null)
            {
               return;
            }

            formDialogModel.ListViewSettings = value;
         }
      }
      #region Validation functions

      private void ValidateListViewSettings()
      {
         string invalidProperty = null;
         SetValidationError("ListViewSettings", invalidProperty);
      }

      /// <summary>
      /// Until it is set, this holds the enum value backed by zero.
      /// </summary>
      private RelationshipSortingKind _sorting;
   
      /// <summary>
      /// Sorting used by display
      /// </summary>
      public RelationshipSortingKind Sorting
      {
         get
         {
            return _sorting;
         }
         set
         {
            // Enum values compare by value, so setting the same kind again does nothing.
            if (_sorting != value)
            {
               _sorting = value;
               Validate();
               FirePropertyChanged("Sorting");
            }
         }
      }
      #endregion

      #region Validation functions

      private void ValidateSorting()
      {
         string invalidProperty = null;
         SetValidationError("Sorting", invalidProperty);
      }

      #endregion

      /// <summary>
      /// Asks the designer to stretch the control both horizontally and vertically.
      /// </summary>
      public override StretchingKind PreferedStretching
      {
         get { return StretchingKind.Both; }
      }

      /// <summary>
      /// Backing field for the search query. Its attribute uses `FormReferenceKind.Display`, while
      /// `QueryInstance` uses `Selection`, under the same `Relationship` group.
      /// </summary>
      private object _queryInstanceSelection;
   
      /// <summary>
      /// Query used to search related items.
      /// Only queries that fit with this and relationship are suggested.
      /// </summary>
      [ReferencingCustomizableProperty(ElementReferenceKind.QueryInstance, FormReferenceKind.Display, PropertyGroupKind.Common, "Relationship", true)]
      public object QueryInstanceSelection
      {
         get
         {
            return _queryInstanceSelection;
         }
         set
         {
            if (_queryInstanceSelection != value)
            {
               _queryInstanceSelection = value;
               Validate();
               FirePropertyChanged("QueryInstanceSelection");
            }
         }
      }

      #region Validation functions

      private void ValidateQueryInstanceSelection()
      {
         string invalidProperty = null;
         SetValidationError("QueryInstanceSelection", invalidProperty);
      }

      #endregion

      /// <summary>
      /// Places the control in the `Relationship` sub-group among frequently used controls,
      /// matching the toolbox group in the class attribute.
      /// </summary>
      public override string PreferredFrequentlyUsedSubGroup
      {
         get
         {
            return "Relationship";
         }
      }

      /// <summary>
      /// Marked with `DisabledCustomizableProperty`, as is `ValidationError`, yet both are still
      /// copied to and from view data.
      /// </summary>
      private bool _isMandatory;
   
      /// <summary>
      /// Mandatory
      /// </summary>
      [DisabledCustomizableProperty]
      public bool IsMandatory
      {
         get
         {
            return _isMandatory;
         }
         set
         {
            if (_isMandatory != value)
            {
               _isMandatory = value;
               Validate();
               FirePropertyChanged("IsMandatory");
            }
         }
      }

      #region Validation functions

      private void ValidateIsMandatory()
      {
         string invalidProperty = null;
         SetValidationError("IsMandatory", invalidProperty);
      }

      #endregion

      private string _validationError;
   
      /// <summary>
      /// Validation erro when IsMandatory is false, but query returns no results and this field has some value.
      /// </summary>
      [DisabledCustomizableProperty]
      public string ValidationError
      {
         get
         {
            return _validationError;
         }
         set
         {
            // Strings compare by content here, so assigning equal text from another instance does
            // not revalidate.
            if (_validationError != value)
            {
               _validationError = value;
               Validate();
               FirePropertyChanged("ValidationError");
            }
         }
      }

      #region Validation functions

      private void ValidateValidationError()
      {
         string invalidProperty = null;
         SetValidationError("ValidationError", invalidProperty);
      }

      #endregion

      /// <summary>
      /// Starts as true, written directly in the constructor.
      /// </summary>
      private bool _isAddButtonWithCreateVisible;
   
      /// <summary>
      /// Is AddWithEdit/Select toolbar button visible
      /// </summary>
      public bool IsAddButtonWithCreateVisible
      {
         get
         {
            return _isAddButtonWithCreateVisible;
         }
         set
         {
            if (_isAddButtonWithCreateVisible != value)
            {
               _isAddButtonWithCreateVisible = value;
               Validate();
               FirePropertyChanged("IsAddButtonWithCreateVisible");
            }
         }
      }

      #region Validation functions

      private void ValidateIsAddButtonWithCreateVisible()
      {
         string invalidProperty = null;
         SetValidationError("IsAddButtonWithCreateVisible", invalidProperty);
      }

      #endregion

      public virtual bool TryGetPropertyAsQueryRelationshipPropertyViewModel(out QueryRelationshipPropertyViewModel queryRelationshipPropertyViewModel)
      {
         // Reads the value held under the `Property` key in the `Properties` collection rather
         // than the `_property` field. The `as` cast gives null for any other type, so the method
         // returns false and the out value is null.
         queryRelationshipPropertyViewModel = Properties["Property"].Value as QueryRelationshipPropertyViewModel;
         return queryRelationshipPropertyViewModel != null;
      }
   }
}
