namespace OBNOTO_lib
{
    /// <summary>
    /// Stan panelu w instalacji domofonowej, dopisywany do każdego zdarzenia rozmowy.
    /// </summary>
    public static class IntercomServerState
    {
        static readonly object lockField = new object();
        static int count;

        public static string IntercomOBNOTONetNo { get; set; }
        public static IntercomPanelType IntercomPanelType { get; set; }

        /// <summary>
        /// Uzupełnia ramkę o numer i typ panelu; zwraca kolejny numer zdarzenia.
        /// </summary>
        public static int UpdateIntercomState(OBNOTORoutFR frame)
        {
            lock (lockField)
            {
                frame.intercomOBNOTONetNo = IntercomOBNOTONetNo;
                frame.IntercomPanelType = IntercomPanelType;
                return ++count;
            }
        }
    }
}
