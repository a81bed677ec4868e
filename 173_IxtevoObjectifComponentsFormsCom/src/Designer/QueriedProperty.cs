/*
 * Read-only pairing of a property name with a query property view model, both fixed by the
 * constructor; a default instance holds null for each.
 */
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer
{
    public struct QueriedProperty
    {
        private readonly string _propertyName;
        private readonly ViewModel _queryProperty;

        public QueriedProperty(string propertyName, ViewModel queryProperty)
        {
            _propertyName = propertyName;
            _queryProperty = queryProperty;
        }

        public string PropertyName
        {
            get { return this._propertyName; }
        }

        public ViewModel QueryProperty
        {
            get { return _queryProperty; }
        }
    }
}
