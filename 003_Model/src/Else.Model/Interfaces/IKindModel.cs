/*
 * Defines one child: unknown flag, relationship, whether the child lives with the BP, residence
 * text and a computed flag, sex, and nationalities.
 */
using System.Collections.Generic;
using Else.Base.Model;
using Else.Base.Validation;
using Else.Model.MasterData;
using Else.Model.Types;
using Else.Model.Items;

namespace Else.Model.Interfaces
{
    /// <summary>
    /// Combines the shared personal data with IModel, property copying and report-list support.
    /// </summary>
    public interface IKindModel : IPersonalienCommonModel, IModel, ICopyProperties, IReportListItem
    {
        #region Properties

        bool? Unbekannt { get; set; }

        ChildRelation Beziehung { get; set; }

        bool? WohntBeiBP { get; set; }

        string Wohnsitz { get; set; }
        bool? WohnsitzBerechnet { get; set; }

        Sex Geschlecht { get; set; }
        Confirmation NoSexSelectedConfirmed { get; }

        List<NationalityItem> Staatsangehoerigkeiten { get; set; }

        #endregion
    }
}
