// Stand-in for the WPF.UI.Common package (no registry serves it here): only Extend.IsEmpty, which
// the editor calls on the time-server boxes.
namespace WPF.UI.Common
{
    public static class Extend
    {
        public static bool IsEmpty(this string value) => string.IsNullOrEmpty(value);
    }
}
