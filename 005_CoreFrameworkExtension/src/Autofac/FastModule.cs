/*
 * Abstract Autofac module base that adds only a protected parameterless constructor.
 */
using Autofac;

namespace Core.Framework.Extension.Autofac;

public abstract class FastModule : global::Autofac.Module
{
    protected FastModule()
    {
    }
}
