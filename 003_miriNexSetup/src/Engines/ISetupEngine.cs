/*
 * Contract for running a setup scenario and returning its SetupError, and for creating progress
 * reporters for named actions. It also turns cancel and launch availability on and off. It exposes
 * a cancellation token plus single-instance, silent and auto-close flags.
 */
using System;
using System.Threading;
using miriNex.Setup.Errors;
using miriNex.Setup.Progress;
using miriNex.Setup.Scenarios;

namespace miriNex.Setup.Engines
{
    public interface ISetupEngine : IDisposable
    {
        bool IsSingleInstanceRunning { get; }

        bool IsSilent { get; }

        bool CanAutoClose { get; }

        SetupError Execute(ISetupScenario scenario);

        /// <summary>
        /// The formatter may be null and totalTicks defaults to 0.
        /// </summary>
        IActionProgress CreateProgress(string actionTitle, StepTitleFormatter stepTitleFormatter = null, int totalTicks = 0);

        void EnableCancel();

        void DisableCancel();

        void EnableLaunch(string title, string description, Action launchAction);

        void DisableLaunch();

        CancellationToken CancellationToken { get; }
    }
}
