/*
 * Holds the list of per-state data points for one chart and mirrors it to and from
 * StereoTypePerStateViewData. Points live in a private ViewModelCollection and are exposed through
 * the read-only DataPoints wrapper. Outside code can add or remove points only through
 * CreateItemInDataPoints and RemoveItemFromDataPoints, or through view data. CopyFromViewData and
 * CopyToViewData hand their work to the collection. GetChildren and AddChild let the framework
 * walk the points and attach them as children of this model.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels
{
   /// <summary>
   /// Defines the <see cref="StereoTypePerStateViewModel" />
   /// </summary>
   [ViewModel(typeof(StereoTypePerStateViewData))]
   public class StereoTypePerStateViewModel : ValidatingViewModel
   {
      #region Constants and Fields

      /// <summary>
      /// Read-only view over _dataPoints, created in the constructor; it follows later adds and
      /// removes made to the inner collection.
      /// </summary>
      public ReadOnlyObservableCollection<StereoTypePerStateDataPointModel> DataPoints { get; private set; }

      /// <summary>
      /// The _dataPoints
      /// </summary>
      private readonly ViewModelCollection<StereoTypePerStateDataPointModel> _dataPoints =
         new ViewModelCollection<StereoTypePerStateDataPointModel>();

      #endregion

      #region Add/remove methods

      /// <summary>
      /// The CreateItemInDataPoints
      /// </summary>
      /// <param name="localInitialization">The localInitialization<see cref="bool"/></param>
      /// <returns>The <see cref="StereoTypePerStateDataPointModel"/></returns>
      public StereoTypePerStateDataPointModel CreateItemInDataPoints(bool localInitialization)
      {
         StereoTypePerStateDataPointModel result;

         // With local initialization the point is built here, and InitNew receives this model's
         // EntityId and this model as parent; otherwise ViewModelService creates and initializes
         // it.
         if (localInitialization)
         {
            result = new StereoTypePerStateDataPointModel();
            result.InitNew(EntityId, this);
         }
         else
         {
            result = ViewModelService.InitViewModel<StereoTypePerStateDataPointModel>(this);
         }

         // Both paths end here, so every created point is added to the list with this model passed
         // along, then returned to the caller.
         this._dataPoints.Add(this, result);
         return result;
      }

      /// <summary>
      /// The RemoveItemFromDataPoints
      /// </summary>
      /// <param name="item">The item<see cref="StereoTypePerStateDataPointModel"/></param>
      public void RemoveItemFromDataPoints(StereoTypePerStateDataPointModel item)
      {
         this._dataPoints.Remove(item);
      }

      #endregion

      #region Constructors

      /// <summary>
      /// Initializes a new instance of the <see cref="StereoTypePerStateViewModel"/> class.
      /// </summary>
      public StereoTypePerStateViewModel()
      {
         // Must run in the constructor because the setter is private; the wrapper shares the
         // collection rather than copying it.
         this.DataPoints = new ReadOnlyObservableCollection<StereoTypePerStateDataPointModel>(this._dataPoints);
      }

      #endregion

      #region ViewModel methods

      /// <summary>
      /// The Validate
      /// </summary>
      protected override void Validate()
      {
         ValidateDataPoints();
      }

      /// <summary>
      /// Clears the DataPoints error; neither the number nor the content of the points is checked.
      /// </summary>
      private void ValidateDataPoints()
      {
         //-- clear Error in case it is set (filtered properties)
         String newErrorMessagePrivate16 = null;
         base.SetValidationError("DataPoints", newErrorMessagePrivate16);
      }
      #region Childrenncessors

      /// <summary>
      /// The GetChildren
      /// </summary>
      /// <returns>The <see cref="List{ViewModel}"/></returns>
      protected override List<ViewModel> GetChildren()
      {
         var children = base.GetChildren();

         // Points are appended after the children returned by the base class.
         children.AddRange(this._dataPoints.Cast<ViewModel>());
         
         return children;
      }

      /// <summary>
      /// The AddChild
      /// </summary>
      /// <param name="childViewModel">The childViewModel<see cref="ViewModel"/></param>
      /// <param name="propertyName">The propertyName<see cref="string"/></param>
      protected override void AddChild(ViewModel childViewModel, string propertyName)
      {
         switch (propertyName)
         {
            case "DataPoints":
               // The single-argument Add is used here; the parent is set afterwards in every case,
               // including those passed to the base class.
               this._dataPoints.Add((StereoTypePerStateDataPointModel)childViewModel);
               break;
            default:
            {
               base.AddChild(childViewModel, propertyName);
               break;
            }
         }

         childViewModel.SetParentViewModel(this);
      }

      /// <summary>
      /// The CopyFromViewData
      /// </summary>
      /// <param name="viewData">The viewData<see cref="ViewData"/></param>
      protected override void CopyFromViewData(ViewData viewData)
      {
         StereoTypePerStateViewData source = (StereoTypePerStateViewData) viewData;

         // Filling the points from source.DataPoints is left to the collection, with this model
         // passed in.
         this._dataPoints.CopyFromViewDataCollection<StereoTypePerStateDataPointData>(this, source.DataPoints);
      }

      /// <summary>
      /// The CopyToViewData
      /// </summary>
      /// <param name="viewData">The viewData<see cref="ViewData"/></param>
      protected override void CopyToViewData(ViewData viewData)
      {
         StereoTypePerStateViewData target = (StereoTypePerStateViewData) viewData;

         target.DataPoints = this._dataPoints.GetViewDataCollection<StereoTypePerStateDataPointData>();
      }

      #region Instancerelated itemidentification interface methods

      /// <summary>
      /// The GetObservedEntityIds
      /// </summary>
      /// <returns>The <see cref="IEnumerable{EntityId}"/></returns>
      protected override IEnumerable<EntityId> GetObservedEntityIds()
      {
         // Only the list's own EntityId is reported here; each point reports its own ids.
         if (EntityId != null)
         {
            yield return EntityId;
         }
      }
      #endregion

      #endregion
   }
   #endregion
}
