/*
 * An enumerator adding TryGetForward, which reports through a bool whether a forward value was
 * obtained.
 */
using System.Collections.Generic;

namespace Core.Framework.Extension.Collections
{
    public interface IPreviewEnumerator<T> : IEnumerator<T>
    {
        bool TryGetForward(out T value);
    }
}
