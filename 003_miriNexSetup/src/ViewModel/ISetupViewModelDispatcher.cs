/*
 * Hands an action on the progress view model to ExecuteAsync to run asynchronously.
 */
using System;

namespace miriNex.Setup.ViewModel
{
    public interface ISetupViewModelDispatcher
    {
        void ExecuteAsync(Action<IProgressViewModel> action);
    }
}
