/*
 * Serves master data that is read from an encrypted file next to the assembly. The Document
 * property decrypts and parses that file on first use under a lock, and every lookup is an XPath
 * query over that one shared XDocument. States, MAD places and the city, zip and rank tries are
 * built once and cached in fields, each behind its own lock object. Federal states, Bw status and
 * VS ranks are queried again on each call and passed with a date through MDUtils.GetValidValues.
 * The current person kind is held as state: changing it raises MasterDataChanged, and it decides
 * which states the paragraph 13 and SMBS lists return.
 */
using Else.Base.Cryptography;
using Else.Base.Logging;
using Else.Base.MasterData;
using Else.Base.Types;
using Else.Base.Utils;
using Else.Model.MasterData;
using Else.Model.Types;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Version = Else.Base.Types.Version;

namespace Else.MasterData
{
    /// <summary>
    /// Exported through MEF as IMasterData, so a composition container can supply the instance; all
    /// caches below are per instance, so each separate instance decrypts and parses the file on its
    /// own.
    /// </summary>
    [Export(typeof(Else.Base.MasterData.IMasterData))]
    /// <summary>
    /// Schnittstelle für alle Stammdaten.
    /// </summary>
    public class MasterData : IModelMasterData, IMasterData
    {
        /// <summary>
        /// Parsed master data; null until Document first reads the file, then kept for the life of
        /// the instance and not reloaded.
        /// </summary>
        private XDocument doc;
        /// <summary>
        /// Backing field for CurrentDocumentPersonKind; it starts at the enum's default value.
        /// </summary>
        private DeclarationPersonKind _CurrentDocumentPersonKind;
        /// <summary>
        /// Cached result of States, built on first access under lockStates.
        /// </summary>
        private IEnumerable<MDState> states;
        /// <summary>
        /// Cache for Deutschland; filled by the first lookup that finds a match and left null when
        /// none does, in which case later lookups search again.
        /// </summary>
        private MDState deutschland;

        /// <summary>
        /// Cached result of MADPlaces, built on first access under lockMADPlaces.
        /// </summary>
        private IEnumerable<MDMADPlace> madPlaces;

        /// <summary>
        /// Tries built lazily by Cities, Zips and Ranks; only the strings are stored as keys, each
        /// with a null value.
        /// </summary>
        private StringTrie cities;
        private StringTrie zips;
        private StringTrie ranks;

        /// <summary>
        /// der Pfad zur eigenen Dll (Assembly)
        /// </summary>
        private string BasePath
        {
            get
            {
                // Directory of the file this class's assembly was loaded from; MasterDataFile
                // expects the data file there.
                string result = Path.GetDirectoryName(Assembly.GetAssembly(this.GetType()).Location);
                // falls der Pfad nicht existiert, soll er angelegt werden
                if (!Directory.Exists(result))
                    Directory.CreateDirectory(result);
                return result;
            }
        }

        /// <summary>
        /// Dateiname der Stammdaten.
        /// </summary>
        private string MasterDataFile
        {
            // Document records this path in FileName before it loads the file.
            get { return Path.Combine(BasePath, "MasterData.data"); }
        }

