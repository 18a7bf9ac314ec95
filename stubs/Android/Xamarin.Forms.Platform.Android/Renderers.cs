// Stand-in for the renderer bases of Xamarin.Forms.Platform.Android, in the shape 003's renderers derive from.
// Android is a device here: nothing draws these; a renderer only learns its element through SetElement.
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using AView = global::Android.Views.View;
using AViewGroup = global::Android.Views.ViewGroup;
using AContext = global::Android.Content.Context;

namespace Xamarin.Forms.Platform.Android
{
	public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
	{
		public ElementChangedEventArgs(TElement oldElement, TElement newElement)
		{
			OldElement = oldElement;
			NewElement = newElement;
		}

		public TElement OldElement { get; }
		public TElement NewElement { get; }
	}

	/// <summary>What the platform calls on any renderer it created for an element.</summary>
	public interface IVisualElementRenderer
	{
		void SetElement(VisualElement element);
	}

	public abstract class VisualElementRenderer<TElement> : AViewGroup, IVisualElementRenderer where TElement : VisualElement
	{
		protected VisualElementRenderer() : base(Forms.Context) { }

		public TElement Element { get; private set; }

		public void SetElement(TElement element)
		{
			var old = Element;
			if (old != null)
				old.PropertyChanged -= OnElementPropertyChanged;
			Element = element;
			if (element != null)
				element.PropertyChanged += OnElementPropertyChanged;
			OnElementChanged(new ElementChangedEventArgs<TElement>(old, element));
		}

		void IVisualElementRenderer.SetElement(VisualElement element) => SetElement((TElement)element);

		protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) { }

		protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }

		protected override void OnLayout(bool changed, int l, int t, int r, int b) { }
	}

	public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
	{
		public TNativeView Control { get; private set; }

		/// <summary>
		/// Only stores the control; the real renderer also adds it as its child view.
		/// </summary>
		protected void SetNativeControl(TNativeView control)
		{
			Control = control;
		}
	}

	public abstract class ViewRenderer : ViewRenderer<View, AView> { }

	public class LabelRenderer : ViewRenderer<Label, global::Android.Widget.TextView> { }

	public class ImageRenderer : ViewRenderer<Image, global::Android.Widget.ImageView> { }

	public class EntryEditText : global::Android.Widget.EditText
	{
		public EntryEditText(AContext context) : base(context) { }
	}

	/// <summary>Gives the entry a native text box: the element's text goes into it, and what is typed there goes back to the element.</summary>
	public class EntryRenderer : ViewRenderer<Entry, EntryEditText>
	{
		protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
		{
			base.OnElementChanged(e);
			if (e.NewElement == null || Control != null)
				return;
			var control = new EntryEditText(Context) { Text = e.NewElement.Text, Hint = e.NewElement.Placeholder };
			control.AfterTextChanged += (sender, args) =>
			{
				if (Element != null && (Element.Text ?? "") != control.Text)
					Element.Text = control.Text;
			};
			SetNativeControl(control);
		}

		/// <summary>
		/// Only Text is followed here; the real renderer also follows placeholder, colors and font,
		/// and writes typed text back through SetValueFromRenderer.
		/// </summary>
		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged(sender, e);
			if (e.PropertyName == Entry.TextProperty.PropertyName && Control != null && Control.Text != (Element.Text ?? ""))
				Control.Text = Element.Text;
		}
	}

	public class SliderRenderer : ViewRenderer<Slider, global::Android.Widget.SeekBar> { }

	public class ListViewRenderer : ViewRenderer<ListView, global::Android.Widget.ListView> { }

	public class TableViewRenderer : ViewRenderer<TableView, global::Android.Widget.ListView> { }

	public class WebViewRenderer : ViewRenderer<WebView, global::Android.Webkit.WebView> { }

	public class NavigationRenderer : VisualElementRenderer<NavigationPage>
	{
		/// <summary>
		/// No native page change happens here; the result is always true.
		/// </summary>
		protected virtual Task<bool> OnPushAsync(Page view, bool animated)
		{
			return Task.FromResult(true);
		}
	}

	public class MasterDetailRenderer : AViewGroup
	{
		public MasterDetailRenderer() : base(Forms.Context) { }

		protected override void OnLayout(bool changed, int l, int t, int r, int b) { }
	}

	public class CellRenderer
	{
		/// <summary>
		/// Builds no native cell: the convertView passed in is returned as it is.
		/// </summary>
		protected virtual AView GetCellCore(Cell item, AView convertView, AViewGroup parent, AContext context)
		{
			return convertView;
		}
	}

	public class TextCellRenderer : CellRenderer { }

	public class ViewCellRenderer : CellRenderer { }

	public static class ColorExtensions
	{
		public static global::Android.Graphics.Color ToAndroid(this Color self)
		{
			return new global::Android.Graphics.Color((byte)(self.R * 255), (byte)(self.G * 255), (byte)(self.B * 255), (byte)(self.A * 255));
		}
	}
}
