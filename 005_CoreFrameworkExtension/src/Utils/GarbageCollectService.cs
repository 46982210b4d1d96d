/*
 * Forces full garbage collections on request and is exported as IGarbageCollectService. A plain
 * call collects every generation once. An aggressive call also waits for pending finalizers and
 * then collects again.
 */
using System;
using System.Threading;
using Core.Autofac.Extension;
using Core.Framework.Extension.Application.Instrumentation.Log;
using Core.Framework.Extension.Exceptions;
using Core.Framework.Extension.Extensions;


namespace Core.Framework.Extension.Utils
{
	[Export(typeof (IGarbageCollectService))]
	public class GarbageCollectService : IGarbageCollectService, IDisposable
	{
		/// <summary>
		/// Token of the source below, which is cancelled and disposed when the service is disposed.
		/// </summary>
		readonly CancellationToken _cancellationToken;
        private readonly CancellationTokenSource _cancellationTokenSource;

		public GarbageCollectService()
		{
			_cancellationTokenSource =
				new CancellationTokenSource();
			_cancellationToken = _cancellationTokenSource.Token;
		}

		public void Collect(bool aggressive = false)
		{
			CollectInternal(aggressive);			
		}

		private static void CollectInternal(bool aggressive)
		{
			GC.Collect(GC.MaxGeneration, 
			            GCCollectionMode.Forced);
			if(!aggressive)
			{
				return;
			}

			// Finalizers that run after the first pass can release more objects, and the second
			// forced collection then reclaims them.
			GC.WaitForPendingFinalizers();
			GC.Collect(GC.MaxGeneration, 
                GCCollectionMode.Forced);
		}

		public void Dispose()
		{
		    _cancellationTokenSource.CancelAndDispose();
		}
	}
}
