/*
 * Builds chart data for a dashboard chart item from property values of the context element.
 * Calculate reads the chart item's XML configuration, then the extended configuration nested
 * inside it that lists the properties to plot. It then resolves the unproxied element and its
 * context, and turns each listed property with a positive value into one data point. Configuration
 * problems throw message-keyed exceptions before the element is touched, and failures after that
 * point are rewrapped as a query failure. The two-argument Calculate returns null, so only the
 * overload that receives the item's view data produces output.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoard;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Configuration;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoardCalculation
{
    public class DashBoardCalculatedPropertyChartCalculation : IDashBoardSingleItemCalculation
    {
        #region IDashBoardCalculation

        /// <inheritdoc />
        public DashBoardCalculationHeavinessKind HeavinessKind
        {
            get { return DashBoardCalculationHeavinessKind.Light; }
        }

        /// <inheritdoc />
        public ViewData Calculate(RiaSession session, IElement contextElement)
        {
            return null;
        }

        /// <inheritdoc />
        public ViewData Calculate(RiaSession session, IElement contextElement, ViewData contextViewData)
        {
            if (contextElement == null)
            {
                return null;
            }

            // Any view data other than a chart item yields null rather than an exception, so this
            // calculation produces nothing for other item kinds.
            if (!(contextViewData is DashBoardItemChartViewData chartViewData))
            {
                return null;
            }

            var chartConfiguration = chartViewData.ChartConfiguration;
            if (string.IsNullOrEmpty(chartConfiguration))
            {
                // Exception messages use a "_MESSAGE_|key" form, and the same key covers an empty
                // configuration, a null result from either FromXml call, and a blank extended
                // section.
                throw new Exception("_MESSAGE_|CalculatedPropertyChartItem_InvalidConfiguration");
            }

            var configuration = ChartConfiguration.FromXml(chartConfiguration);
            if (configuration == null || string.IsNullOrWhiteSpace(configuration.ExtendedConfiguration))
            {
                throw new Exception("_MESSAGE_|CalculatedPropertyChartItem_InvalidConfiguration");
            }

            // The extended configuration is a second XML document stored as a string inside the
            // chart configuration, and its SelectedProperties list drives the data points.
            var extendedConfiguration = CalculatedPropertyChartItemExtendedConfiguration.FromXml(configuration.ExtendedConfiguration);
            if (extendedConfiguration == null)
            {
                throw new Exception("_MESSAGE_|CalculatedPropertyChartItem_InvalidConfiguration");
            }

            if (contextElement == null || contextElement.IsEntityTransient)
            {
                throw new Exception("_MESSAGE_|DashBoardService_Exception_ContextElementNull");
            }

            try
            {
                // A null result or a failed cast to IElement throws inside the try, so the caller
                // sees it wrapped as a QueryItemFailed message that carries this inner message.
                var selectedElement = EntityService.UnproxyEntity(session, contextElement);
                IElement element = null;

                if (selectedElement == null || !selectedElement.TryCastToIElement(out element))
                {
                    throw new Exception("_MESSAGE_|DashBoardService_Exception_ContextElementNull");
                }
                // The element's context is passed to each GetProperty lookup, so properties are
                // resolved relative to it.
                var currentContext = element.GetElementContext(session);
                var data = new DashBoardItemChartViewData();

                data.DashBoardItemChartDataPoints = new ViewDataCollection<DashBoardItemChartDataPointViewData>();
                foreach (var selectedProperty in extendedConfiguration.SelectedProperties)
                {
                    var property = element.GetProperty(selectedProperty.Name, currentContext);
                    // Starting at zero means a missing property, an unhandled property type or a
                    // null value all fall out at the positive check below.
                    long value = 0;
                    if (property != null)
                    {
                        if (property.PropertyType.Type == PropertyTypeType.PTT_NUMERICPROPERTY
                            || property.PropertyType.Type == PropertyTypeType.PTT_DATETIMEPROPERTY)
                        {
                            value = property.ValueAsLong ?? default;
                        }
                        else if (property.PropertyType.Type == PropertyTypeType.PTT_STRINGPROPERTY)
                        {
                            // String properties are read through their double value and truncated
                            // toward zero, so 3.7 plots as 3, and 0.9 becomes 0 and is dropped.
                            value = (long)(property.ValueAsDouble ?? default);
                        }
                    }

                    // Only strictly positive values become points and zero or negative values are
                    // left out, so the returned collection may be empty but is not null.
                    if (value > 0)
                    {
                        var point = new DashBoardItemChartDataPointViewData();
                        point.Name = selectedProperty.Name;
                        point.Color = selectedProperty.Color;
                        // Each point carries a single series keyed "VALUE"; a numeric property
                        // worth 42 gives YValues {"VALUE": 42.0}, with its name and colour taken
                        // from its configuration entry.
                        point.YValues = new Dictionary<string, double> { { "VALUE", value } };
                        data.DashBoardItemChartDataPoints.Add(point);
                    }
                }

                return data;
            }
            catch (Exception ex)
            {
                // The inner message is appended as a third "|" segment, and the original exception
                // is kept as InnerException.
                throw new Exception(string.Format("_MESSAGE_|DashBoardService_Exception_QueryItemFailed|{0}", ex.Message), ex);
            }
        }
        #endregion IDashBoardCalculation
    }
}
