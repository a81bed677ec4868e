using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoard
{
    /// <summary>
    /// Shared defaults for dashboard items: no calculation, no extended configuration, availability
    /// Both, and detailed type Unknown unless a subclass overrides it.
    /// </summary>
    public abstract class DashBoardItemBase : IDashBoardItem
    {
        /// <summary>
        ///     Gets the DashBoardItem type. Must be overridden in derived DashBoardItems.
        /// </summary>
        /// <value>The DashBoardItem type.</value>
        public abstract DashBoardItemKind DashBoardItemKind { get; }

        /// <summary>
        ///     Gets the detailed type of DashBoard item.
        ///     Must be overridden in derived DashBoardItems
        ///     that implement the same DashBoardItemKind but
        ///     different functionalities or representation forms.
        /// </summary>
        /// <value>
        ///     The detailed type of DashBoard item.
        /// </value>
        public DashBoardItemDetailedType DashBoardItemDetailedType { get; internal set; }

        /// <summary>
        ///     Gets the available detailed types of DashBoard item.
        ///     Needed by factory.
        /// </summary>
        /// <value>
        ///     The detailed type of DashBoard item.
        /// </value>
        public virtual IEnumerable<DashBoardItemDetailedType> AvailableDetailedTypes => System.Linq.Enumerable.Empty<DashBoardItemDetailedType>();

        /// <summary>
        ///     Gets the default detailed type of DashBoard item.
        /// </summary>
        /// <value>
        ///     The detailed type of DashBoard item.
        /// </value>
        public virtual DashBoardItemDetailedType DefaultDetailedType => DashBoardItemDetailedType.Undefined;

        /// <summary>
        ///     Gets the availability kind of DashboardItem.
        /// </summary>
        /// <value>
        ///     The availability kind.
        /// </value>
        public virtual DashBoardItemAvailabilityKind AvailabilityKind => DashBoardItemAvailabilityKind.All;

        /// <summary>
        /// Null means the item has no calculation type; subclasses return a type implementing
        /// IDashBoardCalculation.
        /// </summary>
        public virtual Type GetDashBoardCalculation()
        {
            return null;
        }

        /// <summary>
        ///     Initializes the DashBoard item.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="detailedType">Type of the detailed.</param>
        public void Init(RiaSession session, DashBoardItemDetailedType detailedType)
        {
            // The session is kept for subclasses in the protected Session field and is never
            // checked for null here.
            Session = session;

            // Unknown falls back to the subclass default, so an item never keeps Unknown unless
            // DefaultDetailedType itself returns Unknown.
            if (detailedType == DashBoardItemDetailedType.Undefined)
                detailedType = DefaultDetailedType;

            DashBoardItemDetailedType = detailedType;
        }

        protected RiaSession Session;

        #region Item Configuration

        /// <summary>
        /// When this is false, the configuration methods below return null or set their outputs to
        /// null.
        /// </summary>
        public virtual bool HasExtendedConfiguration => false;

        /// <summary>
        /// Runs the dialog for configuring the selected item.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="itemConfigurationDialogData">The item configuration dialog data.</param>
        /// <returns>The result data returned by the service.</returns>
        public virtual ViewData QueryExtendedConfigurationDialog(RiaSession session, ViewData itemConfigurationDialogData)
        {
            return null;
        }

        /// <summary>
        /// Updates the extended configuration from dialog data.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="extendedConfigurationDialogData">The extended configuration dialog data.</param>
        /// <param name="serializedExtendedConfiguration">The serialized extended configuration</param>
        /// <param name="extendedConfigurationDisplayText">The extended configuration display text</param>
        public virtual void UpdateExtendedConfigurationFromDialogData(RiaSession session,
                                                                    ViewData extendedConfigurationDialogData,
                                                                    out string serializedExtendedConfiguration,
                                                                    out string extendedConfigurationDisplayText)
        {
            // Both out values must be assigned; null for each means nothing to store and nothing
            // to show.
            serializedExtendedConfiguration = null;
            extendedConfigurationDisplayText = null;
        }

        /// <summary>
        /// Gets existing extended configuration data from the item's serialized configuration.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="serializedItemConfiguration">The serialized item configuration</param>
        /// <param name="serializedExtendedConfiguration">The serialized extended configuration.</param>
        /// <param name="extendedConfigurationDisplayText">The extended configuration display text</param>
        public virtual void GetExtendedConfigurationData(RiaSession session, string serializedItemConfiguration,
                                                        out string serializedExtendedConfiguration,
                                                        out string extendedConfigurationDisplayText)
        {
            serializedExtendedConfiguration = null;
            extendedConfigurationDisplayText = null;
        }
        #endregion
    }
}
