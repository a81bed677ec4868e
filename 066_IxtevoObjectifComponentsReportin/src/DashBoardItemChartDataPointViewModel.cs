/*
 * Holds one dashboard chart point for binding and keeps it in step with
 * DashBoardItemChartDataPointViewData through CopyFromViewData and CopyToViewData. The point has a
 * date on the X axis, a map of named Y values, and a name, icon and color. Every public setter
 * stores a changed value, runs Validate and then raises a change event named after the property.
 * Validate only clears each property's error entry, so no value is ever rejected.
 * IsFutureDataPlaceHolder is derived from XValue when view data is read and is not written back.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels 
{   
   /// <summary>
   /// Defines the <see cref="DashBoardItemChartDataPointViewModel" />
   /// </summary>
   [ViewModel(typeof(DashBoardItemChartDataPointViewData))]
   public class DashBoardItemChartDataPointViewModel : ValidatingViewModel
   {
      #region Constants and Fields

      /// <summary>
      /// X axis position of the point; IsFutureDataPlaceHolder compares it with today's date when
      /// view data is read.
      /// </summary>
      private DateTime _xValue;

      /// <summary>
      /// Named Y values of this point, keyed by string; the setter compares by reference, so
      /// changing entries inside the same dictionary raises no change event.
      /// </summary>
      private Dictionary<string, double> _yValues;

      #endregion

      #region Public Properties

      /// <summary>
      /// Gets or sets the XValue
      /// </summary>
      public DateTime XValue
      {
         get { return _xValue; }
         set
         {
            // DateTime equality compares ticks only, so a value with the same instant but a
            // different Kind counts as unchanged and raises no event.
            if (_xValue != value)
            {
               _ = this._xValue;
               _xValue = value;

               // Validation runs before the change event, so listeners already see the refreshed
               // error state when they are notified.
               this.Validate();
               this.FirePropertyChanged("XValue");
            }
         }
      }

      /// <summary>
      /// Gets or sets the YValues
      /// </summary>
      public Dictionary<string, double> YValues
      {
         get { return _yValues; }
         set
         {
            if (!ReferenceEquals(_yValues, value))
            {
               _ = this._yValues;
               _yValues = value;

               this.Validate();
               this.FirePropertyChanged("YValues");
            }
         }
      }

      #endregion

      #region Constructors

      /// <summary>
      /// Initializes a new instance of the <see cref="DashBoardItemChartDataPointViewModel"/> class.
      /// </summary>
      public DashBoardItemChartDataPointViewModel()
      {
      }

      #endregion

      /// <summary>
      /// True when the point lies after today's midnight; it is set only in CopyFromViewData, and
      /// its private setter raises no change event.
      /// </summary>
      private bool _isFutureDataPlaceHolder;

      public bool IsFutureDataPlaceHolder { get => _isFutureDataPlaceHolder; private set => _isFutureDataPlaceHolder = value; }

      #region ViewModel methods

      /// <summary>
      /// The Validate
      /// </summary>
      protected override void Validate()
      {
         // Each call clears the error entry of all six properties, not only the one whose setter
         // triggered it.
         ValidateXValue();
         ValidateYValues();
         ValidateIsFutureDataPlaceHolder();
         ValidateName();
         ValidateIcon();
         ValidateColor();
      }

      private void ValidateXValue()
      {
         String newErrorMessagePrivate3 = null;
         base.SetValidationError("XValue", newErrorMessagePrivate3);
      }

      private void ValidateYValues()
      {
         //-- clear Error in case it is set (filtered properties)
         String newErrorMessagePrivate4 = null;
         base.SetValidationError("YValues", newErrorMessagePrivate4);
      }

      /// <summary>
      /// The CopyFromViewData
      /// </summary>
      /// <param name="viewData">The viewData<see cref="ViewData"/></param>
      protected override void CopyFromViewData(ViewData viewData)
      {
         DashBoardItemChartDataPointViewData source = (DashBoardItemChartDataPointViewData) viewData;

         this.XValue = source.XValue;
         this.YValues = source.YValues;
         this.Name = source.Name;
         this.Icon = source.Icon;
         this.Color = source.Color;
         // Runs after XValue is assigned, so it uses the new date. For example, an XValue of today
         // at 10:00 is later than DateTime.Today (today at 00:00) and counts as a future
         // placeholder, while today at 00:00 does not.
         this.IsFutureDataPlaceHolder = this.XValue > DateTime.Today;
      }

      /// <summary>
      /// The CopyToViewData
      /// </summary>
      /// <param name="viewData">The viewData<see cref="ViewData"/></param>
      protected override void CopyToViewData(ViewData viewData)
      {
         // IsFutureDataPlaceHolder has no counterpart here; it is derived again each time view
         // data is read.
         DashBoardItemChartDataPointViewData target = (DashBoardItemChartDataPointViewData) viewData;

         target.XValue = this.XValue;
         target.YValues = this.YValues;
         target.Name = this.Name;
         target.Icon = this.Icon;
         target.Color = this.Color;
      }

      #region Instancerelated itemidentification interface methods

      /// <summary>
      /// The GetObservedEntityIds
      /// </summary>
      /// <returns>The <see cref="IEnumerable{EntityId}"/></returns>
      protected override IEnumerable<EntityId> GetObservedEntityIds()
      {
         // Yields nothing when the point has no EntityId, so callers get an empty sequence rather
         // than a null entry.
         if (EntityId != null)
         {
            yield return EntityId;
         }
      }
      #endregion

      #endregion

      #region Additional Validators

      private void ValidateIsFutureDataPlaceHolder()
      {
         //-- clear Error in case it is set (filtered properties)
         String newErrorMessagePrivate5 = null;
         base.SetValidationError("IsFutureDataPlaceHolder", newErrorMessagePrivate5);
      }
      #region Additional Validators

      private string _name;

      private byte[] _icon;

      private long _color;

      public string Name
      {
         get { return _name; }
         set
         {
            if (_name != value)
            {
               _ = this._name;
               _name = value;

               this.Validate();
               this.FirePropertyChanged("Name");
            }
         }
      }
      public byte[] Icon
      {
         get { return _icon; }
         set
         {
            // Arrays compare by reference here: assigning a new array with identical bytes still
            // counts as a change, while editing bytes in place does not.
            if (_icon != value)
            {
               _ = this._icon;
               _icon = value;

               this.Validate();
               this.FirePropertyChanged("Icon");
            }
         }
      }
      private void ValidateName()
      {
         //-- clear Error in case it is set (filtered properties)
         String newErrorMessagePrivate6 = null;
         base.SetValidationError("Name", newErrorMessagePrivate6);
      }

      private void ValidateIcon()
      {
         //-- clear Error in case it is set (filtered properties)
         String newErrorMessagePrivate7 = null;
         base.SetValidationError("Icon", newErrorMessagePrivate7);
      }/// <summary>
       /// Gets or sets the Color
       /// </summary>
      public long Color
      {
         get { return _color; }
         set
         {
            if (_color != value)
            {
               _ = this._color;
               _color = value;

               this.Validate();
               this.FirePropertyChanged("Color");
            }
         }
      }

      private void ValidateColor()
      {
         //-- clear Error in case it is set (filtered properties)
         String newErrorMessagePrivate8 = null;
         base.SetValidationError("Color", newErrorMessagePrivate8);
      }
      #endregion
   }
   #endregion
}
