/*
 * Holds one door lookup row: control code, unit and destination.
 */
namespace DockLibrary
{
    class DockDoorObject
    {
        public string Crctrl;//控制码
        public string Crunit;//UNIT
        public string Crdes;//目的地
    }
}
