using System;
using System.IO;

namespace NS_Katalogi
{
    /// <summary>
    /// GENERYCZNA KLASA ZARZADZAJACA KATALOGAMI
    /// </summary>
    public class TMDir
    {
        public string typLANG = "";

        /// <summary>
        /// FULLY PATH - WYMAGA BY PLIKI DZIALAJACE w TRYBIE PLUGIN UMIESZCZC W TYM SAMYM FOLDERZE
        /// ZWEAIRA BEZPIECZENIENWO SCIEZKE - KONCOWY UKOS
        /// </summary>
        public string GetAppDir()
        {
            string in_tx = this.GetType().Module.FullyQualifiedName;
            int lastBS = in_tx.LastIndexOf(Path.DirectorySeparatorChar);
            return in_tx.Substring(0, lastBS + 1);
        }

        /// <summary>
        /// wyciagamy NAME - BY OKREDSLIC PROJEKT LIBRARY MODEL 
        /// </summary>
        public string GetAppliName()
        {
            string in_tx = this.GetType().Module.FullyQualifiedName;
            int lastBS = in_tx.LastIndexOf(Path.DirectorySeparatorChar);
            return in_tx.Substring(lastBS+1, in_tx.Length - lastBS - 1);
        }



        public bool WeryfikujPth(string pth)
        {
            if (File.Exists(pth))
            {
                return true;
            }

            return false;
        }

        public string doAndVeryfiPth(string pth, bool wr)
        {
            string in_tx = this.GetType().Module.FullyQualifiedName;
            int lastBS = in_tx.LastIndexOf(Path.DirectorySeparatorChar);
            string out_tx = in_tx.Substring(0, lastBS + 1);
            out_tx = out_tx + pth;

            if (!File.Exists(out_tx))
            {
                if (wr)
                    Loger.ManiLoger.LogFile.Debug("2. Brak pliku: " + pth);
            }
            return out_tx;
        }


    }

}
