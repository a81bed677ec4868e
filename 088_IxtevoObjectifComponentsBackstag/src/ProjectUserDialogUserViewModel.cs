/*
 * Holds the project-level part of a user in the dialog: rights, default root path, selected
 * geographical region, an optional database-account child and the list of selectable regions.
 * CopyFromViewData loads the values, gets the database-user child from the factory and rebuilds
 * the region list with an extra local "no region" entry. CopyToViewData writes everything back
 * without that entry. The model makes itself the parent of the database user, which that child's
 * login validation relies on to reach the dialog model.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
   [ViewModel(typeof(ProjectUserDialogUserViewData))]
   public class ProjectUserDialogUserViewModel : ValidatingViewModel
   {
      #region Fields

      private long _rights;
      private string _defaultRootPath;
      private EntityId _geographicalRegionId;
      private ProjectUserDialogDatabaseUserViewModel _databaseUser;
      private readonly ViewModelCollection<GeographicalRegionViewModel> _allAvailableGeographicalRegions = new ViewModelCollection<GeographicalRegionViewModel>();
      /// <summary>
      /// Local entry appended to the region list on each load; it is kept so the next load can
      /// remove it and CopyToViewData can leave it out.
      /// </summary>
      private GeographicalRegionViewModel _noRegionEntry;

      #endregion

      #region Public Properties

      public long Rights
      {
         get { return _rights; }
         set
         {
            if (_rights != value)
            {
               _rights = value;

               Validate();
               FirePropertyChanged();
            }
         }
      }

      public string DefaultRootPath
      {
         get { return _defaultRootPath; }
         set
         {
            if (_defaultRootPath != value)
            {
               _defaultRootPath = value;

               Validate();
               FirePropertyChanged();
            }
         }
      }

      public EntityId GeographicalRegionId
      {
         get { return _geographicalRegionId; }
         // Always stores and validates, but notifies only when the id changes ignoring version.
         // Null to an id notifies, null to null does not, and the same entity with a new version
         // is stored without a notification.
         set
         {
            var refEntityId = _geographicalRegionId;
            _geographicalRegionId = value;

            Validate();
            if (refEntityId == null ? _geographicalRegionId != null : !refEntityId.EqualsIgnoreVersion(_geographicalRegionId))
            {
               FirePropertyChanged();
            }
         }
      }

      public ProjectUserDialogDatabaseUserViewModel DatabaseUser
      {
         get
         {
            return _databaseUser;
         }
         set
         {
            // Null is allowed and leaves no parent to set. The parent is set before Validate and
            // the notification, because the child's login validation looks up this model as its
            // parent.
            if (!ReferenceEquals(_databaseUser, value))
            {
               _databaseUser = value;
               if (_databaseUser != null)
               {
                  _databaseUser.SetParentViewModel(this);
               }

               Validate();
               FirePropertyChanged();
            }
         }
      }

      public ReadOnlyObservableCollection<GeographicalRegionViewModel> AllAvailableGeographicalRegions { get; private set; }

      #endregion

      #region Public Methods

      /// <summary>
      /// With true, the item is built here through InitNew, passing this model's EntityId and the
      /// model itself; with false, ViewModelService.InitViewModel sets it up. Either way the item
      /// is added to the backing list and appears in AllAvailableGeographicalRegions.
      /// </summary>
      public GeographicalRegionViewModel CreateItemInAllAvailableGeographicalRegions(bool localInitialization)
      {
         GeographicalRegionViewModel newItem;
         if (localInitialization)
         {
            newItem = new GeographicalRegionViewModel();
            newItem.InitNew(EntityId, this);
         }
         else
         {
            newItem = ViewModelService.InitViewModel<GeographicalRegionViewModel>(this, 0, null);
         }

         _allAvailableGeographicalRegions.Add(this, newItem);
         return newItem;
      }

      public void RemoveItemFromAllAvailableGeographicalRegions(GeographicalRegionViewModel item)
      {
         _allAvailableGeographicalRegions.Remove(item);
      }

      public ProjectUserDialogUserViewModel()
      {
         // Read-only wrapper over the same backing collection, so items added or removed later
         // show up through it.
         AllAvailableGeographicalRegions = new ReadOnlyObservableCollection<GeographicalRegionViewModel>(_allAvailableGeographicalRegions);
      }

      #endregion

      #region Validation

      protected override void Validate()
      {
         ValidateRights();
         ValidateDefaultRootPath();
         ValidateGeographicalRegionId();
         ValidateDatabaseUser();
         ValidateAllAvailableGeographicalRegions();
      }

      private void ValidateRights()
      {
         string validationError = null;

         SetValidationError(nameof(Rights), validationError);
      }

      private void ValidateDefaultRootPath()
      {
         string validationError = null;

         SetValidationError(nameof(DefaultRootPath), validationError);
      }

      private void ValidateGeographicalRegionId()
      {
         string validationError = null;

         SetValidationError(nameof(GeographicalRegionId), validationError);
      }

      private void ValidateDatabaseUser()
      {
         string validationError = null;

         SetValidationError(nameof(DatabaseUser), validationError);
      }

      private void ValidateAllAvailableGeographicalRegions()
      {
         string validationError = null;

         SetValidationError(nameof(AllAvailableGeographicalRegions), validationError);
      }

      /// <summary>
      /// The children are the base ones plus the database user and every region, the local
      /// no-region entry included.
      /// </summary>
      protected override List<ViewModel> GetChildren()
      {
         var children = base.GetChildren();
         children.Add(_databaseUser);
         children.AddRange(_allAvailableGeographicalRegions);
         return children;
      }

      /// <summary>
      /// Routes a child by property name into the matching field and passes any other name to the
      /// base. The parent link is set afterwards in every case.
      /// </summary>
      protected override void AddChild(ViewModel childViewModel, string propertyName)
      {
         if (propertyName == nameof(DatabaseUser))
         {
            _databaseUser = (ProjectUserDialogDatabaseUserViewModel)childViewModel;
         }
         else if (propertyName == nameof(AllAvailableGeographicalRegions))
         {
            _allAvailableGeographicalRegions.Add((GeographicalRegionViewModel)childViewModel);
         }
         else
         {
            base.AddChild(childViewModel, propertyName);
         }

         childViewModel.SetParentViewModel(this);
      }

      #endregion

      #region Access to Data

      protected override void CopyFromViewData(ViewData viewData)
      {
         var projectUserViewData = (ProjectUserDialogUserViewData)viewData;

         Rights = projectUserViewData.Rights;
         DefaultRootPath = projectUserViewData.DefaultRootPath;
         GeographicalRegionId = projectUserViewData.GeographicalRegionId;
         // A missing database user in the view data clears the child. Otherwise the factory
         // supplies one for this parent, and the DatabaseUser setter links it.
         DatabaseUser = projectUserViewData.DatabaseUser == null ? null : ViewModelFactory.GetOrCreate<ProjectUserDialogDatabaseUserViewModel>(this, projectUserViewData.DatabaseUser);

         // The previous local entry is removed before the copy, so it is not among the items the
         // copy works on.
         if (_noRegionEntry != null)
            _allAvailableGeographicalRegions.Remove(_noRegionEntry);
         _allAvailableGeographicalRegions.CopyFromViewDataCollection(this, projectUserViewData.AllAvailableGeographicalRegions);

         // Created with local initialization, so this entry is built here and does not come from
         // the view data. It replaces the entry added by the previous call.
         var noRegionEntry = CreateItemInAllAvailableGeographicalRegions(true);
         noRegionEntry.Name = LocalizationService.Localize("GeographicalRegion_Uninitialized");
         _noRegionEntry = noRegionEntry;

         // Assigned again once the region list is complete, so Validate runs against the final
         // list; the id is the same one assigned at the start of the load.
         GeographicalRegionId = projectUserViewData.GeographicalRegionId;
      }

      protected override void CopyToViewData(ViewData viewData)
      {
         var projectUserViewData = (ProjectUserDialogUserViewData)viewData;

         projectUserViewData.Rights = Rights;
         projectUserViewData.DefaultRootPath = DefaultRootPath;
         projectUserViewData.GeographicalRegionId = GeographicalRegionId;
         projectUserViewData.DatabaseUser = DatabaseUser?.GetViewData<ProjectUserDialogDatabaseUserViewData>();
         // The local "no region" entry is left out of the region list written back.
         projectUserViewData.AllAvailableGeographicalRegions = _allAvailableGeographicalRegions.GetViewDataCollection<GeographicalRegionViewData>(vm => vm != _noRegionEntry);
      }

      /// <summary>
      /// Observes this model's own entity and, when one is selected, the selected region's entity.
      /// </summary>
      protected override IEnumerable<EntityId> GetObservedEntityIds()
      {
         if (EntityId != null)
         {
            yield return EntityId;
         }

         if (GeographicalRegionId != null)
         {
            yield return GeographicalRegionId;
         }
      }

      #endregion
      /// <summary>
      /// Reads _databaseUser with a null check, so a user loaded without a database account
      /// relies on its own validity only.
      /// </summary>
      public bool SelfAndChildrenAreValid
      {
         get
         {
            // Uses the child's SelfAndChildrenAreValid rather than its IsValid, so neither level
            // calls PropagateDialogValidation.
            return base.IsValid &&
                   (_databaseUser == null || _databaseUser.SelfAndChildrenAreValid);
         }
      }

      public override bool IsValid
      {
         get
         {
            // Propagation runs first on each read, and only then is the base result returned.
            PropagateDialogValidation();
            return base.IsValid;
         }
      }
   }
}
