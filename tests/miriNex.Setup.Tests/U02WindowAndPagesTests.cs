/*
 * Exercises SetupViewModel's page switching, the main page's launch command, and the
 * troubleshooting page's report submission against a LoopbackServer. Submissions run on a
 * MainThreadDispatcher with its synchronization context installed, as they would under a UI.
 * Record stores each request body in the blocking _posts collection, and Posted takes one out with
 * a 30-second limit. ReportEngine points the manifest's report URL at the loopback server and
 * builds the engine from it.
 */
using System.Collections.Concurrent;
using Core.Framework.Extension.Threading;
using miriNex.Setup.Diagnostic;
using miriNex.Setup.Diagnostic.Targets;
using miriNex.Setup.Globalization;
using miriNex.Setup.Metadata;
using miriNex.Setup.Tools;
using miriNex.Setup.ViewModel;
using miriNex.Setup.ViewModel.Pages;

namespace miriNex.Setup.Tests;

public class U02WindowAndPagesTests
{
    private readonly BlockingCollection<string> _posts = new();

    [Fact]
    public void TheCommandSwitchesPagesAndLaunchIsEnabledAndFired()
    {
        using ISetupViewModel setup = new SetupViewModel("miriNex Setup", new ProgressViewModel("miriNex"), null);
        var changes = new List<string>();
        var opened = 0;
        var launched = 0;
        setup.PropertyChanged += (_, e) => changes.Add(e.PropertyName);
        setup.TroubleshootingOpen += () => opened++;
        setup.Launch += () => launched++;

        // The toggle command flips between the troubleshooting page and the main page. Each switch
        // raises SelectedPageViewModel once, which gives the two notifications counted at the end.
        setup.ToggleTroubleshootingPageCommand.Execute(null);
        Assert.IsAssignableFrom<ITroubleshootingPageViewModel>(setup.SelectedPageViewModel);
        setup.ToggleTroubleshootingPageCommand.Execute(null);
        var main = Assert.IsAssignableFrom<IMainPageViewModel>(setup.SelectedPageViewModel);
        Assert.False(main.LaunchCommand.CanExecute(null));
        // Launch stays disabled until EnableLaunch sets its text and description.
        setup.EnableLaunch("Start miriNex", "Opens the application");
        main.LaunchCommand.Execute(null);

        Assert.True(main.LaunchCommand.CanExecute(null));
        // opened is 1 from the single switch into the troubleshooting page, and launched is 1 from
        // the single Execute.
        Assert.Equal(("Start miriNex", 1, 1), (main.LaunchText, opened, launched));
        Assert.Equal(2, changes.Count(name => name == nameof(ISetupViewModel.SelectedPageViewModel)));
    }

    [Fact]
    public void ResetTellsTheLaunchCommandThatItIsDisabled()
    {
        // CanLaunch starts as true so that Reset has a change to report.
        var main = new MainPageViewModel(new ProgressViewModel("miriNex")) { CanLaunch = true };
        var raised = 0;
        main.LaunchCommand.CanExecuteChanged += (_, _) => raised++;

        main.Reset();

        Assert.False(main.LaunchCommand.CanExecute(null));
        // Reset must raise CanExecuteChanged exactly once.
        Assert.Equal(1, raised);
    }

    [Fact]
    public void TheTroubleshootingPageSubmitsTheMessageAndTheMainPageShowsTheSuccessNotice()
    {
        using var server = new LoopbackServer(Record(200));
        using var setup = new SetupViewModel("miriNex Setup", new ProgressViewModel("miriNex"), ReportEngine(server));
        var notice = new TaskCompletionSource();
        setup.PropertyChanged += (_, e) =>
        {
            if (e.PropertyName == nameof(SetupViewModel.ShowSuccessNotification) && setup.ShowSuccessNotification)
                notice.TrySetResult();
        };

        // Submit returns once the success notice has appeared.
        var page = Submit(setup, "No sound", notice.Task);

        // The posted body is the header, " - ", then the message.
        Assert.Contains("[Troubleshooting information] - No sound", Posted());
        Assert.IsAssignableFrom<IMainPageViewModel>(setup.SelectedPageViewModel);
        // After a successful submit, the view returns to the main page and the message is cleared.
        Assert.Null(page.Message);
    }

