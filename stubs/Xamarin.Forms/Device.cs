// Stand-in for Xamarin.Forms: Device (the platform is Android; OnPlatform picks the Android value) and the main thread.
//
// Main thread: by default BeginInvokeOnMainThread runs the action at once, on the calling thread. A device stand-in
// that runs a loop on its main thread calls Device.InstallMainThreadQueue() there once; from then on actions posted with
// BeginInvokeOnMainThread (and the continuations of awaits begun on that thread, through the SynchronizationContext it
// installs) wait in a queue that the loop runs with Device.RunMainThreadQueue(); Device.WaitForMainThreadWork(timeout)
// blocks until something is queued. Appearing/Disappearing and binding updates from other threads come this way too.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Xamarin.Forms
{
	public enum TargetPlatform
	{
		Other,
		iOS,
		Android,
	}

	public static class Device
	{
		static readonly Queue<Action> queue = new Queue<Action> ();
		static readonly AutoResetEvent queued = new AutoResetEvent (false);
		static Thread mainThread;

		public static TargetPlatform OS => TargetPlatform.Android;

		public static T OnPlatform<T> (T iOS, T Android, T WinPhone)
		{
			return Android;
		}

		public static void OnPlatform (Action iOS = null, Action Android = null, Action WinPhone = null, Action Default = null)
		{
			Action action = Android ?? Default;
			action?.Invoke ();
		}

		public static void BeginInvokeOnMainThread (Action action)
		{
			if (action == null)
				throw new ArgumentNullException (nameof (action));
			if (mainThread == null) {
				action ();
				return;
			}
			lock (queue)
				queue.Enqueue (action);
			queued.Set ();
		}

		// True on a thread other than the main one, once a main-thread queue is installed.
		public static bool IsInvokeRequired => mainThread != null && Thread.CurrentThread != mainThread;

		// Makes the calling thread the main thread: BeginInvokeOnMainThread queues from now on, and awaits begun on this
		// thread continue on it.
		public static void InstallMainThreadQueue ()
		{
			mainThread = Thread.CurrentThread;
			SynchronizationContext.SetSynchronizationContext (new MainThreadSynchronizationContext ());
		}

		// Runs the queued actions, and those they queue, until the queue is empty; returns how many ran. An action's
		// exception is passed on to the caller (the queue keeps the rest).
		public static int RunMainThreadQueue ()
		{
			if (mainThread == null)
				return 0;
			if (Thread.CurrentThread != mainThread)
				throw new InvalidOperationException ("RunMainThreadQueue must be called on the main thread.");
			int count = 0;
			while (true) {
				Action action;
				lock (queue) {
					if (queue.Count == 0)
						return count;
					action = queue.Dequeue ();
				}
				count++;
				action ();
			}
		}

		// Blocks until an action is queued or the timeout passes; true when there is work.
		public static bool WaitForMainThreadWork (TimeSpan timeout)
		{
			lock (queue) {
				if (queue.Count > 0)
					return true;
			}
			queued.WaitOne (timeout);
			lock (queue)
				return queue.Count > 0;
		}

		sealed class MainThreadSynchronizationContext : SynchronizationContext
		{
			public override void Post (SendOrPostCallback d, object state)
			{
				BeginInvokeOnMainThread (() => d (state));
			}

			public override void Send (SendOrPostCallback d, object state)
			{
				if (!IsInvokeRequired) {
					d (state);
					return;
				}
				using (var done = new ManualResetEventSlim ()) {
					Exception error = null;
					BeginInvokeOnMainThread (() => {
						try {
							d (state);
						} catch (Exception e) {
							error = e;
						} finally {
							done.Set ();
						}
					});
					done.Wait ();
					if (error != null)
						throw error;
				}
			}

			public override SynchronizationContext CreateCopy () => this;
		}
	}
}
