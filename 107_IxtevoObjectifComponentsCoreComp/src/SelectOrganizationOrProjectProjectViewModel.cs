/*
 * Models a project entry in the organization-or-project selection tree: a leaf with a name and
 * stereotype details but no child lists. Its values are loaded from view data, and only the name
 * is written back. Name and StereoTypeHierarchy revalidate on change, while the stereotype name
 * and id have assembly-internal setters that only notify.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
   [ViewModel(typeof(SelectOrganizationOrProjectProjectViewData))]
   public class SelectOrganizationOrProjectProjectViewModel : ValidatingViewModel
   {
      #region Private Fields
      private string _name;
      private string _stereoTypeName;
      private EntityId _stereoTypeId;
      private string _stereoTypeHierarchy;
      #endregion

      public SelectOrganizationOrProjectProjectViewModel()
      {
      }

      #region Properties
      public string Name
      {
         get { return _name; }
         set
         {
            // Equal strings, including null over null, skip validation and notification.
            if (_name != value)
            {
               _name = value;
               Validate();
               FirePropertyChanged("Name");
            }
         }
      }

      public string StereoTypeName
      {
         get { return _stereoTypeName; }
         internal set
         {
            if (_stereoTypeName != value)
            {
               _stereoTypeName = value;
               FirePropertyChanged("StereoTypeName");
            }
         }
      }

      public EntityId StereoTypeId
      {
         get { return _stereoTypeId; }
         internal set
         {
            // Identity ignoring version decides: null to an id fires, a different entity fires,
            // null to null does not, and a new version of the same entity is stored without a
            // notification.
            EntityId oldStereoTypeId = _stereoTypeId;
            _stereoTypeId = value;
            if ((oldStereoTypeId == null && _stereoTypeId != null) || (oldStereoTypeId != null && !oldStereoTypeId.EqualsIgnoreVersion(_stereoTypeId)))
            {
               FirePropertyChanged("StereoTypeId");
            }
         }
      }

      public string StereoTypeHierarchy
      {
         get { return _stereoTypeHierarchy; }
         set
         {
            if (_stereoTypeHierarchy != value)
            {
               _stereoTypeHierarchy = value;
               Validate();
               FirePropertyChanged("StereoTypeHierarchy");
            }
         }
      }
      #endregion

      #region Protected Methods
      /// <summary>
      /// All four checks pass null to SetValidationError, so this entry never records a validation
      /// error.
      /// </summary>
      protected override void Validate()
      {
         ValidateName();
         ValidateStereoTypeName();
         ValidateStereoTypeId();
         ValidateStereoTypeHierarchy();
      }

      protected override void CopyFromViewData(ViewData viewData)
      {
         var data = (SelectOrganizationOrProjectProjectViewData)viewData;
         // Going through the properties fires notifications for each changed value, and Name and
         // StereoTypeHierarchy also run Validate.
         Name = data.Name;
         StereoTypeName = data.StereoTypeName;
         StereoTypeId = data.StereoTypeId;
         StereoTypeHierarchy = data.StereoTypeHierarchy;
      }

      protected override void CopyToViewData(ViewData viewData)
      {
         var data = (SelectOrganizationOrProjectProjectViewData)viewData;
         // Only Name is copied back; the stereotype values are read from view data but never
         // written to it.
         data.Name = Name;
      }

      /// <summary>
      /// Yields EntityId then StereoTypeId, skipping whichever is null, so the sequence holds zero,
      /// one or two ids.
      /// </summary>
      protected override IEnumerable<EntityId> GetObservedEntityIds()
      {
         if (EntityId != null)
         {
            yield return EntityId;
         }
         if (StereoTypeId != null)
         {
            yield return StereoTypeId;
         }
      }
      #endregion

      #region Private Methods
      private void ValidateName()
      {
         SetValidationError("Name", null);
      }

      private void ValidateStereoTypeName()
      {
         SetValidationError("StereoTypeName", null);
      }

      private void ValidateStereoTypeId()
      {
         SetValidationError("StereoTypeId", null);
      }

      private void ValidateStereoTypeHierarchy()
      {
         SetValidationError("StereoTypeHierarchy", null);
      }
      #endregion
   }
}