    [Fact]
    public void AnEmptyMessageSendsTheHeaderAloneAndAFailedPostShowsTheFailureText()
    {
        // A 500 answer makes the submit fail.
        using var server = new LoopbackServer(Record(500));
        using var setup = new SetupViewModel("miriNex Setup", new ProgressViewModel("miriNex"), ReportEngine(server));
        var failedOnTheDispatcher = new TaskCompletionSource<bool>();
        setup.ToggleTroubleshootingPageCommand.Execute(null);
        // The handler records whether ErrorMessage was set while the dispatcher's synchronization
        // context was current.
        setup.SelectedPageViewModel.PropertyChanged += (page, e) =>
        {
            if (e.PropertyName == nameof(ITroubleshootingPageViewModel.ErrorMessage) && ((ITroubleshootingPageViewModel)page).ErrorMessage != null)
                failedOnTheDispatcher.TrySetResult(SynchronizationContext.Current is MainThreadDispatcherSynchronizationContext);
        };

        var page = Submit(setup, string.Empty, failedOnTheDispatcher.Task);

        // With an empty message, only the header and a CRLF are posted.
        Assert.Matches(@"\[Troubleshooting information\]\r\n", Posted());
        Assert.True(failedOnTheDispatcher.Task.Result);
        Assert.Equal(Strings.FailedToSubmitReport, page.ErrorMessage);
        // A failed submit stays on the troubleshooting page so that the error text remains
        // visible.
        Assert.IsAssignableFrom<ITroubleshootingPageViewModel>(setup.SelectedPageViewModel);
    }

    /// <summary>
    /// Submits on a dispatcher thread whose synchronization context is 005's, as under a UI, and
    /// waits until the page has shown its outcome there.
    /// </summary>
    private static ITroubleshootingPageViewModel Submit(SetupViewModel setup, string message, Task outcome)
    {
        ITroubleshootingPageViewModel page = null;
        // The dispatcher is disposed when Submit returns, which happens only after the outcome has
        // arrived.
        using var dispatcher = new MainThreadDispatcher();
        dispatcher.Execute(() =>
        {
            SynchronizationContext.SetSynchronizationContext(new MainThreadDispatcherSynchronizationContext(dispatcher));
            // The page is toggled only when the main page is showing, because a toggle from the
            // troubleshooting page would go back to the main page.
            if (setup.SelectedPageViewModel is IMainPageViewModel)
                setup.ToggleTroubleshootingPageCommand.Execute(null);
            page = (ITroubleshootingPageViewModel)setup.SelectedPageViewModel;
            page.Message = message;
            page.SubmitCommand.Execute(null);
        }, DispatcherPriority.Middle);

        // Waits up to 30 seconds for the outcome task, which the caller's PropertyChanged handler
        // completes.
        Assert.True(outcome.Wait(TimeSpan.FromSeconds(30)));
        return page;
    }

    private Func<System.Net.HttpListenerRequest, Task<(int, string)>> Record(int status) => async request =>
    {
        // The whole request body is read before the status is returned, so it is in _posts by the
        // time the client sees the answer.
        _posts.Add(await new StreamReader(request.InputStream).ReadToEndAsync());
        return (status, string.Empty);
    };

    /// <summary>
    /// Throws TimeoutException if no post arrives within 30 seconds, rather than returning null.
    /// </summary>
    private string Posted() => _posts.TryTake(out var post, TimeSpan.FromSeconds(30)) ? post : throw new TimeoutException();

    private static SetupReportEngine ReportEngine(LoopbackServer server)
    {
        var manifest = Manifest.GetFromExecutingAssembly();
        // Sends reports to the loopback server instead of the URL the executing assembly's
        // manifest carries.
        manifest.ObdaViaUrl = server.Url;
        var testTools = new TestToolsProvider(new EnvironmentVariablesProvider(new EnvironmentVariablesWrapper()));

        return new SetupReportEngine(SetupIntelligenceServiceFactory.Create(manifest, new SetupLoggerMemoryTarget(), testTools));
    }
}
