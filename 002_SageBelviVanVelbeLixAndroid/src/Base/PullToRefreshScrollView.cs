/*
 * A scroll view that adds bindable refresh state, a refresh command and a message string, each
 * stored through its own static BindableProperty. Its layout override places the content in
 * exactly the given rectangle and, on platforms other than iOS, also writes that size into
 * ContentSize.
 */
using System;
using Xamarin.Forms;
using System.Reflection;
using System.Linq.Expressions;

namespace Sage.BelviVan.VelbeLix.Base
{
	public class PullToRefreshScrollView : ScrollView
	{	
		public PullToRefreshScrollView ()
		{
		}

		public bool IsRefreshing {
			get { return (bool)GetValue (IsRefreshingProperty); }
			set { SetValue (IsRefreshingProperty, value); }
		}

		public Command RefreshCommand {
			get { return (Command)GetValue (RefreshCommandProperty); }
			set { SetValue (RefreshCommandProperty, value); }
		}

		public string Message {
			get { return (string)GetValue (MessageProperty); }
			set { SetValue (MessageProperty, value); }
		}
    
		protected override void LayoutChildren (double x, double y, double width, double height)
		{
			if (Content != null) 
			{
				Content.Layout (new Rectangle (x, y, width, height));
				if (Device.OS != TargetPlatform.iOS) 
				{
					// ContentSize is found by name at run time. For a 400 by 300 layout it becomes
					// Size(400, 300), the same size as the content.
					PropertyInfo contentSizePropertyInfo = this.GetType ().GetProperty ("ContentSize");
					contentSizePropertyInfo.SetValue (this, new Size (width, height), null);

				}
			}
		}

		public static readonly BindableProperty IsRefreshingProperty = BindableProperty.Create<PullToRefreshScrollView, bool> (p => p.IsRefreshing, false);

		public static readonly BindableProperty RefreshCommandProperty = BindableProperty.Create <PullToRefreshScrollView, Command> (p => p.RefreshCommand, null);

		public static readonly BindableProperty MessageProperty = BindableProperty.Create <PullToRefreshScrollView, string> (p => p.Message, String.Empty);
	}
}
