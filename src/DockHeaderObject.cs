/*
 * A plain record of strings whose names match the CROSSDOCKH columns the tests insert. Only Crdes
 * gets a value in the constructor, so every other field starts as null.
 */
namespace DockLibrary
{
    public class DockHeaderObject
    {
        public string Crhctrl;
        public string Puhtrm;
        public string Puhpuu;
        public string Puhtrp;
        public string Puhdat;
        public string Puhdrv;
        public string Pudate;
        public string Optime;
        public string Totshp;
        public string Opdoor;
        public string Totpcs;
        public string Totwht;
        public string Totskd;
        public string Loadflag;
        public string Chkcomp;
        public string Hdockin;
        public string Hdocktm;
        public string Hdockout;
        public string Hdockoutt;
        /// <summary>
        /// Crdes matches the CRDES column of CROSSDOCKR, not a header column.
        /// </summary>
        public string Crdes;

        public DockHeaderObject() {
            Crdes = "";
        }
    }
}
