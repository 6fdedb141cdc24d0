/*
 * Platform contract for picking an image, returned asynchronously as a stream.
 */
using System.IO;
using System.Threading.Tasks;

namespace RenvaLix.Interfaces
{
    public interface IPicturePicker
    {
        Task<Stream> GetImageStreamAsync();
    }
}