        /// <summary>
        /// Stammdaten der in xml-Form vorliegenden Stammdaten.
        /// </summary>
        private XDocument Document
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the document is
                // loaded, and the inner test stops a thread that waited on the lock from
                // decrypting the file a second time.
                if (doc == null)
                {
                    lock (lockDocument)
                    {
                        if (doc == null)
                        {
                            string file = MasterDataFile;
                            // FileName is set before loading, so it holds the path even if
                            // LoadEncrypted throws; doc then stays null and the next access tries
                            // again.
                            this.FileName = file;
                            doc = LoadEncrypted(file);
                        }
                    }
                }
                return doc;
            }
        }

        /// <summary>
        /// Lädt die verschlüsselten Stammdaten.
        /// </summary>
        /// <param name="encryptedFile">verschlüsselte Stammdaten</param>
        /// <returns>unverschlüsselte Stammdaten</returns>
        private XDocument LoadEncrypted(string encryptedFile)
        {
            byte[] encrypted = null;
            using (MemoryStream stream = new MemoryStream())
            {
                // Copies the whole file into memory in 1 KB chunks, because the decryption call
                // takes one complete byte array; a 2500-byte file takes reads of 1024, 1024 and
                // 452 bytes, and the next read returns 0 and ends the loop.
                byte[] buffer = new byte[1024];
                using (FileStream inStream = new FileStream(encryptedFile, FileMode.Open, FileAccess.Read))
                {
                    int len;
                    while ((len = inStream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        stream.Write(buffer, 0, len);
                    }
                }
                encrypted = stream.ToArray();
            }

            // Passes the entry assembly, not this class's assembly, to
            // SnkUtil.PublicAssemblyKeyDecryption and discards its out value; any exception here
            // or in XDocument.Load reaches the caller of Document.
            byte[] raw = SnkUtil.PublicAssemblyKeyDecryption(encrypted, Assembly.GetEntryAssembly(), out _);

            XDocument document = null;
            using (MemoryStream stream = new MemoryStream(raw))
            {
                document = XDocument.Load(stream);
            }

            return document;
        }


        /// <summary>
        /// Informiert andere Application-Module über die Änderung von Stammdaten.
        /// </summary>
        public event EventHandler<MasterDataChangedEventArgs> MasterDataChanged;
        /// <summary>
        /// Informiert andere Application-Module über die Änderung von Stammdaten.
        /// </summary>
        /// <param name="sender">Nachrichtenversender</param>
        /// <param name="e">Nachricht</param>
        protected virtual void OnMasterDataChanged(object sender, MasterDataChangedEventArgs e)
        {
            // The null-conditional invoke makes raising the event with no subscribers do nothing;
            // sender is passed through as given.
            MasterDataChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// Der Name der Datei mit den Stammdaten
        /// </summary>
        public string FileName { get; private set; }

        /// <summary>
        /// Version der Stammdaten
        /// </summary>
        public virtual string Version
        {
            get
            {
                // Reads the Version attribute of the first MasterData element; the result is null
                // when the attribute is absent, which CheckVersion rejects.
                return Document.XPathSelectElement("//MasterData").Attribute("Version")?.Value;
            }
        }

        /// <summary>
        /// Urheber der Stammdaten
        /// </summary>
        public virtual string Owner
        {
            get
            {
                return Document.XPathSelectElement("//MasterData").Attribute("Owner")?.Value;
            }
        }

        /// <summary>
        /// Startet die Validierung der Stammdaten.
        /// </summary>
        public void CheckVersion()
        {
            // The checks run in a fixed order (missing version, missing owner, version too low,
            // wrong owner), and the first one that fails throws an XmlException.
            if (string.IsNullOrEmpty(this.Version))
            {
                throw new XmlException(string.Format("Die Angabe einer Version in den Stammdaten ist zwingend erforderlich."));
            }

            if (string.IsNullOrEmpty(this.Owner))
            {
                throw new XmlException(string.Format("Die Angabe eines Urhebers in den Stammdaten ist zwingend erforderlich."));
            }

            // Both version strings are passed through ToLength(2) before the comparison, so only
            // those reduced forms are compared; the application version comes from
            // ApplicationInfoHelper.
            Version ver = new Version(this.Version).ToLength(2);
            Version fileVer = new Version(ApplicationInfoHelper.Instance.FileVersion).ToLength(2);
            if (ver < fileVer)
            {
                throw new XmlException(string.Format("Die Version ({0}) in in den Stammdaten muss mindestens der Anwendungsversion ({1}) entsprechen.", ver, fileVer));
            }

            // The owner must equal "M" under an ordinal, case-insensitive comparison, so "m" also
            // passes.
            if (!"M".Equals(this.Owner, StringComparison.OrdinalIgnoreCase))
            {
                throw new XmlException(string.Format("Ungültiger Urheber ('{0}') in den Stammdaten; erwartet wurde Urheber 'M'.", this.Owner));
            }
        }

        /// <summary>
        /// Die Personenart des aktuellen Dokuments.
        /// </summary>
        public DeclarationPersonKind CurrentDocumentPersonKind
        {
            get
            {
                return this._CurrentDocumentPersonKind;
            }
            set
            {
                // The event is raised only on a real change, so assigning the current value again
                // notifies nobody; Paragraph13States, NonParagraph13States and SMBSStates all read
                // this value.
                if (this._CurrentDocumentPersonKind != value)
                {
                    this._CurrentDocumentPersonKind = value;
                    this.OnMasterDataChanged(this, new MasterDataChangedEventArgs(MasterDataChangedReason.PersonKindChanged));
                }
            }
        }

        /// <summary>
        /// Gibt alle NameKind-Enum-Werte zurück.
        /// </summary>
        public IEnumerable<NameKind> NameKinds
        {
            get
            {
                // Enum.GetValues returns an array typed by the enum, which the cast exposes as an
                // IEnumerable of that enum; each call produces a new array.
                return (IEnumerable<NameKind>)System.Enum.GetValues(typeof(NameKind));
            }
        }

        /// <summary>
        /// Gibt alle NationalityStatus-Enum-Werte zurück.
        /// </summary>
        public IEnumerable<NationalityStatus> NationalityStatus
        {
            get
            {
                return (IEnumerable<NationalityStatus>)System.Enum.GetValues(typeof(NationalityStatus));
            }
        }

        /// <summary>
        /// Gibt alle TripPerson-Enum-Werte zurück.
        /// </summary>
        public IEnumerable<TripPerson> TripPersons
        {
            get
            {
                return (IEnumerable<TripPerson>)System.Enum.GetValues(typeof(TripPerson));
            }
        }

        /// <summary>
        /// Gibt alle ChildRelation-Enum-Werte zurück.
        /// </summary>
        public IEnumerable<ChildRelation> ChildRelations
        {
            get
            {
                return (IEnumerable<ChildRelation>)Enum.GetValues(typeof(ChildRelation));
            }
        }


        public IEnumerable<MDState> States
        {
            get
            {
                lock (lockStates)
                {
                    if (states == null)
                    {
                        // Keeps only states flagged ShowInElse and valid at the moment of first
                        // access, sorted by MDState.CompareSortGroupAndText; because the list is
                        // cached, it does not change as time passes.
                        List<MDState> result = new MDFilter<MDState>(GetStates(DateTime.Now), s => { return s.ShowInElse; }).FilteredSource.ToList();
                        result.Sort(MDState.CompareSortGroupAndText);
                        states = result;
                    }
                    return states;
                }
            }
        }

        /// <summary>
        /// Bundesstaaten, für die eine Anfrage nach § 13 gestellt werden kann.
        /// </summary>
        public IEnumerable<MDState> Paragraph13States
        {
            get
            {
                // The lambda reads CurrentDocumentPersonKind when MDFilter calls it; MAD employees
                // are matched on IsMADRequest and every other person kind on IsRequest.
                return new MDFilter<MDState>(this.States, s => (this.CurrentDocumentPersonKind == DeclarationPersonKind.MADEmployee ? s.IsMADRequest : s.IsRequest)).FilteredSource;
            }
        }

        /// <summary>
        /// Bundesstaaten, für die KEINE Anfrage nach § 13 gestellt werden kann.
        /// </summary>
        public IEnumerable<MDState> NonParagraph13States
        {
            get
            {
                // Uses the negated predicate of Paragraph13States over the same States list, so
                // each state falls into exactly one of the two results.
                return new MDFilter<MDState>(this.States, s => !(this.CurrentDocumentPersonKind == DeclarationPersonKind.MADEmployee ? s.IsMADRequest : s.IsRequest)).FilteredSource;
            }
        }

        /// <summary>
        /// Gibt alle Statuten zurück, die einen SMBS haben.
        /// </summary>
        public IEnumerable<MDState> SMBSStates
        {
            get
            {
                // Without the SiBe role the document's person kind decides; with the role, the
                // user environment decides and the person kind is ignored.
                bool isMAD = (!Else.Model.SessionData.SessionData.HasUserRoleSiBe && this.CurrentDocumentPersonKind == DeclarationPersonKind.MADEmployee) ||
                             (Else.Model.SessionData.SessionData.HasUserRoleSiBe && Else.Model.SessionData.SessionData.UserEnvironment == UserEnvironment.MAD);

                // Keeps states with a non-empty SMBS; when isMAD is false it also drops states
                // with IsMADRequest true and IsRequest false. Example: a state with IsMADRequest
                // true, IsRequest false and an SMBS set appears only for MAD users.
                List<MDState> validSMBSStates = new MDFilter<MDState>(this.States, s => (isMAD || !s.IsMADRequest || s.IsRequest) && !string.IsNullOrEmpty(s.SMBS)).FilteredSource.ToList();
                // Sorts by SMBS with the culture-sensitive string.Compare, on a new list built for
                // each call.
                validSMBSStates.Sort((s1, s2) => { return string.Compare(s1.SMBS, s2.SMBS); });

                return validSMBSStates;
            }
        }

        /// <summary>
        /// Alle Bundesstaaten.
        /// </summary>
        /// <param name="dt">Zeitpunkt der Gültigkeitsprüfung</param>
        /// <returns>alle Bundesstaaten</returns>
        public IEnumerable<MDState> GetStates(DateTime dt)
        {
            // Matches State elements anywhere in the document; the Select is deferred, so no
            // MDState is created until the sequence is enumerated.
            IEnumerable<MDState> all = Document.XPathSelectElements("//State").Select((state) =>
            {
                return new MDState(state);
            });

            return MDUtils.GetValidValues(dt, all, true);
        }

        /// <summary>
        /// Deutschland.
        /// </summary>
        public MDState Deutschland
        {
            get
            {
                // Searches the cached States list, so Deutschland is found only if that state is
                // marked ShowInElse and was valid when States was built; the first state for which
                // MDState.IstDeutschland is true is taken.
                if (deutschland == null)
                {
                    foreach (MDState state in this.States)
                    {
                        if (MDState.IstDeutschland(state))
                        {
                            deutschland = state;
                            break;
                        }
                    }
                }

                return deutschland;
            }
        }

        /// <summary>
        /// Bundesland für Deutschland.
        /// </summary>
        public IEnumerable<MDLocalizedText> FederalStatesDEU
        {
            get
            {
                // Looks up the State whose key attribute is "DEU", with the current time as
                // validity date; FederalStatesDDR does the same with "DDR".
                return this.GetFederalStates(DateTime.Now, "DEU");
            }
        }

        /// <summary>
        /// Bundesland für die ehemalige DDR.
        /// </summary>
        public IEnumerable<MDLocalizedText> FederalStatesDDR
        {
            get
            {
                return this.GetFederalStates(DateTime.Now, "DDR");
            }
        }

        /// <summary>
        /// Bundesstaaten.
        /// </summary>
        /// <param name="dt">Zeitpunkt der Gültigkeitsprüfung</param>
        /// <param name="key">Bundesstaat</param>
        /// <returns>alle Bundesstaaten</returns>
        public IEnumerable<MDLocalizedText> GetFederalStates(DateTime dt, string key)
        {
            // Selects the FederalState children of the State whose key attribute equals key; an
            // unknown key gives an empty sequence.
            IEnumerable<MDLocalizedText> all = Document.XPathSelectElements("//State[@key='" + key + "']/FederalStates/FederalState").Select((federalState) =>
            {
                return new MDLocalizedText(federalState);
            });

            return MDUtils.GetValidValues(dt, all, true);
        }

        /// <summary>
        /// Alle Bw-Status.
        /// </summary>
        public IEnumerable<MDLocalizedText> BwStatus
        {
            get
            {
                return GetBwStatus(false);
            }
        }

        /// <summary>
        /// Alle Si.Be-Bw-Status.
        /// </summary>
        public IEnumerable<MDLocalizedText> BwStatusSiBe
        {
            get
            {
                return GetBwStatus(true);
            }
        }

        /// <summary>
        /// Bw-Status.
        /// </summary>
        /// <param name="siBe">true = SiBe-Status</param>
        /// <returns>die verwendeten Bw-Status</returns>
        private IEnumerable<MDLocalizedText> GetBwStatus(bool siBe)
        {
            IEnumerable<MDLocalizedText> all = null;
            // SiBe entries are the BwStat elements with siBe='true', and the others are those with
            // bP='true'; an element that has both attributes appears in both lists.
            if (siBe)
            {
                all = Document.XPathSelectElements("//BwStatus/BwStat[@siBe='true']").Select((bwStat) =>
                {
                    return new MDLocalizedText(bwStat);
                });
            }
            else
            {
                all = Document.XPathSelectElements("//BwStatus/BwStat[@bP='true']").Select((bwStat) =>
                {
                    return new MDLocalizedText(bwStat);
                });
            }

            return MDUtils.GetValidValues(DateTime.Now, all, true);
        }


        /// <summary>
        /// Alle MAD-Orte.
        /// </summary>
        public IEnumerable<MDMADPlace> MADPlaces
        {
            get
            {
                lock (lockMADPlaces)
                {
                    if (madPlaces == null)
                    {
                        // Built like States: ShowInElse entries valid at first access, sorted by
                        // MDMADPlace.CompareSortOrder, and cached from then on.
                        List<MDMADPlace> result = new MDFilter<MDMADPlace>(this.GetMADPlaces(DateTime.Now), s => { return s.ShowInElse; }).FilteredSource.ToList();
                        result.Sort(MDMADPlace.CompareSortOrder);
                        madPlaces = result;
                    }
                    return madPlaces;
                }
            }
        }

        /// <summary>
        /// Alle MAD-Orte
        /// </summary>
        /// <param name="dt">Zeitpunkt der Gültigkeitsprüfung</param>
        /// <returns>alle MAD-Orte</returns>
        public IEnumerable<MDMADPlace> GetMADPlaces(DateTime dt)
        {
            IEnumerable<MDMADPlace> all = null;

            all = Document.XPathSelectElements("//MADPlaces/MADPlace").Select((madPlace) =>
            {
                return new MDMADPlace(madPlace);
            });

            return MDUtils.GetValidValues(dt, all, true);
        }


        /// <summary>
        /// Gibt die gültigen VS-Ränge zurück.
        /// </summary>
        /// <param name="ck">Prüfungsart</param>
        /// <param name="repeated">Wiederholung des Wehrdienstes (nicht verwendet)</param>
        /// <returns>die VS-Ränge</returns>
        public IEnumerable<MDLocalizedText> GetVSRanks(DeclarationCheckKind ck, bool repeated)
        {
            return this.GetVSRanks(DateTime.Now, ck, repeated);
        }

        /// <summary>
        /// Gibt die gültigen VS-Ränge zurück.
        /// </summary>
        /// <param name="dt">Datum, wo die VS-Rank gelten soll</param>
        /// <param name="ck">Prüfungsart</param>
        /// <param name="repeated">Wiederholung des Wehrdienstes (nicht verwendet)</param>
        /// <returns>die VS-Ränge</returns>
        public IEnumerable<MDLocalizedText> GetVSRanks(DateTime dt, DeclarationCheckKind ck, bool repeated)
        {
            IEnumerable<MDLocalizedText> all = null;

            // ck is formatted into the query by its enum name, so the attribute must hold that
            // name; entries with an empty checkKind attribute match every check kind.
            all = Document.XPathSelectElements(string.Format("//VSRanks/VSRank[@checkKind='{0}' or @checkKind='']", ck)).Select((vsRank) =>
            {
                return new MDLocalizedText(vsRank);
            });

            return MDUtils.GetValidValues(dt, all, true);
        }


        /// <summary>
        /// Trie aller Orte.
        /// </summary>
        public StringTrie Cities
        {
            get
            {
                lock (lockCities)
                {
                    if (cities == null)
                    {
                        try
                        {
                            // The trie is assigned before it is filled, so if reading the document
                            // throws, the error is logged and the partly filled trie is kept and
                            // returned, and it is not built again.
                            cities = new StringTrie();

                            IEnumerable<string> cs = Document.XPathSelectElements("//Cities/City").Select((city) =>
                            {
                                return city.Value;
                            });

                            foreach (string c in cs)
                            {
                                cities.Add(c, null);
                            }
                        }
                        catch (Exception ex)
                        {
                            logger.Error(ex);
                        }
                    }
                    return cities;
                }
            }
        }

        /// <summary>
        /// Trie aller PLZ.
        /// </summary>
        public StringTrie Zips
        {
            get
            {
                lock (lockZips)
                {
                    List<string> sorted = new List<string>();

                    if (zips == null)
                    {
                        try
                        {
                            zips = new StringTrie();

                            IEnumerable<string> zs = Document.XPathSelectElements("//Zips/Zip").Select((zip) =>
                            {
                                return zip.Value;
                            });

                            foreach (string z in zs)
                            {
                                sorted.Add(z);
                            }

                            // Zip codes are sorted with the default string comparer before
                            // insertion, so the trie receives them in ascending order; cities and
                            // ranks are added in document order.
                            sorted.Sort();

                            foreach (string z in sorted)
                            {
                                zips.Add(z, null);
                            }
                        }
                        catch (Exception ex)
                        {
                            logger.Error(ex);
                        }
                    }
                    return zips;
                }
            }
        }

        /// <summary>
        /// Trie aller Ranks.
        /// </summary>
        public StringTrie Ranks
        {
            get
            {
                lock (lockRanks)
                {
                    if (ranks == null)
                    {
                        try
                        {
                            // Built the same way as Cities, with the same logging and
                            // keep-what-was-added behaviour when an exception occurs.
                            ranks = new StringTrie();

                            IEnumerable<string> rs = Document.XPathSelectElements("//Ranks/Rank").Select((rank) =>
                            {
                                return rank.Value;
                            });

                            foreach (string r in rs)
                            {
                                ranks.Add(r, null);
                            }
                        }
                        catch (Exception ex)
                        {
                            logger.Error(ex);
                        }
                    }
                    return ranks;
                }
            }
        }

        /// <summary>
        /// Aktualisiert übergebenen Text mit lokalisiertem Text, falls vorhanden.
        /// </summary>
        /// <param name="value">MDLocalizedText-Instanz</param>
        public void UpdateLocalizedText(MDLocalizedText value)
        {
            // Only an NlsPrefix of bwStat, madPlace or vsRank leads to a lookup; a null value, an
            // empty prefix or any other prefix leaves value unchanged.
            if (value != null && !string.IsNullOrEmpty(value.NlsPrefix))
            {
                Func<IEnumerable<MDLocalizedText>> f = null;
                switch (value.NlsPrefix)
                {
                    case "bwStat":
                        f = () =>
                        {
                            // Uses the non-SiBe Bw status list, so a key present only among SiBe
                            // entries is not found.
                            return this.BwStatus;
                        };
                        break;
                    case "madPlace":
                        f = () =>
                        {
                            // Uses the cached MADPlaces, so only places shown in Else and valid at
                            // first access can supply a text.
                            return this.MADPlaces;
                        };
                        break;
                    case "vsRank":
                        f = () =>
                        {
                            // Reads all VS ranks, with no check kind or validity filter, so a key
                            // from any check kind can be resolved.
                            return Document.XPathSelectElements("//VSRanks/VSRank").Select((vsRank) =>
                            {
                                return new MDLocalizedText(vsRank);
                            });
                        };
                        break;
                }

                if (f != null)
                {
                    IEnumerable<MDLocalizedText> texts = f();
                    if (texts != null)
                    {
                        // Matches on Key with Equals; when several entries share a key, the first
                        // in list order supplies the text. Example: a value.Key of "x" with two
                        // entries keyed "x" takes the Text of the first one.
                        MDLocalizedText[] array = texts.Where((st) => { return st.Key != null && st.Key.Equals(value.Key); }).ToArray();
                        if (array != null && array.Length > 0)
                        {
                            value.UpdateText(array[0].Text);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gibt alle DeclarationCheckKind-Enum-Werte zurück.
        /// </summary>
        public IEnumerable<DeclarationCheckKind> CheckKinds
        {
            get
            {
                return (IEnumerable<DeclarationCheckKind>)Enum.GetValues(typeof(DeclarationCheckKind));
            }
        }

        /// <summary>
        /// One lock per lazily built cache, so building one cache does not block the others; the
        /// Document lock is taken inside them when they trigger the first load.
        /// </summary>
        readonly object lockDocument = new object();
        readonly object lockStates = new object();
        readonly object lockMADPlaces = new object();
        readonly object lockCities = new object();
        readonly object lockZips = new object();
        readonly object lockRanks = new object();
        /// <summary>
        /// Static and shared by all instances; the trie builders use it to log the exceptions they
        /// catch.
        /// </summary>
        static readonly Else.Base.Logging.Logger logger = new Base.Logging.Logger(typeof(MasterData));
    }
}
