/*
 * Loads a parameter file into a tree, validates it, and answers parameter lookups from it, falling
 * back to the standard provider's values for anything the file does not supply. Each Load variant
 * stores the tree and then runs CheckParameter, which rejects missing or outdated header data,
 * incomplete residence entries, sealed parameters that differ from the standard values, and
 * negative numbers. For the SiBe user role, CheckParameter also builds a VBScript engine and a
 * table of flag sets, one per declaration mode and check kind, whose scripts GetSiBeSueFlags later
 * evaluates against the caller's inputs. Lookups walk the tree level by level, guided by each
 * parameter id's scope attributes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Else.Base.Types;
using Else.Base.Utils;
using Else.Model.Scripting;
using Else.Model.SessionData;
using Else.Model.Types;

using ElseParameter.Xsd;
using Microsoft.ClearScript.Windows;

namespace Else.Model.WohnsitzRechner
{
    /// <summary>
    /// Holds one loaded parameter tree at a time; a new Load replaces it and, for the SiBe role,
    /// rebuilds the script engine and the flag table.
    /// </summary>
    public class ElseParameterProvider : StandardElseParameterProvider
    {
		/// <summary>
		/// Defines an IIf helper in the script engine so flag scripts can choose between two
		/// values; because it is an ordinary VBScript function, both arguments are evaluated before
		/// IIf runs.
		/// </summary>
		public const string VBToolsScript =
@"Function IIf(expr, truepart, falsepart)
           IIf = falsepart
           If expr Then IIf = truepart
        End Function";

        /// <summary>
        /// Flag sets keyed by "modus_checkKind", e.g. "Repeated_Ue3"; built only for the SiBe role,
        /// otherwise null, which makes GetSiBeSueFlags skip its lookup and input setup.
        /// </summary>
        private Dictionary<string, SiBeSueFlags> siBeSueFlags;
        /// <summary>
        /// Flag set built from the file's Default entry and used when no keyed entry matches; null
        /// outside the SiBe role.
        /// </summary>
        private SiBeSueFlags defaultSiBeSueFlags;
        /// <summary>
        /// Evaluates the flag scripts; its script global x is the flag set currently being checked
        /// or evaluated.
        /// </summary>
        private VBScriptEngine scriptEngine;

        /// <summary>
        /// Deserialized parameter file; null until a Load call has read one, and from then on the
        /// source for every file-based lookup.
        /// </summary>
        private Parameter parameter;

        /// <summary>
        /// The tree is stored before validation because CheckParameter reads the field; the file
        /// name is passed on so exceptions can name it.
        /// </summary>
        public void Load(string fileName)
        {
            parameter = ElseParameterUtils.Load(fileName);
            CheckParameter(fileName);
        }

        /// <summary>
        /// Same as the file variant but reads from a stream, so exceptions carry no file name.
        /// </summary>
        public void Load(StreamReader sr)
        {
            parameter = ElseParameterUtils.Load(sr);
            CheckParameter(null);
        }

        /// <summary>
        /// Reads an encrypted file; validation is the same as for a plain file.
        /// </summary>
        public void LoadEncrypted(string fileName)
        {
            parameter = ElseParameterUtils.LoadEncrypted(fileName);
            CheckParameter(fileName);
        }

        #region ElseParameterProvider Members

        /// <summary>
        /// Falls back to the base value until a file is loaded.
        /// </summary>
        public override string Version
        {
            get
            {
                if (parameter == null)
                    return base.Version;

                return parameter.Version;
            }
        }

        public override string Owner
        {
            get
            {
                if (parameter == null)
                    return base.Owner;

                return parameter.Owner;
            }
        }

        /// <summary>
        /// Returns false both when nothing is loaded and when the file has no NettodatenTags
        /// section, so callers cannot tell a missing section from an explicit false.
        /// </summary>
        public override bool NettodatenTagDoktorTitel
        {
            get
            {
                if (parameter == null)
                    return false;

                if (parameter.NettodatenTags == null)
                    return false;

                return parameter.NettodatenTags.DoktorTitel;
            }
        }

		/// <summary>
		/// Reads one value from the file only, never from the standard values. It walks from the
		/// person group to either its training data or its residence data, then to the area and the
		/// BP or non-BP branch. Each level is entered only if the id's scope attribute places the
		/// id within that level, and any missing node ends the walk with null. Example: for
		/// NichtSpeichernBisMonate the walk stops at the area entry and wraps its number in a
		/// ParameterIntResult.
		/// </summary>
		public override ParameterResult GetParameterResult(WohnsitzBereich bereich, PersonenGruppe personenGruppe, ElseParameterId parameterId, bool isBP)
        {
            ParameterResult parameterResult = null;

            if (parameter != null && ParameterScopeAttribute.CheckScope(parameterId, ParamScope.Parameter) == ScopeValue.ImSubScope)
            {
                tPersonenGruppe personengruppe = parameter.GetPersonenGruppe(personenGruppe);
                if (personengruppe != null && ParameterScopeAttribute.CheckScope(parameterId, ParamScope.PersonenGruppe) == ScopeValue.ImSubScope)
                {
                    // Training parameters depend only on isBP; area and residence data are not
                    // consulted for them.
                    if (ParameterScopeAttribute.CheckScope(parameterId, ParamScope.AusbildungsAngabe) == ScopeValue.ImScope)
                    {
                        tAusbildungsAngaben ausbildungsAngaben = personengruppe.GetAusbildungsAngaben(isBP);
						if(ausbildungsAngaben != null)
							parameterResult = ausbildungsAngaben.GetAusbildungsParameterResult(parameterId);
                    }
                    else if (ParameterScopeAttribute.CheckScope(parameterId, ParamScope.WohnsitzAngaben) == ScopeValue.ImSubScope)
                    {
                        tWohnsitzAngaben wohnsitzAngaben = personengruppe.GetWohnsitzAngaben();
                        if (wohnsitzAngaben != null)
                        {
                            tWohnsitzBereichAngaben bereichAngaben = wohnsitzAngaben.GetWohnsitzBereichAngaben(bereich);
                            if (bereichAngaben != null)
                            {
                                // At this level only NichtSpeichernBisMonate is answered; other
                                // ids scoped here yield null.
                                if (ParameterScopeAttribute.CheckScope(parameterId, ParamScope.WohnsitzBereichAngaben) == ScopeValue.ImScope)
                                {
									if(parameterId == ElseParameterId.NichtSpeichernBisMonate)
										parameterResult = new ParameterIntResult(bereichAngaben.NichtSpeichernBisMonate);
                                }
                                else
                                {
                                    // Date-dependent values are computed against Heute and the
                                    // birth date of the BP or non-BP person.
                                    tWohnsitzBereich wohnsitzBereich = bereichAngaben.GetWohnsitzBereich(isBP);
                                    if (wohnsitzBereich != null)
                                        if (ParameterScopeAttribute.CheckScope(parameterId, ParamScope.WohnsitzBereich) == ScopeValue.ImScope)
                                            parameterResult = wohnsitzBereich.GetWohnsitzParameterResult(parameterId, Heute, GetGeburtsdatum(isBP));
                                }
                            }
                        }
                    }
                }
            }
            // Marking the source lets callers tell file values from standard ones; a null result
            // is returned untouched.
            if (parameterResult != null)
                parameterResult.Source = ParameterResultSource.File;

            return parameterResult;
        }

        /// <summary>
        /// Calls base.GetParameterResult, not this class's override, so the fallback is the
        /// standard value and cannot loop back into the file lookup.
        /// </summary>
        protected override ParameterResult GetParameterResultOrStandard(WohnsitzBereich bereich, PersonenGruppe personenGruppe, ElseParameterId parameterId, bool isBP)
        {
            ParameterResult parameterResult = GetParameterResult(bereich, personenGruppe, parameterId, isBP);
            if (parameterResult == null)
                return base.GetParameterResult(bereich, personenGruppe, parameterId, isBP);

            return parameterResult;
        }

        /// <summary>
        /// Returns null only when neither the file nor the standard provider supplies the
        /// parameter.
        /// </summary>
        public override object GetParameterValue(WohnsitzBereich bereich, PersonenGruppe personenGruppe, ElseParameterId parameterId, bool isBP)
        {
            ParameterResult parameterResult = GetParameterResultOrStandard(bereich, personenGruppe, parameterId, isBP);
            if (parameterResult == null)
                return null;

            return parameterResult.Value;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Validates the freshly loaded tree and throws ElseParameterException at the first
        /// problem, naming the XML path where it can. The SiBe setup at the end runs only if every
        /// earlier check passed.
        /// </summary>
        private void CheckParameter(string fileName)
        {
            if (parameter == null)
                throw new ElseParameterException(fileName, "<Parameter>", ElseParameterError.InvalidData);

            if (string.IsNullOrEmpty(parameter.Version))
                throw new ElseParameterException(fileName, "<Parameter Version>", ElseParameterError.InvalidData, "Die Angabe einer Version ist zwingend erforderlich.");

            if (string.IsNullOrEmpty(parameter.Owner))
                throw new ElseParameterException(fileName, "<Parameter Owner>", ElseParameterError.InvalidData, "Die Angabe eines Urhebers ist zwingend erforderlich.");

            // Both versions are normalised with ToLength(2) before the comparison, so the file
            // must be at least as new as the application at that precision.
            Else.Base.Types.Version parameterVersion = new Else.Base.Types.Version(parameter.Version).ToLength(2);
            Else.Base.Types.Version applicationVersion = new Else.Base.Types.Version(Else.Base.Utils.ApplicationInfoHelper.Instance.FileVersion).ToLength(2);

            if (parameterVersion < applicationVersion)
                throw new ElseParameterException(fileName, "<Parameter Version>", ElseParameterError.InvalidData, string.Format("Die Parameterversion ({0}) muss mindestens der Anwendungsversion ({1}) entsprechen.", parameterVersion, applicationVersion));

            // The owner must be M in either letter case; any other value is rejected even though
            // it passed the non-empty check above.
            if (!"M".Equals(parameter.Owner, StringComparison.OrdinalIgnoreCase))
                throw new ElseParameterException(fileName, "<Parameter Owner>", ElseParameterError.InvalidData, string.Format("Ungültiger Urheber ('{0}'); erwartet wurde Urheber 'M'.", parameter.Owner));

            // Every person group in the file must carry WohnsitzAngaben; the name pairs supply the
            // element names for the error path.
            foreach (NameValuePair<tPersonenGruppe> pg in parameter.GetPersonenGruppen())
            {
                if (pg.Value.WohnsitzAngaben == null)
                    throw new ElseParameterException(fileName, string.Format("<{0}><WohnsitzAngaben>", pg.Name), ElseParameterError.InvalidData);

                // Built from a lambda so that its Name comes from CSUtils.PN on the property
                // expression, giving the path segment between the group and the area.
                NameValuePair<tWohnsitzAngaben> wohnsitzAngaben = new NameValuePair<tWohnsitzAngaben>(() => pg.Value.WohnsitzAngaben);
                foreach (NameValuePair<tWohnsitzBereichAngaben> wba in pg.Value.WohnsitzAngaben.GetAllWohnsitzBereichAngaben())
                {
                    foreach (NameValuePair<tWohnsitzBereich> wb in wba.Value.GetWohnsitzBereichAngaben())
                    {
                        // Each area branch needs at least one of the two start values, for
                        // StartErfassung and again for StartNettoSpeicherung.
                        if (String.IsNullOrEmpty(wb.Value.StartErfassung.JahreNachGeburt) && string.IsNullOrEmpty(wb.Value.StartErfassung.MonateVorHeute))
                            throw new ElseParameterException(fileName, string.Format("<{0}><{1}><{2}><{3}><StartErfassung>", pg.Name, wohnsitzAngaben.Name, wba.Name, wb.Name), ElseParameterError.InvalidData, "Die Angabe von 'JahreNachGeburt' und/oder 'MonateVorHeute' ist erforderlich.");

                        if (String.IsNullOrEmpty(wb.Value.StartNettoSpeicherung.JahreNachGeburt) && string.IsNullOrEmpty(wb.Value.StartNettoSpeicherung.MonateVorHeute))
                            throw new ElseParameterException(fileName, string.Format("<{0}><{1}><{2}><{3}><StartNettoSpeicherung>", pg.Name, wohnsitzAngaben.Name, wba.Name, wb.Name), ElseParameterError.InvalidData, "Die Angabe von 'JahreNachGeburt' und/oder 'MonateVorHeute' ist erforderlich.");
                    }
                }
            }

            // Sealed parameters may appear in the file only with their standard value. Every
            // person group, area and BP combination is compared, and the first difference throws
            // SealedParameterModified.
            foreach (ElseParameterId parameterId in Enum.GetValues(typeof(ElseParameterId)))
            {
                if (parameterId == ElseParameterId.Undefined)
                    continue;

                if (ParameterScopeAttribute.IsSealedParameter(parameterId))
                {
                    foreach (PersonenGruppe personenGruppe in Enum.GetValues(typeof(PersonenGruppe)))
                    {
                        foreach (WohnsitzBereich bereich in Enum.GetValues(typeof(WohnsitzBereich)))
                        {
                            foreach (bool isBP in new bool[] { false, true })
                            {
                                // base.GetParameterResult gives the standard value and the second
                                // call gives the file value; if either is null there is nothing to
                                // compare, so leaving out a sealed parameter is allowed.
                                ParameterResult parameterResult1 = base.GetParameterResult(bereich, personenGruppe, parameterId, isBP);
                                ParameterResult parameterResult2 = GetParameterResult(bereich, personenGruppe, parameterId, isBP);

                                if (parameterResult1 != null && parameterResult2 != null)
                                {
                                    List<string> errorDetails = new List<string>();
                                    if(!ParameterResult.AreEqual(parameterResult1, parameterResult2, errorDetails))
                                    {
                                        string details = null;
                                        // The differences collected by AreEqual are joined with "
                                        // + " into the message; if there are none, details stays
                                        // null.
                                        if (errorDetails.Count > 0)
                                            details = CSUtils.Join(" + ", errorDetails);
                                        throw new ElseParameterException(fileName, ElseParameterError.SealedParameterModified, personenGruppe, bereich, isBP, parameterId, details);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // A second full sweep over all ids and combinations rejects negative numbers coming
            // from the file; standard values are not checked, and null numbers pass.
            foreach (ElseParameterId parameterId in Enum.GetValues(typeof(ElseParameterId)))
            {
                if (parameterId == ElseParameterId.Undefined)
                    continue;

                foreach (PersonenGruppe personenGruppe in Enum.GetValues(typeof(PersonenGruppe)))
                {
                    foreach (WohnsitzBereich bereich in Enum.GetValues(typeof(WohnsitzBereich)))
                    {
                        foreach (bool isBP in new bool[] { false, true })
                        {
                            ParameterResult parameterResult = GetParameterResult(bereich, personenGruppe, parameterId, isBP);
                            if (parameterResult is ParameterIntResult)
                            {
                                int? wert = (int?)((ParameterIntResult)parameterResult).Value;
                                if (wert.HasValue && wert.Value < 0)
                                    throw new ElseParameterException(fileName, ElseParameterError.InvalidData, personenGruppe, bereich, isBP, parameterId, "", "Der Wert darf nicht kleiner 0 sein.");
                            }
                            else if (parameterResult is ParameterYearMonthResult)
                            {
                                // For year-month results only Year1 and Month2 are checked,
                                // reported as JahreNachGeburt and MonateVorHeute respectively.
                                ParameterYearMonthResult result = (ParameterYearMonthResult)parameterResult;

                                int? wert = result.Year1;
                                if (wert.HasValue && wert.Value < 0)
                                    throw new ElseParameterException(fileName, ElseParameterError.InvalidData, personenGruppe, bereich, isBP, parameterId, "JahreNachGeburt", "Der Wert darf nicht kleiner 0 sein.");

                                wert = result.Month2;
                                if (wert.HasValue && wert.Value < 0)
                                    throw new ElseParameterException(fileName, ElseParameterError.InvalidData, personenGruppe, bereich, isBP, parameterId, "MonateVorHeute", "Der Wert darf nicht kleiner 0 sein.");
                            }
                        }
                    }
                }
            }

            // Only the SiBe role gets a script engine and a flag table; for other roles both stay
            // null, and GetSiBeSueFlags falls back to a new SiBeSueFlags.
            if(SessionData.SessionData.UserRole == UserRole.SiBe)
            {
                siBeSueFlags = new Dictionary<string, SiBeSueFlags>();

                scriptEngine = new VBScriptEngine();
                // These host objects expose the mode and kind numbers to scripts under these
                // names.
                scriptEngine.AddHostObject("UeberpruefungsModus", new UeberpruefungsModus());
                scriptEngine.AddHostObject("UeberpruefungsArt", new UeberpruefungsArt());

                // Runs before any flag script, so IIf is defined by the time Check and Evaluate
                // call into the engine.
                scriptEngine.Execute(VBToolsScript);

                tSiBeUeberpruefungsModiFlags ueberpruefungsModiFlags = parameter.SiBeTags.UeberpruefungsFlags;

                // Gives scripts a placeholder x while Check validates them, since no real flag set
                // exists yet.
                scriptEngine.Script.x = new SiBeSueFlags();

                AddSiBeUeberpruefungsModiFlags(fileName, ueberpruefungsModiFlags);
            }
        }

        /// <summary>
        /// Stores the Default set first, then 15 keyed sets: one for each of three modes times five
        /// check kinds.
        /// </summary>
        private void AddSiBeUeberpruefungsModiFlags(string fileName, tSiBeUeberpruefungsModiFlags ueberpruefungsModiFlags)
        {
            UeberpruefungsModus ueberpruefungsModus = new UeberpruefungsModus();
            SetDefaultSiBeSUeFlags(fileName, ueberpruefungsModiFlags.Default);
            AddSiBeUeberpruefungsArtenFlags(fileName, DeclarationModus.First, ueberpruefungsModus.Ueberpruefung, ueberpruefungsModiFlags.Ueberpruefung);
			AddSiBeUeberpruefungsArtenFlags(fileName, DeclarationModus.Repeated, ueberpruefungsModus.Wiederholung, ueberpruefungsModiFlags.Wiederholung);
			AddSiBeUeberpruefungsArtenFlags(fileName, DeclarationModus.Actualized, ueberpruefungsModus.Aktualisierung, ueberpruefungsModiFlags.Aktualisierung);
		}

		/// <summary>
		/// Maps each check kind to its script number; Ue2Sabotage uses Ue2Sab and Ue2 uses Ue2VS.
		/// </summary>
		private void AddSiBeUeberpruefungsArtenFlags(string fileName, DeclarationModus modus, int iModus, tSiBeUeberpruefungsArtenFlags ueberpruefungsArtenFlags)
        {
            UeberpruefungsArt ueberpruefungsArt = new UeberpruefungsArt();
            AddSiBeSUeFlags(fileName, modus, iModus, DeclarationCheckKind.Ue1, ueberpruefungsArt.Ue1, ueberpruefungsArtenFlags.Ue1);
            AddSiBeSUeFlags(fileName, modus, iModus, DeclarationCheckKind.Ue2Sabotage, ueberpruefungsArt.Ue2Sab, ueberpruefungsArtenFlags.Ue2Sab);
            AddSiBeSUeFlags(fileName, modus, iModus, DeclarationCheckKind.Ue2, ueberpruefungsArt.Ue2VS, ueberpruefungsArtenFlags.Ue2VS);
            AddSiBeSUeFlags(fileName, modus, iModus, DeclarationCheckKind.Ue3, ueberpruefungsArt.Ue3, ueberpruefungsArtenFlags.Ue3);
            AddSiBeSUeFlags(fileName, modus, iModus, DeclarationCheckKind.Ue3IE, ueberpruefungsArt.Ue3ie, ueberpruefungsArtenFlags.Ue3ie);
        }

        /// <summary>
        /// Copies the file's script and text fields for all six groups into a runtime flag set and
        /// tags it with the script-side mode and kind numbers. Check then validates its scripts
        /// through the engine before the set is stored. The key is built from enum names, e.g.
        /// Actualized and Ue3IE give "Actualized_Ue3IE"; a duplicate key would make Add throw.
        /// </summary>
        private void AddSiBeSUeFlags(string fileName, DeclarationModus modus, int iModus, DeclarationCheckKind checkKind, int iArt, tSiBeSueFlags sueFlags)
        {
            SiBeSueFlags flags = new SiBeSueFlags();
            flags.Modus = iModus;
            flags.Art = iArt;
            flags.SEinstUe.EnabledScript = sueFlags.SEinstUe.EnabledScript;
            flags.SEinstUe.EnabledText = sueFlags.SEinstUe.EnabledText;
            flags.SEinstUe.DeleteScript = sueFlags.SEinstUe.DeleteScript;
            flags.SEinstUe.RequiredScript = sueFlags.SEinstUe.RequiredScript;
            flags.SEinstUe.RequiredText = sueFlags.SEinstUe.RequiredText;
            flags.BeoHUe.EnabledScript = sueFlags.BeoHUe.EnabledScript;
            flags.BeoHUe.EnabledText = sueFlags.BeoHUe.EnabledText;
            flags.BeoHUe.DeleteScript = sueFlags.BeoHUe.DeleteScript;
            flags.BeoHUe.RequiredScript = sueFlags.BeoHUe.RequiredScript;
            flags.BeoHUe.RequiredText = sueFlags.BeoHUe.RequiredText;
            flags.DEinstUe.EnabledScript = sueFlags.DEinstUe.EnabledScript;
            flags.DEinstUe.EnabledText = sueFlags.DEinstUe.EnabledText;
            flags.DEinstUe.DeleteScript = sueFlags.DEinstUe.DeleteScript;
            flags.DEinstUe.RequiredScript = sueFlags.DEinstUe.RequiredScript;
            flags.DEinstUe.RequiredText = sueFlags.DEinstUe.RequiredText;
            flags.FunktSaboSchutz.EnabledScript = sueFlags.FunktSaboSchutz.EnabledScript;
            flags.FunktSaboSchutz.EnabledText = sueFlags.FunktSaboSchutz.EnabledText;
            flags.FunktSaboSchutz.DeleteScript = sueFlags.FunktSaboSchutz.DeleteScript;
            flags.FunktSaboSchutz.RequiredScript = sueFlags.FunktSaboSchutz.RequiredScript;
            flags.FunktSaboSchutz.RequiredText = sueFlags.FunktSaboSchutz.RequiredText;
            flags.Taetigkeit.EnabledScript = sueFlags.Taetigkeit.EnabledScript;
            flags.Taetigkeit.EnabledText = sueFlags.Taetigkeit.EnabledText;
            flags.Taetigkeit.DeleteScript = sueFlags.Taetigkeit.DeleteScript;
            flags.Taetigkeit.RequiredScript = sueFlags.Taetigkeit.RequiredScript;
            flags.Taetigkeit.RequiredText = sueFlags.Taetigkeit.RequiredText;
            flags.Umadressierung.EnabledScript = sueFlags.Umadressierung.EnabledScript;
            flags.Umadressierung.EnabledText = sueFlags.Umadressierung.EnabledText;
            flags.Umadressierung.DeleteScript = sueFlags.Umadressierung.DeleteScript;
            flags.Umadressierung.RequiredScript = sueFlags.Umadressierung.RequiredScript;
            flags.Umadressierung.RequiredText = sueFlags.Umadressierung.RequiredText;

            // Check receives a callback, so it can validate each script with the engine without
            // holding the engine itself.
            flags.Check(fileName, modus, checkKind, (script) => { return scriptEngine.CheckBoolResult(script); });

            siBeSueFlags.Add(String.Format("{0}_{1}", modus, checkKind), flags);
        }

        /// <summary>
        /// Performs the same copy as AddSiBeSUeFlags, but with mode and kind numbers 0 and
        /// Undefined enums, since the default set belongs to no mode.
        /// </summary>
        private void SetDefaultSiBeSUeFlags(string fileName, tSiBeSueFlags sueFlags)
        {
            SiBeSueFlags flags = new SiBeSueFlags();
            flags.Modus = 0;
            flags.Art = 0;
            flags.SEinstUe.EnabledScript = sueFlags.SEinstUe.EnabledScript;
            flags.SEinstUe.EnabledText = sueFlags.SEinstUe.EnabledText;
            flags.SEinstUe.DeleteScript = sueFlags.SEinstUe.DeleteScript;
            flags.SEinstUe.RequiredScript = sueFlags.SEinstUe.RequiredScript;
            flags.SEinstUe.RequiredText = sueFlags.SEinstUe.RequiredText;
            flags.BeoHUe.EnabledScript = sueFlags.BeoHUe.EnabledScript;
            flags.BeoHUe.EnabledText = sueFlags.BeoHUe.EnabledText;
            flags.BeoHUe.DeleteScript = sueFlags.BeoHUe.DeleteScript;
            flags.BeoHUe.RequiredScript = sueFlags.BeoHUe.RequiredScript;
            flags.BeoHUe.RequiredText = sueFlags.BeoHUe.RequiredText;
            flags.DEinstUe.EnabledScript = sueFlags.DEinstUe.EnabledScript;
            flags.DEinstUe.EnabledText = sueFlags.DEinstUe.EnabledText;
            flags.DEinstUe.DeleteScript = sueFlags.DEinstUe.DeleteScript;
            flags.DEinstUe.RequiredScript = sueFlags.DEinstUe.RequiredScript;
            flags.DEinstUe.RequiredText = sueFlags.DEinstUe.RequiredText;
            flags.FunktSaboSchutz.EnabledScript = sueFlags.FunktSaboSchutz.EnabledScript;
            flags.FunktSaboSchutz.EnabledText = sueFlags.FunktSaboSchutz.EnabledText;
            flags.FunktSaboSchutz.DeleteScript = sueFlags.FunktSaboSchutz.DeleteScript;
            flags.FunktSaboSchutz.RequiredScript = sueFlags.FunktSaboSchutz.RequiredScript;
            flags.FunktSaboSchutz.RequiredText = sueFlags.FunktSaboSchutz.RequiredText;
            flags.Taetigkeit.EnabledScript = sueFlags.Taetigkeit.EnabledScript;
            flags.Taetigkeit.EnabledText = sueFlags.Taetigkeit.EnabledText;
            flags.Taetigkeit.DeleteScript = sueFlags.Taetigkeit.DeleteScript;
            flags.Taetigkeit.RequiredScript = sueFlags.Taetigkeit.RequiredScript;
            flags.Taetigkeit.RequiredText = sueFlags.Taetigkeit.RequiredText;
            flags.Umadressierung.EnabledScript = sueFlags.Umadressierung.EnabledScript;
            flags.Umadressierung.EnabledText = sueFlags.Umadressierung.EnabledText;
            flags.Umadressierung.DeleteScript = sueFlags.Umadressierung.DeleteScript;
            flags.Umadressierung.RequiredScript = sueFlags.Umadressierung.RequiredScript;
            flags.Umadressierung.RequiredText = sueFlags.Umadressierung.RequiredText;

            flags.Check(fileName, DeclarationModus.Undefined, DeclarationCheckKind.Undefined, (script) => { return scriptEngine.CheckBoolResult(script); });

            defaultSiBeSueFlags = flags;
        }

		/// <summary>
		/// Returns the flag set for a declaration mode and check kind, evaluated for the given
		/// inputs. It uses the keyed set if present, else the default set, else a new one. The
		/// stored instance itself is updated and returned, so the next call for the same key
		/// overwrites what an earlier caller received.
		/// </summary>
		public override SiBeSueFlags GetSiBeSueFlags(
			DeclarationModus modus, DeclarationCheckKind checkKind, bool neuanlage, bool hatTaetigkeit,
			bool? sEinstUe = null, bool? beoHUe = null, bool? dEinstUe = null, bool? funktSaboSchutz = null
		)
        {
            string flagsKey = String.Format("{0}_{1}", modus, checkKind);
            // Without a SiBe table, this new or default set is evaluated as it is, and the
            // caller's inputs are ignored.
            SiBeSueFlags flags = defaultSiBeSueFlags ?? new SiBeSueFlags();

            if (siBeSueFlags != null)
            {
                SiBeSueFlags sueFlags;
                if (siBeSueFlags.TryGetValue(flagsKey, out sueFlags))
                    flags = sueFlags;

                UeberpruefungsModus ueberpruefungsModus = new UeberpruefungsModus();
                UeberpruefungsArt ueberpruefungsArt = new UeberpruefungsArt();
                // Reset first, so a mode or kind outside the switches leaves 0 rather than a value
                // from an earlier call on the same shared instance.
                flags.Modus = 0;
                flags.Art = 0;
                switch (modus)
                {
                    case DeclarationModus.First:
                        flags.Modus = ueberpruefungsModus.Ueberpruefung;
                        break;
                    case DeclarationModus.Repeated:
                        flags.Modus = ueberpruefungsModus.Wiederholung;
                        break;
                    case DeclarationModus.Actualized:
                        flags.Modus = ueberpruefungsModus.Aktualisierung;
                        break;
                }

                switch (checkKind)
                {
                    case DeclarationCheckKind.Ue1:
                        flags.Art = ueberpruefungsArt.Ue1;
                        break;
                    case DeclarationCheckKind.Ue2Sabotage:
                        flags.Art = ueberpruefungsArt.Ue2Sab;
                        break;
                    case DeclarationCheckKind.Ue2:
                        flags.Art = ueberpruefungsArt.Ue2VS;
                        break;
                    case DeclarationCheckKind.Ue3:
                        flags.Art = ueberpruefungsArt.Ue3;
                        break;
                    case DeclarationCheckKind.Ue3IE:
                        flags.Art = ueberpruefungsArt.Ue3ie;
                        break;
                }

                flags.Neuanlage = neuanlage;
                flags.Taetigkeit.Value = hatTaetigkeit;
                // Scripts see the flag set as x; the later Value assignments still reach them
                // because x refers to this same object.
                scriptEngine.Script.x = flags;

                // A null input counts as false.
                flags.SEinstUe.Value = sEinstUe.GetValueOrDefault();
                flags.BeoHUe.Value = beoHUe.GetValueOrDefault();
                flags.DEinstUe.Value = dEinstUe.GetValueOrDefault();
                flags.FunktSaboSchutz.Value = funktSaboSchutz.GetValueOrDefault();
            }

            // A non-empty script decides the flag, and its result must be a boolean because the
            // cast throws otherwise; an empty script keeps the value passed in.
            Func<string, bool, bool> evaluateFlag = delegate (string script, bool value)
            {
                if (!String.IsNullOrEmpty(script))
                    return (bool)scriptEngine.Evaluate(script);
                return value;
            };

            // Change markers are cleared before the passes; then all six groups are evaluated in a
            // fixed order three times, with each pass number handed to Evaluate.
            flags.ResetChangeFlags();
            for (int loop = 1; loop <= 3; loop++)
            {
                flags.SEinstUe.Evaluate(loop, evaluateFlag);
                flags.BeoHUe.Evaluate(loop, evaluateFlag);
                flags.DEinstUe.Evaluate(loop, evaluateFlag);
                flags.FunktSaboSchutz.Evaluate(loop, evaluateFlag);
                flags.Taetigkeit.Evaluate(loop, evaluateFlag);
                flags.Umadressierung.Evaluate(loop, evaluateFlag);
            }

            return flags;
        }

        #endregion  
    }
}
