/*
 * Finds the months after leaving school that no completed education entry covers, up to the
 * document's current date. Luecken is worked out again on every read from Schulentlassung,
 * Ausbildungen and the document date, so it keeps no cached state. The separate confirmation
 * object holds the user's acknowledgement of those gaps.
 */
using System;
using System.Collections.Generic;
using Else.Base.Model;
using Else.Base.Types;
using Else.Base.Utils;
using Else.Base.Validation;
using Else.Model.Interfaces;
using Else.Model.Items;
using Else.Model.WohnsitzRechner;

namespace Else.Model.Models {
    [ViewModel]
    public class AusbildungModel : ModelBase, IAusbildungModel {
        public AusbildungModel(
        ) {
            // Created once here, and the setter is private, so this same instance stays attached
            // to the model.
            AusbildungslueckenConfirmed = new Confirmation(null);
        }

        #region Education

        [DisplayName(ResourceKey = "propname_AusbildungModel_Schulentlassung")]
        public YearMonth? Schulentlassung {
            get;
            set;
        }

        [ViewModelProperty(ValidateCollectionOnChange = true)]
        [DisplayName(ResourceKey = "propname_AusbildungModel_Ausbildungen")]
        public List<AusbildungItem> Ausbildungen {
            get;
            set;
        }

        #endregion

        #region Other

        [ViewModelProperty(Ignore = true)]
        public Confirmation AusbildungslueckenConfirmed {
            get;
            private set;
        }

        [ViewModelProperty(Ignore = true, DoNotCopy = true)]
        public YearMonthRanges Luecken {
            get {
                // Stays null when the school-leaving month or the list is missing, or when school
                // ended in or after the current month, so callers must treat null as nothing to
                // check.
                YearMonthRanges result = null;

                if (Schulentlassung.HasValue && Ausbildungen != null) {
                    // Counting starts in the month after school leaving: leaving in June makes
                    // July the first month that must be covered.
                    YearMonth first = new YearMonth((DateTime)Schulentlassung.Value.AddMonths(1));
                    YearMonth last = new YearMonth(DocumentModel.GetDocumentHeute(ParentModel));

                    if (first <= last) {
                        YearMonthRanges range = new YearMonthRanges();
                        range.Add(new YearMonthRange(first, last));

                        YearMonthRanges subtract = new YearMonthRanges();
                        foreach (AusbildungItem ausbildung in Ausbildungen) {
                            // Only entries with both a start and an end are subtracted, so the
                            // months of an entry without an end date remain part of the gaps.
                            if (ausbildung.VonDatum.HasValue) {
                                if (ausbildung.BisDatum != null) {
                                    subtract.Add(new YearMonthRange(ausbildung.VonDatum, ausbildung.BisDatum));
                                }
                            }
                        }

                        subtract.Normalize();
                        YearMonthRanges difference = range.Subtraction(subtract);

                        IElseParameterProvider parameterProvider = IoC.Get<IElseParameterProvider>();
                        // Without a registered parameter provider the allowed length falls back to
                        // 3, and RemoveGaps is applied to the difference with that length.
                        int allowedLength = parameterProvider != null ? (int)parameterProvider.GetParameterValue(ElseParameterId.ErlaubteAusbildungsLueckenLaenge, true) : 3;

                        result = difference.RemoveGaps(allowedLength);
                    }
                }

                return result;
            }
        }

        #endregion

    }
}
