// Stand-in for Android.Views.LayoutInflater, Android.Util.IAttributeSet and the menu types of Xamarin.Android:
// inflation reads the app's layout XML (Resources/layout/<name>.xml through ResourceTable) and creates the
// stand-in views its tags name; menus are read from Resources/menu/<name>.xml.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;
using Java.Interop;

namespace Android.Util
{
	[Register("android/util/AttributeSet", "", "Android.Util.IAttributeSetInvoker")]
	public interface IAttributeSet : IJavaObject
	{
		string PositionDescription { get; }
		string GetAttributeValue(string namespaceURI, string name);
		bool GetAttributeBooleanValue(string namespaceURI, string attribute, bool defaultValue);
		int GetAttributeIntValue(string namespaceURI, string attribute, int defaultValue);
		int GetAttributeResourceValue(string namespaceURI, string attribute, int defaultValue);
	}

	/// <summary>The attributes of one layout XML element.</summary>
	public sealed class XmlAttributeSet : Java.Lang.Object, IAttributeSet
	{
		public const string AndroidNs = "http://schemas.android.com/apk/res/android";
		public const string AppNs = "http://schemas.android.com/apk/res-auto";

		readonly List<XAttribute> attributes;

		public XmlAttributeSet(XElement element)
		{
			Element = element;
			attributes = element.Attributes().Where(a => !a.IsNamespaceDeclaration).ToList();
		}

		public XElement Element { get; }

		public string PositionDescription => "Binary XML file line #" + ((IXmlLineInfo)Element).LineNumber;

		/// <summary>
		/// The value of an attribute; for the app namespace any non-android namespace matches
		/// (res-auto or res/package), and a null namespace matches any.
		/// </summary>
		public string GetAttributeValue(string namespaceURI, string name)
		{
			foreach (var attribute in attributes)
			{
				if (attribute.Name.LocalName != name)
				{
					continue;
				}

				var ns = attribute.Name.NamespaceName;
				if (namespaceURI == null || ns == namespaceURI || (namespaceURI != AndroidNs && ns != AndroidNs && namespaceURI.StartsWith("http://schemas.android.com/apk/res", StringComparison.Ordinal)))
				{
					return attribute.Value;
				}
			}

			return null;
		}

		public bool GetAttributeBooleanValue(string namespaceURI, string attribute, bool defaultValue)
		{
			var value = ResourceTable.ResolveText(GetAttributeValue(namespaceURI, attribute));
			return value == null ? defaultValue : value == "true";
		}

		public int GetAttributeIntValue(string namespaceURI, string attribute, int defaultValue)
		{
			var value = ResourceTable.ResolveText(GetAttributeValue(namespaceURI, attribute));
			return value != null && int.TryParse(value, out var result) ? result : defaultValue;
		}

		public int GetAttributeResourceValue(string namespaceURI, string attribute, int defaultValue)
		{
			var value = GetAttributeValue(namespaceURI, attribute);
			var id = value == null ? 0 : ResourceTable.ResolveId(value, false);
			return id == 0 ? defaultValue : id;
		}
	}
}

namespace Android.Views
{
	public class InflateException : Java.Lang.RuntimeException
	{
		public InflateException(string message) : base(message) { }

		public InflateException(string message, System.Exception inner) : base(message)
		{
			Inner = inner;
		}

		public System.Exception Inner { get; }

		public override string ToString() => base.ToString() + (Inner != null ? Environment.NewLine + " ---> " + Inner : string.Empty);
	}

	[Register("android/view/LayoutInflater", DoNotGenerateAcw = true)]
	public class LayoutInflater : Java.Lang.Object
	{
		/// <summary>
		/// Android's phone inflater tries android.widget., android.webkit. and android.app., then
		/// android.view.; this list has no android.app. prefix.
		/// </summary>
		static readonly string[] androidPackages = { "android.widget.", "android.view.", "android.webkit." };

		public LayoutInflater(Context context)
		{
			Context = context;
		}

