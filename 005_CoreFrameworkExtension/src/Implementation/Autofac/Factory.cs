namespace Core.Framework.Extension.Implementation.Autofac
{
    using global::Autofac;

    using Core.Framework.Extension.Factories;

    /// <summary>
    /// Generic implementation of <see cref="IFactory{TParameter, TResult}"/> using Autofac's delegate generators.
    /// </summary>
    /// <typeparam name="TParameter">Parameter type.</typeparam>
    /// <typeparam name="TResult">Result type.</typeparam>
    /// <seealso cref="IFactory{TParameter,TResult}" />
    /// <seealso cref="ILazyFactory{TParameter,TResult}" />
    [System.Diagnostics.DebuggerStepThrough]
    public class Factory<TParameter, TResult> : IFactory<TParameter, TResult>, ILazyFactory<TParameter, TResult>
    {
        private readonly IComponentContext _context;

        /// <summary>
        /// Initializes a new instance of the <see cref="Factory{TParameter,TResult}" /> class.
        /// </summary>
        /// <param name="context">Autofac context.</param>
        public Factory(IComponentContext context)
        {
            this._context = context;
        }

        /// <inheritdoc />
        public TResult Create(TParameter parameter)
        {
            // Each call asks the container for Autofac's generated Func, so TResult must be
            // registered and must accept a TParameter in its constructor.
            return this._context.Resolve<System.Func<TParameter, TResult>>().Invoke(parameter);
        }

        /// <inheritdoc />
        public System.Lazy<TResult> CreateLazy(TParameter parameter)
        {
            // Resolving and invoking the Func creates no instance; TResult is built on the first
            // read of Value.
            return this._context.Resolve<System.Func<TParameter, System.Lazy<TResult>>>().Invoke(parameter);
        }
    }
}
