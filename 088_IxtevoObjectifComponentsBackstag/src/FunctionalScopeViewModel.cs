/*
 * Represents a functional scope together with its stereotype: the scope's name and the
 * stereotype's name, id and hierarchy text. Data comes in from FunctionalScopeViewData through
 * CopyFromViewData. CopyToViewData writes back only Name and StereoTypeId, so StereoTypeName and
 * StereoTypeHierarchy travel one way. Every setter except StereoTypeName's reruns Validate before
 * its notice, and GetObservedEntityIds yields the model's own id and the stereotype id.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
   using System.Collections.Generic;

   using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
   using Ixtevo.RiaFramework.RiaViewData;
   using Ixtevo.RiaFramework.RiaViewModel;

   [ViewModel(typeof(FunctionalScopeViewData))]
   [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
   public class FunctionalScopeViewModel : ValidatingViewModel
   {
      #region Public Properties

      #region Name

      public string Name
      {
         get
         {
            return _name;
         }
         set
         {
            if (_name != value)
            {
               _name = value;
               Validate();

               FirePropertyChanged(nameof(Name));
            }
         }
      }

      #endregion

      #region StereoTypeName

      public string StereoTypeName
      {
         get
         {
            return _stereoTypeName;
         }
         internal set
         {
            if (_stereoTypeName != value)
            {
               _stereoTypeName = value;
               FirePropertyChanged(nameof(StereoTypeName));
            }
         }
      }

      #endregion

      #region StereoTypeId

      public EntityId StereoTypeId
      {
         get
         {
            return _stereoTypeId;
         }
         // Unlike the other setters, this one validates even when the value is unchanged. It
         // raises its notice only when the id appears (null to non-null) or changes by
         // EqualsIgnoreVersion, so a version-only change stays silent.
         set
         {
            var oldValue = _stereoTypeId;
            _stereoTypeId = value;
            Validate();

            if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
            {
               FirePropertyChanged(nameof(StereoTypeId));
            }
         }
      }

      #endregion

      #region StereoTypeHierarchy

      public string StereoTypeHierarchy
      {
         get
         {
            return _stereoTypeHierarchy;
         }
         set
         {
            if (_stereoTypeHierarchy != value)
            {
               _stereoTypeHierarchy = value;
               Validate();

               FirePropertyChanged(nameof(StereoTypeHierarchy));
            }
         }
      }

      #endregion

      #endregion

      #region Constructors

      public FunctionalScopeViewModel()
      {
         // Intentionally left blank.
      }

      #endregion

      #region Protected Methods

      /// <summary>
      /// Runs the four checks in property order. Each passes a null message to SetValidationError,
      /// so none of them leaves an error for its property.
      /// </summary>
      protected override void Validate()
      {
         ValidateName();
         ValidateStereoTypeName();
         ValidateStereoTypeId();
         ValidateStereoTypeHierarchy();
      }

      private void ValidateName()
      {
         string errorMessage = null;

         SetValidationError(nameof(Name), errorMessage);
      }

      private void ValidateStereoTypeName()
      {
         string errorMessage = null;

         SetValidationError(nameof(StereoTypeName), errorMessage);
      }

      private void ValidateStereoTypeId()
      {
         string errorMessage = null;

         SetValidationError(nameof(StereoTypeId), errorMessage);
      }

      private void ValidateStereoTypeHierarchy()
      {
         string errorMessage = null;

         SetValidationError(nameof(StereoTypeHierarchy), errorMessage);
      }

      /// <summary>
      /// Assigns through the setters, so loading view data runs Validate up to three times and can
      /// raise up to four notices.
      /// </summary>
      protected override void CopyFromViewData(ViewData viewData)
      {
         var data = (FunctionalScopeViewData)viewData;
         Name = data.Name;
         StereoTypeName = data.StereoTypeName;
         StereoTypeId = data.StereoTypeId;
         StereoTypeHierarchy = data.StereoTypeHierarchy;
      }

      protected override void CopyToViewData(ViewData viewData)
      {
         var data = (FunctionalScopeViewData)viewData;
         data.Name = Name;
         data.StereoTypeId = StereoTypeId;
      }

      /// <summary>
      /// The own id comes first; each id is skipped when null, so the sequence can be empty.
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

      #region Fields

      private string _name;
      private string _stereoTypeName;
      private EntityId  _stereoTypeId;
      private string _stereoTypeHierarchy;

      #endregion
   }
}
