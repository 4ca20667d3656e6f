// Stands in for the Android device's host: the system part that runs the app, and the user's finger.
// It loads Inspector.Droid, sets up the Android stand-in (resources, the app's data folder), creates
// MainApplication (OnCreate), launches the activity marked MainLauncher and runs activity lifecycles as the
// presenter starts or closes them, pumping the UI queue (DeviceHost) and the MvvmCross main-thread dispatcher
// until the app is idle. After every step it prints the top screen: the view, its view model's properties,
// lists and commands, menu items, any open dialog, toasts and intents meant for other apps. It reads lines
// from stdin, or from a script file given as argument (# starts a comment; end of input quits):
//   set Prop value | set Items[1].Prop value   set a view-model property (value converted to its type, or a
//                                              path on the view model such as OrganizationTypes[2])
//   do Command [arg] | do Items[2].EditCommand execute an ICommand property
//   press <button text> | choose <n> | type <text>   answer the open dialog (item n as listed, from 0)
//   photo <path>        the picture the next camera/gallery request gets
//   click <view id name> taps a view of the screen (or of the open dialog), e.g. click btnStart
//   drag <from> <to>    drags a row of the screen's drag list from one position to another
//   back | menu <item id name> | wait | show | quit
// Settings: INSPECTOR_DEVICE_HOME (the app's data folder, default ./device-home), INSPECTOR_SERVER_URL (the app's).
using System;
using System.Collections;
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Input;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Support.Design.Widget;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.IoC;
using MvvmCross.Plugins.PictureChooser;

namespace AndroidDevice
{
	/// <summary>A line the host cannot carry out (unknown property, no dialog, ...): said, and the run goes on.</summary>
	public sealed class HostError : Exception
	{
		public HostError(string message) : base(message)
		{
		}
	}

	public static class Program
	{
		public static int Main(string[] args)
		{
			var input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
			var device = new Device();
			try
			{
				device.Start();
				Console.Write(device.Describe());
				string line;
				while ((line = input.ReadLine()) != null)
				{
					line = line.Trim();
					if (line.Length == 0 || line.StartsWith("#", StringComparison.Ordinal))
					{
						continue;
					}

					Console.WriteLine("> " + line);
					if (line == "quit")
					{
						break;
					}

					try
					{
						device.Execute(line);
					}
					catch (HostError e)
					{
						Console.WriteLine("?? " + e.Message);
					}

					Console.Write(device.Describe());
				}
			}
			catch (Exception e) when (!(e is HostError))
			{
				// An exception out of the app's code ends the app, as on a device.
				Console.WriteLine("!! the app crashed: " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e));
				return 1;
			}

