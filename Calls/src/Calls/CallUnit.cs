namespace Calls
{
    /// <summary>
    /// Jeden wiersz listy połączeń: zdarzenie rozmowy ze stacją drzwiową.
    /// </summary>
    public class CallUnit
    {
        public long id;
        public string time;
        public int numVTO;
        public string vtoName;
        public string callID;
        public string cmd;
        public string description;
    }
}
