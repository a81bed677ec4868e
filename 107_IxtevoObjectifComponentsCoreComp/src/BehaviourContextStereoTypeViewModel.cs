/*
 * Keeps Name and HierarchicalSuperStereotypeId as the model's whole state. CopyFromViewData fills
 * them through their setters, so a reload fires notices only for values that differ.
 * CopyToViewData writes the current values back without comparison.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// View model of a BehaviourContextStereoTypeViewData: its values, copied from and to the view data, with a change
    /// notice for each property that changes.
    /// </summary>
    [ViewModel(typeof(BehaviourContextStereoTypeViewData))]
    public partial class BehaviourContextStereoTypeViewModel : ViewModel
    {

        private string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                // Strings compare by value: setting the same text again raises no notice, and null
                // to null counts as equal.
                if (!Equals(_name, value))
                {
                    _name = value;
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        private string _hierarchicalSuperStereotypeId;
        public string HierarchicalSuperStereotypeId
        {
            get { return _hierarchicalSuperStereotypeId; }
            set
            {
                if (!Equals(_hierarchicalSuperStereotypeId, value))
                {
                    _hierarchicalSuperStereotypeId = value;
                    FirePropertyChanged(nameof(HierarchicalSuperStereotypeId));
                }
            }
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // Any other view-data type fails this cast with an InvalidCastException.
            var data = (BehaviourContextStereoTypeViewData)viewData;
            Name = data.Name;
            HierarchicalSuperStereotypeId = data.HierarchicalSuperStereotypeId;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (BehaviourContextStereoTypeViewData)viewData;
            data.Name = Name;
            data.HierarchicalSuperStereotypeId = HierarchicalSuperStereotypeId;
        }
    }
}
