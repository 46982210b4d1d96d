/*
 * Autofac-backed implementations of the five- and six-argument IFactory interfaces. Each Create
 * call resolves a Func delegate of the same shape from the component context and invokes it with
 * the arguments, so Autofac's generated delegate builds TResult. Resolution happens on every call
 * rather than once in the constructor. DebuggerStepThrough makes the debugger step over these
 * members.
 */
using System.Diagnostics;
using Autofac;
using Core.Container;

namespace Core.Framework.Extension.Implementation.Autofac
{
    [DebuggerStepThrough]
    public class Factory<TParameter1, TParameter2, TParameter3, TParameter4, TParameter5, TResult> : IFactory<TParameter1, TParameter2, TParameter3, TParameter4, TParameter5, TResult>
    {
        /// <summary>
        /// The context is held for the factory's lifetime and used on each Create.
        /// </summary>
        private readonly IComponentContext _context;

        public Factory(IComponentContext context)
        {
            _context = context;
        }

        public TResult Create(TParameter1 parameter1,
                              TParameter2 parameter2,
                              TParameter3 parameter3,
                              TParameter4 parameter4,
                              TParameter5 parameter5)
        {
            // Autofac supplies this Func itself, passing its arguments to TResult's constructor by
            // matching parameter types.
            var factoryMethod = _context.Resolve<System.Func<TParameter1, TParameter2, TParameter3, TParameter4, TParameter5, TResult>>();
            return factoryMethod.Invoke(parameter1,
                                        parameter2,
                                        parameter3,
                                        parameter4,
                                        parameter5);
        }
    }

    [DebuggerStepThrough]
    public class Factory<TParameter1, TParameter2, TParameter3, TParameter4, TParameter5, TParameter6, TResult> : IFactory<TParameter1, TParameter2, TParameter3, TParameter4, TParameter5, TParameter6, TResult>
    {
        private readonly IComponentContext _context;

        public Factory(IComponentContext context)
        {
            _context = context;
        }

        public TResult Create(TParameter1 parameter1,
                              TParameter2 parameter2,
                              TParameter3 parameter3,
                              TParameter4 parameter4,
                              TParameter5 parameter5,
                              TParameter6 parameter6)
        {
            // Same resolve-then-invoke path as the five-argument version, with one more argument.
            var factoryMethod = _context.Resolve<System.Func<TParameter1, TParameter2, TParameter3, TParameter4, TParameter5, TParameter6, TResult>>();
            return factoryMethod.Invoke(parameter1,
                                        parameter2,
                                        parameter3,
                                        parameter4,
                                        parameter5,
                                        parameter6);
        }
    }
}
