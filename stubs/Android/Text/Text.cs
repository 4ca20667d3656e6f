// Stand-in for Android.Text and Android.Text.Method of Xamarin.Android: text values, input filters and the
// text-change event arguments a TextView raises.
using System;
using System.Collections;
using System.Collections.Generic;
using Android.Runtime;
using Java.Lang;

namespace Android.Text
{
	public interface ISpanned : ICharSequence
	{
	}

	public interface IInputFilter : IJavaObject
	{
		ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend);
	}

	/// <summary>An immutable piece of text.</summary>
	public sealed class SpannedString : Java.Lang.Object, ISpanned
	{
		/// <summary>
		/// Only the characters are kept. Android's SpannedString also keeps the spans of its
		/// source.
		/// </summary>
		readonly string value;

		public SpannedString(string value) { this.value = value ?? string.Empty; }

		public int Length() => value.Length;

		public ICharSequence SubSequenceFormatted(int start, int end) => new Java.Lang.String(value.Substring(start, end - start));

		public IEnumerator<char> GetEnumerator() => value.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

		public override string ToString() => value;
	}

	public sealed class InputFilterLengthFilter : Java.Lang.Object, IInputFilter
	{
		readonly int max;

		public InputFilterLengthFilter(int max) { this.max = max; }

		public ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
		{
			var keep = max - (dest.Length() - (dend - dstart));
			if (keep <= 0)
			{
				return new Java.Lang.String(string.Empty);
			}

			if (keep >= end - start)
			{
				return null;
			}

			// Android's LengthFilter keeps one character fewer when the cut would split a
			// surrogate pair; this stub always cuts at keep.
			return source.SubSequenceFormatted(start, start + keep);
		}
	}

	public class TextChangedEventArgs : EventArgs
	{
	}

	public class AfterTextChangedEventArgs : EventArgs
	{
	}

	[Flags]
	public enum InputTypes
	{
		Null = 0,
		ClassText = 1,
		ClassNumber = 2,
		ClassPhone = 3,
		TextVariationEmailAddress = 32,
		TextVariationPassword = 128,
		TextFlagMultiLine = 131072,
		NumberFlagSigned = 4096,
		NumberFlagDecimal = 8192,
	}
}

namespace Android.Text.Method
{
	public interface ITransformationMethod : IJavaObject
	{
	}
}
