/*
 * Minimal ICommand that forwards Execute to a delegate and asks an optional predicate for
 * CanExecute. The command parameter is ignored in both.
 */
using System;
using System.Windows.Input;

namespace miriNex.Setup.ViewModel
{
    internal class RelayCommand : ICommand
    {
        #region Attributes

        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        #endregion

        #region Constructors

        public RelayCommand(Action execute, Func<bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        #endregion

        #region ICommand

        void ICommand.Execute(object parameter)
        {
            _execute();
        }

        bool ICommand.CanExecute(object parameter)
        {
            bool result;

            // Without a predicate, the command can always execute.
            if (_canExecute == null)
            {
                result = true;
            }
            else
            {
                result = _canExecute();
            }

            return result;
        }

        public event EventHandler CanExecuteChanged;

        #endregion

        #region Methods

        /// <summary>
        /// The owner must call this whenever a value read by the predicate changes, because the
        /// command never raises CanExecuteChanged by itself.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion
    }
}
