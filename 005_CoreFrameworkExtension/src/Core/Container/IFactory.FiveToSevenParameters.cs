/*
 * Declares generic factory contracts taking five, six and seven arguments and returning a result,
 * all marked Obsolete so every use warns at compile time. Arguments are contravariant and the
 * result covariant: a factory that accepts base-type arguments, or produces a derived-type result,
 * can be assigned to an interface asking for derived arguments or a base result.
 */
using System;

namespace Core.Container
{
    [Obsolete("Use custom factory")]
    public interface IFactory<in TParameter1, in TParameter2, in TParameter3, in TParameter4, in TParameter5, out TResult>
    {
        [Obsolete("Use custom factory")]
        TResult Create(TParameter1 parameter1, TParameter2 parameter2, TParameter3 parameter3, TParameter4 parameter4, TParameter5 parameter5);
    }

    [Obsolete("Use custom factory")]
    public interface IFactory<in TParameter1, in TParameter2, in TParameter3, in TParameter4, in TParameter5, in TParameter6, out TResult> 
    {
        [Obsolete("Use custom factory")]
        TResult Create(TParameter1 parameter1, TParameter2 parameter2, TParameter3 parameter3, TParameter4 parameter4, TParameter5 parameter5, TParameter6 parameter6);
    }

    [Obsolete("Use custom factory")]
    public interface IFactory<in TParameter1, in TParameter2, in TParameter3, in TParameter4, in TParameter5, in TParameter6, in TParameter7, out TResult> 
    {
        [Obsolete("Use custom factory")]
        TResult Create(TParameter1 parameter1, TParameter2 parameter2, TParameter3 parameter3, TParameter4 parameter4, TParameter5 parameter5, TParameter6 parameter6, TParameter7 parameter7);
    }
}
