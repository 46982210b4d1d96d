/*
 * Requests a return to the main page; the flag tells whether to show a success notification.
 */
namespace miriNex.Setup.ViewModel.Pages
{
    public delegate void MainPageRequestedEventHandler(bool showSuccessNotification);
}
