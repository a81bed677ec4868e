using System;
using System.ComponentModel;
using System.Windows.Input;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore
{
    /// <summary>
    /// A command that runs its work on a background thread and hands the result to the completed
    /// callback on the thread that executed it (the UI thread for a bound command).
    /// </summary>
    public class AsyncBackgroundCommand<TParameter, TResult> : ICommand
    {
        private readonly Func<TParameter, TResult> _execute;
        private readonly Action<TResult> _completed;
        private readonly Func<TParameter, bool> _canExecute;
        private readonly bool _showWaitCursor;

        /// <param name="showWaitCursor">Shows the wait cursor from Execute until the completed callback has run.</param>
        public AsyncBackgroundCommand(Func<TParameter, TResult> execute, Action<TResult> completed = null, Func<TParameter, bool> canExecute = null, bool showWaitCursor = false)
        {
            _execute = execute;
            _completed = completed;
            _canExecute = canExecute;
            _showWaitCursor = showWaitCursor;
        }

        /// <summary>
        /// True from Execute until the completed callback has run.
        /// </summary>
        public bool IsWorking { get; private set; }

        /// <summary>
        /// True when the last run threw; the completed callback then gets the default result.
        /// </summary>
        public bool HasErrors { get; private set; }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute((TParameter)parameter);
        }

        public void Execute(object parameter)
        {
            var argument = (TParameter)parameter;
            IsWorking = true;
            HasErrors = false;
            if (_showWaitCursor)
            {
                Mouse.OverrideCursor = Cursors.Wait;
            }

            var worker = new BackgroundWorker();
            worker.DoWork += (sender, e) => e.Result = _execute(argument);
            worker.RunWorkerCompleted += (sender, e) =>
            {
                HasErrors = e.Error != null;
                var result = HasErrors ? default(TResult) : (TResult)e.Result;
                try
                {
                    _completed?.Invoke(result);
                }
                finally
                {
                    IsWorking = false;
                    if (_showWaitCursor)
                    {
                        Mouse.OverrideCursor = null;
                    }
                    CommandManager.InvalidateRequerySuggested();
                }
            };
            worker.RunWorkerAsync();
        }
    }
}
