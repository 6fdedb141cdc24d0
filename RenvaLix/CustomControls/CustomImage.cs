/*
 * Adds no members to Image; it only provides a distinct type.
 */
using Xamarin.Forms;

namespace RenvaLix.CustomControls
{
	public class CustomImage: Image
	{
		public CustomImage ()
		{		
		}
	}
}
