/*
 * Stores this unit's number and per-VTO records under one key in HKEY_LOCAL_MACHINE, with one
 * subkey per VTO named by the number appended to that key. Most reads open the key with
 * CreateSubKey, so a read also creates the key when it is absent. Missing values fall back to the
 * defaults given: -1 for the unit number and 6091 for the last selected VTO.
 */
using System;
using Microsoft.Win32;
using OBNOTO_lib.VT_Mngr;

namespace OBNOTO_lib
{
    public class RegOBNOTO_VTO
    {
        /// <summary>
        /// The trailing backslash lets keyVTO append a number directly to form a child key path.
        /// </summary>
        private string regKeyOBNOTO = @"SOFTWARE\Norvinia\INT_TELDEVIA\OBNOTO\";

        private const string mTelNumOBNOTO = "telNumOBNOTO";
        private const string mTelNumVTO = "telNumVTO";
        private const string telLastNumVTO = "telLastNumVTO";
        private const string mIP_VTO = "IpVTO";
        private const string mEnable = "enable";
        private const string mSessionID = "sessionID";

        public bool WriteVTO_LastSelectedNUm(int numVTO)
        {
            return WriteValue<int>(telLastNumVTO, numVTO);
        }

        public int ReadVTO_LastSelectedNUm()
        {
            return ReadValue(telLastNumVTO, 6091);
        }

        internal bool AddOBNOTO(int telNum)
        {
            using (RegistryKey regKeyAppRoot = Registry.LocalMachine.CreateSubKey(regKeyOBNOTO))
            {
                if (regKeyAppRoot == null) return false;
                regKeyAppRoot.SetValue(mTelNumOBNOTO, telNum);
            }
            return true;
        }

        internal int ReadOBNOTO()
        {
            return ReadValue(mTelNumOBNOTO, -1);
        }

        /// <summary>
        /// Unboxes the stored object as T, so a value whose registry type doesn't match T throws
        /// InvalidCastException. An absent value returns defValue.
        /// </summary>
        private T ReadValue<T>(string keyName, T defValue)
        {
            T ret;
            using (RegistryKey regKeyAppRoot = Registry.LocalMachine.CreateSubKey(regKeyOBNOTO))
            {
                if (regKeyAppRoot == null) return defValue;
                ret = (T) regKeyAppRoot.GetValue(keyName, defValue);
            }
            return ret;
        }
        private bool WriteValue<T>(string keyName, T value)
        {
            using (RegistryKey regKeyAppRoot = Registry.LocalMachine.CreateSubKey(regKeyOBNOTO))
            {
                if (regKeyAppRoot == null)
                    return false;
                regKeyAppRoot.SetValue(keyName, value);
            }
            return true;
        }

        internal string ReadStringRegOBNOTO(string strKeyName)
        {
            string strRes=null;
            using (RegistryKey regKeyAppRoot = Registry.LocalMachine.CreateSubKey(regKeyOBNOTO))
            {
                if (regKeyAppRoot == null) return strRes;
                // Gives null only when the key can't be opened, and an empty string when the value
                // is absent.
                strRes = (string)regKeyAppRoot.GetValue(strKeyName, "");
            }
            return strRes;
        }

        /// <summary>
        /// Example: keyVTO(5) returns the base path followed by "5", which is the subkey for that
        /// VTO.
        /// </summary>
        private string keyVTO<T>(T telNumVTO)
        {
            return string.Format("{0}{1}", regKeyOBNOTO, telNumVTO);
        }

        internal bool AddVTO(RecVTO recVto)
        {
            // The subkey is named by lastID, the same naming that WriteSessionID uses.
            var strKeyVTO = keyVTO(recVto.lastID);
            using (RegistryKey regKeyAppRoot = Registry.LocalMachine.CreateSubKey(strKeyVTO))
            {
                if (regKeyAppRoot == null) return false;
                regKeyAppRoot.SetValue(mTelNumVTO, recVto.telNumVTO);
                regKeyAppRoot.SetValue(mIP_VTO, recVto.ipVTO);
                // A bool passed to SetValue is stored as its string form, "True" or "False". That
                // is why ReadVTO parses the value back with bool.Parse.
                regKeyAppRoot.SetValue(mEnable, recVto.enable);
            }
            return true;
        }

        internal bool DelVTO(int telNumVTO)
        {
            var strKeyVTO = keyVTO(telNumVTO);
            try
            {
                // DeleteSubKey throws when the subkey is missing or has children, and both cases
                // return false.
                Registry.LocalMachine.DeleteSubKey(strKeyVTO);
                return true;
            }
            catch (Exception)
            {}
            return false;
        }

        internal string[] Read_VTO_List()
        {
            // Uses OpenSubKey, unlike the other methods, so listing never creates the key and
            // gives null when it is absent.
            using (RegistryKey regKeyAppRoot = Registry.LocalMachine.OpenSubKey(regKeyOBNOTO))
            {
                if (regKeyAppRoot != null)
                {
                    return regKeyAppRoot.GetSubKeyNames();
                }
            }
            return null;
        }

        internal RecVTO ReadVTO(string telNumVTO)
        {
            var strKeyVTO = keyVTO(telNumVTO);
            using (RegistryKey regKeyAppRoot = Registry.LocalMachine.CreateSubKey(strKeyVTO))
            {
                if (regKeyAppRoot == null) return null;
                var tmp = new RecVTO
                {
                    telNumVTO = (int) regKeyAppRoot.GetValue(mTelNumVTO, -1),
                    ipVTO = (string) regKeyAppRoot.GetValue(mIP_VTO, ""),
                    enable = false
                };
                tmp.enable =
                    bool.Parse(regKeyAppRoot.GetValue(mEnable, false).ToString());
                return tmp;
            }
        }

        internal bool WriteSessionID(int lastID, int telNumVTO, int sessionID)
        {
            var strKeyVTO = keyVTO(lastID);
            using (RegistryKey regKeyAppRoot = Registry.LocalMachine.CreateSubKey(strKeyVTO))
            {
                if (regKeyAppRoot == null)
                    return false;
                // Overwrites telNumVTO in the same subkey as well as storing the session id.
                regKeyAppRoot.SetValue(mSessionID, sessionID);
                regKeyAppRoot.SetValue(mTelNumVTO, telNumVTO);
            }
            return true;
        }
    }
}
