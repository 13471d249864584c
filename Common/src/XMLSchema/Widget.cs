using System.Xml.Serialization;

namespace XMLSchema
{
    /// <summary>
    /// Pasek stanu wygaszaczy: lista widgetów.
    /// </summary>
    [XmlRoot("StatusBar")]
    public class StatusBar
    {
        [XmlElement("Widget")]
        public Widget[] widgets;
    }

    public enum WidgetType
    {
        State,
        Zone,
        Output,
        Thermometer,
        Trouble,
        Service
    }

    /// <summary>
    /// Jeden widget paska: co pokazuje (stan systemu, strefę, wyjście, termometr, awarie, serwis),
    /// numer strefy lub wyjścia i położenie (location: odległość od lewej krawędzi w pikselach).
    /// </summary>
    public class Widget
    {
        [XmlAttribute]
        public WidgetType type;
        [XmlAttribute]
        public int number;
        [XmlAttribute]
        public string location;
        public Thermometer Thermometer;
    }

    public enum ViewType
    {
        Text,
        Widget
    }

    /// <summary>
    /// Termometr: strefa z odczytem, skala, sposób wyświetlania i format liczby.
    /// </summary>
    public class Thermometer
    {
        [XmlAttribute]
        public int zone;
        [XmlAttribute]
        public TemperatureUnit scale;
        [XmlAttribute]
        public ViewType view;
        [XmlAttribute]
        public string format;
    }
}
