/*
 * Troubleshooting page model: an editable message, an error message, a submit command with its
 * title, and a command for returning. MainPageRequested reports whether to show a success
 * notification.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace miriNex.Setup.ViewModel.Pages
{
    public interface ITroubleshootingPageViewModel : IPageViewModel, INotifyPropertyChanged, IDisposable
    {
        string Message { get; set; }

        string ErrorMessage { get; }

        string SubmitCommandTitle { get; }

        ICommand SubmitCommand { get; }

        ICommand RequestMainPageCommand { get; }

        event MainPageRequestedEventHandler MainPageRequested;

        void Reset();
    }
}
