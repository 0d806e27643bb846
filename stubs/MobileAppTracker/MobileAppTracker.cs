// Stand-in for the MobileAppTracker (MAT) ad-tracking SDK's MobileAppTracker class: the members the
// app's analytics logger calls. Ad services are not rebuilt: each call is logged to standard error.
using System;
using Android.Content;

namespace MobileAppTracking
{
	public class MobileAppTracker
	{
		public static MobileAppTracker Instance { get; private set; }

		readonly string advertiserId;

		MobileAppTracker (string advertiserId)
		{
			this.advertiserId = advertiserId;
		}

		public static MobileAppTracker Init (Context context, string advertiserId, string conversionKey)
		{
			Console.Error.WriteLine ("MobileAppTracker: Init (advertiser {0})", advertiserId);
			Instance = new MobileAppTracker (advertiserId);
			return Instance;
		}

		public void MeasureSession ()
		{
			Console.Error.WriteLine ("MobileAppTracker: MeasureSession (advertiser {0})", advertiserId);
		}

		public void SetAndroidId (string androidId)
		{
			Console.Error.WriteLine ("MobileAppTracker: SetAndroidId {0} (advertiser {1})", androidId, advertiserId);
		}

		public void MeasureAction (string eventName)
		{
			Console.Error.WriteLine ("MobileAppTracker: MeasureAction \"{0}\" (advertiser {1})", eventName, advertiserId);
		}
	}
}
