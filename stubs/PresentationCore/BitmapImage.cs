// Stand-in for WPF's BitmapImage (not WPF), for Mono, where WPF is missing: the type alone, so a
// class with a field of this type loads. Mono never draws the WPF upload list that would use it.
namespace System.Windows.Media.Imaging
{
    public class BitmapImage
    {
    }
}
