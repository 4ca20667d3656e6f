using System;
using System.Net;

using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using MvvmCross.Core.ViewModels;

namespace Inspector.Droid.Views.Controls
{
    /// <summary>
    ///     Android specific <see cref="ImageView"/> implementation that has some additional properties.
    /// </summary>
    public class BaseImageView : ImageView
    {
        #region fields

        /// <summary>
        ///     Indicator if controls <see cref="Click"/> event is already overloaded.
        /// </summary>
        private bool clickOverloaded;

        /// <summary>
        ///     <see cref="Click"/> event command.
        /// </summary>
        private MvxCommand clickCommand;

        /// <summary>
        ///     The resource Id of the image to be displayed.
        /// </summary>
        private int imageResourceId;

        /// <summary>
        ///     The color of the image.
        /// </summary>
        private Color imageColor;

        /// <summary>
        ///     Are the controls <see cref="Click"/> event/> commands enabled?
        /// </summary>
        private bool enabled = true;

        #endregion fields

        #region constructors

        /// <summary>
        ///     Initializes a new instance of <see cref="BaseImageView"/> class.
        /// </summary>
        /// <param name="javaReference">JNI reference for java instance.</param>
        /// <param name="transfer">Defines the handle ownership.</param>
        public BaseImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        ///     Initializes a new instance of <see cref="BaseImageView"/> class.
        /// </summary>
        /// <param name="context">Android context.</param>
        public BaseImageView(Context context) : base(context)
        {
        }

        /// <summary>
        ///     Initializes a new instance of <see cref="BaseImageView"/> class.
        /// </summary>
        /// <param name="context">Android context.</param>
        /// <param name="attrs">Java attributes.</param>
        public BaseImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        ///     Initializes a new instance of <see cref="BaseImageView"/> class.
        /// </summary>
        /// <param name="context">Android context.</param>
        /// <param name="attrs">Java attributes.</param>
        /// <param name="defStyleAttr">Additional style definiton.</param>
        public BaseImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        /// <summary>
        /// Inflation constructor for a default style resource; the Android base constructor with
        /// four arguments exists only from API level 21.
        /// </summary>
        public BaseImageView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        #endregion constructors

        #region properties

        /// <summary>
        ///     Android resource Id of the image to be displayed.
        /// </summary>
        public int ImageResource
        {
            // Returns the last value given to this setter, not whatever the view shows now, so it
            // stays unchanged after a bitmap or byte data replaces the image.
            get => imageResourceId;

            set
            {
                imageResourceId = value;
                SetImageResource(value);
            }
        }