		protected LayoutInflater(LayoutInflater original, Context newContext)
		{
			Context = newContext;
			Factory = original.Factory;
			Factory2 = original.Factory2;
		}

		public Context Context { get; }

		public IFactory Factory { get; set; }

		public IFactory2 Factory2 { get; set; }

		/// <summary>Extra ways to turn a layout tag into a view type (tried before the built-in lookup).</summary>
		public static List<Func<string, Type>> TypeResolvers { get; } = new List<Func<string, Type>>();

		/// <summary>Raised for each view that inflation creates, with the attributes of its element.</summary>
		public static event Action<View, IAttributeSet> ViewInflated;

		public static LayoutInflater From(Context context)
		{
			// When the context gives no inflater, a new one is made; Android throws an
			// AssertionError ("LayoutInflater not found") instead.
			return context.GetSystemService(Context.LayoutInflaterService) as LayoutInflater ?? new LayoutInflater(context);
		}

		public virtual LayoutInflater CloneInContext(Context newContext) => new LayoutInflater(this, newContext);

		public interface IFactory : IJavaObject
		{
			View OnCreateView(string name, Context context, IAttributeSet attrs);
		}

		public interface IFactory2 : IFactory
		{
			View OnCreateView(View parent, string name, Context context, IAttributeSet attrs);
		}

		public virtual View Inflate(int resource, ViewGroup root, bool attachToRoot)
		{
			var document = ResourceTable.LoadXml(resource, "layout");
			return Inflate(document.Root, root, attachToRoot);
		}

		public View Inflate(XElement element, ViewGroup root, bool attachToRoot)
		{
			if (element.Name.LocalName == "merge")
			{
				if (root == null || !attachToRoot)
				{
					throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
				}

				InflateChildren(element, root);
				return root;
			}

			var attrs = new XmlAttributeSet(element);
			var view = CreateViewFromTag(root, element, attrs);
			ViewGroup.LayoutParams layoutParams = null;
			if (root != null)
			{
				layoutParams = root.GenerateLayoutParams(attrs);
				if (!attachToRoot)
				{
					view.LayoutParameters = layoutParams;
				}
			}

			InflateChildren(element, view as ViewGroup);
			view.FinishInflate();
			if (root != null && attachToRoot)
			{
				root.AddView(view, layoutParams);
				return root;
			}

			return view;
		}

		void InflateChildren(XElement element, ViewGroup parent)
		{
			foreach (var child in element.Elements())
			{
				var name = child.Name.LocalName;
				// Both tags are skipped here; Android requests focus on the parent for
				// requestFocus and sets a keyed tag on the parent for tag.
				if (name == "requestFocus" || name == "tag")
				{
					continue;
				}

				if (parent == null)
				{
					throw new InflateException(new XmlAttributeSet(child).PositionDescription + ": <" + name + "> inside a view that is not a ViewGroup");
				}

				if (name == "include")
				{
					var layout = (string)child.Attribute("layout");
					var layoutId = ResourceTable.ResolveId(layout, false);
					if (layoutId == 0)
					{
						throw new InflateException("You must specify a valid layout reference in <include />: " + layout);
					}

					var document = ResourceTable.LoadXml(layoutId, "layout");
					var before = parent.ChildCount;
					Inflate(document.Root, parent, true);
					// Only android:id and android:visibility of the include tag are applied;
					// Android also uses its layout_width and layout_height, when given, as the
					// included view's layout parameters.
					var includeAttrs = new XmlAttributeSet(child);
					var id = includeAttrs.GetAttributeValue(XmlAttributeSet.AndroidNs, "id");
					if (document.Root.Name.LocalName != "merge" && parent.ChildCount > before)
					{
						var included = parent.GetChildAt(parent.ChildCount - 1);
						if (id != null)
						{
							included.Id = ResourceTable.ResolveId(id, true);
						}

						var visibility = includeAttrs.GetAttributeValue(XmlAttributeSet.AndroidNs, "visibility");
						if (visibility != null)
						{
							included.Visibility = visibility == "gone" ? ViewStates.Gone : visibility == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
						}
					}

					continue;
				}

				var attrs = new XmlAttributeSet(child);
				var view = CreateViewFromTag(parent, child, attrs);
				var layoutParams = parent.GenerateLayoutParams(attrs);
				InflateChildren(child, view as ViewGroup);
				view.FinishInflate();
				parent.AddView(view, layoutParams);
			}
		}

