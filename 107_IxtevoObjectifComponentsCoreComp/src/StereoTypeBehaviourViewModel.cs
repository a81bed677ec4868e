/*
 * Holds one optional BehaviourContextStereoTypeViewModel child, mirrored to and from a
 * StereoTypeBehaviourViewData. The setter, AddChild and CopyFromViewData each attach the child
 * with this model as its parent. GetChildren reports the child only when one is set.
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
    /// View model of a StereoTypeBehaviourViewData: its values, copied from and to the view data, with a change
    /// notice for each property that changes.
    /// </summary>
    [ViewModel(typeof(StereoTypeBehaviourViewData))]
    public partial class StereoTypeBehaviourViewModel : ViewModel
    {

        private BehaviourContextStereoTypeViewModel _stereoType;
        public BehaviourContextStereoTypeViewModel StereoType
        {
            get { return _stereoType; }
            set
            {
                // Compares by reference, so assigning the same instance does nothing. A different
                // instance gets this model as its parent before the notice fires, and null clears
                // the child without parenting anything.
                if (!ReferenceEquals(_stereoType, value))
                {
                    _stereoType = value;
                    _stereoType?.SetParentViewModel(this);
                    FirePropertyChanged(nameof(StereoType));
                }
            }
        }

        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();
            // A missing stereotype is left out, so the child list never holds null.
            if (_stereoType != null)
                result.Add(_stereoType);
            return result;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(StereoType):
                    // Stores straight into the field, skipping the setter, so no change notice
                    // fires on this path.
                    _stereoType = (BehaviourContextStereoTypeViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    return;
            }

            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (StereoTypeBehaviourViewData)viewData;
            // Null data clears the child. Otherwise ViewModelFactory.GetOrCreate supplies the
            // model for data.StereoType, and the setter attaches it.
            StereoType = data.StereoType != null ? ViewModelFactory.GetOrCreate<BehaviourContextStereoTypeViewModel>(this, data.StereoType) : null;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (StereoTypeBehaviourViewData)viewData;
            // With no child, null is written to the data.
            data.StereoType = StereoType?.GetViewData<BehaviourContextStereoTypeViewData>();
        }
    }
}
