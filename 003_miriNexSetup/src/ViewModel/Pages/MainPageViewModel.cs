/*
 * View model for the main page: it exposes a launch command that is enabled through CanLaunch,
 * plus launch text and a description for display. Executing the command logs the interaction and
 * raises Launch for whoever subscribed. Reset disables launching and tells the view and the
 * command to read every value again.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using miriNex.Setup.Diagnostic;

namespace miriNex.Setup.ViewModel.Pages
{
    public class MainPageViewModel : IMainPageViewModel
    {
        #region Attributes

        private readonly ISetupLogger _logger = SetupLoggerFactory.GetClassLogger("MainPageViewModel");

        private bool _canLaunch;
        private string _launchDescription;
        private string _launchText;
        #endregion

        #region Constructors

        public MainPageViewModel(IProgressViewModel progressViewModel)
        {
            ProgressViewModel = progressViewModel;

            // The command asks CanLaunch each time the view queries CanExecute. It must exist
            // before Reset runs, because Reset casts it to RelayCommand.
            LaunchCommand = new RelayCommand(ExecuteLaunch, () => CanLaunch);

            Reset();
        }

        #endregion

        #region Properties

        public IProgressViewModel ProgressViewModel { get; }

        public ICommand LaunchCommand { get; }

        public bool CanLaunch
        {
            get { return _canLaunch; }
            set
            {
                _canLaunch = value;

                // The command is notified too, so a bound button is enabled or disabled at once.
                RaisePropertyChanged();
                ((RelayCommand)LaunchCommand).RaiseCanExecuteChanged();
            }
        }

        public string LaunchText
        {
            get { return _launchText; }
            set
            {
                _launchText = value;

                RaisePropertyChanged();
            }
        }

        public string LaunchDescription
        {
            get { return _launchDescription; }
            set
            {
                _launchDescription = value;

                RaisePropertyChanged();
            }
        }

        #endregion

        #region Events

        public event Action Launch;

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region IPageViewModel

        public void Reset()
        {
            // Writes the field rather than the property, so notification happens once below.
            // LaunchText and LaunchDescription keep their values.
            _canLaunch = false;

            // An empty property name signals that all properties changed.
            RaisePropertyChanged(string.Empty);
            ((RelayCommand)LaunchCommand).RaiseCanExecuteChanged();
        }

        #endregion

        #region Methods

        private void ExecuteLaunch()
        {
            _logger.Info("User interaction - \"Start MiriNex\"");

            // With no subscribers, a click only logs.
            Launch?.Invoke();
        }

        private void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
