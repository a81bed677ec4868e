/*
 * Holds the dialog's Name and its assigned project view model; each setter validates and raises
 * PropertyChanged only when the value changes.
 */
using log4net;
using System.Linq.Expressions;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;


using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    [ViewModel(typeof(ValueStreamBudgetDialogViewData))]
    public partial class ValueStreamBudgetDialogViewModel : ValidatingViewModel
    {
        private string _name;

        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                // Strings compare by value, so assigning equal text skips validation and
                // notification.
                if(_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged( "Name" );
                }
            }
        }

        private ValueStreamBudgetDialogProjectViewModel _valueStreamProject;

        public ValueStreamBudgetDialogProjectViewModel ValueStreamProject
        {
            get
            {
                return _valueStreamProject;
            }

            set
            {
                // Compared by reference, so assigning the same instance does nothing. A new
                // non-null project gets this view model as its parent, while the old project's
                // parent link is left as it was.
                if(!ReferenceEquals(_valueStreamProject, value))
                {
                    _valueStreamProject = value;
                    if(_valueStreamProject != null)
                    {
                        _valueStreamProject.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged( "ValueStreamProject" );
                }
            }
        }
    }
}
