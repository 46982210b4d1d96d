using System;

namespace Core.Framework.Extension.Extensions
{
    /// <summary>
    /// <see cref="IDisposable"/>, 
    /// <see cref="Lazy{T}"/> ÇüÀ» À§ÇÑ È®Àå ¸Þ¼Òµå.
    /// </summary>
    public static class DisposableExtensions
    {
        /// <summary>
        /// ÇØÁ¦ °¡´ÉÇÑ °´Ã¼ÀÎ °æ¿ì ÇØÁ¦ÇÕ´Ï´Ù.
        /// </summary>
        /// <remarks>
        /// using µÈ ÂÊ¿¡ Null ·Î °Ë»ç°¡ ÇÊ¿äÇÏÁö ¾Ê½À´Ï´Ù. 
        /// IDL ÀÌ Null Ã¼Å© ÇÕ´Ï´Ù.
        /// </remarks>
        /// <param name="disposable">ÇØÁ¦ÇÏ°íÀÚ ÇÏ´Â °³Ã¼</param>
        public static void DisposeIfDisposable(this object disposable) {
            (disposable as IDisposable)?.Dispose();
        }

        /// <summary>
        /// ÇØÁ¦ °¡´ÉÇÑ °³Ã¼ÀÎ °æ¿ì, Lazy·Î »ý¼ºµÈ¹Ù°¡ ÀÖ´Ù¸é ÇØÁ¦ÇÕ´Ï´Ù.
        /// </summary>
        /// <typeparam name="T">ÇØÁ¦ ´ë»ó °´Ã¼</typeparam>
        /// <param name="lazyDisposable">ÇØÁ¦ ¿©ºÎ¸¦ °Ë»ç ÇÒ Lazy °´Ã¼</param>
        public static void DisposeIfCreated<T>(this Lazy<T> lazyDisposable)
            where T : IDisposable
        {
            // Reading Value on a Lazy that was never created would run its factory just to dispose
            // the result, so the IsValueCreated check keeps disposal from creating anything.
            if(lazyDisposable.IsValueCreated) {
                lazyDisposable.Value.Dispose();
            }
        }
    }
}
