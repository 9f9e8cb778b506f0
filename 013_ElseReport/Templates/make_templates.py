#!/usr/bin/env python3
"""Writes the PDF form templates of Else.Report beside this script: plain A4 pages with a title and,
for every field a mapper fills, a labelled AcroForm text field or check box, laid out in rows.

    python3 make_templates.py

Field specs: NAME is a text field two eighths of the line wide; NAME:W is W eighths wide, NAME:WxH also
H lines high; ?NAME is a check box; [ ... ]*N is a list of N rows, row i > 1 named NAME_i; | ends the line.
"""
import os
import zlib

W, H, MARGIN = 595, 842, 30
UNIT = (W - 2 * MARGIN) / 8
LABEL, LINE = 6, 14  # label strip above a field; height of a field line

KOPF = "KopfPersonalnummer KopfPersonenkennzifferDatum KopfPersonenkennzifferZeichen KopfPersonenkennzifferRest KopfGeburtsdatum:2 |"
BARCODE = "KopfFormBarcode:6x3 |"
PERSON = """?{p}KeineFruehereNamen {p}FruehereNamen:3 ?{p}KeineFruehereVornamen {p}FruehereVornamen:3 |
?{p}Maennlich ?{p}Weiblich ?{p}{d} {p}Geburtsdatum {p}Personalnummer {p}Geburtsort:4 {p}Staatsangehoerigkeit:4
?{p}KeineFruehereStaatsangehoerigkeit ?{p}FruehereStaatsangehoerigkeitJa {p}FruehereStaatsangehoerigkeit:4 |
?{f}FamilienstandLedig ?{f}FamilienstandVerheiratet ?{f}FamilienstandGetrennt ?{f}FamilienstandGeschieden
?{f}FamilienstandVerwitwet ?{f}FamilienstandLebenspartnerschaft ?{f}FamilienstandGemeinschaft ?{f}FamilienstandLebenspartnerVerstorben |"""
FRAGEN = """?EigeneInternetSeitenNein ?EigeneInternetSeitenJa ?MitgliedschaftSozialeNetzeNein ?MitgliedschaftSozialeNetzeJa
?FinanzielleVerpflichtungNein ?FinanzielleVerpflichtungJa ?FinanzielleVerpflichtungGespraech ?{z}Nein ?ZwangsvollstreckungJa ?ZwangsvollstreckungGespraech
?KontakteNachrichtendiensteNein ?KontakteNachrichtendiensteJa ?KontakteNachrichtendiensteGespraech |
?BeziehungenVereinigungenNein ?BeziehungenVereinigungenJa ?BeziehungenVereinigungenGespraech
?BeziehungenOrganisationenNein ?BeziehungenOrganisationenJa ?BeziehungenOrganisationenGespraech
?StrafDisziplinarverfahrenNein ?StrafDisziplinarverfahrenJa ?VerurteilungenAuslandNein ?VerurteilungenAuslandJa
?SonstigeUmstaendeNein ?SonstigeUmstaendeJa ?SonstigeUmstaendeGespraech |
?WohnsitzeInStaatenNein ?WohnsitzeInStaatenFortsetzung [WohnsitzeInStaatenDauerVon:1 WohnsitzeInStaatenDauerBis:1 WohnsitzeInStaatenAdresse:4 WohnsitzeInStaatenAnlass:2]*{s}
?PartnerWohnsitzeInStaatenNein ?PartnerWohnsitzeInStaatenFortsetzung [PartnerWohnsitzeInStaatenDauerVon:1 PartnerWohnsitzeInStaatenDauerBis:1 PartnerWohnsitzeInStaatenAdresse:4 PartnerWohnsitzeInStaatenAnlass:2]*{s}
?ReisenNein ?ReisenJa ?ReisenFortsetzungJa [ReisenDauer ReisenZiel:4 {r}]*4
?NaheAngehoerigeNein ?NaheAngehoerigeJa ?SonstigeBeziehungenNein ?SonstigeBeziehungenJa |
?SicherheitsueberpruefungNein ?SicherheitsueberpruefungJa ?SicherheitsueberpruefungFortsetzung
[SicherheitsueberpruefungDatum SicherheitsueberpruefungVon:4 SicherheitsueberpruefungArt]*2"""
WOHNSITZE = """?WohnsitzeKeine ?WohnsitzeFortsetzung [WohnsitzDauerVon:1 WohnsitzDauerBis:1 WohnsitzAdresse:4 ?WohnsitzHauptwohnungJa ?WohnsitzHauptwohnungNein]*{d}
?WohnsitzeAuslandKeine ?WohnsitzeAuslandFortsetzung [WohnsitzAuslandDauerVon:1 WohnsitzAuslandDauerBis:1 WohnsitzAuslandAdresse:4 WohnsitzAuslandAnlass:2]*{a}"""
WEITERE = """?WeiterePersonenEntfaellt ?WeiterePersonenFortsetzung
[WeiterePersonenBeziehung WeiterePersonenName:3 WeiterePersonenVorname:3 WeiterePersonenGeburtsdatum:4 WeiterePersonenStaatsangehoerigkeiten:2
?WeiterePersonenGeschlechtMaennlich ?WeiterePersonenGeschlechtWeiblich]*3"""
ERGAENZEND = "?ErgaenzendeAngabenFortsetzung | [ErgaenzendeAngabenZu:1x2 ErgaenzendeAngaben:7x2]*{n}"
GESPRAECH = "?PersoenlichesGespraechNein ?PersoenlichesGespraechJaSiBe ?PersoenlichesGespraechJaMAD |"
ERREICHBAR = " ".join("PersoenlichesGespraech%s%s%s" % (a, b, c) for c in ("", "Partner") for a in ("Beruf", "Privat")
                      for b in ("Uhrzeit", "Telefon", "Mobilfunk", "Email", "Email2") if a == "Privat" or b != "Email2")
