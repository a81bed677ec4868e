/*
 * Represents one project group row in the view-group dialog: a fixed name and a checkbox state,
 * both loaded from and written back to ViewGroupProjectGroupViewData. Changes to IsChecked raise
 * PropertyChanged, and the owning dialog listens for them.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels
{
    [ViewModel( typeof( ViewGroupProjectGroupViewData ) )]
	public class ViewGroupProjectGroupViewModel : ValidatingViewModel
	{
		private bool _isChecked;

		public bool IsChecked
		{
			get
			{
				return _isChecked;
			}
			set
			{
				// A notification is raised only on a real change, so the parent's handler does not
				// run when IsChecked is set to the same value.
				if ( _isChecked != value )
				{
				    var _ = _isChecked;
				    _isChecked = value;				    
				    Validate (  );
				    FirePropertyChanged ( nameof(IsChecked ));
				}
			}
		}

		protected override void Validate()
		{
			ValidateIsChecked();
		    ValidateName();
		}

		private void ValidateIsChecked()
		{
			string errorMessage = null;
			SetValidationError("IsChecked", errorMessage);
		}

		/// <summary>
		/// Name is loaded before IsChecked. If the parent has already subscribed, loading a
		/// different IsChecked value triggers the parent's handler.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var viewDataCast = (ViewGroupProjectGroupViewData) viewData;
		    Name = viewDataCast.Name;
            IsChecked = viewDataCast.IsChecked;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var viewDataCast = (ViewGroupProjectGroupViewData) viewData;
			viewDataCast.IsChecked = IsChecked;
		    viewDataCast.Name = Name;
		}

        protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if(EntityId != null)
			{
				yield return EntityId;
			}
		}

        private string _name;

	    private void ValidateName()
	    {
            string errorMessage = null;
            SetValidationError("Name", errorMessage);
        }

	    public string Name
	    {
	        get
	        {
	            return _name;
	        }
	        // Code outside this assembly can read the name but cannot change it.
	        internal set
	        {
	            if (_name != value)
	            {
	                _name = value;
                    FirePropertyChanged(nameof(Name));
                }
	        }
	    }
	}
}
