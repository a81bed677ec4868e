/*
 * Displays a process state element, with its name and its stereotype's name and id. The values can
 * be set only from within the assembly, through the internal setters, or by CopyFromViewData. The
 * class derives from ViewModel rather than ValidatingViewModel and has no validation and no
 * CopyToViewData, so data flows into it only. It observes its own entity and its stereotype
 * entity.
 */
namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels
{
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    [ViewModel(typeof(ProcessStateElementViewData))]
    public class ProcessStateElementViewModel : ViewModel
    {
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;

        public string Name
        {
            get
            {
                return this._name;
            }

            internal set
            {
                if (this._name != value)
                {
                    this._name = value;
                    this.FirePropertyChanged("Name");
                }
            }
        }

        public string StereoTypeName
        {
            get
            {
                return this._stereoTypeName;
            }

            internal set
            {
                if (this._stereoTypeName != value)
                {
                    this._stereoTypeName = value;
                    this.FirePropertyChanged("StereoTypeName");
                }
            }
        }

        public EntityId StereoTypeId
        {
            get
            {
                return this._stereoTypeId;
            }

            // No validation here. The notification fires only when the stereotype id changes
            // ignoring version; a version-only change is stored without notice.
            internal set
            {
                var oldValue = this._stereoTypeId;
                this._stereoTypeId = value;
                if ((oldValue == null && this._stereoTypeId != null)
                     || (oldValue != null && !oldValue.EqualsIgnoreVersion(this._stereoTypeId)))
                {
                    this.FirePropertyChanged("StereoTypeId");
                }
            }
        }

        /// <summary>
        /// Loads through the internal setters, so each real change raises its property
        /// notification.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ProcessStateElementViewData)viewData;
            this.Name = data.Name;
            this.StereoTypeName = data.StereoTypeName;
            this.StereoTypeId = data.StereoTypeId;
        }

        /// <summary>
        /// Yields the element's own id, then the stereotype id, each only if it is not null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }

            if (this.StereoTypeId != null)
            {
                yield return this.StereoTypeId;
            }
        }
    }
}
