/*
 * Main page model with launch availability, launch text and description, a launch command, a
 * Launch event and Reset.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace miriNex.Setup.ViewModel.Pages
{
    public interface IMainPageViewModel : IPageViewModel, INotifyPropertyChanged
    {
        bool CanLaunch { get; set; }

        string LaunchText { get; set; }

        string LaunchDescription { get; set; }

        ICommand LaunchCommand { get; }

        void Reset();

        event Action Launch;
    }
}