AUSBILDUNG = "AusbildungSchulentlassung ?AusbildungFortsetzung [AusbildungDauerVon:1 AusbildungDauerBis:1 AusbildungBezeichnung:4 AusbildungTaetigkeit:2]*8"
DIENSTSTELLE = "Dienststelle:4 {o}:4 DienststelleStrassePostfach:4 DienststelleSiBe:4 DienststelleKennzahlTel DienststelleEmail:3"
ANHKOPF = "AnhKopfName:3 AnhKopfVorname:3 AnhKopfGeburtsdatum AnhKopfNameVorname:4 AnhKopfPersonalnummer:2 AnhKopfPersonenkennzifferDatum AnhKopfPersonenkennzifferZeichen:1 AnhKopfPersonenkennzifferRest:1"
ANHANG = "{k} | AnhSeitennummer | AnhSeitenDaten:8x45"
C_UE = "?SicherheitsueberpruefungUe1 ?SicherheitsueberpruefungUe2 ?SicherheitsueberpruefungUe2Sab ?SicherheitsueberpruefungUe3 ?SicherheitsueberpruefungUe3ie"

UE1 = " ".join([KOPF, BARCODE, "Lichtbild:2x6 PersonName:6 PersonVornamen:6 PersonAngabeLichtbild PersonAusgeuebterBeruf:2 PersonArbeitgeber:2 PersonAnzahlKindern |",
                PERSON.format(p="Person", f="", d="Diverse"), WOHNSITZE.format(d=5, a=5),
                "?PartnerEntfaellt PartnerName:4 PartnerVornamen:3 ?PartnerFruehereNamenKeine PartnerFruehereNamen:3",
                PERSON.replace("?{p}KeineFruehereNamen {p}FruehereNamen:3 ", "").format(p="Partner", f="Partner", d="Diverse"),
                WEITERE, FRAGEN.format(z="Zwangsvollstreckung", s=4, r=""), ERGAENZEND.format(n=8), GESPRAECH, ERREICHBAR])
