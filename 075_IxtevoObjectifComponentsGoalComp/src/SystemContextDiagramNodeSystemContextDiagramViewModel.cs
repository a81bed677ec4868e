/*
 * Keeps a diagram's name, stereotype name and stereotype id in step with a
 * SystemContextDiagramNodeSystemContextDiagramViewData and reports which entities it depends on.
 * CopyFromViewData pushes each view-data value through an internal setter. Each setter raises
 * FirePropertyChanged only when the stored value really changes, so a refresh with identical data
 * produces no notifications. GetObservedEntityIds then exposes the view model's own id and the
 * stereotype id, which the copy step can replace.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    ///<summary>
    ///This is the view model of systemContextDiagramNodeSystemContextDiagramViewData.
    ///</summary>
    [ViewModel(typeof(SystemContextDiagramNodeSystemContextDiagramViewData))]
    public partial class SystemContextDiagramNodeSystemContextDiagramViewModel
        : ViewModel
    {
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        ///<summary>
        ///Name of the system context diagram.
        ///</summary>
        public string Name
        {
            get { return _name; }
            internal set
            {
                if(_name == value) return;
                _name = value;
                FirePropertyChanged("Name");
            }
        }

        ///<summary>
        ///Name of the stereo type of this diagram.
        ///</summary>
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            internal set
            {
                if(_stereoTypeName == value) return;
                _stereoTypeName = value;
                FirePropertyChanged("StereoTypeName");
            }
        }

        ///<summary>
        ///Id of the stereo type of this diagram.
        ///</summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            internal set
            {
                // The field is overwritten before the comparison, so an id that
                // EqualsIgnoreVersion treats as equal is still stored, just without a
                // notification. Going from null to an id notifies; going from null to null does
                // not.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                if ((oldValue == null && _stereoTypeId != null)
                    || (!(oldValue == null) && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // A view data of any other type makes this cast throw InvalidCastException before any
            // property is set.
            var concreteViewData = (SystemContextDiagramNodeSystemContextDiagramViewData)viewData;

            Name = concreteViewData.Name;
            StereoTypeName = concreteViewData.StereoTypeName;
            StereoTypeId = concreteViewData.StereoTypeId;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }
    }
}
