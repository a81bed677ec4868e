/*
 * Designer view model for a placeholder control in the arrangement toolbox group, holding no state
 * of its own beyond its base control view model. It starts invisible and hands validation and view
 * data copying to the base class. For observation it reports its own entity id ahead of the base
 * ids. It also supplies two fixed lists of property names: those marked as hidden and the
 * inherited layout properties offered as frequently used.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using CoreViewDatas = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
    /// <summary>
    /// Control type for container placeholders.
    /// </summary>
    [ViewModel(typeof(FormControlPlaceholderViewData))]
    [Designer.FormControl(Designer.UsabilityKind.Enabled, long.MaxValue, null, Designer.ToolboxGroupKind.Arrangement,
        null, Designer.FormControlContextAvailabilityKind.All, FormControlSupportedUsageKind.EditElementProperties)]
    public class FormControlPlaceholderViewModel : FormControlViewModel
    {
        public FormControlPlaceholderViewModel()
        {
            // Every new placeholder starts with IsVisible false; IsVisible is also one of the
            // names in HiddenProperties below.
            this.IsVisible = false;
        }
        
        /// <summary>
        /// Validates this element
        /// </summary>
        protected override void Validate()
        {
            base.Validate();
        }

        /// <see cref="ViewModel.CopyFromViewData"/>
        protected override void CopyFromViewData(ViewData viewData)
        {
            base.CopyFromViewData(viewData);
            var concreteViewData = (FormControlPlaceholderViewData)viewData;
        }

        /// <see cref="ViewModel.CopyToViewData"/>
        protected override void CopyToViewData(ViewData viewData)
        {
            base.CopyToViewData(viewData);
            var concreteViewData = (FormControlPlaceholderViewData)viewData;
        }

        /// <see cref="ViewModel.GetObservedEntityIds"/>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Lazy iterator: nothing runs until the sequence is enumerated. The placeholder's own
            // EntityId comes first and is skipped when null, followed by every id the base class
            // yields.
            if (this.EntityId != null) yield return this.EntityId;
            foreach (var id in base.GetObservedEntityIds()) yield return id;
        }

        /// <summary>
        /// Returns a list of all the hidden properties.
        /// </summary>
        internal override List<string> HiddenProperties
        {
            get
            {
                // A fresh list is built on each read, so a caller that adds or removes entries
                // does not change what the next caller gets.
                return new List<string>()
                {
                    "IsEnabled",
                    "IsVisible",
                    "ToolTip",
                };
            }
        }

        /// <summary>
        /// Returns a list of all the properties which come from the base class and are frequently used.
        /// </summary>
        internal override List<string> FrequentlyUsedPropertiesFromBaseClass
        {
            get
            {
                // Only the inherited size, sizing and alignment names are listed; like
                // HiddenProperties, a new list is returned on every read.
                return new List<string>()
                {
                    "Width"
                    , "Height"
                    , "HorizontalAlignment"
                    , "HorizontalSizing"
                    , "VerticalAlignment"
                    , "VerticalSizing"
                };
            }
        }
    }

}
