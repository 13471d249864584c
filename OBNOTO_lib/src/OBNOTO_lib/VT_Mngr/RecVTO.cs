
/*
 * Plain record of one VTO panel's settings. It is filled from configuration, passed by
 * ServerOBNOTO into a VTO_Client and written to the registry.
 */
namespace OBNOTO_lib.VT_Mngr
{
    public class RecVTO
    {
        public string ipVTO;
        public string name;
        public int telNumVTO;

        public bool enable;

        public int xmlID; // для поиска дочернего Widget

        // незначимые поля для клиента VTO
        public string ipOBNOTO;
        public string macVTO;
        public string macOBNOTO;
        public int telnumOBNOTO;

        /// <summary>
        /// AddVTO and WriteSessionID name the registry subkey after this value.
        /// </summary>
        public int lastID;
        public int sessionID;
        public int numRow;
    }
}
