/*
 * Holds the name and id of an included functional scope as a validating view model mapped to
 * FunctionalScopeCompositionViewData. CopyFromViewData fills both properties from the view data.
 * CopyToViewData sends only the id back, so the name, whose setter is internal, flows one way.
 * GetObservedEntityIds reports the model's own id and the included scope id, skipping either when
 * it is null.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
   using System.Collections.Generic;

   using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
   using Ixtevo.RiaFramework.RiaViewData;
   using Ixtevo.RiaFramework.RiaViewModel;

   [ViewModel(typeof(FunctionalScopeCompositionViewData))]
   public class FunctionalScopeCompositionViewModel : ValidatingViewModel
   {
      #region Public Properties

      #region IncludedFunctionalScopeName

      public string IncludedFunctionalScopeName
      {
         get
         {
            return _includedFunctionalScopeName;
         }
         internal set
         {
            if (_includedFunctionalScopeName != value)
            {
               _includedFunctionalScopeName = value;
               FirePropertyChanged(nameof(IncludedFunctionalScopeName));
            }
         }
      }

      #endregion

      #region IncludedFunctionalScopeId

      public EntityId IncludedFunctionalScopeId
      {
         get
         {
            return _includedFunctionalScopeId;
         }
         // Validate runs on every assignment, even an unchanged one. The change notice fires when
         // the id goes from null to non-null, or when the old id is non-null and
         // EqualsIgnoreVersion reports a different id. A null-to-null assignment, or one that
         // differs only in version, raises nothing.
         set
         {
            var oldValue = _includedFunctionalScopeId;
            _includedFunctionalScopeId = value;
            Validate();

            if ((oldValue == null && _includedFunctionalScopeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_includedFunctionalScopeId)))
            {
               FirePropertyChanged(nameof(IncludedFunctionalScopeId));
            }
         }
      }

      #endregion

      #endregion

      #region Constructors

      public FunctionalScopeCompositionViewModel()
      {
         // Intentionally left blank.
      }

      #endregion

      #region Protected Methods

      /// <summary>
      /// Runs the name check before the id check. Each records its entry under its property name
      /// through SetValidationError with a null message, so neither can leave an error behind.
      /// </summary>
      protected override void Validate()
      {
         ValidateIncludedFunctionalScopeName();
         ValidateIncludedFunctionalScopeId();
      }

      private void ValidateIncludedFunctionalScopeName()
      {
         string errorMessage = null;

         SetValidationError(nameof(IncludedFunctionalScopeName), errorMessage);
      }

      private void ValidateIncludedFunctionalScopeId()
      {
         string errorMessage = null;

         SetValidationError(nameof(IncludedFunctionalScopeId), errorMessage);
      }

      protected override void CopyFromViewData(ViewData viewData)
      {
         var data = (FunctionalScopeCompositionViewData)viewData;
         IncludedFunctionalScopeName = data.IncludedFunctionalScopeName;
         IncludedFunctionalScopeId = data.IncludedFunctionalScopeId;
      }

      protected override void CopyToViewData(ViewData viewData)
      {
         var data = (FunctionalScopeCompositionViewData)viewData;
         data.IncludedFunctionalScopeId = IncludedFunctionalScopeId;
      }

      /// <summary>
      /// Lazily yields up to two ids, the model's own EntityId first; with both null the sequence
      /// is empty.
      /// </summary>
      protected override IEnumerable<EntityId> GetObservedEntityIds()
      {
         if (EntityId != null)
         {
            yield return EntityId;
         }

         if (IncludedFunctionalScopeId != null)
         {
            yield return IncludedFunctionalScopeId;
         }
      }
      #endregion

      #region Fields

      private string _includedFunctionalScopeName;
      private EntityId _includedFunctionalScopeId;

      #endregion
   }
}
