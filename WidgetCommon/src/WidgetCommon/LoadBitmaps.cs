/*
 * Loads an image file from a root folder set once by Init, using the imaging factory, and returns
 * null when the file does not exist.
 */
using System;
using Microsoft.WindowsCE.Forms;
using Common;

namespace WidgetCommon
{
    public class LoadBitmaps
    {
        static string rootPth;
        public static void Init(string _rootPth) { rootPth = _rootPth; }
        public static IImage GetBmpByPthh(string file)
        {
            string path = string.Format("{0}{1}", rootPth, file);
            path = string.Format(path, file);
            if (!System.IO.File.Exists(path)) return null;
            IImage ret=default(IImage);

            IImagingFactory imgFactory = new Imaging.ImagingFactory();
            imgFactory.CreateImageFromFile(path, out ret);
            return ret;
        }
    }
}
