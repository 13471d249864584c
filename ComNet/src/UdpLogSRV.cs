namespace ComNet
{
    /// <summary>
    /// UDP сообщения для сервера логов
    /// </summary>
    public static class UdpLogSRV
    {
        static UdpCli udpCli;
        /// <summary>
        /// Создание клиента udp сервера
        /// </summary>
        public static void Init(int port)
        {
            udpCli=new UdpCli();
            udpCli.Init(port);
        }
        /// <summary>
        /// Остановка клиента udp сервера логов
        /// </summary>
        public static void Stop()
        {
            if (udpCli != null)
                udpCli.Stop();
        }
        /// <summary>
        /// Запись текста в лог
        /// </summary>
        public static int WrLog(string tx)
        {
            if (udpCli == null) return -2;
            return udpCli.Send(tx);
        }
    }
}
