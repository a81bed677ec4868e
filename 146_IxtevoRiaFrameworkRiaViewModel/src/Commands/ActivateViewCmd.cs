/*
 * Opens the TViewModel for the context's entity, reusing an instance the ViewModelFactory already
 * holds when one is found. QueryViewModel builds the lookup key and then either refreshes the
 * cached instance or queries a fresh one from the context. Execute hands the result to the view
 * service's Activate.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System;



namespace Ixtevo.RiaFramework.RiaViewModel.Commands
{
    public class ActivateViewCmd<TContextViewModel, TViewModel> : ViewModelCommand<TContextViewModel>
        where TContextViewModel : ViewModel
        where TViewModel : ViewModel, new()
    {

        protected virtual int ViewModelQueryDepth { get { return 0; } }
        protected virtual bool RefreshExisting { get { return true; } }
        protected virtual bool AsyncRefresh { get { return true; } }

        public override bool CanExecute(TContextViewModel contextViewModel)
        {
            return contextViewModel != null && base.CanExecute(contextViewModel);
        }
        public override void Execute(TContextViewModel contextViewModel, object contextView)
        {
            ViewModelService.ViewService.Activate(QueryViewModel(contextViewModel));
        }
        public virtual TViewModel QueryViewModel(TContextViewModel contextViewModel)
        {
            // The key pairs the ViewDataType declared on TViewModel's ViewModelAttribute with the
            // context's EntityId, so the lookup targets this entity and this kind of view data.
            ViewDataId viewDataId = new ViewDataId(ViewModelAttribute.GetFromType(typeof(TViewModel)).ViewDataType,
                                                    contextViewModel.EntityId);
            TViewModel viewModelToActivate;

            if (ViewModelFactory.TryGetViewModel(null, viewDataId, out viewModelToActivate))
            {
                if (RefreshExisting)
                {
                    // A found instance is refreshed with depth Int32.MaxValue, not
                    // ViewModelQueryDepth, so the depth setting applies only to a newly queried
                    // instance.
                    ViewModelService.RefreshViewModel(viewModelToActivate, Int32.MaxValue, AsyncRefresh);
                }
            }
            else
            {

                viewModelToActivate = ViewModelService.QueryViewModel<TViewModel>(contextViewModel, ViewModelQueryDepth);
            }

            return viewModelToActivate;
        }
    }
}
