using System.Collections.ObjectModel;

namespace Core.Framework.Extension.Collections
{
    /// <summary>
    /// A list read in ranges through CopyTo.
    /// </summary>
    public class BigList<T> : Collection<T>
    {
        public void CopyTo(int index, T[] array, int arrayIndex, int count)
        {
            for (var i = 0; i < count; i++)
                array[arrayIndex + i] = this[index + i];
        }
    }
}
