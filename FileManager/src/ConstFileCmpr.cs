using System;
using System.Text.RegularExpressions;


namespace FileManager
    {
    ///<summary>
    /// - dostęp do komend tworzących nowy plik, pod flaga root = true, dostep do wszystkich
    /// - dostęo do komend tworzących nowy pik, pod folder own folagro okreslonymi nazwami 
    /// plików
    /// </summary>
    public static class ConstFileCmpr
        {
        private static string CorectPth(string pth)
            {
            return Regex.Replace(pth,"/", @"\");
            }

        /// <summary>
        /// ścieżka zaczyna się od \Storage Card\ i segmenty ".." nie wychodzą poza ten folder
        /// </summary>
        private static bool InStorageCard(string res)
            {
            if(res.IndexOf(@"\Storage Card\") != 0) return false;
            string[] parts = res.Split('\\');
            int depth = 0;
            for(int ii = 1; ii < parts.Length; ii++)
                {
                string seg = parts[ii].TrimEnd(' ');
                if(seg.Length == 0 || seg == ".") continue;
                if(seg == "..")
                    {
                    depth--;
                    if(depth < 1) return false;
                    continue;
                    }
                depth++;
                }
            return depth >= 1;
            }

        private enum CMPR
            {
            DIR = 0,
            FILE= 1,
            }

        /// <summary>
        /// porównywanie nazw
        /// </summary>
        /// <param name="_const"></param>
        /// <param name="res"></param>
        /// <param name="cmpr"></param>
        /// <param name="root">root ma dostęp do wszstkiego</param>
        /// <returns></returns>
        private static bool Result(string _const, string res, CMPR cmpr, bool root)
            {
            if(string.IsNullOrEmpty(res)) return false;
            if(root) return true;
            if(res[0] != '\\') // może być tylko zmiana slash / na backslash \
                {
                res = string.Concat('\\', res);
                }
            switch(cmpr)
                {
                case CMPR.DIR:
                    if(res[res.Length - 1] != '\\') 
                        {
                        res = string.Concat(res, '\\');
                        }
                    return string.Compare(_const , res) == 0; // costant file not the some like file result
                case CMPR.FILE:
                    return string.Compare(_const, 0, res, 0, _const.Length) == 0; // first name the some like file result
                
            }
            return false; // defalut is FALSE
            }


        public static bool DelFile(string res, bool root)
            {
            res = CorectPth(res);
            return InStorageCard(res);
            
            }

        public static bool MkDir(string res, bool root)
            {
            res = CorectPth(res);
            return InStorageCard(res);
            }

        public static bool WriteFile(string res, bool root)
            {
            res = CorectPth(res);
            return DelFile(res, root);
            }

        public static bool GetFile(string res, bool root)
            {
            res = CorectPth(res);
            return DelFile(res, root);
            }
        }
    }