		View CreateViewFromTag(View parent, XElement element, XmlAttributeSet attrs)
		{
			var name = element.Name.LocalName;
			if (name == "view")
			{
				name = (string)element.Attribute("class");
			}

			View view = null;
			try
			{
				if (Factory2 != null)
				{
					view = Factory2.OnCreateView(parent, name, Context, attrs);
				}
				else if (Factory != null)
				{
					view = Factory.OnCreateView(name, Context, attrs);
				}

				if (view == null)
				{
					view = CreateView(name, attrs);
				}
			}
			catch (InflateException)
			{
				throw;
			}
			catch (System.Exception e)
			{
				var inner = e is TargetInvocationException tie && tie.InnerException != null ? tie.InnerException : e;
				throw new InflateException(attrs.PositionDescription + ": Error inflating class " + name + ": " + inner.Message, inner);
			}

			if (view.Context == null)
			{
				view.Context = Context;
			}

			// The inflater sets android:id here when the view's constructor left it unset; in
			// Android the View constructor reads the id from the attributes.
			var id = attrs.GetAttributeValue(XmlAttributeSet.AndroidNs, "id");
			if (id != null && view.Id == View.NoId)
			{
				view.Id = ResourceTable.ResolveId(id, true);
			}

			ViewInflated?.Invoke(view, attrs);
			return view;
		}

		/// <summary>Creates the view a tag names, through its (Context, IAttributeSet) or (Context) constructor.</summary>
		public View CreateView(string name, IAttributeSet attrs)
		{
			var type = ResolveViewType(name);
			if (type == null)
			{
				throw new InflateException(attrs.PositionDescription + ": Error inflating class " + name + ": no such view class");
			}

			var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			var ctor = type.GetConstructor(flags, null, new[] { typeof(Context), typeof(IAttributeSet) }, null);
			if (ctor != null)
			{
				return (View)ctor.Invoke(new object[] { Context, attrs });
			}

			// The fallback to a (Context) constructor belongs to this stub only; Android requires
			// the (Context, AttributeSet) constructor and fails inflation without it.
			ctor = type.GetConstructor(flags, null, new[] { typeof(Context) }, null);
			if (ctor != null)
			{
				var view = (View)ctor.Invoke(new object[] { Context });
				view.OnInflateAttributes(attrs);
				return view;
			}

			throw new InflateException(attrs.PositionDescription + ": " + type.FullName + " has no (Context, IAttributeSet) constructor");
		}

		static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

		/// <summary>
		/// The view type of a layout tag: a plain Android widget name, a Java class name registered on a
		/// bound type ("android.support.v7.widget.Toolbar"), or a managed type name (namespace in any case).
		/// </summary>
		public static Type ResolveViewType(string name)
		{
			foreach (var resolver in TypeResolvers)
			{
				var resolved = resolver(name);
				if (resolved != null)
				{
					return resolved;
				}
			}

			lock (typeCache)
			{
				if (typeCache.TryGetValue(name, out var cached))
				{
					return cached;
				}
			}

			Type type = null;
			if (!name.Contains('.'))
			{
				foreach (var package in androidPackages)
				{
					type = JavaPeers.FindManagedType(package + name);
					if (type != null)
					{
						break;
					}
				}
			}
			else
			{
				type = JavaPeers.FindManagedType(name);
				if (type == null)
				{
					// Matching a managed type name in any case belongs to this stub only; Android
					// loads views by their Java class name.
					type = FindByManagedName(name);
				}
			}

			if (type != null && !typeof(View).IsAssignableFrom(type))
			{
				type = null;
			}

			lock (typeCache)
			{
				typeCache[name] = type;
			}

			return type;
		}

