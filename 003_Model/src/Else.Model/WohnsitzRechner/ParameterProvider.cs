/*
 * Defines the enums and interfaces for looking up residence-area parameters: a provider resolves a
 * parameter id, optionally narrowed by WohnsitzBereich and PersonenGruppe, to an untyped value,
 * with an isBP flag on each lookup.
 */
using Else.Base.Types;
using Else.Model.Interfaces;
using Else.Model.Scripting;
using Else.Model.Types;
using System;

namespace Else.Model.WohnsitzRechner
{
    public interface IFailureInfoProvider
    {
        bool IsBP { get; }
        string Title { get; }
        string SortKey { get; }
    }

    /// <summary>
    /// Explicit numbers keep each value fixed regardless of declaration order; Undefined is 0, the
    /// default of an unset field.
    /// </summary>
    public enum ParamScope
    {
        Undefined = 0,
        Parameter = 1,
        PersonenGruppe = 2,
        WohnsitzAngaben = 3,
        WohnsitzBereichAngaben = 4,
        WohnsitzBereich = 5,
        AusbildungsAngabe = 6,
    }

    public enum ScopeValue
    {
        Undefined,
        NichtImScope,
        ImSubScope,
        ImScope,
    }

    /// <summary>
    /// Each member is a separate bit, so areas combine, e.g. Deutschland | SMBS gives 5; Undefined
    /// (0) means no bit set.
    /// </summary>
    [Flags]
    public enum WohnsitzBereich
    {
        Undefined   = 0,
        Deutschland = 1 << 0,
        Ausland     = 1 << 1,
        SMBS        = 1 << 2,
    };

    public enum PersonenGruppe
    {
        Undefined,
        AbteilungIV,
        InSichh,
        NachrDstMa,
    };

    public enum ParameterResultSource
    {
        Undefined,
        Standard,
        File,
    };

    public interface IElseParameterProvider {

        string Version { get; }
        string Owner { get; }
        bool NettodatenTagDoktorTitel { get; }

        PersonenGruppe GetPersonenGruppe(DeclarationCheckKind ueberpruefungsArt, DeclarationPersonKind person);
        PersonenGruppe DokumentPersonenGruppe { get; }

        /// <summary>
        /// The result is an object, so callers must cast it to the type they expect.
        /// </summary>
        object GetParameterValue(WohnsitzBereich bereich, PersonenGruppe personenGruppe, ElseParameterId parameterId, bool isBP);
        object GetParameterValue(WohnsitzBereich bereich, ElseParameterId parameterId, bool isBP);
        object GetParameterValue(ElseParameterId parameterId, bool isBP);
        IDocumentModel Dokument { get; set; }
        Date Heute { get; }
        Date? GetGeburtsdatum(bool isBP);

        string ToString(bool bP);

        /// <summary>
        /// The trailing nullable flags default to null, so callers may omit them and "not given"
        /// stays distinct from false.
        /// </summary>
        SiBeSueFlags GetSiBeSueFlags(
            DeclarationModus modus, DeclarationCheckKind checkKind, bool neuanlage, bool hatTaetigkeit,
            bool? sEinstUe = null, bool? beoHUe = null, bool? dEinstUe = null, bool? funktSaboSchutz = null
        );

    }
}
