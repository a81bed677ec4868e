using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoard
{
    /// <summary>
    /// Contract for items found by DashBoardItemFactory; each implementation needs a public default
    /// constructor and must be non-abstract and exported.
    /// </summary>
    public interface IDashBoardItem
    {
        /// <summary>
        ///     Gets the DashBoardItem type. Must be overridden in derived DashBoardItems.
        /// </summary>
        /// <value>The DashBoardItem type.</value>
        DashBoardItemKind DashBoardItemKind { get; }

        /// <summary>
        ///     Gets the detailed type of DashBoard item.
        ///     Must be overridden in derived DashBoardItems
        ///     that implement the same DashBoardItemKind but
        ///     different functionalities or representation forms.
        /// </summary>
        /// <value>
        ///     The detailed type of DashBoard item.
        /// </value>
        DashBoardItemDetailedType DashBoardItemDetailedType { get; }

        /// <summary>
        ///     Gets the availability kind of DashboardItem.
        /// </summary>
        /// <value>
        ///     The availability kind.
        /// </value>
        DashBoardItemAvailabilityKind AvailabilityKind { get; }

        /// <summary>
        /// Returns the calculation type, which is looked up by its full name in
        /// DashBoardCalculationFactory; null means no calculation.
        /// </summary>
        Type GetDashBoardCalculation();

        /// <summary>
        ///     Gets the available detailed types of DashBoard item.
        ///     Needed by factory.
        /// </summary>
        /// <value>
        ///     The detailed type of DashBoard item.
        /// </value>
        IEnumerable<DashBoardItemDetailedType> AvailableDetailedTypes { get; }

        /// <summary>
        ///     Gets the default detailed type of DashBoard item.
        /// </summary>
        /// <value>
        ///     The detailed type of DashBoard item.
        /// </value>
        DashBoardItemDetailedType DefaultDetailedType { get; }

        /// <summary>
        ///     Initializes the DashBoard item.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="detailedType">Type of the detailed.</param>
        void Init(RiaSession session, DashBoardItemDetailedType detailedType);

        #region Item Configuration
        /// <summary>
        /// Tells callers whether the extended configuration dialog and the methods below apply to
        /// this item.
        /// </summary>
        bool HasExtendedConfiguration { get; }

        /// <summary>
        /// Runs the dialog for configuring the selected item.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="itemConfigurationDialogData">The item configuration dialog data.</param>
        /// <returns>The result data returned by the service.</returns>
        ViewData QueryExtendedConfigurationDialog(RiaSession session, ViewData itemConfigurationDialogData);

        /// <summary>
        /// Updates the extended configuration from dialog data.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="extendedConfigurationDialogData">The extended configuration dialog data.</param>
        /// <param name="serializedExtendedConfiguration">The serialized extended configuration</param>
        /// <param name="extendedConfigurationDisplayText">The extended configuration display text</param>
        void UpdateExtendedConfigurationFromDialogData(RiaSession session,
                                                        ViewData extendedConfigurationDialogData,
                                                        out string serializedExtendedConfiguration,
                                                        out string extendedConfigurationDisplayText);

        /// <summary>
        /// Gets existing extended configuration data from the item's serialized configuration.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="serializedItemConfiguration">The serialized item configuration</param>
        /// <param name="serializedExtendedConfiguration">The serialized extended configuration.</param>
        /// <param name="extendedConfigurationDisplayText">The extended configuration display text</param>
        void GetExtendedConfigurationData(RiaSession session, string serializedItemConfiguration,
                                            out string serializedExtendedConfiguration,
                                            out string extendedConfigurationDisplayText);
        #endregion Item Configuration
    }
}
