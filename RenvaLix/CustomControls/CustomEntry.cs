/*
 * An Entry with a bindable ShowBorder flag, true by default, which this class stores but never
 * reads itself.
 */
using Xamarin.Forms;

namespace RenvaLix.CustomControls
{
	public class CustomEntry: Entry
	{
		public static readonly BindableProperty ShowBorderProperty =
			BindableProperty.Create("ShowBorder", typeof(bool), typeof(bool), true);

		public bool ShowBorder
		{
			get { return (bool)GetValue(ShowBorderProperty); }
			set { SetValue(ShowBorderProperty, value); }
		}
	}
}
