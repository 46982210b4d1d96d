namespace Core.Framework.Extension.Extensions
{
    public static class BooleanExtensions
    {
        /// <summary>
        /// Usage:
        /// <br/>
        /// true.ThenNullable(10)
        /// <br/>
        /// result will be null if value is false or converted value of the nullable item
        /// </summary>
        /// <returns>null if the value is false, either no nullable</returns>
        public static T? ThenNullable<T>(
            this bool condition,
            T value)
            where T: struct
        {
            // Returns null for false, else the value wrapped as T?.
            if (!condition)
            {
                return null;
            }

            return value;
        }
    }
}
