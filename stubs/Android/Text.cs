// Stand-in for the Android (Mono.Android) bindings, written from the app's callers.
// Android.Text: input types for edit fields, HTML turned into styled text, text-change events.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;

namespace Android.Text
{
	[Flags]
	public enum InputTypes
	{
		Null = 0,
		ClassText = 1,
		ClassNumber = 2,
		TextVariationPassword = 128,
		NumberFlagSigned = 4096,
		TextFlagCapCharacters = 4096,
		NumberFlagDecimal = 8192,
		TextFlagCapWords = 8192,
	}

	/// <summary>Text with markup; here the plain text the markup shows, and the source it was made from.</summary>
	public interface ISpanned : Java.Lang.ICharSequence
	{
	}

	public class SpannedString : Java.Lang.Object, ISpanned
	{
		readonly string text;

		public SpannedString (string text, string source)
		{
			this.text = text ?? string.Empty;
			Source = source;
		}

		/// <summary>The markup the text was made from.</summary>
		public string Source { get; }

		public int Length ()
		{
			return text.Length;
		}

		public char CharAt (int index)
		{
			return text [index];
		}

		public override string ToString ()
		{
			return text;
		}
	}

	public static class Html
	{
		static readonly Regex lineBreaks = new Regex (@"<\s*br\s*/?\s*>", RegexOptions.IgnoreCase);
		static readonly Regex blockEnds = new Regex (@"</\s*(p|div|h[1-6])\s*>", RegexOptions.IgnoreCase);
		static readonly Regex items = new Regex (@"<\s*li[^>]*>", RegexOptions.IgnoreCase);
		static readonly Regex tags = new Regex (@"<[^>]*>");
		static readonly Regex spaces = new Regex (@"[ \t\r\n]+");

		/// <summary>The text the HTML shows: tags dropped, &lt;br&gt; a line break, a paragraph end a blank line, entities decoded.</summary>
		public static ISpanned FromHtml (string source)
		{
			var text = spaces.Replace (source ?? string.Empty, " ");
			text = lineBreaks.Replace (text, "\n");
			text = blockEnds.Replace (text, "\n\n");
			text = items.Replace (text, "\n• ");
			text = tags.Replace (text, string.Empty);
			text = WebUtility.HtmlDecode (text);
			return new SpannedString (text.Trim (' ', '\n'), source);
		}
	}

	public class TextChangedEventArgs : EventArgs
	{
		public TextChangedEventArgs (IEnumerable<char> text, int start, int beforeCount, int afterCount)
		{
			Text = text;
			Start = start;
		}

		public IEnumerable<char> Text { get; }

		public int Start { get; }
	}
}