			return 0;
		}
	}

	public sealed class Device
	{
		const int StepQuietMs = 500, StepTimeoutMs = 30000, WaitQuietMs = 2000, WaitTimeoutMs = 120000;
		int toastsShown, intentsShown;
		Activity menuMadeFor;

		/// <summary>The app's data folder (its personal folder; the File plugin's files under it).</summary>
		public string Home { get; private set; }

		public void Start()
		{
			// The app's data lives in a plain host folder that is created if needed and kept
			// between runs, unlike the private storage a device gives each installed app.
			Home = Path.GetFullPath(Environment.GetEnvironmentVariable("INSPECTOR_DEVICE_HOME") ?? "device-home");
			Directory.CreateDirectory(Home);
			Environment.SetEnvironmentVariable("INSPECTOR_DEVICE_HOME", Home);
			// .NET on Linux answers SpecialFolder.Personal with $XDG_DOCUMENTS_DIR when it is set (else
			// ~/Documents, and "" when that does not exist): the app's SQLite class keeps its database there.
			Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", Home);
			MvvmCross.Plugins.File.PluginLoader.RootFolder = Path.Combine(Home, "files");

			var assembly = typeof(Inspector.Droid.MainApplication).Assembly;
			ResourceTable.Directory = Path.Combine(AppContext.BaseDirectory, "DroidResources");
			ResourceTable.Register(typeof(Inspector.Droid.Resource));
			var application = DeviceHost.StartApplication(DeviceHost.FindApplicationType(assembly));
			Settle(StepQuietMs, StepTimeoutMs);
			DeviceHost.Launch(new Intent(application, DeviceHost.FindMainLauncher(assembly)));
			Settle(StepQuietMs, StepTimeoutMs);
		}

		static MvxMainThreadDispatcher Dispatcher
			=> MvxSimpleIoCContainer.Instance != null && Mvx.TryResolve(out IMvxMainThreadDispatcher d) ? d as MvxMainThreadDispatcher : null;

		static int Pump()
		{
			var count = DeviceHost.RunPending();
			var dispatcher = Dispatcher;
			return dispatcher != null ? count + dispatcher.RunPending() : count;
		}

		/// <summary>Pumps until nothing was queued for quietMs and no progress dialog shows; false after timeoutMs.</summary>
		public bool Settle(int quietMs, int timeoutMs)
		{
			// The app's queued work runs only while the host pumps, here and in the Pump at the
			// start of Execute, unlike a device whose main looper runs on its own; work queued
			// between commands waits for the next one.
			var clock = Stopwatch.StartNew();
			var lastWork = 0L;
			while (clock.ElapsedMilliseconds < timeoutMs)
			{
				if (Pump() > 0 || DeviceHost.Dialogs.Any(d => d is ProgressDialog))
				{
					lastWork = clock.ElapsedMilliseconds;
				}
				else if (clock.ElapsedMilliseconds - lastWork >= quietMs)
				{
					MakeOptionsMenu();
					return true;
				}

				var dispatcher = Dispatcher;
				if (dispatcher != null && dispatcher.WaitAndRunPending(TimeSpan.FromMilliseconds(10)) > 0)
				{
					lastWork = clock.ElapsedMilliseconds;
				}
				else
				{
					DeviceHost.WaitForWork(10);
				}
			}

			Console.WriteLine("   (the app is still busy after " + timeoutMs / 1000 + " s)");
			MakeOptionsMenu();
			return false;
		}

		/// <summary>Android builds a shown activity's options menu once it is on top; so does the host.</summary>
		void MakeOptionsMenu()
		{
			var top = DeviceHost.TopActivity;
			if (top != null && top != menuMadeFor && !top.IsFinishing)
			{
				menuMadeFor = top;
				if (top.OptionsMenu == null)
				{
					top.PerformCreateOptionsMenu();
					Pump();
				}
			}
		}

		public void Execute(string line)
		{
			Pump();
			var parts = line.Split(new[] { ' ' }, 2);
			var rest = parts.Length > 1 ? parts[1].Trim() : string.Empty;
			switch (parts[0])
			{
				case "set":
					var setParts = rest.Split(new[] { ' ' }, 2);
					// Writes the view-model property straight through reflection rather than
					// through a widget, so view-side code a user's edit would go through, such as
					// a TextView's input filters and text events, does not run.
					Set(TopViewModel(out _), setParts[0], setParts.Length > 1 ? setParts[1] : string.Empty);
					break;
				case "do":
					var doParts = rest.Split(new[] { ' ' }, 2);
					// Runs the command itself, checking CanExecute first, rather than tapping the
					// control bound to it, so no view's click handling runs.
					Do(TopViewModel(out _), doParts[0], doParts.Length > 1 ? doParts[1] : null);
					break;
				case "press":
					var alert = TopDialog() as AlertDialog ?? throw new HostError("the open dialog has no buttons");
					if (!alert.Press(rest))
					{
						throw new HostError("no enabled button \"" + rest + "\"");
					}

					break;
				case "choose":
					var list = TopDialog() as AlertDialog;
					if (list?.Items == null || !int.TryParse(rest, out var which) || which < 0 || which >= list.Items.Length)
					{
						throw new HostError("no list item " + rest);
					}

					list.Choose(which);
					break;
				case "type":
					// Fills the dialog's first EditText in one Text assignment, without focusing
					// it and without keystrokes, so TextChanged fires once for the whole text.
					var field = TopDialog().ContentView?.Flatten().OfType<EditText>().FirstOrDefault()
						?? throw new HostError("the open dialog has no input field");
					field.Text = rest;
					break;
				case "photo":
					object chooser;
					try
					{
						chooser = Mvx.Resolve<IMvxPictureChooserTask>();
					}
					catch (Exception e)
					{
						throw new HostError("no picture chooser: " + e.Message);
					}

					// The next camera or gallery request gets this file straight from the host; no
					// camera or gallery app opens, as one would on a device.
					if (!File.Exists(rest))
					{
						throw new HostError("no file " + rest);
					}

					(chooser as MvxPictureChooserTask ?? throw new HostError("the picture chooser is " + chooser.GetType().Name))
						.GivePicture(Path.GetFullPath(rest));
					break;
				case "back":
					DeviceHost.Back();
					break;
				case "menu":
					Menu(rest);
					break;
				case "click":
					var id = ResourceTable.GetIdentifier(rest, "id");
					var views = DeviceHost.Dialogs.LastOrDefault()?.ContentView?.Flatten() ?? DeviceHost.TopActivity?.ContentFrame.Flatten();
					var view = (id == 0 ? null : views?.FirstOrDefault(v => v.Id == id && v.IsShown)) ?? throw new HostError("no view " + rest + " shows");
					// PerformClick calls the click handling directly, with no touch events, so
					// touch listeners and pressed states that a real tap would go through are
					// skipped.
					if (!view.PerformClick())
					{
						Console.WriteLine("   (" + rest + " did not take the click)");
					}

					break;
				case "drag":
					var drag = rest.Split(' ');
					var dragList = DeviceHost.TopActivity?.ContentFrame.Flatten().OfType<Com.Gartarex.Draglistview.DragListView>().FirstOrDefault(v => v.IsShown) ?? throw new HostError("no drag list shows");
					// The row moves by a direct call, not by the long press and finger movement a
					// device would see.
					if (drag.Length != 2 || !int.TryParse(drag[0], out var from) || !int.TryParse(drag[1], out var to) || !Com.Gartarex.Draglistview.DragListViewJava.Drag(dragList, from, to))
						throw new HostError("cannot drag " + rest);
					break;
				case "wait":
					Settle(WaitQuietMs, WaitTimeoutMs);
					return;
				case "show":
					return;
				default:
					throw new HostError("unknown command " + parts[0] + " (set, do, press, choose, type, photo, click, drag, back, menu, wait, show, quit)");
			}

			Settle(StepQuietMs, StepTimeoutMs);
		}

		static Dialog TopDialog() => DeviceHost.Dialogs.LastOrDefault() ?? throw new HostError("no dialog is open");

		static void Menu(string name)
		{
			var id = ResourceTable.GetIdentifier(name, "id");
			if (id == 0)
			{
				id = ResourceTable.GetIdentifier(name.Length > 0 ? char.ToUpperInvariant(name[0]) + name.Substring(1) : name, "android:id");
			}

			var activity = DeviceHost.TopActivity ?? throw new HostError("no activity");
			if (id == 0)
			{
				throw new HostError("no id named " + name);
			}

			var views = activity.ContentFrame.Flatten().ToList();
			var drawerMenu = views.OfType<NavigationView>().FirstOrDefault(n => n.Menu.FindItem(id) != null);
			if (drawerMenu != null)
			{
				// The drawer item is chosen by a direct call right after the drawer is asked to
				// open, without the tap a user would make on the item.
				views.OfType<DrawerLayout>().FirstOrDefault()?.OpenDrawer(Android.Support.V4.View.GravityCompat.Start);
				Pump();
				drawerMenu.PerformNavigationItemSelected(id);
				return;
			}

			if (activity.OptionsMenu == null)
			{
				activity.PerformCreateOptionsMenu();
			}

			if (!activity.PerformOptionsItemSelected(id))
			{
				Console.WriteLine("   (the screen did not handle " + name + ")");
			}
		}

		// The top screen and its view model.

		/// <summary>The top activity's view model, or that of its last visible fragment having one.</summary>
		public static object TopViewModel(out string viewName)
		{
			var activity = DeviceHost.TopActivity;
			viewName = activity?.GetType().Name ?? "(no activity)";
			if (activity == null)
			{
				return null;
			}

			var viewModel = ViewModelOf(activity);
			foreach (var fragment in VisibleFragments(activity, "FragmentManager", "SupportFragmentManager"))
			{
				var fragmentViewModel = ViewModelOf(fragment);
				if (fragmentViewModel != null)
				{
					viewModel = fragmentViewModel;
					viewName = activity.GetType().Name + " > " + fragment.GetType().Name;
				}
			}

			return viewModel;
		}

		static object ViewModelOf(object view) => Value(view, "ViewModel") ?? Value(view, "DataContext");

		/// <summary>The most derived readable property of that name (a "new" one hides the base's), or null.</summary>
		static PropertyInfo Property(Type type, string name)
		{
			for (var t = type; t != null; t = t.BaseType)
			{
				var property = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				if (property != null && property.GetIndexParameters().Length == 0)
				{
					return property;
				}
			}

			return null;
		}

		static object Value(object target, string name)
		{
			var property = Property(target.GetType(), name);
			return property?.CanRead == true ? property.GetValue(target) : null;
		}

		static IEnumerable<FragmentBase> VisibleFragments(object host, params string[] managers)
		{
			foreach (var manager in managers.Select(m => Value(host, m)).Where(m => m != null))
			{
				foreach (var fragment in ((IEnumerable)Value(manager, "Fragments") ?? new object[0]).OfType<FragmentBase>())
				{
					if (fragment.IsVisible && !IsDialogFragment(fragment.GetType()))
					{
						yield return fragment;
						foreach (var child in VisibleFragments(fragment, "ChildFragmentManager"))
						{
							yield return child;
						}
					}
				}
			}
		}

		static bool IsDialogFragment(Type type) => type != null && (type.Name == "DialogFragment" || IsDialogFragment(type.BaseType));

		// set / do: paths such as Items[2].Name on the view model.

		static object Resolve(object root, string path)
		{
			var target = root ?? throw new HostError("the screen has no view model");
			foreach (var segment in path.Split('.'))
			{
				var match = Regex.Match(segment, @"^(\w+)((?:\[\d+\])*)$");
				if (!match.Success)
				{
					throw new HostError("bad path " + path);
				}

				var property = Property(target.GetType(), match.Groups[1].Value) ?? throw new HostError("no property " + match.Groups[1].Value + " on " + target.GetType().Name);
				target = property.GetValue(target);
				foreach (Match index in Regex.Matches(match.Groups[2].Value, @"\d+"))
				{
					var items = (target as IEnumerable)?.Cast<object>().ToList() ?? throw new HostError(match.Groups[1].Value + " is not a list");
					var i = int.Parse(index.Value, CultureInfo.InvariantCulture);
					target = i < items.Count ? items[i] : throw new HostError(match.Groups[1].Value + " has no item " + i);
				}

				if (target == null)
				{
					throw new HostError(segment + " is null");
				}
			}

			return target;
		}

		static void Set(object viewModel, string path, string text)
		{
			var dot = path.LastIndexOf('.');
			var owner = dot < 0 ? viewModel ?? throw new HostError("the screen has no view model") : Resolve(viewModel, path.Substring(0, dot));
			var name = path.Substring(dot + 1);
			var property = Property(owner.GetType(), name);
			if (property == null || property.SetMethod == null || !property.SetMethod.IsPublic)
			{
				throw new HostError("no settable property " + name + " on " + owner.GetType().Name);
			}

			property.SetValue(owner, Convert(text, property.PropertyType, viewModel));
		}

		static void Do(object viewModel, string path, string argument)
		{
			var command = Resolve(viewModel, path) as ICommand ?? throw new HostError(path + " is not a command");
			object parameter = null;
			if (argument != null)
			{
				var type = ParameterType(command.GetType());
				parameter = type != null ? Convert(argument, type, viewModel) : argument;
			}

			if (!command.CanExecute(parameter))
			{
				Console.WriteLine("   (" + path + " cannot execute now)");
				return;
			}

			command.Execute(parameter);
		}

		/// <summary>T of a command class such as MvxCommand&lt;T&gt;, or null.</summary>
		static Type ParameterType(Type type)
		{
			for (var t = type; t != null; t = t.BaseType)
			{
				if (t.IsGenericType && t.GetGenericArguments().Length == 1)
				{
					return t.GetGenericArguments()[0];
				}
			}

			return null;
		}

		static object Convert(string text, Type type, object viewModel)
		{
			if (type == typeof(string) || type == typeof(object))
			{
				return text;
			}

			var plain = Nullable.GetUnderlyingType(type) ?? type;
			if (text == "null" && (!type.IsValueType || plain != type))
			{
				return null;
			}

			try
			{
				if (plain.IsEnum)
				{
					return Enum.Parse(plain, text, true);
				}

				if (plain == typeof(Guid))
				{
					return Guid.Parse(text);
				}

				if (plain == typeof(DateTime))
				{
					return DateTime.Parse(text, CultureInfo.InvariantCulture);
				}

				if (plain == typeof(TimeSpan))
				{
					return TimeSpan.Parse(text, CultureInfo.InvariantCulture);
				}

				if (IsSimple(plain))
				{
					return System.Convert.ChangeType(text, plain, CultureInfo.InvariantCulture);
				}
			}
			catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException)
			{
				throw new HostError("\"" + text + "\" is not a " + plain.Name);
			}

			// An object the screen shows, named by its path, e.g. OrganizationTypes[2].
			var value = Resolve(viewModel, text);
			return type.IsInstanceOfType(value) ? value : throw new HostError(text + " is a " + value.GetType().Name + ", not a " + type.Name);
		}

		// What the screen shows.

		static bool IsSimple(Type type)
		{
			type = Nullable.GetUnderlyingType(type) ?? type;
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime)
				|| type == typeof(DateTimeOffset) || type == typeof(Guid) || type == typeof(TimeSpan);
		}

		static string Format(object value)
		{
			switch (value)
			{
				case null:
					return "null";
				case string text:
					return "\"" + text + "\"";
				case DateTime time:
					return time.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
				default:
					return System.Convert.ToString(value, CultureInfo.InvariantCulture);
			}
		}

		/// <summary>The public properties a screen shows (not MvvmCross's own), most derived first.</summary>
		static IEnumerable<PropertyInfo> Shown(Type type)
		{
			var names = new HashSet<string>();
			for (var t = type; t != null && !t.Assembly.GetName().Name.StartsWith("MvvmCross", StringComparison.Ordinal) && t != typeof(object); t = t.BaseType)
			{
				foreach (var property in t.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
				{
					if (property.CanRead && property.GetMethod.IsPublic && property.GetIndexParameters().Length == 0 && names.Add(property.Name))
					{
						yield return property;
					}
				}
			}
		}

		static object Read(PropertyInfo property, object target, out string error)
		{
			error = null;
			try
			{
				return property.GetValue(target);
			}
			catch (TargetInvocationException e)
			{
				error = "<" + e.InnerException?.GetType().Name + ": " + e.InnerException?.Message + ">";
				return null;
			}
		}

		/// <summary>An item in one line: its simple properties, list sizes and commands.</summary>
		static string Summary(object item)
		{
			if (item == null || IsSimple(item.GetType()))
			{
				return Format(item);
			}

			var fields = new List<string>();
			var commands = new List<string>();
			foreach (var property in Shown(item.GetType()))
			{
				var value = Read(property, item, out var error);
				if (error != null)
				{
					fields.Add(property.Name + "=" + error);
				}
				else if (value is ICommand || typeof(ICommand).IsAssignableFrom(property.PropertyType))
				{
					commands.Add(property.Name);
				}
				else if (value == null || IsSimple(value.GetType()))
				{
					fields.Add(property.Name + "=" + Format(value));
				}
				else if (value is IEnumerable list)
				{
					fields.Add(property.Name + "(" + list.Cast<object>().Count() + " items)");
				}
			}

			return (fields.Count > 0 ? string.Join(", ", fields) : item.GetType().Name)
				+ (commands.Count > 0 ? "  | commands: " + string.Join(", ", commands) : string.Empty);
		}

		public string Describe()
		{
			var text = new StringBuilder();
			var viewModel = TopViewModel(out var viewName);
			var activity = DeviceHost.TopActivity;
			text.Append("== " + (activity?.Title != null ? viewName.Insert(activity.GetType().Name.Length, " \"" + activity.Title + "\"") : viewName)
				+ (viewModel != null ? "  (" + viewModel.GetType().Name + ")" : string.Empty) + "\n");
			if (viewModel != null)
			{
				var commands = new List<string>();
				foreach (var property in Shown(viewModel.GetType()))
				{
					var value = Read(property, viewModel, out var error);
					if (error != null)
					{
						text.Append("   " + property.Name + ": " + error + "\n");
					}
					else if (value is ICommand || typeof(ICommand).IsAssignableFrom(property.PropertyType))
					{
						commands.Add(property.Name);
					}
					else if (value is byte[] bytes)
					{
						text.Append("   " + property.Name + ": " + bytes.Length + " bytes\n");
					}
					else if (value != null && !IsSimple(value.GetType()) && value is IEnumerable list)
					{
						var items = list.Cast<object>().ToList();
						text.Append("   " + property.Name + ": " + items.Count + " items\n");
						for (var i = 0; i < items.Count; i++)
						{
							text.Append("      [" + i + "] " + Summary(items[i]) + "\n");
						}
					}
					else
					{
						text.Append("   " + property.Name + ": " + (value == null || IsSimple(value.GetType()) ? Format(value) : "{" + Summary(value) + "}") + "\n");
					}
				}

				text.Append("   commands: " + string.Join(", ", commands) + "\n");
			}

			if (activity != null)
			{
				var drawer = activity.ContentFrame.Flatten().OfType<NavigationView>().FirstOrDefault();
				if (drawer != null)
				{
					text.Append("   drawer menu: " + MenuItems(drawer.Menu) + "\n");
				}

				var buttons = activity.ContentFrame.Flatten().Where(v => (v is Button || v is ImageButton) && v.IsShown && ResourceTable.Lookup(v.Id) != null)
					.Select(v => ResourceTable.Lookup(v.Id).Value.Value + (v is Button b && !string.IsNullOrEmpty(b.Text) ? " \"" + b.Text + "\"" : string.Empty)).ToList();
				if (buttons.Count > 0)
				{
					text.Append("   buttons: " + string.Join(", ", buttons) + "\n");
				}

				if (activity.OptionsMenu != null && activity.OptionsMenu.HasVisibleItems)
				{
					text.Append("   options menu: " + MenuItems(activity.OptionsMenu) + "\n");
				}
			}

			foreach (var dialog in DeviceHost.Dialogs)
			{
				text.Append("   dialog " + dialog.GetType().Name + (dialog.Title != null ? " \"" + dialog.Title + "\"" : string.Empty) + "\n");
				if (dialog is AlertDialog alert)
				{
					if (alert.Message != null)
					{
						text.Append("      message: " + alert.Message + "\n");
					}

					for (var i = 0; alert.Items != null && i < alert.Items.Length; i++)
					{
						text.Append("      [" + i + "] " + alert.Items[i] + (i == alert.CheckedItem ? " (checked)" : string.Empty) + "\n");
					}

					if (alert.ButtonTexts.Count > 0)
					{
						text.Append("      buttons: " + string.Join(" ", alert.ButtonTexts.Values.Select(b => "[" + b + "]")) + "\n");
					}
				}

				foreach (var view in dialog.ContentView?.Flatten().Where(v => v.IsShown) ?? Enumerable.Empty<View>())
				{
					if (view is EditText edit)
					{
						text.Append("      input: " + Format(edit.Text) + "\n");
					}
					else if (view is TextView label && !(view is Button) && !string.IsNullOrEmpty(label.Text))
					{
						text.Append("      text: " + label.Text + "\n");
					}
				}
			}

			var toasts = DeviceHost.Toasts.ToList();
			// Each toast is printed once, on the first Describe after it appears, however long it
			// would stay on a device's screen.
			for (; toastsShown < toasts.Count; toastsShown++)
			{
				text.Append("   toast: " + toasts[toastsShown] + "\n");
			}

			var intents = DeviceHost.ExternalIntents.ToList();
			for (; intentsShown < intents.Count; intentsShown++)
			{
				text.Append("   sent to another app: " + intents[intentsShown] + "\n");
			}

			return text.ToString();
		}

		static string MenuItems(IMenu menu)
		{
			var items = new List<string>();
			for (var i = 0; i < menu.Size(); i++)
			{
				var item = menu.GetItem(i);
				if (item.IsVisible)
				{
					items.Add(item.HasSubMenu ? MenuItems(item.SubMenu) : (ResourceTable.Lookup(item.ItemId)?.Value ?? item.ItemId.ToString(CultureInfo.InvariantCulture))
						+ (item.Title != null ? " \"" + item.Title + "\"" : string.Empty) + (item.IsChecked ? " (checked)" : string.Empty));
				}
			}

			return string.Join(", ", items);
		}
	}
}
