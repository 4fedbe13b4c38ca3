// Stand-in for the Plugin.Multilingual package (not served by any registry): the device's culture
// is this machine's culture; the app's current culture can be set.
using System.Globalization;

namespace Plugin.Multilingual
{
    public interface IMultilingual
    {
        CultureInfo DeviceCultureInfo { get; }
        CultureInfo CurrentCultureInfo { get; set; }
    }

    public static class CrossMultilingual
    {
        public static IMultilingual Current { get; } = new Multilingual();
    }

    class Multilingual : IMultilingual
    {
        /// <summary>
        /// A phone always has a culture: a machine set to none (the invariant culture) counts as
        /// en-US.
        /// </summary>
        public CultureInfo DeviceCultureInfo =>
            CultureInfo.CurrentCulture.Name.Length == 0 ? new CultureInfo("en-US") : CultureInfo.CurrentCulture;

        CultureInfo _current;

        public CultureInfo CurrentCultureInfo
        {
            get { return _current ?? DeviceCultureInfo; }
            set { _current = value; }
        }
    }
}
