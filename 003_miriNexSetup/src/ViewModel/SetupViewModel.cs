/*
 * Top-level view model for the setup window. It owns the main and troubleshooting page view
 * models, shares one progress view model between them, and switches which page is shown.
 * EnableLaunch and DisableLaunch push launch availability into the main page, whose Launch event
 * is exposed as this class's own. When the troubleshooting page asks for the main page, the switch
 * happens at once and an optional success notification is shown briefly after a delay. Dispose
 * unhooks from the troubleshooting page and disposes it, which cancels a pending report.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using miriNex.Setup.Diagnostic;
using miriNex.Setup.Extensions;
using miriNex.Setup.ViewModel.Pages;

namespace miriNex.Setup.ViewModel
{
    public class SetupViewModel : ISetupViewModel
    {
        #region Attributes

        private readonly ISetupLogger _logger = SetupLoggerFactory.GetClassLogger("SetupViewModel");
        private readonly MainPageViewModel _mainPageViewModel;
        private readonly IProgressViewModel _progressViewModel;
        private readonly TroubleshootingPageViewModel _troubleshootingPageViewModel;

        private bool _canClose;
        private IPageViewModel _selectedPageViewModel;
        private bool _showSuccessNotification;

        #endregion

        #region Constructors

        public SetupViewModel(string title, IProgressViewModel progressViewModel, ISetupReportEngine reportEngine)
        {
            _progressViewModel = progressViewModel;

            Title = title;

            ToggleTroubleshootingPageCommand = new RelayCommand(ToggleTroubleshootingPage);

            // Both pages receive the same progress view model, so they show the same progress
            // state.
            _mainPageViewModel = new MainPageViewModel(_progressViewModel);
            _troubleshootingPageViewModel = new TroubleshootingPageViewModel(_progressViewModel, reportEngine);

            _selectedPageViewModel = _mainPageViewModel;

            // Reset runs only after the child view models exist, because it resets each of them.
            Reset();

            _troubleshootingPageViewModel.MainPageRequested += OnMainPageRequested;
        }

        #endregion

        #region Properties

        public string Title { get; }

        public bool ShowSuccessNotification
        {
            get { return _showSuccessNotification; }
            private set
            {
                if (_showSuccessNotification == value)
                {
                    return;
                }

                _showSuccessNotification = value;

                RaisePropertyChanged();
            }
        }

        public ICommand ToggleTroubleshootingPageCommand { get; }

        public IPageViewModel SelectedPageViewModel
        {
            get { return _selectedPageViewModel; }
            set
            {
                _selectedPageViewModel = value;

                RaisePropertyChanged();
            }
        }

        public bool CanClose
        {
            get { return _canClose; }
            set
            {
                _canClose = value;

                RaisePropertyChanged();
            }
        }

        #endregion

        #region Methods

        public void Reset()
        {
            // Written to the field so the single empty-name notification below covers it. Reset
            // does not change the selected page.
            _canClose = true;

            _progressViewModel.Reset();
            _mainPageViewModel.Reset();
            _troubleshootingPageViewModel.Reset();

            RaisePropertyChanged(string.Empty);
        }

        public void EnableLaunch(string title, string description)
        {
            // Text is set before CanLaunch, so the button shows the new wording by the time it
            // becomes enabled.
            _mainPageViewModel.LaunchText = title;
            _mainPageViewModel.LaunchDescription = description;
            _mainPageViewModel.CanLaunch = true;
        }

        public void DisableLaunch()
        {
            _mainPageViewModel.CanLaunch = false;
        }

        #endregion

        #region Event handlers

        private void OnMainPageRequested(bool showSuccessNotification)
        {
            SelectedPageViewModel = _mainPageViewModel;

            // The flag is shown after DelayTask(500) completes and cleared after a further
            // DelayTask(2000). With false, when the flag is already false, the setter's equality
            // guard raises nothing.
            TaskExtensions
                .DelayTask(500)
                .ContinueWith(task =>
                {
                    ShowSuccessNotification = showSuccessNotification;

                    TaskExtensions
                        .DelayTask(2000)
                        .ContinueWith(_ => ShowSuccessNotification = false);
                });
        }

        private void ToggleTroubleshootingPage()
        {
            _logger.Info("User interaction - \"ToggleTroubleshootingPage\"");

            // The main page switches to troubleshooting and troubleshooting switches back to main.
            // Any other page stays selected.
            SelectedPageViewModel = SelectedPageViewModel switch
            {
                IMainPageViewModel _ => _troubleshootingPageViewModel,
                ITroubleshootingPageViewModel _ => _mainPageViewModel,
                _ => SelectedPageViewModel,
            };

            // TroubleshootingOpen is raised only when switching onto the troubleshooting page, not
            // when leaving it.
            if (SelectedPageViewModel is ITroubleshootingPageViewModel)
            {
                TroubleshootingOpen?.Invoke();
            }
        }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region IDisposable

        public void Dispose()
        {
            // After unsubscribing, a late submit result no longer switches this view model's page.
            _troubleshootingPageViewModel.MainPageRequested -= OnMainPageRequested;
            _troubleshootingPageViewModel.Dispose();
        }

        #endregion

        #region Events

        /// <summary>
        /// Handlers are attached directly to the main page's Launch event, so this class never
        /// raises Launch itself.
        /// </summary>
        public event Action Launch
        {
            add => _mainPageViewModel.Launch += value;

            remove => _mainPageViewModel.Launch -= value;
        }

        public event Action TroubleshootingOpen;
        #endregion
    }
}