UE23 = " ".join([KOPF, "?KopfAbschlusspruefung ?KopfGleichwertigeUeberpruefung ?KopfWiederholungsueberpruefung ?KopfAnsprechpartnerbetreuung", BARCODE,
                 "Lichtbild:2x6 PersonName:6 PersonVornamen:6 PersonFoto PersonAusgeuebterBeruf:2 PersonArbeitgeber:2 PersonPersonalausweisReisepass:6x2 |",
                 PERSON.format(p="Person", f="", d="Divers"), "FamilienstandAnzahlKinder |", WOHNSITZE.format(d=4, a=4),
                 "PartnerLichtbild:2x6 ?PartnerEntfaellt PartnerName:5 PartnerVornamen:6 PartnerFoto PartnerAusgeuebterBeruf:2 PartnerArbeitgeber:2 PartnerPersonalausweisReisepass:6x2 |",
                 PERSON.format(p="Partner", f="Partner", d="Divers").replace("PartnerKeineFruehereNamen", "PartnerFruehereNamenKeine"),
                 "?PartnerWohnsitzeKeine ?PartnerWohnsitzeFortsetzung [PartnerWohnsitzDauerVon:1 PartnerWohnsitzDauerBis:1 PartnerWohnsitzAdresse:4 ?PartnerWohnsitzHauptwohnungJa ?PartnerWohnsitzHauptwohnungNein]*4",
                 "?PartnerWohnsitzeAuslandKeine ?PartnerWohnsitzeAuslandFortsetzung [PartnerWohnsitzAuslandDauerVon:1 PartnerWohnsitzAuslandDauerBis:1 PartnerWohnsitzAuslandAdresse:4 PartnerWohnsitzAuslandAnlass:2]*4",
                 WEITERE] + ["?%sVerstorben %sName:3 ?%sKeineFruehereNamen %sFruehereNamen:3 %sVornamen:4 %sGeburtsdatum %sGeburtsort:2 %sStaatsangehoerigkeit:2 %sWohnsitz:8"
                             % ((e,) * 9) for e in ("Vater", "Mutter")] +
                [AUSBILDUNG, FRAGEN.format(z="Zwangsvollstreckungen", s=4, r="ReisenVonWem"),
                 "[RefPersonName:2 RefPersonVorname:2 RefPersonGeburtsdatum ?RefPersonGeschlechtWeiblich ?RefPersonGeschlechtMaennlich ?RefPersonGeschlechtDivers"
                 " RefPersonGeburtsort:3 RefPersonBekanntSeit ?RefPersonBeruflicherKontakt ?RefPersonPrivaterKontakt RefPersonBeruf RefPersonAnschriftBeruf:4"
                 " RefPersonTelefonBeruf:2 RefPersonEmailBeruf:2 RefPersonAnschriftPrivat:4 RefPersonTelefonPrivat:2 RefPersonEmailPrivat:2]*3",
                 ERGAENZEND.format(n=8), GESPRAECH, ERREICHBAR])
SAB = " ".join([KOPF, BARCODE, "Lichtbild:2x6 PersonName:6 PersonVornamen:6 PersonFoto PersonAusgeuebterBeruf:2 PersonArbeitgeber:2 |",
                PERSON.format(p="Person", f="", d="Divers"), WOHNSITZE.format(d=5, a=4), AUSBILDUNG,
                "?KontakteNachrichtendiensteNein ?KontakteNachrichtendiensteJa ?KontakteNachrichtendiensteGespraech ?BeziehungenVereinigungenNein ?BeziehungenVereinigungenJa ?BeziehungenVereinigungenGespraech",
                "?BeziehungenOrganisationenNein ?BeziehungenOrganisationenJa ?BeziehungenOrganisationenGespraech ?StrafDisziplinarverfahrenNein ?StrafDisziplinarverfahrenJa",
                "?VerurteilungenAuslandNein ?VerurteilungenAuslandJa ?SonstigeUmstaendeNein ?SonstigeUmstaendeJa ?SonstigeUmstaendeGespraech |",
                "?ReisenNein ?ReisenJa ?ReisenFortsetzungJa [ReisenDauer ReisenZiel:4]*4",
                "?SicherheitsueberpruefungNein ?SicherheitsueberpruefungJa ?SicherheitsueberpruefungFortsetzung [SicherheitsueberpruefungDatum SicherheitsueberpruefungVon:4 SicherheitsueberpruefungArt]*2",
                ERGAENZEND.format(n=8), GESPRAECH])
