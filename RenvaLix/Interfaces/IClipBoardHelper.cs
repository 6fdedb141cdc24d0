/*
 * Platform contract for pasting clipboard contents into a given Entry.
 */
using Xamarin.Forms;

namespace RenvaLix.Interfaces
{
    public interface IClipBoardHelper
    {
        void Paste(Entry entry);
    }
}
