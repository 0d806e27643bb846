/*
 * Fluent builder for an action sheet: the constructor starts with an empty option list, and
 * SetTitle and Add return the same config so calls can be chained.
 */
using System;
using System.Collections.Generic;

namespace Sage.BelviVan.VelbeLix.Helpers
{
	public class ActionSheetConfig
	{
		public ActionSheetConfig()
		{
			this.Options = new List<ActionSheetOption>();
		}

		public string Title { get; set; }
		public IList<ActionSheetOption> Options { get; set; }

		public ActionSheetConfig SetTitle(string title)
		{
			this.Title = title;
			return this;
		}

		public ActionSheetConfig Add(string text, Action action = null)
		{
			this.Options.Add(new ActionSheetOption(text, action));
			return this;
		}
	}
}
