/*
 * Represents one variation offered in a target selection dialog, carrying its name, id, stereotype
 * name and variation point name and mirroring SelectTargetDialogVariationViewData. Every setter
 * runs Validate across all four properties before notifying, so validation stays in step with the
 * latest value. String setters skip unchanged values. The id setter always stores and validates,
 * and uses a version-insensitive comparison only to decide whether to notify. The variation's id
 * is observed along with the view model's own id.
 */
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(SelectTargetDialogVariationViewData))]
    public class SelectTargetDialogVariationViewModel
        : ValidatingViewModel
    {
        private string _name;
        private EntityId _variationId;
        private string _stereoTypeName;
        private string _variationPointName;

        public SelectTargetDialogVariationViewModel()
        { }

        public string Name
        {
            get { return _name; }

            set
            {
                // Ordinal, case-sensitive comparison; repeating the current name does nothing.
                if ( _name != value)
                {
                    string oldValue = _name;

                    _name = value;

                    Validate();

                    FirePropertyChanged( "Name");
                }
            }
        }

        public EntityId VariationId
        {
            get { return _variationId; }

            set
            {
                // Unlike the string setters, assignment and validation happen on every call; the
                // old value only gates the event below.
                EntityId oldValue = _variationId;

                _variationId = value;
                Validate();

                // Example: old null, new id V gives an event; old V at version 3, new V at version
                // 4 gives none; null to null gives none.
                if (    (oldValue  == null && _variationId != null)
                     || (oldValue  != null && ! oldValue.EqualsIgnoreVersion( _variationId))
                   )
                {
                    FirePropertyChanged( "VariationId");
                }
            }
        }

        //--------------------------------------------------------------------
        protected override void Validate()
        {
            // The checks run in property declaration order: name, id, stereotype name, variation
            // point name.
            ValidateName();
            ValidateVariationId();
            ValidateStereoTypeName();
            ValidateVariationPointName();
        }

        //--------------------------------------------------------------------

        
        private void ValidateName()
        {
            string validationError = null;


            SetValidationError( "Name", validationError);
        }



        //--------------------------------------------------------------------

        private void ValidateVariationId()
        {
            string validationError = null;


            SetValidationError( "VariationId", validationError);
        }


        //--------------------------------------------------------------------
        // Copy data
        //--------------------------------------------------------------------
        protected override void CopyFromViewData( ViewData viewData)
        {
            SelectTargetDialogVariationViewData data
                = ( SelectTargetDialogVariationViewData) viewData;

            
            // Each assignment goes through its setter, so loading can run Validate up to four
            // times, once per changed field.
            Name = data.Name;
            VariationId = data.VariationId;
            StereoTypeName = data.StereoTypeName;
            VariationPointName = data.VariationPointName;
        }

        //--------------------------------------------------------------------
        protected override void CopyToViewData( ViewData viewData)
        {
            SelectTargetDialogVariationViewData data
                = ( SelectTargetDialogVariationViewData) viewData;

            
            data.Name = Name;
            // The id is written back as held, including its version.
            data.VariationId = VariationId;
            data.StereoTypeName = StereoTypeName;
            data.VariationPointName = VariationPointName;
        }
        //--------------------------------------------------------------------
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Zero, one or two ids: the view model's own id and the variation's id, each only when
            // non-null.
            if( EntityId != null)
            {
                yield return EntityId;
            }
            if( VariationId != null)
            {
                yield return VariationId;
            }

        }

        //--------------------------------------------------------------------

        public string StereoTypeName
        {
            get { return _stereoTypeName; }

            set
            {
                if ( _stereoTypeName != value)
                {
                    string oldValue = _stereoTypeName;

                    _stereoTypeName = value;

                    Validate();

                    FirePropertyChanged( "StereoTypeName");
                }
            }
        }
        
        private void ValidateStereoTypeName()
        {
            string validationError = null;


            SetValidationError( "StereoTypeName", validationError);
        }

        //--------------------------------------------------------------------

        public string VariationPointName
        {
            get { return _variationPointName; }

            set
            {
                // Same pattern as the other string setters: equal values return early, otherwise
                // store, validate, notify.
                if ( _variationPointName != value)
                {
                    string oldValue = _variationPointName;

                    _variationPointName = value;

                    Validate();

                    FirePropertyChanged( "VariationPointName");
                }
            }
        }
        
        private void ValidateVariationPointName()
        {
            string validationError = null;


            SetValidationError( "VariationPointName", validationError);
        }
    }
}
