/*
 * Declares a contract that turns an exception into a hash-code string.
 */
using System;

namespace Core.Framework.Extension.Application.Exceptions
{
    public interface IHashCodeCalculator
    {
        string CalculateHashCode(Exception exception);
    }
}