AUSKUNFT = "?{p}AuskunftsPersonKeine [{p}AuskunftspersonName:2 {p}AuskunftspersonVorname:2 {p}AuskunftspersonGeburtsdatum {p}AuskunftspersonGeburtsort:2 {p}AuskunftspersonAnschrift:4 {p}AuskunftspersonBeziehung:2 {p}AuskunftspersonTelefon:2]*2"
MAD = " ".join(["KopfName:4 " + KOPF,
                "[WohnsitzDauerVon:1 WohnsitzDauerBis:1 WohnsitzAdresse:4 ?WohnsitzHauptwohnungJa ?WohnsitzHauptwohnungNein]*10",
                "?KinderKeine [KinderStatus KinderName:3 KinderVorname:3 KinderGeburtsdatum:4 KinderStaatsangehoerigkeiten:2 ?KinderWohntBeiBP"
                " ?KinderGeschlechtMaennlich ?KinderGeschlechtWeiblich ?KinderGeschlechtDivers KinderWohnsitz:6]*3",
                "?GeschwisterKeine [WeiterePersonenBeziehung WeiterePersonenName:3 WeiterePersonenVorname:3 WeiterePersonenGeburtsdatum:4"
                " WeiterePersonenStaatsangehoerigkeiten:2 ?WeiterePersonenGeschlechtMaennlich ?WeiterePersonenGeschlechtWeiblich ?WeiterePersonenGeschlechtDivers GeschwisterWohnsitze:6]*3",
                "?ErmittlungsStrafverfahrenKeine GerichtlicheBestrafungAnschuldigung:3 GerichtlicheBestrafungParagraph:1 GerichtlicheBestrafungStrafmass"
                " GerichtlicheBestrafungGericht:2 GerichtlicheBestrafungAktenzeichen ?GerichtlicheBestrafungEinstellung ?GerichtlicheBestrafungStrafbefehl ?GerichtlicheBestrafungUrteil",
                "?DisziplinarmassnahmenKeine DisziplinarmassnahmenArt DisziplinarmassnahmenGrund DisziplinarmassnahmenStelle DisziplinarmassnahmenAktenzeichen",
                "?KontakteNachrichtendienste ?KontakteNachrichtendiensteJa ?KontakteNachrichtendiensteGespraech [KontakteNachrichtendienstStaat:2 KontakteNachrichtendienstDauer:2 KontakteNachrichtendienstArt:4]*3",
                AUSKUNFT.format(p="").replace("?AuskunftsPersonKeine", "?AuskunftsPersonKeine |"), AUSKUNFT.format(p="Partner"),
                "| [ErgaenzendeAngabenZu:1x2 ErgaenzendeAngaben:7x2]*15"])
C15 = BARCODE + " C15BpName:8 C15BpGeburtsdatum:4 C15BpFruehereNamen:4 C15BpDerzeitigeAnschrift:8 ?C15BpWohnanschriftenFortsetzungen | [C15BpWohnanschriften:8]*12"
DECKBLATT = "DeckblattName:4 DeckblattVorname:4 DeckblattGeburtsdatumPK:4 DeckblattUeArtHoehe:4"
BP = "BpNameVorname:4 BpPersonenkennzifferDatum BpPersonenkennzifferZeichen:1 BpPersonenkennzifferRest:1"
C5 = " ".join([BARCODE, DIENSTSTELLE.format(o="DienststellePLZOrtDatum"), "Dienststellennummer DienststelleObjectId MADStelle MADOrt",
               "?ElektronischesLichtbild ?PhysikalischesLichtbild ?ElektronischesLichtbildMbp ?PhysikalischesLichtbildMbp ?FormularC15 |",
               BP, "BpGeburtsdatum BpPersonalnmmer BpDienstgrad:2 BpDZE BpStatus:2 |",
               "?Sicherheitsueberpruefung ?WdhUeberpruefung ?WdhGemaess2702 ?WdhGemaess2703 ?WdhGemaess2709 |", C_UE, "?SicherheitsueberpruefungUe2VS SicherheitsempfTaetigkeit:8",
               "?UeMerkmalSoldateneinstellung ?UeMerkmalBeorderung ?UeMerkmalDirekteinsteller ?UeMerkmalSabotageschutz Soldateneinstellungsueberpruefung:4",
               "SiBeDienststelleTitel:4 SiBeDienststelle:4 Taetigkeitsbeschreibung:8x2",
               "?ZustimmungBp ZustimmungBpDatum ?ZustimmungMbP ZustimmungMbPDatum ?EinverstaendnisMbP EinverstaendnisMbPDatum ?Mitteilung ZustaendigeDienststelle:8"])