        /// <summary>
        ///     Web URL of the image to be loaded.
        /// </summary>
        public string Url
        {
            // Runs WebClient.DownloadData synchronously, so setting it blocks the calling thread,
            // normally the UI thread, until the download ends. A null URL leaves the current image
            // as it is.
            set
            {
                if (value == null)
                {
                    return;
                }

                try
                {
                    Bitmap bmp = null;
                    using (var webClient = new WebClient())
                    {
                        var buf = webClient.DownloadData(value);
                        // An empty or null download still reaches SetImageBitmap with a null
                        // bitmap, which clears the current image.
                        if (buf != null && buf.Length > 0)
                        {
                            // No InSampleSize here, so web images decode at full resolution,
                            // unlike ImageData.
                            var options = new BitmapFactory.Options { InJustDecodeBounds = false };
                            bmp = BitmapFactory.DecodeByteArray(buf, 0, buf.Length, options);
                        }
                    }
                    // Network and decode errors are swallowed by the empty catch, so a failed load
                    // leaves the previous image in place without any signal.
                    SetImageBitmap(bmp);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        ///     Bitmap <see cref="BitmapFactory.Options.InSampleSize"/> value used to sample the images which are displayed.
        ///     This property is purely for performance impobement. Each inherited control should set its own value depending
        ///     on the item previews size. Increasing this value improves loading speed but makes images more ugly, decreasing improves
        ///     look, but with a big cost to performance.
        ///     Should generally be a power of 2.
        /// </summary>
        public virtual int InSampleSize => 10;

        /// <summary>
        ///     The image data in bytes.
        /// </summary>
        public byte[] ImageData
        {
            // Decodes with the InSampleSize property, so each side is scaled down by it: with the
            // default 10 a 4000x3000 photo becomes roughly 400x300. A null value leaves the
            // current image unchanged.
            set
            {
                if (value == null)
                {
                    return;
                }

                try
                {
                    var options = new BitmapFactory.Options
                    {
                        InSampleSize = InSampleSize,
                        InJustDecodeBounds = false
                    };
                    // DecodeByteArray returns null for data it cannot decode, and
                    // SetImageBitmap(null) then clears the image; thrown errors are swallowed
                    // below.
                    var bmp = BitmapFactory.DecodeByteArray(value, 0, value.Length, options);
                    SetImageBitmap(bmp);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        ///     Controls <see cref="Click"/> command.
        /// </summary>
        public MvxCommand ClickCommand
        {
            get => clickCommand;

            // The Click handler is attached once; later commands only replace the field and are
            // read at click time by OnClick.
            set
            {
                clickCommand = value;
                EnsureItemClickOverloaded();
            }
        }

        /// <summary>
        ///     Indicator if controls commands are enabled.
        /// </summary>
        public bool IsEnabled
        {
            get => enabled;

            set
            {
                // View state is touched only on a real change, but the field is always stored.
                // Disabled views are drawn at half opacity.
                if (enabled != value)
                {
                    Clickable = value;
                    Enabled = value;
                    Alpha = !value ? 0.5f : 1;
                }

                enabled = value;
            }
        }

        /// <summary>
        ///     The color of the image.
        ///     If set, the image with become multiple by this color.
        /// </summary>
        public Color ImageColor
        {
            get => imageColor;
            set
            {
                // Skips SetColorFilter when the color has not changed, so rebinding the same color
                // does no extra work.
                if (imageColor == value)
                {
                    return;
                }

                imageColor = value;
                // The one-argument SetColorFilter tints with SrcAtop, so opaque pixels take this
                // color.
                SetColorFilter(imageColor);
            }
        }

        #endregion properties

        /// <summary>
        ///     Ensures the <see cref="Click"/> event is overloaded.
        /// </summary>
        private void EnsureItemClickOverloaded()
        {
            if (clickOverloaded)
            {
                return;
            }

            // The flag is set before subscribing, so repeated ClickCommand assignments never add a
            // second handler.
            clickOverloaded = true;
            Click += OnClick;
        }

        /// <summary>
        ///     Is called on view <see cref="Click"/> event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="eventArgs">Event args.</param>
        private void OnClick(object sender, EventArgs eventArgs)
        {
            ClickCommand?.Execute();
        }

        /// <summary>
        ///     Disposes this instance.
        /// </summary>
        /// <param name="disposing">
        ///     <see langword="true"/> to release both managed and unmanaged resources;
        ///     <see langword="false"/> to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Unsubscribes only when the handler was attached, which is true exactly when
            // clickOverloaded is set, and before the native peer is released.
            if (disposing && clickOverloaded)
            {
                Click -= OnClick;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        ///     Converts image <see cref="Drawable"/> to <see cref="Drawables.Drawable"/>
        ///     setting its color to <see cref="Color.Gray"/>.
        /// </summary>
        /// <param name="drawable"><see cref="Drawable"/> instance.</param>
        /// <returns>
        ///     <see cref="Drawables.Drawable"/> instance.
        /// </returns>
        private static Drawable ConvertDrawableToGrayScale(Drawable drawable)
        {
            if (drawable == null)
            {
                return null;
            }

            // Mutate keeps the tint from reaching other drawables that share the same constant
            // state.
            var result = drawable.Mutate();
            result.SetColorFilter(Color.Gray, PorterDuff.Mode.SrcIn);
            return result;
        }
    }
}
