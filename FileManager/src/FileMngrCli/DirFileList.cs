using System;
using System.Collections.Generic;
using FileManager.CmndFileMngr;

namespace FileManager.FileMngrCli
    {
    public class DirFileList
        {
        private List<MFileInfo> listDirFile = new List<MFileInfo>();

        private bool _isBusy = false;
        public bool IsBusy
            {
            set {_isBusy = value;}
            get { return _isBusy; }
            }

        public List<MFileInfo> List
        {
            get { return listDirFile; }
        }

        public void Clear()
            {
            listDirFile.Clear();
            }

        public void Add(MFileInfo dirfile)
            {
            IsBusy = true;
            listDirFile.Add(dirfile);
            }

        public MFileInfo Get(int index)
            {
            if(listDirFile.Count <= 0)
                {
                return null;
                }

            return listDirFile[index];
            }

        public int Count()
            {
            return listDirFile.Count;
            }
        }
    } // end namespace
