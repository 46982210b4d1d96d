/*
 * Wraps an Autofac component context so callers can build services with none, two, three or four
 * constructor arguments. Each Create resolves on every call, either the result type itself or an
 * Autofac-generated Func delegate that passes its arguments to the component's constructor. The
 * lazy variants resolve Lazy<TResult>, so construction waits until Value is read.
 */
using System;
using System.Diagnostics;
using Autofac;
using Core.Framework.Extension.Factories;

namespace Core.Framework.Extension.Implementation.Autofac
{
    /// <summary>
    /// The debugger steps over these thin forwarding methods and lands in the resolved component's
    /// constructor.
    /// </summary>
    [DebuggerStepThrough]
    public class Factory<TResult> : IFactory<TResult>, ILazyFactory<TResult>
    {
        private readonly IComponentContext _context;

        public Factory(IComponentContext context)
        {
            _context = context;
        }

        public TResult Create()
        {
            return _context.Resolve<TResult>();
        }

        public Lazy<TResult> CreateLazy()
        {
            return _context.Resolve<Lazy<TResult>>();
        }
    }

    [DebuggerStepThrough]
    public class Factory<TParameter1, TParameter2, TResult> : IFactory<TParameter1, TParameter2, TResult>, ILazyFactory<TParameter1, TParameter2, TResult>
    {
        private readonly IComponentContext _context;

        public Factory(IComponentContext context)
        {
            _context = context;
        }

        public TResult Create(TParameter1 parameter1, TParameter2 parameter2)
        {
            // Autofac matches these arguments to constructor parameters by type, not by position.
            return _context.Resolve<Func<TParameter1, TParameter2, TResult>>()(parameter1, parameter2);
        }

        public Lazy<TResult> CreateLazy(TParameter1 parameter1, TParameter2 parameter2)
        {
            // The arguments are captured now, but the TResult constructor runs only when the
            // returned Lazy's Value is first read.
            return _context.Resolve<Func<TParameter1, TParameter2, Lazy<TResult>>>()(parameter1, parameter2);
        }
    }

    [DebuggerStepThrough]
    public class Factory<TParameter1, TParameter2, TParameter3, TResult> : IFactory<TParameter1, TParameter2, TParameter3, TResult>
    {
        private readonly IComponentContext _context;

        public Factory(IComponentContext context)
        {
            _context = context;
        }

        public TResult Create(TParameter1 parameter1, TParameter2 parameter2, TParameter3 parameter3)
        {
            return _context.Resolve<Func<TParameter1, TParameter2, TParameter3, TResult>>()(parameter1, parameter2, parameter3);
        }
    }

    [DebuggerStepThrough]
    public class Factory<TParameter1, TParameter2, TParameter3, TParameter4, TResult> : IFactory<TParameter1, TParameter2, TParameter3, TParameter4, TResult>
    {
        private readonly IComponentContext _context;

        public Factory(IComponentContext context)
        {
            _context = context;
        }

        public TResult Create(TParameter1 parameter1, TParameter2 parameter2, TParameter3 parameter3, TParameter4 parameter4)
        {
            // This follows the three-argument factory, and there is no lazy variant at this arity.
            return _context.Resolve<Func<TParameter1, TParameter2, TParameter3, TParameter4, TResult>>()(parameter1, parameter2, parameter3, parameter4);
        }
    }
}
