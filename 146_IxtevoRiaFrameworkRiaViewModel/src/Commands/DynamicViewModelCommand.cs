/*
 * Wraps a caller-supplied action as a view model command, together with its display data: an id, a
 * name, raw icon bytes or an icon name, an optional stereotype hierarchy, a deviance entity id and
 * a help context. There are two constructor families, one for byte-array icons and one for icon
 * names. In each family the shorter overload chains to the fuller one, passing null for the
 * omitted values. Execute forwards the context view model and view unchanged to the stored action.
 */
using System;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.RiaFramework.RiaViewModel.Commands
{
    public class DynamicViewModelCommand : ViewModelCommand<ViewModel>
    {
        #region Properties

        /// <summary>
        /// Held weakly so the command does not keep the help context alive. The reference is only
        /// created when a non-null context is passed in.
        /// </summary>
        private System.WeakReference<Object> _helpContext;

        public String Id { get; set; }
        public Object HelpContext
        { 
            get 
            {
                if (_helpContext == null)
                {
                    return null;
                }
                // TryGetTarget leaves obj null once the context has been collected, so the getter
                // returns null then as well as when no context was given.
                Object obj;
                _helpContext.TryGetTarget(out obj);
                return obj;
            }
        }
        /// <summary>
        /// A null name argument makes this fall back to the base class name.
        /// </summary>
        public override String Name { get { return _name ?? base.Name;  } }
        public String IconName { get { return _iconName ?? base.Name; } }
        public Byte[] Icon { get; set; }
        public String StereoTypeHierarchy { get { return _stereoTypeHierarchy; } }
        

        #endregion

        public DynamicViewModelCommand()
        {
        }

        public DynamicViewModelCommand(String id, String name, Byte[] icon, System.Action<ViewModel, Object> execute, Object helpContext = null) : this(id, name, icon, execute, null, helpContext)
        {
        }
        /// <summary>
        /// The byte-array icon constructor leaves the icon name and the stereotype hierarchy null.
        /// </summary>
        public DynamicViewModelCommand(String id, String name, Byte[] icon, System.Action<ViewModel, Object> execute, EntityId devianceEntityId, Object helpContext = null)
        {
            this.Id = id;

            if (helpContext != null)
            {
                _helpContext = new WeakReference<object>(helpContext);
            }

            this._name = name;

            this.Icon = icon;
            this._executeAction = execute;

            this._devianceEntityId = devianceEntityId;
        }

        public DynamicViewModelCommand(String id, String name, System.Action<ViewModel, Object> execute, String iconName, Object helpContext = null) : this(id, name, execute, iconName, null, null, helpContext)
        {
        }
        /// <summary>
        /// The icon-name constructor leaves Icon null.
        /// </summary>
        public DynamicViewModelCommand(String id, String name, System.Action<ViewModel, Object> execute, String iconName, EntityId devianceEntityId, String stereoTypeHierarchy = null, Object helpContext = null)
        {
            this.Id = id;

            if (helpContext != null)
            {
                _helpContext = new WeakReference<Object>(helpContext);
            }

            this._name = name;

            this._iconName = iconName;

            this._executeAction = execute;

            this._devianceEntityId = devianceEntityId;

            this._stereoTypeHierarchy = stereoTypeHierarchy;
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // A null action makes this a no-op. Subclasses built without an action, such as the
            // proceed-to-next-view command, override Execute instead.
            if (this._executeAction != null)
            {
                this._executeAction(contextViewModel, contextView);
            }
        }

        public EntityId DevianceEntityId
        {
            get { return this._devianceEntityId; }
        }

        /// <summary>
        /// These fields are assigned only in the constructors. The parameterless constructor leaves
        /// all of them null.
        /// </summary>
        private readonly System.Action<ViewModel, Object> _executeAction;
        private readonly EntityId _devianceEntityId;
        private readonly String _name, _iconName;
        private readonly String _stereoTypeHierarchy;
    }
}
