/*
 * Holds a name and a value string for one static property, copied from a typed view data object.
 * Each internal setter raises a change notification only when the new string differs from the
 * stored one. CopyFromViewData feeds both setters, and GetObservedEntityIds reports this model's
 * own EntityId when it has one.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using System.Collections.Generic;

    [ViewModel(typeof(ElementStaticPropertyViewData))]
    public class ElementStaticPropertyViewModel : ViewModel
    {
        #region Constructors

        public ElementStaticPropertyViewModel()
        {
        }
        #endregion Constructors
        #region Property ValueAsString

        private string _valueAsString;

        public string ValueAsString
        {
            get { return _valueAsString; }
            internal set
            {
                // Strings compare by value, so assigning equal text again, or null over null,
                // raises no notification.
                if (_valueAsString != value)
                {
                    _valueAsString = value;

                    FirePropertyChanged("ValueAsString");
                }
            }
        }
        #endregion
        #region Property Name

        private string _name;

        public string Name
        {
            get { return _name; }
            internal set
            {
                if (_name != value)
                {
                    _name = value;

                    FirePropertyChanged("Name");
                }
            }
        }

        #endregion
        protected override void CopyFromViewData(RiaFramework.RiaViewData.ViewData viewData)
        {
            // The cast throws InvalidCastException for any other view data type, so only
            // ElementStaticPropertyViewData may be passed in.
            var typedViewData = (ElementStaticPropertyViewData)viewData;

            this.ValueAsString = typedViewData.ValueAsString;
            this.Name = typedViewData.Name;
        }


        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            // When there is no EntityId the sequence is empty rather than holding a null element.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
