/*
 * Wraps an operation in an EnabledTimeLog scope only when TestTools.AreEnabled is true; otherwise
 * the shared EmptyDisposable is returned, so callers write the same using block either way. Start
 * hands the scope to the caller to dispose, while Measure invokes the action inside the scope and
 * disposes it afterwards.
 */
using System;
using System.Diagnostics;
using Core.Framework.Extension.Disposables;
using Core.Framework.Extension.Instrumentation;

namespace Core.Framework.Extension.Application.Instrumentation.Log
{
    public static class TimeLog
    {
        private static IDisposable Create(string name, Type type)
        {
            // The label takes the form "[TypeName] name"; a null type leaves empty brackets, e.g.
            // "[] Load".
            return TestTools.AreEnabled
                       ? new EnabledTimeLog("[" + type?.Name + "] " + name)
                       : EmptyDisposable.Instance;
        }

        public static IDisposable Start(object owner, string name)
        {
            // owner must not be null here, since GetType is called on it directly.
            return Create(name, owner.GetType());
        }

        /// <summary>
        /// Measures time if Testtools are enabled
        /// </summary>
        /// <param name="name">Name for the operation. Delegate name reused, if null</param>
        [DebuggerStepThrough]
        public static void Measure(Action action, object owner = null, string name = null)
        {
            // With no name given, the delegate's method name is used, e.g. "Refresh" for a
            // delegate built from a method called Refresh.
            name = name ?? action.Method.Name;

            using (Create(name, owner?.GetType()))
            {
                action.Invoke();
            }
        }
    }
}
