/*
 * Progress data for the setup view: state, action and step titles, a progress range and value, and
 * error text, with ProgressChanged signalling updates. An action begins with a tick total,
 * advances by increments and ends. HandleResult takes a SetupError, and SetProgress sets the
 * titles and values in one call.
 */
using System;
using miriNex.Setup.Errors;

namespace miriNex.Setup.ViewModel
{
    public interface IProgressViewModel
    {
        SetupState State { get; }

        string Action { get; }

        string ActionStep { get; }

        int ActionProgressMinimum { get; }

        int ActionProgressMaximum { get; }

        int ActionProgressValue { get; }

        string ErrorText { get; }

        event Action ProgressChanged;

        void BeginAction(string actionTitle, int totalTicks);

        void UpdateAction(string stepTitle, int incrementTicks);

        void EndAction();

        void HandleCancelling();

        void HandleResult(SetupError error);

        void Reset();

        void SetProgress(string action, string actionStep, int progressMaximum, int progressValue);
    }
}
