/*
 * Drives ProgressViewModel through InteractiveActionProgress, direct calls and HandleResult, and
 * checks the text lines SilentActionProgress writes. The test class is its own dispatcher:
 * ExecuteAsync runs each action at once on the calling thread, so view-model values can be
 * asserted right after each step. Every PropertyChanged name is collected in _changes for the
 * notification checks, and xUnit's new instance per test gives each case a fresh view model.
 */
using miriNex.Setup.Errors;
using miriNex.Setup.Globalization;
using miriNex.Setup.Progress;
using miriNex.Setup.ViewModel;

namespace miriNex.Setup.Tests;

public class U01ProgressTests : ISetupViewModelDispatcher
{
    private readonly ProgressViewModel _viewModel = new("miriNex");
    private readonly List<string> _changes = [];

    public U01ProgressTests() => _viewModel.PropertyChanged += (_, e) => _changes.Add(e.PropertyName);

    /// <summary>
    /// Runs each view-model call at once, as the installer's dispatcher does on the UI thread.
    /// </summary>
    public void ExecuteAsync(Action<IProgressViewModel> action) => action(_viewModel);

    [Fact]
    public void InteractiveProgressDrivesTheViewModelFromStartToCompleted()
    {
        // The total is 4 and the formatter gives "current/total". The progress is disposed at the
        // end of the using block, before HandleResult runs.
        using (var progress = new InteractiveActionProgress("Downloading", 4, (current, total) => $"{current}/{total}", this, CancellationToken.None))
        {
            progress.StepWithIncrement(1);
            Assert.Equal(("Downloading", "1/4", 1, 4), (_viewModel.Action, _viewModel.ActionStep, _viewModel.ActionProgressValue, _viewModel.ActionProgressMaximum));
            // An increment of 9 from 1 would reach 10, but the step text and the value stop at the
            // total: "4/4" and 4.
            progress.StepWithIncrement(9);
            Assert.Equal(("4/4", 4), (_viewModel.ActionStep, _viewModel.ActionProgressValue));
        }

        // SetupError.None is the success result and moves the state to Completed.
        _viewModel.HandleResult(SetupError.None);

        Assert.Equal((SetupState.Completed, Strings.Action_Completed), (_viewModel.State, _viewModel.Action));
        Assert.Contains(nameof(ProgressViewModel.ActionProgressValue), _changes);
    }

    [Fact]
    public void CancellingFreezesTheProgressAndACancelledResultReturnsTheBarToItsMinimum()
    {
        _viewModel.BeginAction("Downloading", 10);
        _viewModel.UpdateAction("half", 5);
        _viewModel.HandleCancelling();
        // After HandleCancelling this update is ignored, so the value stays 5 and the action keeps
        // the cancelling text.
        _viewModel.UpdateAction("late", 3);

        Assert.Equal((SetupState.Cancelling, Strings.Action_Cancelling, 5), (_viewModel.State, _viewModel.Action, _viewModel.ActionProgressValue));
        _viewModel.HandleResult(SetupError.Cancelled);
        // A cancelled result still completes the state, but it drops the progress value back to 0.
        Assert.Equal((SetupState.Completed, Strings.Action_Canceled, 0), (_viewModel.State, _viewModel.Action, _viewModel.ActionProgressValue));
        _viewModel.Reset();
        // Reset returns the state to Progress and the maximum to 100, replacing the 10 that
        // BeginAction set.
        Assert.Equal((SetupState.Progress, 100), (_viewModel.State, _viewModel.ActionProgressMaximum));
    }

    [Theory]
    [InlineData(103, SetupState.FatalError)]
    [InlineData(11, SetupState.RecoverableError)]
    public void AnErrorResultShowsItsTextInTheStateItsSeverityGives(int code, SetupState state)
    {
        // Codes 103 and 11 parse to errors whose severities give a fatal state and a recoverable
        // state. ErrorText must hold the error formatted with the product name.
        var error = SetupError.Parse(code);

        _viewModel.HandleResult(error);

        Assert.Equal((state, error.Format("miriNex")), (_viewModel.State, _viewModel.ErrorText));
    }

    [Fact]
    public void SilentProgressWritesItsActionLines()
    {
        var output = new StringWriter();
        using (var progress = new SilentActionProgress("Installing", 3, (current, total) => $"{current} of {total}", output, CancellationToken.None))
        {
            progress.StepWithIncrement(2);
            progress.CompleteIfNeeded();
        }

        // Each line has the form TAG|text|number. The start line carries the total, and each step
        // line carries its formatted title and its increment. CompleteIfNeeded adds the missing
        // step of 1 to reach 3, and ACTION_END closes the action.
        Assert.Equal(["ACTION_START|Installing|3", "ACTION_STEP|2 of 3|2", "ACTION_STEP|3 of 3|1", "ACTION_END"], output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
    }

    [Fact]
    public void WithoutAKnownTotalEachStepTitleStillArrives()
    {
        var output = new StringWriter();
        // A total of 0 means no known total. The step title still arrives, while the interactive
        // bar value stays at 0.
        var silent = new SilentActionProgress("Preparing", 0, (current, _) => $"step {current}", output, CancellationToken.None);
        var interactive = new InteractiveActionProgress("Preparing", 0, (current, _) => $"step {current}", this, CancellationToken.None);

        silent.StepWithIncrement(1);
        interactive.StepWithIncrement(1);

        Assert.Contains("ACTION_STEP|step 1|1", output.ToString());
        Assert.Equal(("step 1", 0), (_viewModel.ActionStep, _viewModel.ActionProgressValue));
    }

    [Fact]
    public void ACancelledTokenStopsTheStepsAndTheEnd()
    {
        using var cancellation = new CancellationTokenSource();
        var output = new StringWriter();
        var progress = new SilentActionProgress("Installing", 3, null, output, cancellation.Token);
        cancellation.Cancel();

        // With the token already cancelled, both a step and Dispose throw, so only the start line
        // written by the constructor remains.
        Assert.Throws<OperationCanceledException>(() => progress.StepWithIncrement(1));
        Assert.Throws<OperationCanceledException>(progress.Dispose);
        Assert.Equal("ACTION_START|Installing|3", output.ToString().Trim());
    }
}
