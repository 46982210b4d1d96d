/*
 * Supplies a random boolean and picks one member from a list.
 */
using System.Collections.Generic;

namespace Core.Framework.Extension.Random
{
    public interface IRandomValuesService
    {
        bool GetRandomBoolean();

        T GetRandomMember<T>(IList<T> items);
    }
}
