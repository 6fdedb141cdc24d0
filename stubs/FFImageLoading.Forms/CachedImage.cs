// Stand-in for the NuGet package Xamarin.FFImageLoading.Forms (not served here): CachedImage as FormNews.xaml uses it,
// a plain Image without the package's caching.
namespace FFImageLoading.Forms
{
    public class CachedImage : Xamarin.Forms.Image
    {
    }
}
