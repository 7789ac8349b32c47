/*
 * Holds two small request shapes that DataPro fills from request text, one with Trm and Unit and
 * one with Trm and Door, plus a recorder that writes an error entry through DataProMs.SaveDockErr
 * against ConfigData.MOBIL_CON.
 */
using System.Threading;

namespace DockLibrary
{
    internal class HdrUnitToDoorObject
    {
        public string Trm;
        public string Unit;
        public HdrUnitToDoorObject()
        {
            Trm = "";
            Unit = "";
        }
    }
   

    internal class DockSaveError
    {
        public string cellno;
        public string ctrl;
        public string type;
        public string data;
        public void Save(string cellno, string ctrl, string type, string data)
        {
            this.cellno = cellno;
            this.ctrl = ctrl;
            this.type = type;
            this.data = data;
            // Save copies its arguments into fields for SaveThread and returns at once, so the
            // caller never sees the write's outcome, and each save needs its own instance.
            Thread t = new Thread(new ThreadStart(SaveThread));
            t.Start();
        }
        private void SaveThread()
        {
            DataProMs dataPro = new DataProMs();
            dataPro.SaveDockErr(ConfigData.MOBIL_CON, cellno, ctrl, type, data);
        }
    }

    internal class HdrDoorInfoObject
    {
        
        public string Trm;
        public string Door;
        public HdrDoorInfoObject()
        {
            Trm = "";
            Door = "";
        }
    }
}
