using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Enumeration;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Interfaces;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels
{
   /// <summary>
   /// Defines the <see cref="DashBoardItemKPIViewModel" />
   /// </summary>
   [ViewModel(typeof(DashBoardItemKPIViewData))]
   public class DashBoardItemKPIViewModel : ValidatingViewModel, IDashboardItemStatus, IDashboardItemBundlable, IDashboardItem
   {
      #region Constants and Fields

      /// <summary>
      /// Gets a value indicating whether has acces rights to be listed
      /// </summary>
      /// <returns>The <see cref="bool"/></returns>
      public override bool HasAccessRightsToBeListed()
      {
         return true;
      }

      #endregion

      /// <summary>
      /// Gets a value indicating whether manual refresh is disabled; for kpis and for charts too
      /// </summary>
      public override bool IsManualRefreshDisabled => true;

      #region Constants and Fields

      /// <summary>
      /// Backing fields for the bound properties. Each setter compares with the old value and
      /// raises PropertyChanged only on a real change, so assigning the same value again leaves
      /// bindings quiet.
      /// </summary>
      private string _dashBoardItemTypeName;
      private string _contextElementName;
      private string _name;
      private EntityId _contextElementId;
      private string _key;
      private double _value;
      private long _kPIStatus;
      private string _projectName;
      private long _position;
      private string _kPIConfiguration;
      private string _errorMessage;
      private bool _isCalculating;
      private DashBoardItemStatus _itemStatus;
      private long _reportingUnit;
      private DashBoardCalculationViewModel _calculation;
      private EntityId _devianceBundleElementId;
      private string _groupId;
      private string _reportingUnitCurrency;
      private DashBoardItemDetailedType _dashBoardItemDetailedType;

      #endregion

      #region Public Properties

      /// <summary>
      /// Gets or sets the DashBoardItemTypeName
      /// </summary>
      public string DashBoardItemTypeName
      {
         get { return _dashBoardItemTypeName; }
         set
         {
            if (_dashBoardItemTypeName != value)
            {
               // The discard only reads the old value and has no effect. Removing it changes
               // nothing.
               _ = this._dashBoardItemTypeName;
               _dashBoardItemTypeName = value;
               // Validate runs before PropertyChanged, so a handler reacting to the change already
               // sees the refreshed validation errors. Every Validate* helper in this class sets a
               // null error, so this only clears stale messages.
               this.Validate();
             
               this.FirePropertyChanged("DashBoardItemTypeName");
            }
         }
      }

      /// <summary>
      /// Gets the ContextElementName
      /// </summary>
      public string ContextElementName
      {
         get { return _contextElementName; }
         // Only assemblies that can see internal members may set this; outside code gets it from
         // CopyFromViewData. Unlike most setters here, it skips Validate.
         internal set
         {
            if (_contextElementName != value)
            {
               _contextElementName = value;
             
               this.FirePropertyChanged("ContextElementName");
            }
         }
      }

      /// <summary>
      /// Gets or sets the Name
      /// </summary>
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

      /// <summary>
      /// Gets or sets the ContextElementId
      /// </summary>
      public EntityId ContextElementId
      {
         get { return _contextElementId; }
         set
         {
            // EntityId is compared with EqualsIgnoreVersion, not reference equality, so an id that
            // differs only by version counts as unchanged and raises no PropertyChanged.
            EntityId oldValue = _contextElementId;
            _contextElementId = value;
            this.Validate();
         
            // The field is always overwritten and Validate always runs, even when no notification
            // follows. Going from a value to null raises the event only if
            // EqualsIgnoreVersion(null) returns false.
            if ((oldValue == null && _contextElementId != null) ||
                (oldValue != null && !oldValue.EqualsIgnoreVersion(_contextElementId)))
            {
               this.FirePropertyChanged("ContextElementId");
            }
         }
      }

      /// <summary>
      /// Gets or sets the Key
      /// </summary>
      public string Key
      {
         get { return _key; }
         set
         {
            if (_key != value)
            {
               _ = this._key;
               _key = value;
               this.Validate();
             
               this.FirePropertyChanged("Key");
            }
         }
      }

      /// <summary>
      /// Gets or sets the Value
      /// </summary>
      public double Value
      {
         get { return _value; }
         set
         {
            if (_value != value)
            {
               _ = this._value;
               _value = value;
               this.Validate();
             
               this.FirePropertyChanged("Value");
            }
         }
      }

      /// <summary>
      /// Gets or sets the KPIStatus
      /// </summary>
      public long KPIStatus
      {
         get { return _kPIStatus; }
         set
         {
            if (_kPIStatus != value)
            {
               _ = this._kPIStatus;
               _kPIStatus = value;
               this.Validate();
             
               this.FirePropertyChanged("KPIStatus");
            }
         }
      }

      /// <summary>
      /// Gets the KPIStatusAsEnum
      /// </summary>
      public KeyPerformanceIndicatorStatus KPIStatusAsEnum
      {
         // This is a plain cast of the stored long, so a status number outside the enum's defined
         // members comes through as an undefined enum value, with no exception.
         get { return (KeyPerformanceIndicatorStatus) KPIStatus; }
      }
      #endregion

      #region Constructors

      /// <summary>
      /// Initializes a new instance of the <see cref="DashBoardItemKPIViewModel"/> class.
      /// </summary>
      public DashBoardItemKPIViewModel()
      {
      }

      #endregion

      #region ViewModel methods

      /// <summary>
      /// The Validate
      /// </summary>
      protected override void Validate()
      {
         // The order follows the property list. Each helper clears its own property's error, so
         // the order has no effect on the result.
         ValidateDashBoardItemTypeName();
         ValidateContextElementName();
         ValidateName();
         ValidateContextElementId();
         ValidateKey();
         ValidateValue();
         ValidateKPIStatus();
         ValidatePosition();
         ValidateProjectName();
         ValidateKPIConfiguration();
         ValidateErrorMessage();
         ValidateIsCalculating();
         ValidateItemStatus();
         ValidateReportingUnit();
         ValidateCalculation();
         ValidateDevianceBundleElementId();
         ValidateGroupId();
         ValidateReportingUnitCurrency();
         ValidateDashBoardItemDetailedType();
      }

      private void ValidateDashBoardItemTypeName()
      {
         //-- clear Error in case it is set (filtered properties)
         String newErrorMessage3 = null;
         base.SetValidationError("DashBoardItemTypeName", newErrorMessage3);
      }

      private void ValidateContextElementName()
      {
         //-- clear Error in case it is set (filtered properties)
         String newErrorMessage4 = null;
         base.SetValidationError("ContextElementName", newErrorMessage4);
      }

      private void ValidateName()
      {
         //-- clear Error in case it is set (filtered properties)
         String newErrorMessage5 = null;
         base.SetValidationError("Name", newErrorMessage5);
      }

      private void ValidateContextElementId()
      {
         //-- clear Error in case it is set (filtered properties)
         String newErrorMessage6 = null;
         base.SetValidationError("ContextElementId", newErrorMessage6);
      }

      private void ValidateKey()
      {
         //-- clear Error in case it is set (filtered properties)
         String newErrorMessage7 = null;
         base.SetValidationError("Key", newErrorMessage7);
      }

      private void ValidateValue()
      {
         //-- clear Error in case it is set (filtered properties)
         String newErrorMessage8 = null;
         base.SetValidationError("Value", newErrorMessage8);
      }

      /// <summary>
      /// The CopyFromViewData
      /// </summary>
      /// <param name="viewData">The viewData<see cref="ViewData"/></param>
      protected override void CopyFromViewData(ViewData viewData)
      {
         // The cast throws InvalidCastException if the framework passes view data of another type.
         DashBoardItemKPIViewData source = (DashBoardItemKPIViewData) viewData;

         this.DashBoardItemTypeName = source.DashBoardItemTypeName;
         // Only this method sets ContextElementName. CopyToViewData never writes it back, so it
         // travels from the transport object to the view model only.
         this.ContextElementName = source.ContextElementName;
         this.Name = source.Name;
         this.ContextElementId = source.ContextElementId;
         this.Key = source.Key;
         this.Value = source.Value;
         this.KPIStatus = source.KPIStatus;
         this.Position = source.Position;
         this.ProjectName = source.ProjectName;
         this.KPIConfiguration = source.KPIConfiguration;
         // ErrorMessage, ReportingUnitCurrency and ContextElementName come in here but are not
         // copied back in CopyToViewData. Edits made to them on the client stay local.
         this.ErrorMessage = source.ErrorMessage;
         this.ReportingUnit = source.ReportingUnit;
         this.GroupId = source.GroupId;
         this.ReportingUnitCurrency = source.ReportingUnitCurrency;
         this.DashBoardItemDetailedType = source.DashBoardItemDetailedType;

         // Calculation is set last among the copied values, and HandleErrors runs after it, so the
         // failed status is decided once all data, including ErrorMessage, is in place.
         this.Calculation = (source.Calculation != null)
            ? ViewModelFactory.GetOrCreate<DashBoardCalculationViewModel>(this, source.Calculation)
            : null;
         // This only ever moves the item to Failed. When the incoming error is empty, ItemStatus
         // keeps its current value instead of being reset.
         HandleErrors();
      }

      /// <summary>
      /// Marks the item Failed and passes the KPI name and error text to DashboardErrorService
      /// whenever the loaded data carries an error message, whether null or empty counts as no
      /// error.
      /// </summary>
      private void HandleErrors()
      {
         if (!string.IsNullOrEmpty(this.ErrorMessage))
         {
            this.ItemStatus = DashBoardItemStatus.Failed;
            DashboardErrorService.WriteKPIErrorMessage(this.Name, this.ErrorMessage);
         }
      }

      /// <summary>
      /// The CopyToViewData
      /// </summary>
      /// <param name="viewData">The viewData<see cref="ViewData"/></param>
      protected override void CopyToViewData(ViewData viewData)
      {
         DashBoardItemKPIViewData target = (DashBoardItemKPIViewData) viewData;

         target.DashBoardItemTypeName = this.DashBoardItemTypeName;
         target.Name = this.Name;
         target.ContextElementId = this.ContextElementId;
         target.Position = this.Position;
         target.ProjectName = this.ProjectName;
         target.KPIConfiguration = this.KPIConfiguration;
         target.GroupId = this.GroupId;

         // The calculation is written back as its own view data. A null child sends null, which
         // mirrors the null check in CopyFromViewData.
         target.Calculation = (this.Calculation != null) ? this.Calculation.GetViewData<DashBoardCalculationViewData>() : null;

         target.Key = this.Key;
         target.Value = this.Value;
         target.KPIStatus = this.KPIStatus;
         target.ReportingUnit = this.ReportingUnit;
         target.DashBoardItemDetailedType = this.DashBoardItemDetailedType;
      }

      #region Instancerelated itemidentification interface methods

      /// <summary>
      /// The GetObservedEntityIds
      /// </summary>
      /// <returns>The <see cref="IEnumerable{EntityId}"/></returns>
      protected override IEnumerable<EntityId> GetObservedEntityIds()
      {
         // Yields the item's own id and then its context element, so changes to either entity can
         // reach this view model. Null ids are skipped.
         if (EntityId != null)
         {
            yield return EntityId;
         }

         if (ContextElementId != null)
         {
            yield return ContextElementId;
         }
      }
      #endregion

      #endregion

      #region Additional Validators

      private void ValidateKPIStatus()
      {
         //-- clear Error in case it is set (filtered properties)
         String newErrorMessage15 = null;
         base.SetValidationError("KPIStatus", newErrorMessage15);
      }

      private void ValidatePosition()
      {
         //-- clear Error in case it is set (filtered properties)
         String newErrorMessage16 = null;
         base.SetValidationError("Position", newErrorMessage16);
      }/// <summary>
       /// Gets or sets the ProjectName
       /// </summary>
      public string ProjectName
      {
         get { return _projectName; }
         set
         {
            if (_projectName != value)
            {
               _ = this._projectName;
               _projectName = value;
               this.Validate();
             
               this.FirePropertyChanged("ProjectName");
            }
         }
      }

      private void ValidateProjectName()
      {
         //-- clear Error in case it is set (filtered properties)
         String newErrorMessage17 = null;
         base.SetValidationError("ProjectName", newErrorMessage17);
      }

      /// <summary>
      /// Gets or sets the Position
      /// </summary>
      public long Position
      {
         get { return _position; }
         set
         {
            if (_position != value)
            {
               _ = this._position;
               _position = value;
               this.Validate();
             
               this.FirePropertyChanged("Position");
            }
         }
      }

      /// <summary>
      /// Gets or sets the KPIConfiguration
      /// </summary>
      public string KPIConfiguration
      {
         get { return _kPIConfiguration; }
         set
         {
            if (_kPIConfiguration != value)
            {
               _ = this._kPIConfiguration;
               _kPIConfiguration = value;
               this.Validate();
             
               this.FirePropertyChanged("KPIConfiguration");
            }
         }
      }

      private void ValidateKPIConfiguration()
      {
         //-- clear Error in case it is set (filtered properties)
         String newErrorMessage19 = null;
         base.SetValidationError("KPIConfiguration", newErrorMessage19);
      }

      /// <summary>
      /// Gets or sets the ErrorMessage
      /// </summary>
      public string ErrorMessage
      {
         get { return _errorMessage; }
         set
         {
            if (_errorMessage != value)
            {
               _ = this._errorMessage;
               _errorMessage = value;
               this.Validate();
             
               this.FirePropertyChanged("ErrorMessage");
            }
         }
      }

      private void ValidateErrorMessage()
      {
         //-- clear Error in case it is set (filtered properties)
         String newErrorMessage20 = null;
         base.SetValidationError("ErrorMessage", newErrorMessage20);
      }

      /// <summary>
      /// Gets or sets a value indicating whether IsCalculating
      /// </summary>
      public bool IsCalculating
      {
         get { return _isCalculating; }
         set
         {
            if (_isCalculating != value)
            {
               _isCalculating = value;
             
               this.FirePropertyChanged("IsCalculating");
            }
         }
      }

      /// <summary>
      /// Gets a value indicating whether this KPI is considered broken (aka parsing errors or evaluation errors).
      /// </summary>
      public bool IsBroken
      {
         // Derived from ErrorMessage alone. ErrorMessage raises PropertyChanged, but IsBroken
         // never does, so bindings to IsBroken do not refresh by themselves.
         get { return !string.IsNullOrEmpty(this.ErrorMessage); }
      }

      /// <summary>
      /// Gets the AfterSaveAndNewAction
      /// </summary>
      public Action<IDashboardItemStatus> AfterSaveAndNewAction =>
         item =>
         {
            item.ItemStatus = DashBoardItemStatus.Desynchronized;
            item.ErrorMessage = "DashBoard_Item_Exception_Desynchronized";
         };

      /// <summary>
      /// Gets the BeforeCalculationAction
      /// </summary>
      public Action<IDashboardItemStatus> BeforeCalculationAction =>
         item =>
         {
            item.ItemStatus = DashBoardItemStatus.Loading;
         };

      /// <summary>
      /// Gets the AfterCalculationAction
      /// </summary>
      public Action<IDashboardItemStatus> AfterCalculationAction =>
         item =>
         {
            // Any error message forces Failed. A status already Failed stays Failed even if the
            // error has since been cleared, because the second check cannot undo it.
            if (!string.IsNullOrEmpty(item.ErrorMessage))
            {
               item.ItemStatus = DashBoardItemStatus.Failed;
            }

            // Every other status, including Loading and Desynchronized, becomes Loaded. Example:
            // Loading with an empty error gives Loaded, and Loading with an error gives Failed.
            if (item.ItemStatus != DashBoardItemStatus.Failed)
            {
               item.ItemStatus = DashBoardItemStatus.Loaded;
            }
         };

      /// <summary>
      /// Gets or sets the ItemStatus
      /// </summary>
      public DashBoardItemStatus ItemStatus
      {
         get { return _itemStatus; }
         set
         {
            if (_itemStatus != value)
            {
               _itemStatus = value;
               this.Validate();
             
               this.FirePropertyChanged("ItemStatus");
            }
         }
      }

      /// <summary>
      /// Gets or sets the ReportingUnit
      /// </summary>
      public long ReportingUnit
      {
         get { return _reportingUnit; }
         set
         {
            if (_reportingUnit != value)
            {
               _ = this._reportingUnit;
               _reportingUnit = value;
               this.Validate();
             
               this.FirePropertyChanged("ReportingUnit");
            }
         }
      }

      /// <summary>
      /// Gets the ReportingUnitAsEnum
      /// </summary>
      public DashBoardReportingUnit ReportingUnitAsEnum
      {
         // A plain cast, the same as KPIStatusAsEnum. Undefined unit numbers pass through without
         // an exception.
         get { return (DashBoardReportingUnit) ReportingUnit; }
      }
      /// <summary>
      /// The ValidateIsCalculating
      /// </summary>
      private void ValidateIsCalculating()
      {
         //-- clear Error in case it is set (filtered properties)
         String newErrorMessage29 = null;
         base.SetValidationError("IsCalculating", newErrorMessage29);
      }

      /// <summary>
      /// The ValidateItemStatus
      /// </summary>
      private void ValidateItemStatus()
      {
         //-- clear Error in case it is set (filtered properties)
         String newErrorMessage30 = null;
         base.SetValidationError("ItemStatus", newErrorMessage30);
      }

      /// <summary>
      /// The ValidateCalculation
      /// </summary>
      private void ValidateCalculation()
      {
         //-- clear Error in case it is set (filtered properties)
         String newErrorMessage31 = null;
         base.SetValidationError("Calculation", newErrorMessage31);
      }

      /// <summary>
      /// The ValidateReportingUnit
      /// </summary>
      private void ValidateReportingUnit()
      {
         //-- clear Error in case it is set (filtered properties)
         String newErrorMessage32 = null;
         base.SetValidationError("ReportingUnit", newErrorMessage32);
      }
      #region Childrenncessors

      /// <summary>
      /// The GetChildren
      /// </summary>
      /// <returns>The <see cref="List{ViewModel}"/></returns>
      protected override List<ViewModel> GetChildren()
      {
         // The calculation is added even when it is null, so callers of GetChildren may get a null
         // entry.
         var children = base.GetChildren();

         children.Add(_calculation);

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
         
         case "Calculation":
            // The child is stored directly in the field instead of going through the Calculation
            // setter. Validate and PropertyChanged are skipped, and the parent is set just below.
            _calculation = (DashBoardCalculationViewModel) childViewModel;
            break;
         default:
         {
            base.AddChild(childViewModel, propertyName);
            break;
         }
         }

         // Runs for every property name, including those passed on to the base class, so each
         // child added here ends up parented to this item.
         childViewModel.SetParentViewModel(this);
      }

      /// <summary>
      /// Gets or sets the Calculation
      /// </summary>
      public DashBoardCalculationViewModel Calculation
      {
         get
         {
         
            return _calculation;
         }
         set
         {
            // Reference comparison: assigning a different instance holding equal data still counts
            // as a change and re-parents it.
            if (!ReferenceEquals(_calculation, value))
            {
               _calculation = value;

               if (_calculation != null)
               {
                  _calculation.SetParentViewModel(this);
               }

               // -- begin ValueChangeMonitoringPath#0:Calculation

               this.Validate();
               this.FirePropertyChanged("Calculation");

               // -- end  ValueChangeMonitoringPath#0:Calculation
            }
         }
      }

      /// <summary>
      /// Gets or sets the DevianceBundleElementId
      /// </summary>
      public EntityId DevianceBundleElementId
      {
         get { return _devianceBundleElementId; }
         set
         {
            // Same rule as ContextElementId: the field is always updated, but PropertyChanged
            // fires only when the id differs once version is ignored. This property is never
            // copied to or from view data.
            EntityId oldValue = _devianceBundleElementId;
            _devianceBundleElementId = value;
            this.Validate();
         
            if ((oldValue == null && _devianceBundleElementId != null) ||
                (oldValue != null && !oldValue.EqualsIgnoreVersion(_devianceBundleElementId)))
            {
               this.FirePropertyChanged("DevianceBundleElementId");
            }
         }
      }

      /// <summary>
      /// Gets or sets the GroupId
      /// </summary>
      public string GroupId
      {
         get { return _groupId; }
         set
         {
            if (_groupId != value)
            {
               _ = this._groupId;
               _groupId = value;
               this.Validate();
             
               this.FirePropertyChanged("GroupId");
            }
         }
      }

      /// <summary>
      /// The ValidateDevianceBundleElementId
      /// </summary>
      private void ValidateDevianceBundleElementId()
      {
         //-- clear Error in case it is set (filtered properties)
         String newErrorMessage35 = null;
         base.SetValidationError("DevianceBundleElementId", newErrorMessage35);
      }

      /// <summary>
      /// The ValidateGroupId
      /// </summary>
      private void ValidateGroupId()
      {
         //-- clear Error in case it is set (filtered properties)
         String newErrorMessage36 = null;
         base.SetValidationError("GroupId", newErrorMessage36);
      }/// <summary>
       /// Gets or sets the ReportingUnitCurrency
       /// </summary>
      public string ReportingUnitCurrency
      {
         get { return _reportingUnitCurrency; }
         set
         {
            if (_reportingUnitCurrency != value)
            {
               _ = this._reportingUnitCurrency;
               _reportingUnitCurrency = value;
               this.Validate();
             
               this.FirePropertyChanged("ReportingUnitCurrency");
            }
         }
      }

      /// <summary>
      /// The ValidateReportingUnitCurrency
      /// </summary>
      private void ValidateReportingUnitCurrency()
      {
         //-- clear Error in case it is set (filtered properties)
         String newErrorMessage38 = null;
         base.SetValidationError("ReportingUnitCurrency", newErrorMessage38);
      }/// <summary>
       /// Gets or sets the DashBoardItemDetailedType
       /// </summary>
      public DashBoardItemDetailedType DashBoardItemDetailedType
      {
         get { return _dashBoardItemDetailedType; }
         set
         {
            if (_dashBoardItemDetailedType != value)
            {
               _ = this._dashBoardItemDetailedType;
               _dashBoardItemDetailedType = value;
               this.Validate();
             
               this.FirePropertyChanged("DashBoardItemDetailedType");
            }
         }
      }

      /// <summary>
      /// The ValidateDashBoardItemDetailedType
      /// </summary>
      private void ValidateDashBoardItemDetailedType()
      {
         //-- clear Error in case it is set (filtered properties)
         String newErrorMessage40 = null;
         base.SetValidationError("DashBoardItemDetailedType", newErrorMessage40);
      }
      #endregion
   }
   #endregion
}
