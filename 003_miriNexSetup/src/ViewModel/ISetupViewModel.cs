/*
 * Top-level setup view model: title, closability, a success-notification flag and the selected
 * page. It also offers a command toggling the troubleshooting page, launch enable and disable, and
 * the Launch and TroubleshootingOpen events.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using miriNex.Setup.ViewModel.Pages;

namespace miriNex.Setup.ViewModel
{
    public interface ISetupViewModel : IDisposable, INotifyPropertyChanged
    {
        string Title { get; }

        bool CanClose { get; set; }

        bool ShowSuccessNotification { get; }

        ICommand ToggleTroubleshootingPageCommand { get; }

        IPageViewModel SelectedPageViewModel { get; }

        void Reset();

        void EnableLaunch(string title, string description);

        void DisableLaunch();

        event Action Launch;

        event Action TroubleshootingOpen;
    }
}
