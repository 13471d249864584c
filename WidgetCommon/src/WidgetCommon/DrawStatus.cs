using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using Common;
using DataParser;
using Iko_StatusCA;
using OpenNETCF.WindowsCE.Messaging;
using XMLSchema;

namespace WidgetCommon
{
    /// <summary>
    /// Pasek stanu centrali na dole ekranu wygaszacza: widgety z pliku układu, rysowane wg BufStatus.
    /// </summary>
    public class DrawStatus
    {
        const string StatusBarPth = "Resources/screenSaver/StatusBar.xml";
        const string IkoPth = "Resources/screenSaver/Status/";
        const int BarHeight = 32;

        public BufStatus BufStatus;
        public XmlLoadEndedDelegate XmlLoadEndedProc;

        private readonly int screenW, screenH;
        private List<WidgetOverride> widgets;
        private readonly GetIkoStanStrefy ikoStanStrefy = new GetIkoStanStrefy();
        private readonly GetIkoStanStref ikoStanStref = new GetIkoStanStref();
        private readonly GetIkoWyjscia ikoWyjscia = new GetIkoWyjscia();
        private readonly GetIkoAwarie ikoAwarie = new GetIkoAwarie();
        private readonly GetIkoSerwis ikoSerwis = new GetIkoSerwis();
        private readonly GetThermometer thermometer = new GetThermometer();
        private readonly Font fontThermo = new Font("Arial", 18, FontStyle.Bold, GraphicsUnit.Pixel);
        private P2PMessageQueue msgReqQueue;

        public DrawStatus(int _screenW, int _screenH)
        {
            screenW = _screenW;
            screenH = _screenH;
            new Thread(LoadXml) { IsBackground = true }.Start();
        }

        private void LoadXml()
        {
            StatusBar bar;
            try
            {
                bar = new XmlDateStorage().FromXML<StatusBar>(StatusBarPth);
            }
            catch (Exception)
            {
                return;
            }
            LoadIko();
            List<WidgetOverride> lista = new List<WidgetOverride>();
            if (bar.widgets != null)
            {
                foreach (Widget led in bar.widgets)
                {
                    WidgetOverride wo = new WidgetOverride { Top = screenH - BarHeight, Left = 0, Led = led };
                    wo.SetLefPoz();
                    lista.Add(wo);
                }
            }
            widgets = lista;
            if (XmlLoadEndedProc != null) XmlLoadEndedProc();
        }

        private static IImage Iko(string name)
        {
            return LoadBitmaps.GetBmpByPthh(IkoPth + name + ".png");
        }

        private void LoadIko()
        {
            ikoStanStrefy.PicDisarm = Iko("disarm");
            ikoStanStrefy.Arm0 = Iko("arm0");
            ikoStanStrefy.Arm1 = Iko("arm1");
            ikoStanStrefy.Arm2 = Iko("arm2");
            ikoStanStrefy.Arm3 = Iko("arm3");
            ikoStanStrefy.PicExitDelay = Iko("exit_delay");
            ikoStanStrefy.PicEntryDelay = Iko("entry_delay");
            ikoStanStrefy.PicUnknown = Iko("unknown");

            ikoStanStref.armDisarmn = Iko("disarm");
            ikoStanStref.arm0n = Iko("arm0");
            ikoStanStref.arm1n = Iko("arm1");
            ikoStanStref.arm2n = Iko("arm2");
            ikoStanStref.arm3n = Iko("arm3");
            ikoStanStref.armOUT_10n = Iko("exit_delay");
            ikoStanStref.armOUT_10 = Iko("exit_delay10");
            ikoStanStref.entryDelay = Iko("entry_delay");
            ikoStanStref.armCancel = Iko("arm_cancel");
            ikoStanStref.edit_20 = Iko("edit");
            ikoStanStref.alarm_20 = Iko("alarm");
            ikoStanStref.pam_alarm_20 = Iko("pam_alarm");
            ikoStanStref.fire_alarm_20 = Iko("fire_alarm");
            ikoStanStref.pam_fire_alarm_20 = Iko("pam_fire_alarm");
            ikoStanStref.alPamWer = Iko("pam_alarm_wer");
            ikoStanStref.strefyZpamAlOstrzegowczego = Iko("pam_alarm_ostrz");
            ikoStanStref.blokada_czasowa_20 = Iko("blokada_czasowa");
            ikoStanStref.obchod_wartownika_20 = Iko("obchod_wartownika");

            ikoWyjscia.OuputOn = Iko("output_on");
            ikoWyjscia.OuputOff = Iko("output_off");
            ikoWyjscia.RoletaUp = Iko("roleta_up");
            ikoWyjscia.RoletaDown = Iko("roleta_down");

            ikoAwarie.PicTroubleOn = Iko("trouble_on");
            ikoAwarie.PicTroubleOff = Iko("trouble_off");
            ikoSerwis.PicServiceON = Iko("service_on");
            ikoSerwis.PicServiceOff = Iko("service_off");
        }

        /// <summary>
        /// Rysuje widgety paska wg bieżącego BufStatus (nic, dopóki układ się nie wczytał).
        /// </summary>
        public void Print(Graphics g)
        {
            List<WidgetOverride> lista = widgets;
            if (lista == null) return;
            foreach (WidgetOverride wo in lista)
            {
                IImage iko = null;
                switch (wo.Led.type)
                {
                    case WidgetType.State: iko = ikoStanStrefy.Get(BufStatus, true); break;
                    case WidgetType.Zone: iko = ikoStanStref.Get(BufStatus, wo.Led.number); break;
                    case WidgetType.Output: iko = ikoWyjscia.Get(BufStatus, wo.Led.number); break;
                    case WidgetType.Trouble: iko = ikoAwarie.Get(BufStatus); break;
                    case WidgetType.Service: iko = ikoSerwis.Get(BufStatus); break;
                    case WidgetType.Thermometer:
                        if (wo.Led.Thermometer == null) break;
                        string txt = thermometer.Get(BufStatus, wo.Led.Thermometer);
                        SizeF size = g.MeasureString(txt, fontThermo);
                        using (SolidBrush brush = new SolidBrush(Color.White))
                        {
                            g.DrawString(txt, fontThermo, brush, wo.Left, wo.Top + (BarHeight - size.Height) / 2);
                        }
                        break;
                }
                if (iko != null) AlphaBlend.DrawAlpha(g, iko, Color.Transparent, wo.Left, wo.Top);
            }
        }

        /// <summary>
        /// Prosi program panelu o stan centrali (odpowiedź przychodzi kolejką MSG_CA_STATUS).
        /// </summary>
        public void PollStatus()
        {
            if (msgReqQueue == null) msgReqQueue = new P2PMessageQueue(false, MsgSendConst.Reguest_STATUS);
            msgReqQueue.Send(new Message(System.Text.Encoding.UTF8.GetBytes(MsgSendConst.Reguest_STATUS)));
        }
    }
}
