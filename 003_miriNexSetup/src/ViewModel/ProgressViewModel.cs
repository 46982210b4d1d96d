/*
 * Tracks the progress shown while setup runs: the current action title, step text, a progress
 * range and value, a state and an error text. Setup work reports through BeginAction, UpdateAction
 * and EndAction, or through SetProgress, and these calls take effect only while State is Progress.
 * HandleCancelling moves the state to Cancelling, and HandleResult moves it to Completed or an
 * error state. After that, progress calls are ignored until Reset puts the model back to Progress.
 * Every setter raises PropertyChanged for its property. BeginAction, UpdateAction, EndAction and
 * both Handle methods also raise ProgressChanged as a coarse signal.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using miriNex.Setup.Diagnostic;
using miriNex.Setup.Errors;
using miriNex.Setup.Globalization;

namespace miriNex.Setup.ViewModel
{
    public class ProgressViewModel : IProgressViewModel, INotifyPropertyChanged
    {
        #region Attributes

        private readonly ISetupLogger _logger = SetupLoggerFactory.GetClassLogger("ProgressViewModel");
        private readonly string _productName;

        private string _action;
        private int _actionProgressMaximum;
        private int _actionProgressMinimum;
        private int _actionProgressValue;
        private string _actionStep;
        private string _errorText;
        /// <summary>
        /// True only when the current action was begun with a positive tick count. It decides
        /// whether UpdateAction and EndAction move the value.
        /// </summary>
        private bool _isActualActionWithProgress;
        private SetupState _state;

        #endregion

        #region Constructors

        public ProgressViewModel(string productName)
        {
            _productName = productName;

            Reset();
        }

        #endregion

        #region Properties

        /// <summary>
        /// State changes only through HandleCancelling, HandleResult and Reset.
        /// </summary>
        public SetupState State
        {
            get { return _state; }
            private set
            {
                _state = value;

                RaisePropertyChanged();
            }
        }

        public string Action
        {
            get { return _action; }
            private set
            {
                // Equal values are skipped, so unchanged text raises no notification. The step and
                // range setters use the same guard.
                if (_action == value)
                {
                    return;
                }

                _action = value;

                RaisePropertyChanged();
            }
        }

        public string ActionStep
        {
            get { return _actionStep; }
            private set
            {
                if (_actionStep == value)
                {
                    return;
                }

                _actionStep = value;

                RaisePropertyChanged();
            }
        }

        public int ActionProgressMinimum
        {
            get { return _actionProgressMinimum; }
            private set
            {
                if (_actionProgressMinimum == value)
                {
                    return;
                }

                _actionProgressMinimum = value;

                RaisePropertyChanged();
            }
        }

        public int ActionProgressMaximum
        {
            get { return _actionProgressMaximum; }
            private set
            {
                if (_actionProgressMaximum == value)
                {
                    return;
                }

                _actionProgressMaximum = value;

                RaisePropertyChanged();
            }
        }

        public int ActionProgressValue
        {
            get { return _actionProgressValue; }
            private set
            {
                if (_actionProgressValue == value)
                {
                    return;
                }

                _actionProgressValue = value;

                RaisePropertyChanged();
            }
        }

        public string ErrorText
        {
            get { return _errorText; }
            private set
            {
                _errorText = value;

                RaisePropertyChanged();
            }
        }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Events

        public event Action ProgressChanged;

        #endregion

        #region Methods

        public void BeginAction(string actionTitle, int totalTicks)
        {
            _logger.Info($"Started method: BeginAction, actionTitle: {actionTitle}");

            // it's a bit of a hack to make cancellations work
            if (State != SetupState.Progress)
            {
                return;
            }

            Action = actionTitle;
            ActionStep = string.Empty;

            _isActualActionWithProgress = false;

            // With zero or negative ticks, the earlier range and value are left as they are, and
            // later updates change only the step text.
            if (totalTicks > 0)
            {
                // Example: BeginAction("Copy", 10) gives a range of 0 to 10 at value 0. Three
                // UpdateAction calls of 2 ticks each bring it to 6, and EndAction jumps it to 10.
                ActionProgressValue = 0;
                ActionProgressMinimum = 0;
                ActionProgressMaximum = totalTicks;
                _isActualActionWithProgress = true;
            }

            RaiseProgressChanged();

            _logger.Info($"Exit from method: BeginAction, actionTitle: {actionTitle}");
        }

        public void UpdateAction(string stepTitle, int incrementTicks)
        {
            _logger.Info($"Started method: UpdateAction, stepTitle: {stepTitle}");

            // it's a bit of a hack to make cancellations work
            if (State != SetupState.Progress)
            {
                return;
            }

            ActionStep = stepTitle;

            if (_isActualActionWithProgress)
            {
                // Checked arithmetic throws OverflowException instead of wrapping past
                // int.MaxValue.
                ActionProgressValue = checked(ActionProgressValue + incrementTicks);
            }

            RaiseProgressChanged();

            _logger.Info($"Exit from method: UpdateAction, stepTitle: {stepTitle}");
        }

        public void EndAction()
        {
            _logger.Info("Started method: EndAction");

            // it's a bit of a hack to make cancellations work
            if (State != SetupState.Progress)
            {
                return;
            }

            if (_isActualActionWithProgress)
            {
                // Fills the bar even when the step increments did not reach the maximum.
                ActionProgressValue = ActionProgressMaximum;
            }

            RaiseProgressChanged();

            _logger.Info("Exit from method: EndAction");
        }

        public void SetProgress(string action, string actionStep, int progressMaximum, int progressValue)
        {
            _logger.Info($"Started method: SetProgress, action: {action}");

            // it's a bit of a hack to make cancellations work
            if (State != SetupState.Progress)
            {
                return;
            }

            // Sets the whole display in one call, with the range fixed to start at 0. It leaves
            // _isActualActionWithProgress untouched and does not raise ProgressChanged.
            Action = action;
            ActionStep = actionStep;
            ActionProgressMinimum = 0;
            ActionProgressMaximum = progressMaximum;
            ActionProgressValue = progressValue;

            _logger.Info($"Exit from method: SetProgress, action: {action}");
        }

        public void HandleCancelling()
        {
            _logger.Info("Started method: HandleCancelling");

            // Runs without the Progress check. Once State is Cancelling, every progress method
            // above returns early.
            Action = Strings.Action_Cancelling;
            ActionStep = string.Empty;
            State = SetupState.Cancelling;

            RaiseProgressChanged();

            _logger.Info("Exit from method: HandleCancelling");
        }

        public void HandleResult(SetupError error)
        {
            _logger.Info("Started method: HandleResult");

            // Success and cancellation both end in Completed but differ in the bar: it is full for
            // success and back at the minimum for a cancel.
            if (error == SetupError.None)
            {
                Action = Strings.Action_Completed;
                ActionStep = string.Empty;
                ActionProgressValue = ActionProgressMaximum;
                State = SetupState.Completed;
            }
            else if (error == SetupError.Cancelled)
            {
                Action = Strings.Action_Canceled;
                ActionStep = string.Empty;
                ActionProgressValue = ActionProgressMinimum;
                State = SetupState.Completed;
            }
            else
            {
                // Any other error leaves action and progress as they were. It only sets the
                // message, formatted with the product name, and the state chosen by IsFatal.
                ErrorText = error.Format(_productName);
                State = error.IsFatal ? SetupState.FatalError : SetupState.RecoverableError;
            }

            RaiseProgressChanged();

            _logger.Info("Exit from method: HandleResult");
        }

        public void Reset()
        {
            _logger.Info("Started method: Reset");

            // Fields are written directly to avoid one notification per property, and the single
            // empty-name notification below refreshes them all. The range returns to 0 to 100 and
            // State to Progress, so progress calls work again.
            _action = string.Empty;
            _actionStep = string.Empty;
            _actionProgressMinimum = 0;
            _actionProgressMaximum = 100;
            _actionProgressValue = 0;
            _state = SetupState.Progress;
            _errorText = string.Empty;
            _isActualActionWithProgress = false;

            RaisePropertyChanged(string.Empty);

            _logger.Info("Exit from method: Reset");
        }

        private void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// ProgressChanged carries no data, so handlers read the properties they need.
        /// </summary>
        private void RaiseProgressChanged()
        {
            ProgressChanged?.Invoke();
        }

        #endregion
    }
}
