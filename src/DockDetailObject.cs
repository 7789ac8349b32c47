/*
 * Holds one detail record that DataPro.GetDetailObj parses from request text; Process checks
 * PhproNo with IsNumber, logs Crdctrl and PhproNo, and hands the whole object to DockUpdateAs.
 */
namespace DockLibrary
{
    public class DockDetailObject
    {
        public string Crdctrl;
        public string Puhtrm;
        public string Cddtrm;
        public string Puhpuu;
        public string Puhtrp;
        public string Puhdat;        
        public string PhproNo;
        public string Optndr;
        public string Phtpcs;
        public string Phtwgt;
        public string Crdtype;//type
        public string Crduser;
        public string Crddate;
        public string Crdtime;
        public string Crdevice;
        public string Cdexcod;
    }
}
