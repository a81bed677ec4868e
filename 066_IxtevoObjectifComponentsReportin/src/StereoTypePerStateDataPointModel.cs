/*
 * Holds one state of a per-state element count for binding and keeps it in step with
 * StereoTypePerStateDataPointData. The fields are the state's id, name, icon, final flag and
 * position, plus how many elements are in that state. CopyFromViewData pushes each field through
 * its public setter, and CopyToViewData writes all six back. Every setter calls Validate before
 * its change event; Validate clears the error entry of each property and never sets one. The state
 * id is reported as an observed entity alongside the point's own EntityId.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels 
{   
   /// <summary>
   /// Defines the <see cref="StereoTypePerStateDataPointModel" />
   /// </summary>
   [ViewModel(typeof(StereoTypePerStateDataPointData))]
   public class StereoTypePerStateDataPointModel : ValidatingViewModel
   {
      #region Constants and Fields

      /// <summary>
      /// Identity of the state this point counts; it is compared ignoring version when deciding
      /// whether to raise a change event.
      /// </summary>
      private EntityId _stateId;

      private string _stateName;

      private byte[] _stateIcon;

      /// <summary>
      /// Number of elements counted for the state; Validate sets no error for any value, negative
      /// included.
      /// </summary>
      private long _elementCount;

      #endregion

      #region Public Properties

      /// <summary>
      /// Gets or sets the StateId
      /// </summary>
      public EntityId StateId
      {
         get { return _stateId; }
         set
         {
            EntityId oldValue = _stateId;
            // The new id is stored and validated even when no event follows, so a change of
            // version alone replaces the stored id without notification.
            _stateId = value;
            this.Validate();
         
            // Raises StateId when the old id was null and the new one is not, or when the old id
            // differs from the new one ignoring version; going from null to null raises nothing.
            if ((oldValue == null && _stateId != null) ||
                (oldValue != null && !oldValue.EqualsIgnoreVersion(_stateId)))
            {
               this.FirePropertyChanged("StateId");
            }
         }
      }

      /// <summary>
      /// Gets or sets the StateName
      /// </summary>
      public string StateName
      {
         get { return _stateName; }
         set
         {
            if (_stateName != value)
            {
               _ = this._stateName;
               _stateName = value;
               this.Validate();
             
               this.FirePropertyChanged("StateName");
            }
         }
      }

      /// <summary>
      /// Gets or sets the StateIcon
      /// </summary>
      public byte[] StateIcon
      {
         get { return _stateIcon; }
         set
         {
            // Arrays compare by reference, so a new array with the same bytes still fires
            // StateIcon, while changing bytes in place does not.
            if (_stateIcon != value)
            {
               _ = this._stateIcon;
               _stateIcon = value;
               this.Validate();
             
               this.FirePropertyChanged("StateIcon");
            }
         }
      }

      /// <summary>
      /// Gets or sets the ElementCount
      /// </summary>
      public long ElementCount
      {
         get { return _elementCount; }
         set
         {
            if (_elementCount != value)
            {
               _ = this._elementCount;
               _elementCount = value;
               this.Validate();
             
               this.FirePropertyChanged("ElementCount");
            }
         }
      }

      #endregion

      #region Constructors

      /// <summary>
      /// Initializes a new instance of the <see cref="StereoTypePerStateDataPointModel"/> class.
      /// </summary>
      public StereoTypePerStateDataPointModel()
      {
      }

      #endregion

      #region ViewModel methods

      /// <summary>
      /// The Validate
      /// </summary>
      protected override void Validate()
      {
         // Each call clears the error of every property of the point, including IsFinalState and
         // StatePosition declared further down.
         ValidateStateId();
         ValidateStateName();
         ValidateStateIcon();
         ValidateElementCount();

         ValidateIsFinalState();
         ValidateStatePosition();
      }

      private void ValidateStateId()
      {
         //-- clear Error in case it is set (filtered properties)
         String newErrorMessagePrivate9 = null;
         base.SetValidationError("StateId", newErrorMessagePrivate9);
      }

      private void ValidateStateName()
      {
         //-- clear Error in case it is set (filtered properties)
         String newErrorMessagePrivate10 = null;
         base.SetValidationError("StateName", newErrorMessagePrivate10);
      }

      private void ValidateStateIcon()
      {
         //-- clear Error in case it is set (filtered properties)
         String newErrorMessagePrivate11 = null;
         base.SetValidationError("StateIcon", newErrorMessagePrivate11);
      }

      private void ValidateElementCount()
      {
         //-- clear Error in case it is set (filtered properties)
         String newErrorMessagePrivate12 = null;
         base.SetValidationError("ElementCount", newErrorMessagePrivate12);
      }

      /// <summary>
      /// The CopyFromViewData
      /// </summary>
      /// <param name="viewData">The viewData<see cref="ViewData"/></param>
      protected override void CopyFromViewData(ViewData viewData)
      {
         StereoTypePerStateDataPointData source = (StereoTypePerStateDataPointData) viewData;
         
         // Each assignment goes through its setter, so every field that differs from the current
         // value runs Validate and fires its own change event, one after another in this order.
         this.StateId = source.StateId;
         this.StateName = source.StateName;
         this.StateIcon = source.StateIcon;
         this.ElementCount = source.ElementCount;
         this.IsFinalState = source.IsFinalState;
         this.StatePosition = source.StatePosition;
      }

      /// <summary>
      /// The CopyToViewData
      /// </summary>
      /// <param name="viewData">The viewData<see cref="ViewData"/></param>
      protected override void CopyToViewData(ViewData viewData)
      {
         StereoTypePerStateDataPointData target = (StereoTypePerStateDataPointData) viewData;
         
         target.StateId = this.StateId;
         target.StateName = this.StateName;
         target.StateIcon = this.StateIcon;
         target.ElementCount = this.ElementCount;
         target.IsFinalState = this.IsFinalState;
         target.StatePosition = this.StatePosition;
      }

      #region Instancerelated itemidentification interface methods

      /// <summary>
      /// The GetObservedEntityIds
      /// </summary>
      /// <returns>The <see cref="IEnumerable{EntityId}"/></returns>
      protected override IEnumerable<EntityId> GetObservedEntityIds()
      {
         if (EntityId != null)
         {
            yield return EntityId;
         }
         
         // A second id is yielded only when a state is set, so the sequence holds zero, one or two
         // ids.
         if (StateId != null)
         {
            yield return StateId;
         }
      }
      #endregion

      #endregion

      #region Additional Validators

      /// <summary>
      /// Whether the state is a final one; it is copied in both directions along with the other
      /// fields.
      /// </summary>
      private bool _isFinalState;

      /// <summary>
      /// Position of the state; Validate sets no error for any value.
      /// </summary>
      private long _statePosition;

      public bool IsFinalState
      {
         get { return _isFinalState; }
         set
         {
            if (_isFinalState != value)
            {
               _ = this._isFinalState;
               _isFinalState = value;
               this.Validate();
             
               this.FirePropertyChanged("IsFinalState");
            }
         }
      }
      private void ValidateIsFinalState()
      {
         //-- clear Error in case it is set (filtered properties)
         String newErrorMessagePrivate13 = null;
         base.SetValidationError("IsFinalState", newErrorMessagePrivate13);
      }
      #region Additional Validators

      /// <summary>
      /// Gets or sets the StatePosition
      /// </summary>
      public long StatePosition
      {
         get { return _statePosition; }
         set
         {
            if (_statePosition != value)
            {
               _ = this._statePosition;
               _statePosition = value;
               this.Validate();
             
               this.FirePropertyChanged("StatePosition");
            }
         }
      }

      private void ValidateStatePosition()
      {
         //-- clear Error in case it is set (filtered properties)
         String newErrorMessagePrivate15 = null;
         base.SetValidationError("StatePosition", newErrorMessagePrivate15);
      }
      #endregion
   }
   #endregion
}
