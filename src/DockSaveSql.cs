/*
 * Records a dock SQL entry on a background thread. Save copies its arguments into the instance
 * fields and skips all work when DockUpdateAs.TEST is set. Otherwise it starts a thread whose
 * SaveThread passes those fields to DataProMs.SaveDockSql.
 */
using System;

using System.Threading;

namespace DockLibrary
{
    class DockSaveSql
    {
        public String cellno;
        public String ctrl;
        public String type;
        public String data;

        public void Save(String cellno, String ctrl, String type, String data)
        {
            this.cellno = cellno; this.ctrl = ctrl; this.type = type; this.data = data;

            if (DockUpdateAs.TEST)
                return;

            Thread thread = new Thread(new ThreadStart(SaveThread));
            thread.Start();
        }

        private void SaveThread()
        {
            DataProMs dataProMs = new DataProMs();
            dataProMs.SaveDockSql(ConfigData.MOBIL_CON, cellno, ctrl, type, data);
        }
    }
}
