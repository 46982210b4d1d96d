/*
 * View model for the troubleshooting page, where the user types an optional message and submits it
 * as a report through the report engine. Submitting sets IsSubmitting, which changes the button
 * title and disables the command until the asynchronous report finishes. The result is handled
 * back on the captured synchronization context. A failure or cancellation shows an error text. A
 * success asks the owner to return to the main page with a success flag and clears the message.
 * Dispose cancels any report still in flight.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using miriNex.Setup.Diagnostic;
using miriNex.Setup.Globalization;

namespace miriNex.Setup.ViewModel.Pages
{
    public class TroubleshootingPageViewModel : ITroubleshootingPageViewModel
    {
        #region Attributes

        private readonly CancellationToken _cancellationToken;

        /// <summary>
        /// Created once per instance. Its token goes to every report call, and the source is
        /// cancelled only in Dispose.
        /// </summary>
        private readonly CancellationTokenSource _cancellationTokenSource;

        private readonly ISetupLogger _logger = SetupLoggerFactory.GetClassLogger("TroubleshootingPageViewModel");
        private readonly ISetupReportEngine _reportEngine;
        private string _errorMessage;

        private bool _isSubmitting;

        private string _message;
        #endregion

        #region Constructors

        public TroubleshootingPageViewModel(IProgressViewModel progressViewModel, ISetupReportEngine reportEngine)
        {
            _reportEngine = reportEngine;

            _cancellationTokenSource = new CancellationTokenSource();
            _cancellationToken = _cancellationTokenSource.Token;

            ProgressViewModel = progressViewModel;

            SubmitCommand = new RelayCommand(OnSubmit, () => !IsSubmitting);
            RequestMainPageCommand = new RelayCommand(RequestMainPage);

            // Initializes SubmitCommandTitle before any binding reads it.
            UpdateSubmitCommandTitle();
        }

        #endregion

        #region Properties

        private bool IsSubmitting
        {
            get { return _isSubmitting; }
            set
            {
                _isSubmitting = value;

                // The title and the command's enablement follow this flag, which blocks a second
                // submit while one is running.
                UpdateSubmitCommandTitle();

                ((RelayCommand)SubmitCommand).RaiseCanExecuteChanged();
            }
        }

        public string Message
        {
            get { return _message; }
            set
            {
                _message = value;

                RaisePropertyChanged(nameof(Message));
            }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            private set
            {
                _errorMessage = value;

                RaisePropertyChanged(nameof(ErrorMessage));
            }
        }

        public IProgressViewModel ProgressViewModel { get; }

        public string SubmitCommandTitle { get; private set; }

        public ICommand SubmitCommand { get; }

        public ICommand RequestMainPageCommand { get; }

        #endregion

        #region Events

        public event MainPageRequestedEventHandler MainPageRequested;

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region IPageViewModel

        /// <summary>
        /// Leaves IsSubmitting as it is, so a submit in progress keeps its busy state.
        /// </summary>
        public void Reset()
        {
            Message = null;
            ErrorMessage = null;

            UpdateSubmitCommandTitle();

            RaisePropertyChanged(string.Empty);
        }

        #endregion

        #region Methods

        private void RequestMainPage()
        {
            _logger.Info("User interaction - \"RequestMainPageCommand\"");

            // False means the main page opens without a success notification.
            MainPageRequested?.Invoke(false);
        }

        [MemberNotNull(nameof(SubmitCommandTitle))]
        private void UpdateSubmitCommandTitle()
        {
            SubmitCommandTitle = _isSubmitting ? Strings.Submitting : Strings.Submit;

            RaisePropertyChanged(nameof(SubmitCommandTitle));
        }
        private void OnSubmit()
        {
            _logger.Info("User interaction - \"SubmitCommand\"");

            IsSubmitting = true;
            ErrorMessage = null;

            // For the Message "disk full", the report text becomes "[Troubleshooting information]
            // - disk full". An empty or null message leaves only the prefix.
            var contentBuilder = new StringBuilder("[Troubleshooting information]");

            if (!string.IsNullOrEmpty(Message))
            {
                contentBuilder.Append(" - ");
                contentBuilder.Append(Message);
            }

            // The continuation runs on the synchronization context that is current at this call,
            // so OnSubmit must run on the UI thread for the property updates to land there.
            _reportEngine
                .TroubleshootAsync(contentBuilder.ToString(), _cancellationToken)
                .ContinueWith(task =>
                {
                    // Marks any exception as handled so it is not surfaced as unobserved. The
                    // fault is reported through the flag instead.
                    task.Exception?.Handle(_ => true);

                    // Cancellation, for example from Dispose, also counts as a failure.
                    SetSubmitResult(task.IsFaulted || task.IsCanceled);
                }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void SetSubmitResult(bool isFaulted)
        {
            IsSubmitting = false;

            if (isFaulted)
            {
                ErrorMessage = Strings.FailedToSubmitReport;

                return;
            }

            // The message is cleared only after a success. On failure it is kept so the user can
            // submit again.
            MainPageRequested?.Invoke(true);

            Message = null;
        }

        private void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region IDisposable

        public void Dispose()
        {
            _cancellationTokenSource.Cancel();
            _cancellationTokenSource.Dispose();
        }

        #endregion
    }
}
