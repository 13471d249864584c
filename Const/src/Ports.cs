namespace Const
{
    public static class Ports
    {
        /// <summary>
        /// Port RTP, na który panel przyjmuje dźwięk od stacji drzwiowej o podanym adresie wideo.
        /// </summary>
        public static int GetPortAudioSend(string ip)
        {
            return 20000;
        }

        /// <summary>
        /// Port RTP obrazu panelu dla stacji drzwiowej o podanym adresie wideo.
        /// </summary>
        public static int GetPortVideoSend(string ip)
        {
            return 20002;
        }
    }
}
