using System;

namespace Core.Framework.Extension.Extensions
{
    /// <summary>
    /// <see cref="IDisposable"/>, 
    /// <see cref="Lazy{T}"/> 형을 위한 확장 메소드.
    /// </summary>
    public static class DisposableExtensions
    {
        /// <summary>
        /// 해제 가능한 객체인 경우 해제합니다.
        /// </summary>
        /// <remarks>
        /// using 된 쪽에 Null 로 검사가 필요하지 않습니다. 
        /// IDL ÀÌ Null Ã¼Å© ÇÕ´Ï´Ù.
        /// </remarks>
        /// <param name="disposable">해제하고자 하는 개체</param>
        public static void DisposeIfDisposable(this object disposable) {
            (disposable as IDisposable)?.Dispose();
        }

        /// <summary>
        /// 해제 가능한 개체인 경우, Lazy로 생성된바가 있다면 해제합니다.
        /// </summary>
        /// <typeparam name="T">해제 대상 객체</typeparam>
        /// <param name="lazyDisposable">해제 여부를 검사 할 Lazy 객체</param>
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
