using System;
using Xamarin.Forms;

namespace QUAVOVEL.Views
{
	/// <summary>
	/// Slider over the whole numbers MinValue to MaxValue. Value follows the slider (two-way when
	/// bound); ValueSet is raised when the user lets go.
	/// </summary>
	public class GMFixedNumberSlider : ContentView
	{
		public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(int), typeof(GMFixedNumberSlider), 0, BindingMode.TwoWay,
			propertyChanged: (bindable, oldValue, newValue) => ((GMFixedNumberSlider)bindable).UpdateSlider());

		readonly GMSlider slider = new GMSlider();
		int minValue, maxValue;

		public int Value
		{
			get { return (int)GetValue(ValueProperty); }
			set { SetValue(ValueProperty, value); }
		}

		public int MinValue
		{
			get { return minValue; }
			set { minValue = value; UpdateSlider(); }
		}

		public int MaxValue
		{
			get { return maxValue; }
			set { maxValue = value; UpdateSlider(); }
		}

		public event EventHandler ValueSet;

		public GMFixedNumberSlider()
		{
			Content = slider;
			slider.ValueChanged += (sender, args) => Value = (int)Math.Round(args.NewValue);
			slider.ValueSet += (sender, args) => ValueSet?.Invoke(this, EventArgs.Empty);
		}

		void UpdateSlider()
		{
			// Slider needs Minimum < Maximum at every step, so the bound that moves away goes first.
			if (maxValue <= minValue)
				return;
			if (minValue < slider.Maximum)
			{
				slider.Minimum = minValue;
				slider.Maximum = maxValue;
			}
			else
			{
				slider.Maximum = maxValue;
				slider.Minimum = minValue;
			}
			slider.Value = Math.Max(minValue, Math.Min(maxValue, Value));
		}
	}
}