C11 = " ".join([BARCODE, DIENSTSTELLE.format(o="DienststelleOrtDatum"), "Dienststellennummer DienststelleObjectId MADStelle MADOrt NachberichtZur:4 ?EinstellungSUe |",
                BP, "BpPersonalnmmer BpStatus |", C_UE, "| SicherheitsEmpfindlicheTaetigkeit:8 ?SicherVeraenderungen ?SicherErkenntnisse ?SicherEheschliessung ?SicherScheidung ?SicherAenderungen |",
                "?Aktualisierung AktualisierungDatum AktualisierungUeberpruefungsart:3 ?AktualisierungKeineVeraenderung ?AktualisierungVeraenderung",
                "?AktualisierungUeMerkmalSoldateneinstellung ?AktualisierungUeMerkmalBeorderung ?AktualisierungUeMerkmalDirekteinsteller ?AktualisierungUeMerkmalSabotageschutz ?AktualisierungBStU |",
                "?AktualisierungZustimmungBp AktualisierungZustimmungBpDatum ?AktualisierungZustimmungMbP AktualisierungZustimmungMbPDatum ?AktualisierungEinverstaendnisMbP AktualisierungEinverstaendnisMbPDatum |",
                "?SicherheitTaetigkeitNie ?SicherheitTaetigkeitNichtMehr SicherheitTaetigkeitDatum ?AkteAufbew2817 ?AkteAufbew2817Taetigkeit ?AkteAufbew2817Zugestimmt ?AkteAufbew2818 ?AkteAufbew2818Zugestimmt",
                "?AkteVernichtet AkteVernichtetDatumBestaetigungLaenge ?AkteAbgegeben AkteAbgegebenDatum AkteAbgegebenSiBe:8 ?SonstigesBeiblatt | SonstigeAngaben:8x4"])
ANSCHREIBEN = DIENSTSTELLE.format(o="DienststellePLZOrtDatum") + " PersonAnredeKopf:4x3 | PersonAnrede:4 TaetigkeitAls:4 ?AnlageSiErklGefordert ?TaetigkeitDDR ?CheckElseGefordert ?CheckSicherheitserklaerung ?CheckDDR"
C1 = ANSCHREIBEN + " ?DerzeitigeTaetigkeit ?ZukuenftigeTaetigkeit ?SUeberpruefung ?WUeberpruefung " + C_UE + " ?CheckElektronischesLichtbild ?CheckPassbilder ?CheckReferenzpersonen ?CheckMbPAngaben ?CheckMbPZustimmung"
C4 = ANSCHREIBEN + " ?AnlageSiErkl AnlageSiErklDatum ?CheckAktualisierungSicherheitserklaerung"
ZUSATZ = "ZusatzbelName:4 ZusatzbelRufname:4 ZusatzbelPKGD:4"
MODES = {"Empty": "Leervorlage", "Draft": "Entwurf", "Final": "Endfassung"}

TEMPLATES = {"C1": ("Anschreiben C1", [C1]), "C4": ("Anschreiben C4 (Aktualisierung)", [C4]),
             "C5": ("Auftrag zur Sicherheitsueberpruefung C5", [DECKBLATT, C5]), "C11": ("Nachbericht C11", [DECKBLATT, C11])}
for name, title in (("AnlageC1HinweiseBDSG", "Anlage zu C1: Hinweise BDSG"), ("AnlageC1HinweiseS\u00dcfinal", "Anlage zu C1: Hinweise S\u00dc"),
                    ("AnlageC4HinweiseBDSG", "Anlage zu C4: Hinweise BDSG"), ("AnlageC4HinweiseS\u00dcfinal", "Anlage zu C4: Hinweise S\u00dc")):
    TEMPLATES[name] = (title, [""])
