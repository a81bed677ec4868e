/*
 * Presents an earned-value chart: a name, a currency unit, a stereotype hierarchy string, a
 * maximum value and a read-only observable list of data-point view models. Data flows in one
 * direction, from EarnedValueReportChartViewData through CopyFromViewData into internal-set
 * properties, and each property raises its change notification only when the value actually
 * differs. Data points arrive through CopyFromViewData, through the framework's AddChild, or
 * through CreateItemInEarnedValueReportDataPoints, and each added point is given a parent link.
 * After copying, a blank name is replaced by a localized default title.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Versioning;
using Ixtevo.Objectif.Components.UtilsComponent.Conversion;
using Microsoft.VisualBasic;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    /// <summary>
    /// ViewModel arrangement class for the <see cref="EarnedValueReportChartViewData"/>.
    /// </summary>
    [ViewModel(typeof(EarnedValueReportChartViewData))]
    public class EarnedValueReportChartViewModel : ViewModel
    {
        /// <summary>
        /// Copied as-is from the view data; this class never derives it from the data points.
        /// </summary>
        private double _maxValue;
        /// <summary>
        /// Readonly so the EarnedValueReportDataPoints wrapper stays bound to this backing list;
        /// items are added or removed only through this class.
        /// </summary>
        private readonly ViewModelCollection<EarnedValueReportViewModel> _earnedValueReportDataPoints = new ViewModelCollection<EarnedValueReportViewModel>();
        private string _currencyUnit;
        private string _name;
        private string _stereoTypeHierarchy;
        public EarnedValueReportChartViewModel() : base()
        {
            EarnedValueReportDataPoints = new ReadOnlyObservableCollection<EarnedValueReportViewModel>(_earnedValueReportDataPoints);
        }

        public string Name
        {
            // Using explicit setter to prevent using the setter in application code.

            get
            {
                return _name;
            }
            internal set
            {
                // String comparison is by value, so setting identical text raises nothing, while a
                // change from null to "" still counts as a change.
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }


        public double MaxValue
        {
            // Using explicit setter to prevent using the setter in application code.

            get
            {
                return _maxValue;
            }
            internal set
            {
                // Exact double comparison: any difference raises the notification, and because NaN
                // != NaN is true, assigning NaN fires on every call.
                if (_maxValue != value)
                {
                    _maxValue = value;
                    FirePropertyChanged("MaxValue");
                }
            }
        }


        public ReadOnlyObservableCollection<EarnedValueReportViewModel> EarnedValueReportDataPoints { get; private set; }

        /// <summary>
        /// Use for creating new children into EarnedValueReportDataPoints
        /// </summary>
        public EarnedValueReportViewModel CreateItemInEarnedValueReportDataPoints(bool localInitialization)
        {
            EarnedValueReportViewModel newItem;
            // True creates the point here and initialises it with the chart's EntityId; false has
            // ViewModelService create it with this chart as context.
            if (localInitialization)
            {
                newItem = new EarnedValueReportViewModel();
                newItem.InitNew(EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<EarnedValueReportViewModel>(this);
            }
            // This overload receives the chart as well as the item, unlike the plain Add used in
            // AddChild.
            _earnedValueReportDataPoints.Add(this, newItem);
            return newItem;
        }

        /// <summary>
        /// Use for removing children from EarnedValueReportDataPoints
        /// </summary>
        public void RemoveItemFromEarnedValueReportDataPoints(EarnedValueReportViewModel item)
        {
            _earnedValueReportDataPoints.Remove(item);
        }



        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> childList = base.GetChildren();
            // Base children first, then the data points in list order.
            childList.AddRange(from EarnedValueReportViewModel item in _earnedValueReportDataPoints select item);
            return childList;
        }
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "EarnedValueReportDataPoints":
                    {
                        // Only the "EarnedValueReportDataPoints" property name is routed here; any
                        // other name falls through to the base class.
                        _earnedValueReportDataPoints.Add((EarnedValueReportViewModel)childViewModel);
                        break;
                    }
                default:
                    {
                        base.AddChild(childViewModel, propertyName);
                        break;
                    }
            }
            // Runs for both branches, so every child added this way gets the chart as parent.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            EarnedValueReportChartViewData earnedValueReportChartViewData = (EarnedValueReportChartViewData)viewData;
            // The scalar properties are set before the collection is rebuilt, and each one
            // notifies only if its value changed.
            MaxValue = earnedValueReportChartViewData.MaxValue;
            CurrencyUnit = earnedValueReportChartViewData.CurrencyUnit;
            Name = earnedValueReportChartViewData.Name;
            StereoTypeHierarchy = earnedValueReportChartViewData.StereoTypeHierarchy;
            _earnedValueReportDataPoints.CopyFromViewDataCollection<EarnedValueReportViewData>(this, earnedValueReportChartViewData.EarnedValueReportDataPoints);

            // The check runs after copying, so a null, empty or whitespace name from the view
            // data, such as "  ", is replaced by the localized "EarnedValueChart_Title" text. In
            // that case Name can raise its notification twice, once for the blank value and once
            // for the title.
            if (String.IsNullOrWhiteSpace(Name))
            {
                Name = LocalizationService.Localize("EarnedValueChart_Title");
            }

		}

	    /// <summary>
	    /// Yields this chart's EntityId when it has one, and nothing otherwise.
	    /// </summary>
	    protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
        }

#region NonGeneratedPart
#endregion NonGeneratedPart
        /// <summary>
        /// Currency unit used on the chart.
        /// </summary>
        public string CurrencyUnit
        {
            // Using explicit setter to prevent using the setter in application code.

            get
            {
                return _currencyUnit;
            }
            internal set
            {
                // A change from one unit string to another, such as a different code, raises the
                // notification; the same text raises nothing.
                if (_currencyUnit != value)
                {
                    _currencyUnit = value;
                    FirePropertyChanged("CurrencyUnit");
                }
            }
        }

        /// <summary>
        /// Stereotype of the calculation object. (((master project)(project)) or (work process)(task))
        /// </summary>
        public string StereoTypeHierarchy
        {
            // Using explicit setter to prevent using the setter in application code.

            get
            {
                return _stereoTypeHierarchy;
            }
            internal set
            {
                // Stored exactly as delivered; nothing here parses or checks the hierarchy text.
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }
    }
}
