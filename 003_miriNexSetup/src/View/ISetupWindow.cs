/*
 * Window abstraction: show it modelessly or modally, close it, and observe the cancellable Closing
 * and the Closed events.
 */
using System.ComponentModel;

namespace miriNex.Setup.View
{
    public interface ISetupWindow
    {
        void Show();
        
        void Close();

        event CancelEventHandler Closing;

        event System.EventHandler Closed;

        bool? ShowDialog();
    }
}
