using Android.Text;
using Java.Lang;

namespace Inspector.Droid.Converters
{
    /// <summary>
    /// Rejects any edit whose result would not be an integer within the bounds.
    /// </summary>
    public sealed class InputFilterMinMax : Java.Lang.Object, IInputFilter
    {
        private readonly int min;
        private readonly int max;

        public InputFilterMinMax(int min, int max)
        {
            this.min = min;
            this.max = max;
        }

        public ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            // Builds the text the edit would produce, with the replaced span taken out. Clearing the
            // field gives an empty string, which fails to parse, so the field cannot be emptied.
            if (!int.TryParse(dest.ToString().Remove(dstart, dend - dstart).Insert(dstart, source.ToString()), out var input))
            {
                return new String(string.Empty);
            }

            // Returning null keeps the edit, while an empty string drops it. The bounds work in
            // either order: with min 10 and max 1, both 1 and 10 are accepted.
            return IsInRange(min, max, input) ? null : new String(string.Empty);
        }

        private bool IsInRange(int a, int b, int c)
        {
            return b > a ? c >= a && c <= b : c >= b && c <= a;
        }
    }
}
