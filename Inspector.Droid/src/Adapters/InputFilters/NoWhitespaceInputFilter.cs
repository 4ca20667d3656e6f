using System.Linq;
using Android.Text;
using Java.Lang;

namespace Inspector.Droid.Adapters.InputFilters
{
    /// <summary>
    /// Drops the white-space characters of an edit, e.g. for an e-mail address field.
    /// </summary>
    public sealed class NoWhitespaceInputFilter : Object, IInputFilter
    {
        public ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            var text = source.ToString().Substring(start, end - start);
            // Returning null keeps the edit as typed; otherwise the edit is replaced by its
            // characters without the white space.
            return text.Any(char.IsWhiteSpace)
                ? new String(new string(text.Where(c => !char.IsWhiteSpace(c)).ToArray()))
                : null;
        }
    }
}
