/*
 * Holds the Trm, Unit and Trip strings, each starting empty rather than null.
 */
namespace DockLibrary
{
    class HdrTripInfoObject {
        public string Trm;
        public string Unit;
        public string Trip;

        public HdrTripInfoObject() {
            Trm = "";
            Unit = "";
            Trip = "";
        }
    }
}
