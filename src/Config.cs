/*
 * Keeps the application's settings in static properties and stores them as XML in the app folder.
 * The static constructor sets the defaults and fixes the file path from App.AppFolder the first
 * time the class is used, so App must set that folder before anything touches Config. Load
 * overwrites each stored setting when the file exists, and Save writes them all back.
 */
using System;
using System.Globalization;
using System.Windows;
using System.IO;
using System.Xml.Linq;

namespace AlveRio.RPNCalculatorNet
{
    static class Config
    {
        public static Point WindowPosition { get; set; }
        public static Size WindowSize { get; set; }

        public static NumberBase Base { get; set; }
        
        public static AngleUnit AngleUnit { get; set; }

        public static int DecimalPlaces { get; set; }

        public static NumberStringFormat NumberStringFormat { get; set; }

        private static string _path;

        static Config()
        {
            Base = NumberBase.Dec;
            AngleUnit = AngleUnit.Rad;
            DecimalPlaces = 2;
            // AppFolder ends with a backslash, so simple concatenation yields a path inside it; if
            // AppFolder is still null, the path is relative to the working directory.
            _path = App.AppFolder + "Config.xml";
        }

        public static int MaxDigits
        {
            // Returns a fixed digit count for each base, with 0 for decimal; any other enum value
            // throws.
            get
            {
                switch (Base)
                {
                    case NumberBase.Oct:
                        return 19;
                    case NumberBase.Dec:
                        return 0;
                    case NumberBase.Hex:
                        return 14;
                    case NumberBase.Bin:
                        return 53;
                    default:
                        throw new ArgumentException();
                }
            }
        }

        public static void Load()
        {
            if (File.Exists(_path))
            {
                var configElement = XElement.Load(_path);

                // A missing element casts to a null string, and Parse or Enum.Parse then throws,
                // so a partial file fails instead of keeping the defaults.
                WindowPosition = Point.Parse((string)configElement.Element("WindowPosition"));
                WindowSize = Size.Parse((string)configElement.Element("WindowSize"));
                Base = (NumberBase)Enum.Parse(typeof(NumberBase), (string)configElement.Element("NumberBase"));
                NumberStringFormat = (NumberStringFormat)Enum.Parse(typeof(NumberStringFormat), (string)configElement.Element("NumberFormat"));
                DecimalPlaces = (int)configElement.Element("DecimalPlaces");
                AngleUnit = (AngleUnit)Enum.Parse(typeof(AngleUnit), (string)configElement.Element("AngleUnit"));
                
            }
        }

        public static void Save()
        {
            // Point and Size are written in invariant culture, which is what Point.Parse and
            // Size.Parse read; enums are written by name so that Enum.Parse can read them back.
            var configElement = new XElement("RPNCalculator_Config",
                new XElement("WindowPosition", WindowPosition.ToString(CultureInfo.InvariantCulture)),
                new XElement("WindowSize", WindowSize.ToString(CultureInfo.InvariantCulture)),
                new XElement("NumberBase", Base),
                new XElement("NumberFormat", NumberStringFormat),
                new XElement("DecimalPlaces", DecimalPlaces),
                new XElement("AngleUnit", AngleUnit)
                );
            configElement.Save(_path);
        }

    }
}
