/*
 * Names five codes, 1 through 5, as read-only instance fields readable from any instance.
 */
namespace Else.Model.Scripting
{
    public class UeberpruefungsArt
    {
        public readonly int Ue1 = 1;

        public readonly int Ue2Sab = 2;

        public readonly int Ue2VS = 3;

        public readonly int Ue3 = 4;

        public readonly int Ue3ie = 5;
    }
}
