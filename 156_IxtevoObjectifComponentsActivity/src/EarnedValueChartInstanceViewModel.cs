/*
 * Presents an earned value chart instance by its name along with its stereotype id, name and
 * hierarchy, all loaded from EarnedValueChartInstanceViewData. Only Name and StereoTypeId are
 * written back by CopyToViewData, so the stereotype name and hierarchy flow one way. Each applied
 * change reruns Validate, but every check leaves its error null. The model observes its own id and
 * the stereotype id.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
    
    [ViewModelAttribute(typeof(EarnedValueChartInstanceViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class EarnedValueChartInstanceViewModel : ValidatingViewModel
    {

        private string _name;

        private string _stereoTypeName;

        private EntityId _stereoTypeId;

        private string _stereoTypeHierarchy;

        public EarnedValueChartInstanceViewModel()
        {}
        
        /// <summary>
        /// Property for property Name
        /// </summary>
        public string Name
        {
            get
            {
                return this._name;
            }

            set
            {
                // String comparison by value: an equal name returns early without validation or
                // notice.
                if (_name != value)
                {
                    this.OnPropertyChanging("Name");
                    this._name = value;
                    this.Validate();
                    this.FirePropertyChanged("Name");
                }

            }
        }
        
        /// <summary>
        /// Property for property StereoTypeName
        /// </summary>
        public string StereoTypeName
        {
            get
            {
                return this._stereoTypeName;
            }

            // Internal setter that raises neither OnPropertyChanging nor validation, only the
            // notice. CopyFromViewData is the caller in this class.
            internal set
            {
                if (_stereoTypeName != value)
                {
                    this._stereoTypeName = value;
                    this.FirePropertyChanged("StereoTypeName");
                }

            }
        }
        
        /// <summary>
        /// Property for property StereoTypeId
        /// </summary>
        public EntityId StereoTypeId
        {
            get
            {
                return this._stereoTypeId;
            }

            // The field is stored and validated on every call, but the notice fires only when the
            // id goes from null to non-null or EqualsIgnoreVersion reports a different id.
            set
            {
                //Get oldValue for check if something is different later on.
                EntityId oldValue = this._stereoTypeId;
                
                //Set new value for later call of validate
                this._stereoTypeId = value;

                this.Validate();
                
                if( (oldValue == null && this._stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(this._stereoTypeId)))
                {
                    this.FirePropertyChanged("StereoTypeId");
                }
            }
        }
        
        /// <summary>
        /// Runs four checks, none of which sets a message, so each call clears all four entries.
        /// </summary>
        protected override void Validate()
        {
            this.ValidateName();
            this.ValidateStereoTypeName();
            this.ValidateStereoTypeId();
            this.ValidateStereoTypeHierarchy();
        }
        
        private void ValidateName()
        {
            string validationError = null;

            this.SetValidationError("Name", validationError);
        }
        
        private void ValidateStereoTypeName()
        {
            string validationError = null;

            this.SetValidationError("StereoTypeName", validationError);
        }
        
        private void ValidateStereoTypeId()
        {
            string validationError = null;

            this.SetValidationError("StereoTypeId", validationError);
        }
        
        /// <summary>
        /// Each setter applies only values that differ. StereoTypeName is set through its internal
        /// setter, so it skips validation.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (EarnedValueChartInstanceViewData)viewData;
            Name = data.Name;
            StereoTypeName = data.StereoTypeName;
            StereoTypeId = data.StereoTypeId;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
        }
        
        /// <summary>
        /// Writes back only Name and StereoTypeId; StereoTypeName and StereoTypeHierarchy are not
        /// written.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (EarnedValueChartInstanceViewData)viewData;
            data.Name = Name;
            data.StereoTypeId = StereoTypeId;
        }
        
        /// <summary>
        /// Yields EntityId and then StereoTypeId, skipping either one when it is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if ( EntityId != null )
            {
                yield return EntityId;
            }

            if ( StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }
        
        /// <summary>
        /// Property for property StereoTypeHierarchy
        /// </summary>
        public string StereoTypeHierarchy
        {
            get
            {
                return this._stereoTypeHierarchy;
            }

            set
            {
                // Unlike StereoTypeName's setter, this one is public, raises OnPropertyChanging
                // and revalidates before notifying.
                if (_stereoTypeHierarchy != value)
                {
                    this.OnPropertyChanging("StereoTypeHierarchy");
                    this._stereoTypeHierarchy = value;
                    this.Validate();
                    this.FirePropertyChanged("StereoTypeHierarchy");
                }

            }
        }
        
        private void ValidateStereoTypeHierarchy()
        {
            string validationError = null;

            this.SetValidationError("StereoTypeHierarchy", validationError);
        }

    }
}
