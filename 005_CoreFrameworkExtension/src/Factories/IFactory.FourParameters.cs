/*
 * A four-argument factory contract marked Obsolete in favour of custom factories, so any use
 * raises compiler warnings; its contravariant inputs and covariant result allow wider assignment.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Core.Framework.Extension.Factories
{
    [Obsolete("Use custom factory")]
    public interface IFactory<in TParameter1, in TParameter2, in TParameter3, in TParameter4, out TResult>
    {
        [Obsolete("Use custom factory")]
        TResult Create(TParameter1 parameter1, TParameter2 parameter2, TParameter3 parameter3, TParameter4 parameter4);
    }
}