		static Type FindByManagedName(string name)
		{
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (assembly.IsDynamic)
				{
					continue;
				}

				var exact = assembly.GetType(name, false);
				if (exact != null)
				{
					return exact;
				}

				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types.Where(t => t != null).ToArray();
				}

				var match = types.FirstOrDefault(t => string.Equals(t.FullName?.Replace('+', '.'), name, StringComparison.OrdinalIgnoreCase));
				if (match != null)
				{
					return match;
				}
			}

			return null;
		}
	}

	public interface IMenu : IJavaObject
	{
		int Size();
		IMenuItem GetItem(int index);
		IMenuItem FindItem(int id);
		IMenuItem Add(int groupId, int itemId, int order, string title);
		ISubMenu AddSubMenu(int groupId, int itemId, int order, string title);
		bool HasVisibleItems { get; }
	}

	public interface ISubMenu : IMenu
	{
		IMenuItem Item { get; }
	}

	public interface IMenuItem : IJavaObject
	{
		int ItemId { get; }
		string Title { get; }
		IMenuItem SetTitle(string title);
		IMenuItem SetTitle(int title);
		bool IsVisible { get; }
		IMenuItem SetVisible(bool visible);
		bool IsChecked { get; }
		IMenuItem SetChecked(bool @checked);
		IMenuItem SetCheckable(bool checkable);
		bool IsEnabled { get; }
		IMenuItem SetEnabled(bool enabled);
		IMenuItem SetIcon(int iconRes);
		bool HasSubMenu { get; }
		ISubMenu SubMenu { get; }
	}

	/// <summary>A menu: items in order, each maybe holding a submenu.</summary>
	public class MenuBuilder : Java.Lang.Object, IMenu
	{
		readonly List<MenuItemImpl> items = new List<MenuItemImpl>();

		public int Size() => items.Count;

		public IMenuItem GetItem(int index) => items[index];

		public IMenuItem FindItem(int id)
		{
			foreach (var item in items)
			{
				if (item.ItemId == id)
				{
					return item;
				}

				var found = item.SubMenu?.FindItem(id);
				if (found != null)
				{
					return found;
				}
			}

			return null;
		}

		/// <summary>
		/// Group id and order are ignored, so items stay in the order they were added; Android
		/// sorts menu items by their order and keeps the group id.
		/// </summary>
		public IMenuItem Add(int groupId, int itemId, int order, string title)
		{
			var item = new MenuItemImpl(itemId, title);
			items.Add(item);
			return item;
		}

		public ISubMenu AddSubMenu(int groupId, int itemId, int order, string title)
		{
			var item = (MenuItemImpl)Add(groupId, itemId, order, title);
			item.SetSubMenu(new SubMenuBuilder(item));
			return item.SubMenu;
		}

		public bool HasVisibleItems => items.Any(i => i.IsVisible);
	}

	public sealed class SubMenuBuilder : MenuBuilder, ISubMenu
	{
		public SubMenuBuilder(IMenuItem item) { Item = item; }

		public IMenuItem Item { get; }
	}

	public sealed class MenuItemImpl : Java.Lang.Object, IMenuItem
	{
		public MenuItemImpl(int itemId, string title)
		{
			ItemId = itemId;
			Title = title;
		}

		public int ItemId { get; }
		public string Title { get; private set; }
		public bool IsVisible { get; private set; } = true;
		public bool IsChecked { get; private set; }
		public bool IsEnabled { get; private set; } = true;
		public bool HasSubMenu => SubMenu != null;
		public ISubMenu SubMenu { get; private set; }

		internal void SetSubMenu(ISubMenu subMenu) => SubMenu = subMenu;

		public IMenuItem SetTitle(string title)
		{
			Title = title;
			return this;
		}

		public IMenuItem SetTitle(int title) => SetTitle(ResourceTable.GetString(title));

		public IMenuItem SetVisible(bool visible)
		{
			IsVisible = visible;
			return this;
		}

		public IMenuItem SetChecked(bool @checked)
		{
			IsChecked = @checked;
			return this;
		}

		/// <summary>
		/// Ignored: Android records whether the item can be checked.
		/// </summary>
		public IMenuItem SetCheckable(bool checkable) => this;

		public IMenuItem SetEnabled(bool enabled)
		{
			IsEnabled = enabled;
			return this;
		}

		/// <summary>
		/// Ignored: Android sets the item's icon from the resource.
		/// </summary>
		public IMenuItem SetIcon(int iconRes) => this;

		public override string ToString() => Title;
	}

	[Register("android/view/MenuInflater", DoNotGenerateAcw = true)]
	public class MenuInflater : Java.Lang.Object
	{
		public MenuInflater(Context context)
		{
		}

		/// <summary>Adds the items of Resources/menu/&lt;name&gt;.xml to the menu.</summary>
		public virtual void Inflate(int menuRes, IMenu menu)
		{
			var document = ResourceTable.LoadXml(menuRes, "menu");
			Fill(document.Root, menu, 0);
		}

		internal static void Fill(XElement element, IMenu menu, int groupId)
		{
			foreach (var child in element.Elements())
			{
				var attrs = new XmlAttributeSet(child);
				var id = attrs.GetAttributeValue(XmlAttributeSet.AndroidNs, "id");
				var itemId = id == null ? 0 : ResourceTable.ResolveId(id, true);
				if (child.Name.LocalName == "group")
				{
					// Only the group's id is passed down; the group's own attributes (visible,
					// enabled, checkableBehavior) are not applied to its items, as Android does.
					Fill(child, menu, itemId);
					continue;
				}

				if (child.Name.LocalName != "item")
				{
					continue;
				}

				var title = ResourceTable.ResolveText(attrs.GetAttributeValue(XmlAttributeSet.AndroidNs, "title"));
				var order = attrs.GetAttributeIntValue(XmlAttributeSet.AndroidNs, "orderInCategory", 0);
				var subMenuElement = child.Elements().FirstOrDefault(e => e.Name.LocalName == "menu");
				IMenuItem item;
				if (subMenuElement != null)
				{
					var subMenu = menu.AddSubMenu(groupId, itemId, order, title);
					Fill(subMenuElement, subMenu, 0);
					item = subMenu.Item;
				}
				else
				{
					item = menu.Add(groupId, itemId, order, title);
				}

				item.SetVisible(attrs.GetAttributeBooleanValue(XmlAttributeSet.AndroidNs, "visible", true));
				item.SetEnabled(attrs.GetAttributeBooleanValue(XmlAttributeSet.AndroidNs, "enabled", true));
				item.SetCheckable(attrs.GetAttributeBooleanValue(XmlAttributeSet.AndroidNs, "checkable", false));
				item.SetChecked(attrs.GetAttributeBooleanValue(XmlAttributeSet.AndroidNs, "checked", false));
				var icon = attrs.GetAttributeValue(XmlAttributeSet.AndroidNs, "icon");
				if (icon != null)
				{
					item.SetIcon(ResourceTable.ResolveId(icon, false));
				}
			}
		}
	}
}

namespace Android
{
	/// <summary>Android's own resource ids (android.R).</summary>
	public sealed class Resource
	{
		public sealed class Id
		{
			public const int Home = 16908332;
			public const int Content = 16908290;
			public const int List = 16908298;
			public const int Empty = 16908292;
			public const int Title = 16908310;
			public const int Message = 16908299;
			public const int Edit = 16908291;
			public const int Icon = 16908294;
			public const int Progress = 16908301;
		}

		public sealed class Layout
		{
		}

		public sealed class String
		{
			public const int Ok = 17039370;
			public const int Cancel = 17039360;
			public const int Yes = 17039379;
			public const int No = 17039369;
		}
	}
}
