/*
 * Init must run on the thread that will count as both UI and main thread. It names that thread,
 * records its id for both thread asserts, and exposes the one dispatcher under both properties.
 * The cast needs a dispatcher that also implements IMainThreadDispatcher.
 */
using System.Threading;
using Core.Framework.Extension.Threading.Asserts;

namespace Core.Framework.Extension.Threading;

public static class AppThreads
{
    private const string                   UIThread  = "UIThread";
    private const string                   MainThread  = "MainThread";
    public static IUIThreadDispatcher   UI   { get; private set; }
    public static IMainThreadDispatcher Main { get; private set; }

    public static void Init(IUIThreadDispatcher uiThreadDispatcher)
    {
        Thread.CurrentThread.Name = UIThread;

        UIThreadAssert.Initialize(new CheckThreadStrategy(Environment.CurrentManagedThreadId));

        UI = uiThreadDispatcher;

        MainThreadAssert.Initialize(new CheckThreadStrategy(Environment.CurrentManagedThreadId));

        Main = (IMainThreadDispatcher)UI;
    }
}
