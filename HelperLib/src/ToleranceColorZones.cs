/*
 * Holds the colour scheme for tolerance zones as a settings tree. A lazily created root carries
 * the zone settings and a ColorZones child, which holds one ColorZone with a stored colour per
 * zone. GetBrush turns a zone index into a brush.
 */
using System.Windows.Media;

namespace Net.DalbeTor.SOLLETIX.Datapage.HelperLib
{
    /// <summary>
    /// Colours for the tolerance zones of a deviation. Zone 0 lies below the tolerance band, the
    /// last zone above it, and the zones between split the band.
    /// </summary>
    public class ToleranceColorZones : DPRegister
    {
        private static ToleranceColorZones _current;
        private readonly RegistryValue<bool> _regIsOnTolOpen;

        public static ToleranceColorZones Current
        {
            get
            {
                if (_current == null)
                {
                    _current = new ToleranceColorZones();
                }
                return _current;
            }
        }

        private ToleranceColorZones()
            : base(null, "ToleranceColorZones")
        {
            Values.Add(RegZoneNum = new RegistryValue<int>(this, "ZoneNum", 3));
            Values.Add(RegIsTwoDirection = new RegistryValue<bool>(this, "IsTwoDirection", false));
            Values.Add(RegMultiplier = new RegistryValue<double>(this, "Multiplier", 100.0));
            Values.Add(_regIsOnTolOpen = new RegistryValue<bool>(this, "IsOnTolOpen", false));
            // The zone count is taken from the stored values once, here. One direction adds a zone
            // below and a zone above the ZoneNum zones, and two directions doubles ZoneNum. With
            // the default of 3 that gives 3 + 2 = 5 zones, or 3 * 2 + 2 = 8 with two directions.
            // Changing ZoneNum later does not resize the list.
            SubRegisters.Add(ColorZonesObj = new ColorZones(this, "ColorZones", RegIsTwoDirection.Value ? RegZoneNum.Value * 2 + 2 : RegZoneNum.Value + 2));
        }

        public RegistryValue<int> RegZoneNum { get; private set; }

        public RegistryValue<bool> RegIsTwoDirection { get; private set; }

        /// <summary>
        /// Percentage of the tolerance that the zones cover.
        /// </summary>
        public RegistryValue<double> RegMultiplier { get; private set; }

        public bool IsOnTolOpen
        {
            get { return _regIsOnTolOpen.Value; }
        }

        public ColorZones ColorZonesObj { get; private set; }
    }

    public class ColorZones : DPRegister
    {
        public ColorZones(DPRegister owner, string key, int count)
            : base(owner, key)
        {
            for (int i = 0; i < count; i++)
            {
                // Default colours make the first zone blue, the last red and every zone between
                // green; with 5 zones that is blue, green, green, green, red.
                Color color = i == 0 ? Colors.Blue : (i == count - 1 ? Colors.Red : Colors.Green);
                SubRegisters.Add(new ColorZone(this, "Zone" + i, color));
            }
        }

        public Brush GetBrush(int statusIndex)
        {
            // statusIndex must lie between 0 and count - 1. The cast holds because the constructor
            // adds only ColorZone children. A new brush is made on each call.
            return new SolidColorBrush(((ColorZone)SubRegisters[statusIndex]).RegColor.Value);
        }
    }

    public class ColorZone : DPRegister
    {
        public ColorZone(DPRegister owner, string key, Color defaultColor)
            : base(owner, key)
        {
            Values.Add(RegColor = new RegistryValue<Color>(this, "Color", defaultColor));
        }

        public RegistryValue<Color> RegColor { get; private set; }
    }
}