TEMPLATES["C19"] = ("Anhang - Datenschutzrechtliche Bestimmungen (C19)", [""])
for mode, word in MODES.items():
    for name, title, spec in (("C2_Ue1", "Sicherheitserkl\u00e4rung \u00dc1 (C2)", UE1), ("C3_Ue2_Ue3", "Sicherheitserkl\u00e4rung \u00dc2/\u00dc3 (C3)", UE23),
                              ("C3_MAD", "Erg\u00e4nzende Angaben MAD (C3)", MAD), ("C2a_Ue2_Sab", "Sicherheitserkl\u00e4rung \u00dc2 Sabotageschutz (C2a)", SAB),
                              ("C15", "Anlage C15 (BStU)", C15), ("Zusatzbelehrung", "Zusatzbelehrung", ZUSATZ), ("Zusatzbelehrung_MAD", "Zusatzbelehrung MAD", ZUSATZ)):
        TEMPLATES["%s_%s" % (name, mode)] = ("%s - %s" % (title, word), [spec])
for name in ("SichErkl", "MAD", "BStU", "C5", "C11"):
    TEMPLATES["Anhang_" + name] = ("Fortsetzungsseite " + name, [ANHANG.format(k=ANHKOPF)])
TEMPLATES["Anhang_BStU_MBP"] = ("Fortsetzungsseite BStU, mitbetroffene Person", [ANHANG.format(k="AnhKopfNameMbP:3 AnhKopfVornameMbP:3 AnhKopfGeburtsdatumMbP")])


def fields(spec):
    """(name, kind, eighths, lines, new line before) for the spec; kind is 'Tx' or 'Btn'."""
    out, tokens = [], spec.replace("[", " [ ").replace("]*", " ]* ").split()
    i = 0
    while i < len(tokens):
        t = tokens[i]
        if t == "[":
            j = tokens.index("]*", i)
            rows = int(tokens[j + 1])
            for row in range(1, rows + 1):
                for k, item in enumerate(tokens[i + 1:j]):
                    name, kind, w, h, _ = parse(item)
                    out.append((name + ("_%d" % row if row > 1 else ""), kind, w, h, k == 0))
            i = j + 2
            continue
        if t == "|":
            out.append(None)
        else:
            out.append(parse(t))
        i += 1
    return out


def parse(token):
    if token.startswith("?"):
        return token[1:], "Btn", 1, 1, False
    name, _, size = token.partition(":")
    w, _, h = (size or "2").partition("x")
    return name, "Tx", int(w), int(h or 1), False


def pdf_string(text):
    return "(" + text.replace("\\", "\\\\").replace("(", "\\(").replace(")", "\\)") + ")"


def layout(spec):
    """The pages of (name, kind, rectangle, label size) for one spec."""
    pages, page = [], []
    x, y, row_h = MARGIN, H - MARGIN - 24, 0
    for f in fields(spec):
        if f is None or f[4] or x + f[2] * UNIT > W - MARGIN + 0.1:
            x, y, row_h = MARGIN, y - row_h, 0
            if f is None:
                continue
        name, kind, w, h, _ = f
        fh = 10 if kind == "Btn" else LINE * h
        if y - LABEL - fh < MARGIN:
            pages.append(page)
            page, x, y, row_h = [], MARGIN, H - MARGIN - 24, 0
        width = 10 if kind == "Btn" else w * UNIT - 2
        page.append((name, kind, (x, y - LABEL - fh, x + width, y - LABEL), min(4.5, (w * UNIT - 2) / max(1, len(name)) / 0.55)))
        x += w * UNIT
        row_h = max(row_h, LABEL + fh + 2)
    return pages + [page]


