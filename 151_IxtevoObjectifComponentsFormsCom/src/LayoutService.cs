using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.Extensions;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.XmlSerialization;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Helpers;
using RiaFilter = Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices
{
    /// <inheritdoc />
    public class LayoutService : IModelService
    {
        /// <inheritdoc />
        /// <remarks>
        /// Types of ViewData supported:
        /// * SaveLayout: FormLayoutViewData
        /// </remarks>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<RiaFilter.Filter> filter)
        {
            // Initialize output.
            ViewData result = null;

            if (operationId == "LoadLayout")
            {
                // LoadLayout receives the whole input list but does not read it.
                result = this.LoadLayout(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "SaveLayout")
            {
                // Only the first input view data is saved; an empty input passes null to
                // SaveLayout, and a view data of another type makes the cast throw.
                result = this.SaveLayout(session, contextEntity, (FormLayoutViewData)inputViewDatas.FirstOrDefault(), filter);
            }
            else
            {
                // Operation ids must match "LoadLayout" or "SaveLayout" exactly; anything else
                // fails instead of returning null.
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            // Return output.
            return result;
        }

        /// <summary>
        /// Loads layout from db.
        /// </summary>
        /// <param name="session">Riasession. (_MANDATORY_)</param>
        /// <param name="contextEntity">One and only one Form or FormRevision to load the layout from. (_MANDATORY_)</param>
        /// <param name="inputViewDatas">No inout viewDatas in this operation.</param>
        /// <param name="filter">No filters used in this method.</param>
        /// <returns>FormLayoutViewData</returns>
        public ViewData LoadLayout(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas = null, IEnumerable<RiaFilter.Filter> filter = null)
        {
            // Fail fast.
            var form = contextEntity as Form;
            // The context may be a Form or a FormRevision; exactly one of these two casts is
            // non-null past the check below, so the later ternaries pick the source from form
            // alone.
            var formRevision = contextEntity as FormRevision;

            if (form == null && formRevision == null)
            {
                // The message names only Form although a FormRevision is accepted too.
                throw new ArgumentException("contextEntity must be a Form.", "contextEntity");
            }

            var formName = form != null ? form.Name : formRevision.Name;
            var layout = form != null ? form.FormLayout : formRevision.FormLayout;

            if (string.IsNullOrEmpty(layout))
            {
                var resourceIdentifier = form != null ? "Forms_LoadLayout_LayoutEmpty" : "Forms_LoadLayout_RevisionLayoutEmpty";
                // The "_MESSAGE_|resource|argument" format carries a resource key and the form
                // name rather than literal text, with separate keys for an empty form layout and
                // an empty revision layout.
                throw new InvalidOperationException(string.Format("_MESSAGE_|{0}|{1}", new object[] { resourceIdentifier, formName }));
            }

            // Deserialize the form.
            var resultFormLayoutViewData = FormToXmlSerializer.Deserialize(layout, false, false);

            //Set Initial Design Height and Width
            resultFormLayoutViewData.DesignWidth = resultFormLayoutViewData.Width.GetValueOrDefault();
            // A layout with no stored Width or Height gets a design size of 0, since
            // GetValueOrDefault returns the default for a missing value.
            resultFormLayoutViewData.DesignHeight = resultFormLayoutViewData.Height.GetValueOrDefault();

            //Calculates current design size of each control based on the parents.
            //We need this for setting the Minimum width or height correctly
            DesignSizeCalculator.CalculateDesignWidths(resultFormLayoutViewData);

            // Return Result.
            return resultFormLayoutViewData;
        }

        /// <summary>
        /// Saves layout to db.
        /// </summary>
        /// <param name="session">Riasession. (_MANDATORY_)</param>
        /// <param name="contextEntity">One and only one Form to save the layout to. (_MANDATORY_)</param>
        /// <param name="inputViewData">FormLayoutViewData containing changes to save. (_MANDATORY_)</param>
        /// <param name="filter">No filters used in this method.</param>
        /// <returns>null</returns>
        public ViewData SaveLayout(RiaSession session, object contextEntity, FormLayoutViewData inputViewData, IEnumerable<RiaFilter.Filter> filter)
        {
            // Only a Form can take a saved layout; a FormRevision is rejected here, so revisions
            // are read-only through this service.
            if ((contextEntity as Form) == null)
            {
                throw new ArgumentException("contextEntity must be a Form.", "contextEntity");
            }

            // Assigning FormLayout only changes the entity in memory; this method does not commit
            // anything itself.
            var form = (Form)contextEntity;

            // Serialize the form, and save it to db.
            form.FormLayout = inputViewData.Serialize(false);

            // Return null as this method don't have any output.
            return null;
        }
    }
}
