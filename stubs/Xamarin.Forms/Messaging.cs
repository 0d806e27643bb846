// Stand-in for Xamarin.Forms: MessagingCenter. A message is keyed by its name, the sender's declared type and the
// argument type; a subscription may name the one sender it listens to.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Xamarin.Forms
{
	public static class MessagingCenter
	{
		sealed class Subscription
		{
			public object Subscriber;
			public object Source;
			public Action<object, object> Callback;
		}

		/// <summary>
		/// Each subscription holds its subscriber and callback by strong reference, so an object
		/// that never unsubscribes stays reachable from this static table, unlike Xamarin.Forms,
		/// which holds subscribers by weak reference.
		/// </summary>
		static readonly Dictionary<Tuple<string, Type, Type>, List<Subscription>> subscriptions =
			new Dictionary<Tuple<string, Type, Type>, List<Subscription>> ();

		public static void Send<TSender, TArgs> (TSender sender, string message, TArgs args) where TSender : class
		{
			if (sender == null)
				throw new ArgumentNullException (nameof (sender));
			InnerSend (message, typeof (TSender), typeof (TArgs), sender, args);
		}

		public static void Send<TSender> (TSender sender, string message) where TSender : class
		{
			if (sender == null)
				throw new ArgumentNullException (nameof (sender));
			InnerSend (message, typeof (TSender), null, sender, null);
		}

		public static void Subscribe<TSender, TArgs> (object subscriber, string message, Action<TSender, TArgs> callback, TSender source = null) where TSender : class
		{
			if (subscriber == null)
				throw new ArgumentNullException (nameof (subscriber));
			if (callback == null)
				throw new ArgumentNullException (nameof (callback));
			InnerSubscribe (subscriber, message, typeof (TSender), typeof (TArgs), source, (s, a) => callback ((TSender)s, (TArgs)a));
		}

		public static void Subscribe<TSender> (object subscriber, string message, Action<TSender> callback, TSender source = null) where TSender : class
		{
			if (subscriber == null)
				throw new ArgumentNullException (nameof (subscriber));
			if (callback == null)
				throw new ArgumentNullException (nameof (callback));
			InnerSubscribe (subscriber, message, typeof (TSender), null, source, (s, a) => callback ((TSender)s));
		}

		public static void Unsubscribe<TSender, TArgs> (object subscriber, string message) where TSender : class
		{
			InnerUnsubscribe (message, typeof (TSender), typeof (TArgs), subscriber);
		}

		public static void Unsubscribe<TSender> (object subscriber, string message) where TSender : class
		{
			InnerUnsubscribe (message, typeof (TSender), null, subscriber);
		}

		static void InnerSend (string message, Type senderType, Type argType, object sender, object args)
		{
			if (message == null)
				throw new ArgumentNullException (nameof (message));
			List<Subscription> list;
			lock (subscriptions) {
				if (!subscriptions.TryGetValue (Tuple.Create (message, senderType, argType), out list))
					return;
				list = list.ToList ();
			}
			foreach (Subscription subscription in list) {
				// A callback may unsubscribe others; those no longer hear this message.
				bool stillSubscribed;
				lock (subscriptions)
					stillSubscribed = subscriptions.TryGetValue (Tuple.Create (message, senderType, argType), out var current) && current.Contains (subscription);
				if (!stillSubscribed)
					continue;
				if (subscription.Source == null || ReferenceEquals (subscription.Source, sender))
					subscription.Callback (sender, args);
			}
		}

		static void InnerSubscribe (object subscriber, string message, Type senderType, Type argType, object source, Action<object, object> callback)
		{
			if (message == null)
				throw new ArgumentNullException (nameof (message));
			var key = Tuple.Create (message, senderType, argType);
			lock (subscriptions) {
				List<Subscription> list;
				if (!subscriptions.TryGetValue (key, out list))
					subscriptions [key] = list = new List<Subscription> ();
				list.Add (new Subscription { Subscriber = subscriber, Source = source, Callback = callback });
			}
		}

		static void InnerUnsubscribe (string message, Type senderType, Type argType, object subscriber)
		{
			if (subscriber == null)
				throw new ArgumentNullException (nameof (subscriber));
			if (message == null)
				throw new ArgumentNullException (nameof (message));
			var key = Tuple.Create (message, senderType, argType);
			lock (subscriptions) {
				List<Subscription> list;
				if (!subscriptions.TryGetValue (key, out list))
					return;
				list.RemoveAll (s => ReferenceEquals (s.Subscriber, subscriber));
				if (list.Count == 0)
					subscriptions.Remove (key);
			}
		}
	}
}