def write(path, title, specs):
    objects = [None, None, b"<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>"]

    def add(obj):
        objects.append(obj)
        return len(objects)

    def stream(data, extra=""):
        data = zlib.compress(data.encode("cp1252"))
        return ("<< /Length %d /Filter /FlateDecode%s >>\nstream\n" % (len(data), extra)).encode() + data + b"\nendstream"

    on = add(stream("0 g 2 2 m 8 8 l 2 8 m 8 2 l S", " /Type /XObject /Subtype /Form /BBox [0 0 10 10]"))
    off = add(stream("", " /Type /XObject /Subtype /Form /BBox [0 0 10 10]"))
    page_ids, annots = [], []
    for page_fields in [page for spec in specs for page in layout(spec)]:
        page_id = len(objects) + len(page_fields) + 2
        content = ["BT /F1 11 Tf %d %d Td %s Tj ET 0.4 g 0.5 G 0.4 w" % (MARGIN, H - MARGIN - 8, pdf_string("%s  [%s]  %d" % (title, os.path.basename(path), len(page_ids) + 1)))]
        first = len(objects) + 1
        for name, kind, (x1, y1, x2, y2), size in page_fields:
            content.append("BT /F1 %.1f Tf %.1f %.1f Td %s Tj ET %.1f %.1f %.1f %.1f re S" % (size, x1, y2 + 1.5, pdf_string(name), x1, y1, x2 - x1, y2 - y1))
            entries = "/Type /Annot /Subtype /Widget /F 4 /P %d 0 R /T %s /Rect [%.1f %.1f %.1f %.1f]" % (page_id, pdf_string(name), x1, y1, x2, y2)
            if kind == "Btn":
                entries += " /FT /Btn /V /Off /AS /Off /AP << /N << /Yes %d 0 R /Off %d 0 R >> >>" % (on, off)
            else:
                entries += " /FT /Tx /DA (/Helv 9 Tf 0 g)" + (" /Ff 4096" if y2 - y1 > LINE else "")
            annots.append(add(("<< %s >>" % entries).encode("cp1252")))
        contents = add(stream("\n".join(content)))
        assert add(("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 %d %d] /Resources << /Font << /F1 3 0 R >> >> /Contents %d 0 R /Annots [%s] >>"
                    % (W, H, contents, " ".join("%d 0 R" % a for a in range(first, contents)))).encode()) == page_id
        page_ids.append(page_id)
    objects[0] = ("<< /Type /Catalog /Pages 2 0 R /AcroForm << /Fields [%s] /DR << /Font << /Helv 3 0 R >> >> /DA (/Helv 9 Tf 0 g) >> >>"
                  % " ".join("%d 0 R" % a for a in annots)).encode()
    objects[1] = ("<< /Type /Pages /Kids [%s] /Count %d >>" % (" ".join("%d 0 R" % p for p in page_ids), len(page_ids))).encode()
    # the dictionaries go compressed into one object stream; a compressed cross-reference stream indexes all
    plain = [n for n, obj in enumerate(objects, 1) if not obj.endswith(b"endstream")]
    header, body = b"", b""
    for n in plain:
        header += b"%d %d " % (n, len(body))
        body += objects[n - 1] + b"\n"
    data = zlib.compress(header + body)
    objects.append(b"<< /Type /ObjStm /N %d /First %d /Length %d /Filter /FlateDecode >>\nstream\n" % (len(plain), len(header), len(data)) + data + b"\nendstream")
    out, entries = bytearray(b"%PDF-1.5\n%\xe2\xe3\xcf\xd3\n"), [b"\0\0\0\0\0\xff\xff"]
    for n, obj in enumerate(objects, 1):
        if n in plain:
            entries.append(b"\2" + (len(objects)).to_bytes(4, "big") + plain.index(n).to_bytes(2, "big"))
        else:
            entries.append(b"\1" + len(out).to_bytes(4, "big") + b"\0\0")
            out += b"%d 0 obj\n" % n + obj + b"\nendobj\n"
    entries.append(b"\1" + len(out).to_bytes(4, "big") + b"\0\0")
    data = zlib.compress(b"".join(entries))
    xref = len(out)
    out += b"%d 0 obj\n<< /Type /XRef /Size %d /W [1 4 2] /Root 1 0 R /Length %d /Filter /FlateDecode >>\nstream\n" % (len(objects) + 1, len(objects) + 2, len(data))
    out += data + b"\nendstream\nendobj\nstartxref\n%d\n%%%%EOF\n" % xref
    with open(path, "wb") as f:
        f.write(out)


if __name__ == "__main__":
    here = os.path.dirname(os.path.abspath(__file__))
    for name, (title, specs) in TEMPLATES.items():
        write(os.path.join(here, name + ".pdf"), title, specs)
