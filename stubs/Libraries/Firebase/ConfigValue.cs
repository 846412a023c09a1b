// Stand-in for Firebase Remote Config: one value as GetValue returns it; no value reads as 0.
using System.Globalization;

namespace Firebase.RemoteConfig
{
    public struct ConfigValue
    {
        private readonly string text;

        internal ConfigValue(string text)
        {
            this.text = text;
        }

        public double DoubleValue
        {
            get { return string.IsNullOrEmpty(text) ? 0 : double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture); }
        }
    }
}
