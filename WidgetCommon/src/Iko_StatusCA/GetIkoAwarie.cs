using Common;

namespace Iko_StatusCA
{
    class GetIkoAwarie
    {
        internal IImage PicTroubleOn = null;
        internal IImage PicTroubleOff = null;

        internal IImage Get(BufStatus bufStatus)
        {
            if (bufStatus == null) return PicTroubleOff;
            if (!bufStatus.statAwarie) return PicTroubleOff;

            //mimo, że jest stan awaria, nie będzie się on wyświetlał
            if (bufStatus.flCzyCzuwaWszystko) return PicTroubleOff;//wszystkie strefy czuwaja - pierwotne zachowanie programu
            if (bufStatus.flCzyCosCzuwa)//jakas strefa czuwa
            {
                if (!bufStatus.sygIkoAlramWCzuCzesc) return PicTroubleOff;//zachowanie uwzględniające strefy czuwające
            }
            return PicTroubleOn;
        }
    }
}
