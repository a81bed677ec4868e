/*
 * Holds the editable fields of one quantity kind element shown inside a diagram node, and mirrors
 * a QuantityKindNodeQuantityKindViewData object. CopyFromViewData pushes every view data value
 * through the property setters, so each differing value raises change notification, and the public
 * setters also rerun Validate. CopyToViewData writes back only Name, StereoTypeId, Symbol and
 * IsQueryOnly. The two entity id properties raise a change only when the referenced entity
 * differs, not when only its version differs. GetObservedEntityIds tells the base class which
 * entities to watch: this one, its stereotype and its current state.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
   using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
   using Ixtevo.RiaFramework.RiaViewData;
   using Ixtevo.RiaFramework.RiaViewModel;

   [ViewModel(typeof(QuantityKindNodeQuantityKindViewData))]
   public class QuantityKindNodeQuantityKindViewModel : ValidatingViewModel
   {
      /// <summary>
      /// Backing fields: writing one directly skips the setter, so no validation or PropertyChanged
      /// follows.
      /// </summary>
      private string _name;
      private string _stereoTypeName;
      private EntityId _stereoTypeId;
      private bool _isQueryOnly;
      private string _symbol;
      private byte[] _currentStateIcon;
      private string _currentStateName;
      private EntityId _currentStateId;
      private long? _stereoTypeCustomColor;

      public QuantityKindNodeQuantityKindViewModel()
      {
      }

      public string Name
      {
         get => _name;
         set
         {
            // String != compares contents, so assigning an equal string does nothing, not even a
            // validation pass.
            if (_name != value)
            {
               var oldValue = _name;
               _name = value;
               Validate();
               FirePropertyChanged(nameof(Name));
            }
         }
      }

      public string StereoTypeName
      {
         get => _stereoTypeName;
         // Internal setter, and unlike Name it does not call Validate; it is filled from view
         // data.
         internal set
         {
            if (_stereoTypeName != value)
            {
               _stereoTypeName = value;
               FirePropertyChanged(nameof(StereoTypeName));
            }
         }
      }

      public EntityId StereoTypeId
      {
         get => _stereoTypeId;
         set
         {
            // Assignment and Validate run on every set, even an unchanged one; only the change
            // event depends on the comparison below.
            var oldValue = _stereoTypeId;
            _stereoTypeId = value;
            Validate();
            // Fires when the id goes from null to non-null, or when the old id is not equal to the
            // new one with versions ignored; for example, the same entity with a newer version is
            // stored silently, and null to null fires nothing.
            if ((oldValue == null && _stereoTypeId != null)
            || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
            {
               FirePropertyChanged(nameof(StereoTypeId));
            }
         }
      }

      public bool IsQueryOnly
      {
         get => _isQueryOnly;
         set
         {
            if (_isQueryOnly != value)
            {
               var oldValue = _isQueryOnly;
               _isQueryOnly = value;
               Validate();
               FirePropertyChanged(nameof(IsQueryOnly));
            }
         }
      }

      /// <summary>
      /// Runs the checks for all nine properties in turn, and each public setter that changes a
      /// value reruns the whole pass.
      /// </summary>
      protected override void Validate()
      {
         ValidateName();
         ValidateStereoTypeName();
         ValidateStereoTypeId();
         ValidateIsQueryOnly();
         ValidateSymbol();
         ValidateCurrentStateIcon();
         ValidateCurrentStateName();
         ValidateCurrentStateId();
         ValidateStereoTypeCustomColor();
      }

      /// <summary>
      /// Every ValidateX method has the same shape: it computes validationError, null here, and
      /// records it under the property's name.
      /// </summary>
      void ValidateName()
      {
         string validationError = null;
         SetValidationError(nameof(Name), validationError);
      }
      
      void ValidateStereoTypeName()
      {
         string validationError = null;
         SetValidationError(nameof(StereoTypeName), validationError);
      }

      void ValidateStereoTypeId()
      {
         string validationError = null;
         SetValidationError(nameof(StereoTypeId), validationError);
      }

      void ValidateIsQueryOnly()
      {
         string validationError = null;
         SetValidationError(nameof(IsQueryOnly), validationError);
      }

      protected override void CopyFromViewData(ViewData viewData)
      {
         // Direct cast, so a view data object of any other type throws InvalidCastException.
         var typedViewData = (QuantityKindNodeQuantityKindViewData)viewData;
         // Assigns through the setters, so each differing value raises its change event, and
         // Validate can run several times during one copy.
         Name = typedViewData.Name;
         StereoTypeName = typedViewData.StereoTypeName;
         StereoTypeId = typedViewData.StereoTypeId;
         IsQueryOnly = typedViewData.IsQueryOnly;
         Symbol = typedViewData.Symbol;
         CurrentStateIcon = typedViewData.CurrentStateIcon;
         CurrentStateName = typedViewData.CurrentStateName;
         CurrentStateId = typedViewData.CurrentStateId;
         StereoTypeCustomColor = typedViewData.StereoTypeCustomColor;
      }

      protected override void CopyToViewData(ViewData viewData)
      {
         // Stereotype name, current state fields and custom color are not written back; the view
         // data keeps whatever values it already had for them.
         var typedViewData = (QuantityKindNodeQuantityKindViewData)viewData;
         typedViewData.Name = Name;
         typedViewData.StereoTypeId = StereoTypeId;
         typedViewData.Symbol = Symbol;
         typedViewData.IsQueryOnly = IsQueryOnly;
      }

      /// <summary>
      /// Iterator that skips nulls, so it yields between zero and three ids depending on which are
      /// set.
      /// </summary>
      protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
      {
         if (EntityId != null)
            yield return EntityId;
         if (StereoTypeId != null)
            yield return StereoTypeId;
         if (CurrentStateId != null)
            yield return CurrentStateId;
      }

      public string Symbol
      {
         get => _symbol;
         set
         {
            if (_symbol != value)
            {
               var oldValue = _symbol;
               _symbol = value;
               Validate();
               FirePropertyChanged(nameof(Symbol));
            }
         }
      }

      void ValidateSymbol()
      {
         string validationError = null;
         SetValidationError(nameof(Symbol), validationError);
      }
      
      public byte[] CurrentStateIcon
      {
         get => _currentStateIcon;
         internal set
         {
            // Arrays compare by reference, so a new array with the same bytes still raises a
            // change.
            if (_currentStateIcon != value)
            {
               _currentStateIcon = value;
               FirePropertyChanged(nameof(CurrentStateIcon));
            }
         }
      }

      public string CurrentStateName
      {
         get => _currentStateName;
         internal set
         {
            if (_currentStateName != value)
            {
               _currentStateName = value;
               FirePropertyChanged(nameof(CurrentStateName));
            }
         }
      }

      public EntityId CurrentStateId
      {
         get => _currentStateId;
         internal set
         {
            // Same null and version rule as StereoTypeId, but this setter is internal and does not
            // validate.
            var oldValue = _currentStateId;
            _currentStateId = value;
            if ((oldValue == null && _currentStateId != null)
            || (oldValue != null && !oldValue.EqualsIgnoreVersion(_currentStateId)))
            {
               FirePropertyChanged(nameof(CurrentStateId));
            }
         }
      }

      void ValidateCurrentStateIcon()
      {
         string validationError = null;
         SetValidationError(nameof(CurrentStateIcon), validationError);
      }
      
      void ValidateCurrentStateName()
      {
         string validationError = null;
         SetValidationError(nameof(CurrentStateName), validationError);
      }

      void ValidateCurrentStateId()
      {
         string validationError = null;
         SetValidationError(nameof(CurrentStateId), validationError);
      }

      public long? StereoTypeCustomColor
      {
         get => _stereoTypeCustomColor;
         set
         {
            // Nullable comparison: null against null counts as equal, while null against a value
            // differs, so clearing the color raises a change.
            if (_stereoTypeCustomColor != value)
            {
               var oldValue = _stereoTypeCustomColor;
               _stereoTypeCustomColor = value;
               Validate();
               FirePropertyChanged(nameof(StereoTypeCustomColor));
            }
         }
      }

      void ValidateStereoTypeCustomColor()
      {
         string validationError = null;
         SetValidationError(nameof(StereoTypeCustomColor), validationError);
      }
   }
}
