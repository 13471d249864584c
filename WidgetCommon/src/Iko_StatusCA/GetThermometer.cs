/*
 * Turns a thermometer's raw reading from the status buffer into display text. Get finds the
 * reading whose address equals the thermometer's zone. DataATD_To_TempVal converts that reading to
 * degrees, and DataTemmprToStringFormat adds the unit letter. Every missing-data path ends in
 * BrakInfoTemp's dashed placeholder.
 */
using System;
using XMLSchema;

namespace Iko_StatusCA
{
    class GetThermometer
    {
        const string ThermoSimpelFormat = "{0}°{1}"; 

        internal string Get(BufStatus bufStatus, Thermometer termo)
        {
            if (bufStatus == null) return BrakInfoTemp(termo);
            if (bufStatus.adrThermo == null) return BrakInfoTemp(termo);


            uint stan = 0;
            bool find = false;
            // Linear search over adrThermo that takes the value from stanThermo at the same index,
            // so the two arrays must be parallel; the first matching zone wins.
            for (int i = 0; i < bufStatus.adrThermo.Length; i++)
            {
                if (bufStatus.adrThermo[i] == termo.zone)
                {
                    stan = bufStatus.stanThermo[i];
                    find = true;
                    break;
                }
            }
            if (!find) return BrakInfoTemp(termo);
            return DataTemmprToStringFormat(stan, termo, null);
        }


        private static string GetScale(Thermometer termo)
        {
            return GetScale(termo.scale);
        }
        private static string GetScale(TemperatureUnit scale)
        {
            if (scale != TemperatureUnit.Celcium) return "F";
            return "C";
        }

        /// <summary>
        /// With the widget view this yields "t   --.-cC" (or ending in F), otherwise " --.-°C",
        /// because the format string keeps its space even when the descriptor is empty.
        /// </summary>
        private static string BrakInfoTemp(Thermometer termo)
        {
            string strViewDescritor = "";
            string strViewScale = "°";
            if (termo.view == ViewType.Widget)
            {
                strViewDescritor = "t  ";
                strViewScale = "c";
            }
            return String.Format("{0} --.-{2}{1}", strViewDescritor, GetScale(termo), strViewScale);
        }

        private static double DataATD_To_TempVal(uint stan, TemperatureUnit scale)
        {
            // Example: stan 1500 gives 150, halved to 75, minus 55 is 20 °C; in Fahrenheit 32 +
            // 1.8 * 20 = 68. A unit matching neither case gives 0.
            float fHEX = (float)(stan / 10.0);
            double val = 0;
            switch (scale)
            {
                case TemperatureUnit.Celcium:
                    val = (fHEX / 2.0) - 55;
                    break;
                case TemperatureUnit.Fahrenheit:
                    val = (fHEX / 2.0) - 55;
                    val = (float)(32 + 1.8 * val);
                    break;
            }
            return val;
        }

        private static string DataTemmprToStringFormat(uint stan, Thermometer termo, string strFormatWgt)
        {
            // Readings of 4095 or more show the placeholder instead of a converted value.
            if (stan >= 4095) return BrakInfoTemp(termo);

            double val = DataATD_To_TempVal(stan, termo.scale);
            string strFormat = ThermoSimpelFormat;
            if (!String.IsNullOrEmpty(termo.format))
            {
                // A format such as "0.0" turns 20 into "20.0°C"; without one, "{0}°{1}" gives
                // "20°C".
                strFormat = "{0:" + termo.format + "}°{1}";
            }
            string strScale = GetScale(termo);
            string ret;
            if (termo.view == ViewType.Widget) ret = String.Format(strFormatWgt ?? strFormat, val, strScale);
            else ret = String.Format(strFormat, val, strScale);
            return ret;
        }
    }
}
