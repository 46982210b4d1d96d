/*
 * Builds ObservableCollection instances holding either a single element or an array's elements in
 * order.
 */
using System.Collections.ObjectModel;

namespace Core.Framework.Extension.Extensions
{
    public static class ObjectExtensions
    {
        public static ObservableCollection<T> AsObservableCollection<T>(this T element)
        {
            return new ObservableCollection<T>
            {
                element
            };
        }

        public static ObservableCollection<T> ToObservableCollection<T>(this T[] element)
        {
            // A null array throws ArgumentNullException.
            return new ObservableCollection<T>(element);
        }
    }
}
