/*
 * Carries the parameters for one residence area: a document id, start and end dates for capture
 * and net storage, a gap length, a month count for not saving, and an optional name. All values
 * are set once in the constructor because the setters are private.
 */
using Else.Base.Types;
using System;

namespace Else.Model.WohnsitzRechner
{
    public class WohnsitzParameterAngaben
    {

        public WohnsitzParameterAngaben(
            WohnsitzBereich bereich,
            string docId,
            Date startErfassung,
            Date startErfassungMinimum,
            Date endeErfassung,
            Date startNettospeicherung,
            int erlaubteLueckenLaenge,
            int nichtSpeichernBisMonate,
            Date startNormaleAuslandswohnsitze,
            string name = "")
        {
            // An empty docId is rejected with ArgumentNullException just like null. No other
            // argument is checked, so the order of the dates and the two integer limits are taken
            // as given.
            if (string.IsNullOrEmpty(docId))
            {
                throw new ArgumentNullException("docId");
            }
            Bereich = bereich;
            DocId = docId;
            StartErfassung = startErfassung;
            StartErfassungMinimum = startErfassungMinimum;
            EndeErfassung = endeErfassung;
            StartNettospeicherung = startNettospeicherung;
            ErlaubteLueckenLaenge = erlaubteLueckenLaenge;
            NichtSpeichernBisMonate = nichtSpeichernBisMonate;
            // The constructor parameter startNormaleAuslandswohnsitze is stored here under the
            // shorter property name StartNormaleWohnsitze.
            StartNormaleWohnsitze = startNormaleAuslandswohnsitze;
            // A null name becomes an empty string, so Name is never null after construction.
            Name = name ?? "";
        }

        public WohnsitzBereich Bereich { get; private set; }
        public string DocId { get; private set; }
        public Date StartErfassung { get; private set; }
        public Date StartErfassungMinimum { get; private set; }
        public Date EndeErfassung { get; private set; }
        public Date StartNettospeicherung { get; private set; }
        public int ErlaubteLueckenLaenge { get; private set; }
        public int NichtSpeichernBisMonate { get; private set; }
        public Date StartNormaleWohnsitze { get; private set; }
        public string Name { get; private set; }
    }
}
