namespace OBNOTO_lib.JSON
{
    public class JSON_Prepare
    {
        /// <summary>
        /// Obiekt zapytania jako tekst JSON (pola null oznaczone Skip pomijane).
        /// </summary>
        public string Serialize(object obj)
        {
            return CodeBetter.Json.Converter.Serialize(obj);
        }
    }
}
