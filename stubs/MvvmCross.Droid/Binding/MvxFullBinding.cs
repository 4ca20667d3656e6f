// Stands in for MvvmCross.Binding's MvxFullBinding: one source path tied to one target binding,
// values passed through the named value converters; source changes reach the view on the main thread, and in
// two-way mode the view's edits are converted back and written into the source.
using System;
using System.Globalization;
using MvvmCross.Binding.Bindings.Source;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding.Parse;
using MvvmCross.Platform;
using MvvmCross.Platform.Converters;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.Platform;

namespace MvvmCross.Binding.Bindings
{
	public interface IMvxUpdateableBinding : IDisposable
	{
		object DataContext { get; set; }
	}

	public class MvxFullBinding : IMvxUpdateableBinding
	{
		readonly MvxBindingDescription description;
		readonly MvxBindingMode mode;
		IMvxTargetBinding targetBinding;
		MvxSourcePath source;
		object dataContext;

		public MvxFullBinding(MvxBindingDescription description, IMvxTargetBinding targetBinding)
		{
			this.description = description;
			this.targetBinding = targetBinding;
			// The mode here is always the target's default, whereas MvvmCross takes a Mode given
			// in the binding text and uses the target's default only when none is given.
			mode = targetBinding.DefaultMode;
			source = new MvxSourcePath(description.Source.Path);
			source.Changed += OnSourceChanged;

			if (mode == MvxBindingMode.TwoWay)
			{
				targetBinding.SubscribeToEvents();
				targetBinding.ValueChanged += OnTargetChanged;
			}
		}

		public object DataContext
		{
			get => dataContext;
			set
			{
				dataContext = value;
				if (source != null)
					source.Root = value;
				UpdateTargetFromSource();
			}
		}

		void OnSourceChanged(object sender, EventArgs e)
		{
			if (Mvx.TryResolve(out IMvxMainThreadDispatcher dispatcher))
				dispatcher.RequestMainThreadAction(UpdateTargetFromSource);
			else
				UpdateTargetFromSource();
		}

		void UpdateTargetFromSource()
		{
			var target = targetBinding;
			if (target == null)
				return;
			if (source != null && dataContext == null)
				return;

			try
			{
				if (!source.TryGetValue(out var value))
					value = null;

				for (var i = 0; i < description.Source.Converters.Count; i++)
				{
					var step = description.Source.Converters[i];
					var converter = FindConverter(step.ConverterName);
					if (converter == null)
						continue;
					var targetType = i == description.Source.Converters.Count - 1 ? target.TargetType : typeof(object);
					// Converters get a null parameter here, whereas MvvmCross passes the binding's
					// ConverterParameter.
					value = converter.Convert(value, targetType, null, CultureInfo.CurrentUICulture);
				}

				target.SetValue(value);
			}
			catch (Exception e)
			{
				MvxTrace.Error("Binding {0} on {1} failed: {2}", description, target.GetType().Name, e.InnerException?.Message ?? e.Message);
			}
		}

		void OnTargetChanged(object sender, MvxTargetChangedEventArgs e)
		{
			if (source == null || dataContext == null)
				return;
			try
			{
				var value = e.Value;
				for (var i = description.Source.Converters.Count - 1; i >= 0; i--)
				{
					var step = description.Source.Converters[i];
					var converter = FindConverter(step.ConverterName);
					if (converter == null)
						continue;
					var sourceType = i == 0 ? source.ValueType ?? typeof(object) : typeof(object);
					value = converter.ConvertBack(value, sourceType, null, CultureInfo.CurrentUICulture);
				}

				source.TrySetValue(value);
			}
			catch (Exception ex)
			{
				MvxTrace.Error("Binding {0}: writing back failed: {1}", description, ex.InnerException?.Message ?? ex.Message);
			}
		}

		static IMvxValueConverter FindConverter(string name)
		{
			IMvxValueConverterRegistry registry;
			var converter = Mvx.TryResolve(out registry) ? registry.Find(name) : null;
			if (converter == null)
				MvxTrace.Warning("No value converter named {0}", name);
			return converter;
		}

		public void Dispose()
		{
			if (source != null)
			{
				source.Changed -= OnSourceChanged;
				source.Dispose();
				source = null;
			}

			if (targetBinding != null)
			{
				targetBinding.ValueChanged -= OnTargetChanged;
				targetBinding.Dispose();
				targetBinding = null;
			}
		}
	}
}
