/*
 * Builds a command whose work comes from two delegates. On execution, the first delegate receives
 * the context view model and returns the view model to move to. That result is handed to the
 * second delegate, which displays it. Every constructor passes a null execute action to the base
 * command, so the base Execute would do nothing; the Execute override here carries the behaviour.
 * Id, name, icon, help context and deviance entity id are stored by the base class.
 */
using System;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.RiaFramework.RiaViewModel.Commands
{
    public class DynamicProceedToNextViewCmd : DynamicViewModelCommand
    {
        #region Constructor

        public DynamicProceedToNextViewCmd()
        {
        }

        public DynamicProceedToNextViewCmd(String id, String name, Byte[] icon, Func<ViewModel, ViewModel> queryViewModelToProceed, Action<ViewModel> showView, Object helpContext = null) 
            : this(id, name, icon, queryViewModelToProceed, showView, null, helpContext)
        {
        }
        /// <summary>
        /// Byte-array icon form. Extension stays null on this path.
        /// </summary>
        public DynamicProceedToNextViewCmd(String id, String name, Byte[] icon, Func<ViewModel, ViewModel> queryViewModelToProceed, Action<ViewModel> showView, EntityId devianceEntityId, Object helpContext = null) : base(id, name, icon, null, devianceEntityId, helpContext)
        {
            this._queryViewModelToProceedAction = queryViewModelToProceed;
            this._showView = showView;
        }

        public DynamicProceedToNextViewCmd(String id, String name, String iconName, Func<ViewModel, ViewModel> queryViewModelToProceed, Action<ViewModel> showView, Object helpContext = null) 
            : this(id, name, iconName, queryViewModelToProceed, showView, null, null, helpContext)
        {
        }
        /// <summary>
        /// Icon-name form. The shorter icon-name overload chains here with a null deviance entity
        /// id and stereotype hierarchy. This is the only constructor that assigns Extension.
        /// </summary>
        public DynamicProceedToNextViewCmd(String id, String name, String iconName, Func<ViewModel, ViewModel> queryViewModelToProceed, Action<ViewModel> showView, EntityId devianceEntityId, String stereoTypeHierarchy = null, Object helpContext = null, IDynamicViewModelCommandExtensionBase extension = null) : base(id, name, null, iconName, devianceEntityId, stereoTypeHierarchy, helpContext)
        {
            this._queryViewModelToProceedAction = queryViewModelToProceed;
            this._showView = showView;
            this.Extension = extension;
        }
        #endregion

        /// <summary>
        /// The dynamic command extension that created this command, or null.
        /// </summary>
        public IDynamicViewModelCommandExtensionBase Extension { get; }

        #region Methods

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // A missing query delegate yields null here. ShowView then skips the display, so the
            // command ends quietly instead of throwing.
            ViewModel viewModelToProceed = this.QueryViewModelToProceedAction(contextViewModel);
            this.ShowView(viewModelToProceed);
        }

        /// <summary>
        /// Returns null when no query delegate was supplied.
        /// </summary>
        public ViewModel QueryViewModelToProceedAction(ViewModel contextViewModel)
        {
            if (this._queryViewModelToProceedAction != null)
            {
                return this._queryViewModelToProceedAction(contextViewModel);
            }
            return null;
        }

        public void ShowView(ViewModel viewModelToShow)
        {
            // Both checks matter. A null view model can come from a missing query delegate or from
            // one that returns null. A null show delegate turns the command into a query-only
            // action.
            if (viewModelToShow != null && this._showView != null)
            {
                this._showView(viewModelToShow);
            }
        }

        #endregion

        #region Fields
        private readonly Func<ViewModel, ViewModel> _queryViewModelToProceedAction;
        private readonly Action<ViewModel> _showView;

        #endregion
    }
}
