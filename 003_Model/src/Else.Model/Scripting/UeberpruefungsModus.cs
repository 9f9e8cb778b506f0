/*
 * Names three mode codes, 1 to 3, as read-only instance fields.
 */
namespace Else.Model.Scripting
{
    public class UeberpruefungsModus
    {
        public readonly int Ueberpruefung = 1;

        public readonly int Wiederholung = 2;

        public readonly int Aktualisierung = 3;
    }
}
