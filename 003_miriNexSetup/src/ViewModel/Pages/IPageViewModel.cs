/*
 * Base for page models: each page exposes a progress view model.
 */
using System.ComponentModel;

namespace miriNex.Setup.ViewModel.Pages
{
    public interface IPageViewModel : INotifyPropertyChanged
    {
        IProgressViewModel ProgressViewModel { get; }
    }
}
