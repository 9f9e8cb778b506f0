/*
 * Abstract base model for personal data: names, earlier names, given names and birth data, each
 * tagged with a property group and a display-name resource key. Setting GeburtsDatum immediately
 * notifies DocumentModel. CheckEmpty walks the fields in a fixed order through the
 * EmptyCheckContext and stops at the first non-empty one. Several computed string properties join
 * the non-empty parts with ", " for display; their setters discard input, and they are marked
 * DoNotCopy. A static helper copies the given name, surname and birth date into order data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Else.Base.MasterData;
using Else.Base.Model;
using Else.Base.Types;
using Else.Base.Utils;
using Else.Model.Interfaces;
using Else.Model.Items;
using Else.Model.MasterData;
using Else.ResourceLib;
using Else.Model.Types;
using Else.Base.Validation;

namespace Else.Model.Models
{
  public abstract class PersonalienCommonModel 
    : ModelBase,
      IPersonalienCommonModel
  {
    #region ctor
    /// <summary>
    /// CityNotFromListConfirmed has a private setter and is assigned only here, so it is never null
    /// on a constructed instance.
    /// </summary>
    public PersonalienCommonModel()
    {
      CityNotFromListConfirmed = new Confirmation();
    }
    #endregion

    #region Name

    /// <summary>
    /// Name
    /// </summary>
    [PropertyGroup(Key = PropertyGroupKey.PersonNames)]
    [DisplayName(ResourceKey = "propname_PersonalienCommonModel_Name")]
    public string Name { get; set; }

    #endregion

    #region KeineFruehereNamen

    /// <summary>
    /// KeineFruehereNamen
    /// </summary>
    [PropertyGroup(Key = PropertyGroupKey.PersonNames)]
    [DisplayName(ResourceKey = "propname_PersonalienCommonModel_KeineFruehereNamen")]
    public bool? KeineFruehereNamen { get; set; }

    #endregion

    #region FruehereNamen

    /// <summary>
    /// FruehereNamen
    /// </summary>
    [PropertyGroup(Key = PropertyGroupKey.PersonNames)]
    [ViewModelProperty(ValidateCollectionOnChange = true)]
    [DisplayName(ResourceKey = "propname_PersonalienCommonModel_FruehereNamen")]
    public List<FruehererNameItem> FruehereNamen { get; set; }

    #endregion

    #region Rufname

    /// <summary>
    /// Rufname
    /// </summary>
    [PropertyGroup(Key = PropertyGroupKey.PersonNames)]
    [DisplayName(ResourceKey = "propname_PersonalienCommonModel_Rufname")]
    public string Rufname { get; set; }

    #endregion

    #region WeitereVornamen

    /// <summary>
    /// WeitereVornamen
    /// </summary>
    [PropertyGroup(Key = PropertyGroupKey.PersonNames)]
    [ViewModelProperty(ValidateCollectionOnChange = true)]
    [DisplayName(ResourceKey = "propname_PersonalienCommonModel_WeitereVornamen")]
    public List<VornameItem> WeitereVornamen { get; set; }

    #endregion

    #region KeineWeiterenVornamen

    /// <summary>
    /// KeineWeiterenVornamen
    /// </summary>
    [PropertyGroup(Key = PropertyGroupKey.PersonNames)]
    [DisplayName(ResourceKey = "propname_PersonalienCommonModel_KeineWeiterenVornamen")]
    public bool? KeineWeiterenVornamen { get; set; }
    #endregion

    #region GeburtsDatum
    /// <summary>
    /// Backing field, so that the setter can raise a notification after storing the value.
    /// </summary>
    private Date? _GeburtsDatum;

    /// <summary>
    /// GeburtsDatum
    /// </summary>
    [PropertyGroup(Key = PropertyGroupKey.PersonId)]
    [DisplayName(ResourceKey = "propname_PersonalienCommonModel_GeburtsDatum")]
    public Date? GeburtsDatum
    {
      get { return _GeburtsDatum; }
      set
      {
        _GeburtsDatum = value;
        // Runs on every assignment, including null or an unchanged date. The field is stored
        // first, so a handler that reads GeburtsDatum already sees the new value.
        DocumentModel.OnGeburtstagChanged(this, value);
      }
    }

    #endregion

    #region WohnhaftInDDR

    /// <summary>
    /// WohnhaftInDDR
    /// </summary>
    [PropertyGroup(Key = PropertyGroupKey.PersonId)]
    [DisplayName(ResourceKey = "propname_PersonalienCommonModel_WohnhaftInDDR")]
    public bool? WohnhaftInDDR { get; set; }

    #endregion

    #region Geburtsort

    /// <summary>
    /// Geburtsort
    /// </summary>
    [PropertyGroup(Key = PropertyGroupKey.PersonId)]
    [DisplayName(ResourceKey = "propname_PersonalienCommonModel_Geburtsort")]
    public string Geburtsort { get; set; }

    #endregion

    #region Geburtskreis

    /// <summary>
    /// Geburtskreis
    /// </summary>
    [PropertyGroup(Key = PropertyGroupKey.PersonId)]
    [DisplayName(ResourceKey = "propname_PersonalienCommonModel_Geburtskreis")]
    public string Geburtskreis { get; set; }

    #endregion

    #region Geburtsbundesland

    /// <summary>
    /// Geburtsbundesland
    /// </summary>
    [PropertyGroup(Key = PropertyGroupKey.PersonId)]
    [DisplayName(ResourceKey = "propname_PersonalienCommonModel_Geburtsbundesland")]
    public MDLocalizedText Geburtsbundesland { get; set; }

    #endregion

    #region Geburtsstaat

    /// <summary>
    /// Geburtsstaat
    /// </summary>
    [PropertyGroup(Key = PropertyGroupKey.PersonId)]
    [DisplayName(ResourceKey = "propname_PersonalienCommonModel_Geburtsstaat")]
    public MDState Geburtsstaat { get; set; }

    /// <summary>
    /// Free-text fallback for the birth state, used only while Geburtsstaat is null.
    /// </summary>
    private string _GeburtsstaatText;

    [PropertyGroup(Key = PropertyGroupKey.PersonId)]
    [DisplayName(ResourceKey = "propname_PersonalienCommonModel_Geburtsstaat")]
    public string GeburtsstaatText
    {
      get
      {
        // A selected state always wins. If Geburtsstaat is set, its Text is returned even when the
        // stored string differs; clearing Geburtsstaat to null makes the stored string visible
        // again.
        if (this.Geburtsstaat != null)
          return this.Geburtsstaat.Text;
        return this._GeburtsstaatText;
      }
      set
      {
        // Writes the fallback even while a state object is selected, so the value can stay hidden
        // until Geburtsstaat is cleared.
        this._GeburtsstaatText = value;
      }
    }
    #endregion

    #region PersonalienCommonModel

    public override bool CheckEmpty(EmptyCheckContext context)
    {
      // Counts as empty only if the base check passes and then every field check passes in order.
      // The first non-empty field short-circuits the chain, so later fields are never passed to
      // the context. WohnhaftInDDR and KeineWeiterenVornamen take no part in this check.
      if (base.CheckEmpty(context))
      {
        if (context.CheckEmpty(() => this.Name, v => string.IsNullOrEmpty(v)))
        {
          // Null and false both count as empty; only an explicit true makes the model non-empty.
          if (context.CheckEmpty(() => this.KeineFruehereNamen, v => !v.GetValueOrDefault(false)))
          {
            // A list counts as empty if it is null, has no items, or every item reports empty with
            // the same context.
            if (context.CheckEmpty(() => this.FruehereNamen, v => v == null || 
              v.Count == 0 || v.All(i => i.CheckEmpty(context))))
            {
              if (context.CheckEmpty(() => this.Rufname, v => string.IsNullOrEmpty(v)))
              {
                if (context.CheckEmpty(() => this.WeitereVornamen, v => v == null || 
                  v.Count == 0 || v.All(i => i.CheckEmpty(context))))
                {
                  if (context.CheckEmpty(() => this.GeburtsDatum, v => !v.HasValue))
                  {
                    if (context.CheckEmpty(() => this.Geburtsort, v => string.IsNullOrEmpty(v)))
                    {
                      if (context.CheckEmpty(() => this.Geburtskreis, v => string.IsNullOrEmpty(v)))
                      {
                        // Checked through GeburtsstaatText, so both a selected state and the
                        // free-text fallback count, and a selected state whose Text is empty
                        // counts as empty.
                        if (context.CheckEmpty(() => this.GeburtsstaatText, v => string.IsNullOrEmpty(v)))
                        {
                          if (context.CheckEmpty(() => this.Geburtsbundesland, v => v == null))
                            return true;
                        }
                      }
                    }
                  }
                }
              }
            }
          }
        }
      }
      return false;
    }
    #endregion

    #region GeburtsstaatIstDeutschland

    /// <summary>
    /// Prüft ob das Geburtsland Deutschland ist
    /// </summary>
    [PropertyGroup(Key = PropertyGroupKey.PersonId)]
    [ViewModelProperty(Ignore = true)]
    public bool GeburtsstaatIstDeutschland
    {
      // Computed on each read from the current Geburtsstaat, so it has no setter and no backing
      // state.
      get { return MDState.IstDeutschland(this.Geburtsstaat); }
    }

    #endregion

    #region GeburtsstaatIstDeutschlandOderDDR

    /// <summary>
    /// Prüft ob das Geburtsland ist DDR bzw. Deutschland ist
    /// </summary>
    [PropertyGroup(Key = PropertyGroupKey.PersonId)]
    [ViewModelProperty(Ignore = true)]
    public bool GeburtsstaatIstDeutschlandOderDDR
    {
      get { return MDState.IstDeutschlandOderDDR(this.Geburtsstaat); }
    }

    #endregion

    #region GeburtsstaatIstDDR

    /// <summary>
    /// Prüft ob das Geburtsland die DDR ist
    /// </summary>
    [PropertyGroup(Key = PropertyGroupKey.PersonId)]
    [ViewModelProperty(Ignore = true)]
    public bool GeburtsstaatIstDDR
    {
      get { return MDState.IstDDR(this.Geburtsstaat); }
    }
    #endregion

    #region CityNotFromListConfirmed

    /// <summary>
    /// Set once in the constructor; the view-model layer is told to ignore it.
    /// </summary>
    [ViewModelProperty(Ignore = true)]
    public Confirmation CityNotFromListConfirmed { get; private set; }

    #endregion

    #region Copy to Auftragsdaten

    public static void CopyToAuftragsDaten(
      IPersonalienCommonModel personalien, 
      IAuftragSicherheitserklaerungModel auftragsdaten)
    {
      // Both arguments are checked before anything is written, so a null argument leaves the
      // target unchanged.
      if (personalien == null)
        throw new ArgumentNullException("personalien");
      if (auftragsdaten == null)
        throw new ArgumentNullException("auftragsdaten");

      // Only Rufname goes into Vorname, not the further given names. All three targets are
      // overwritten even when the source value is null.
      auftragsdaten.Vorname = personalien.Rufname;
      auftragsdaten.Name = personalien.Name;
      auftragsdaten.GeburtsDatum = personalien.GeburtsDatum;
    }
    #endregion

    #region AlleName

    [DisplayName(ResourceKey = "propname_PersonalienCommonModel_AlleName")]
    [ViewModelProperty(DoNotCopy = true)]
    public string AlleNamen
    {
      get
      {
        // Example: Name "A" and two earlier names, "B" and one with an empty Name, gives "A, B
        // (text of B's Namensart)". The item with an empty Name is skipped entirely, and with
        // nothing set the result is "".
        List<string> namen = new List<string>();
        if (!String.IsNullOrEmpty(this.Name))
          namen.Add(this.Name);
        if (this.FruehereNamen != null)
        {
          foreach (FruehererNameItem item in this.FruehereNamen)
          {
            if (!string.IsNullOrEmpty(item.Name))
            {
              // The name kind is shown as the localized text that ResourceManager returns for the
              // NameKind enum value.
              namen.Add(String.Format("{0} ({1})", item.Name, ResourceManager.GetEnumValueText<NameKind>(item.Namensart)));
            }
          }
        }
        return string.Join(", ", namen.ToArray());
      }
      // Assignments are discarded; the value is always rebuilt from Name and FruehereNamen.
      set
      {
      }
    }

    #endregion

    #region AlleVornamen
    [DisplayName(ResourceKey = "propname_PersonalienCommonModel_AlleVornamen")]
    [ViewModelProperty(DoNotCopy = true)]
    public string AlleVornamen
    {
      get
      {
        // The Rufname comes first, then the further given names in list order, skipping empty
        // ones. Example: Rufname "A" with WeitereVornamen "", "C" gives "A, C".
        List<string> namen = new List<string>();
        if (!String.IsNullOrEmpty(this.Rufname))
          namen.Add(this.Rufname);
        if (this.WeitereVornamen != null)
        {
          foreach (VornameItem item in this.WeitereVornamen)
          {
            if (!string.IsNullOrEmpty(item.Vorname))
            {
              namen.Add(item.Vorname);
            }
          }
        }
        return string.Join(", ", namen.ToArray());
      }
      set
      {
      }
    }
    #endregion

    #region AlleVornamenFormatiert
    [DisplayName(ResourceKey = "propname_PersonalienCommonModel_AlleVornamen")]
    [ViewModelProperty(DoNotCopy = true)]
    public string AlleVornamenFormatiert
    {
      get
      {
        List<string> namen = new List<string>();
        if (!String.IsNullOrEmpty(this.Rufname))
          namen.Add("<Underline>" + this.Rufname + "</Underline>");
        if (this.WeitereVornamen != null)
        {
          foreach (VornameItem item in this.WeitereVornamen)
          {
            if (!string.IsNullOrEmpty(item.Vorname))
            {
              namen.Add(item.Vorname);
            }
          }
        }
        return string.Join(", ", namen.ToArray());
      }
      set
      {
      }
    }
    #endregion

    #region GeborenIn

    [DisplayName(ResourceKey = "propname_PersonalienCommonModel_GeborenIn")]
    [ViewModelProperty(DoNotCopy = true)]
    public string GeborenIn
    {
      get
      {
        // Order is place, district, federal-state text, then state text, with empty parts dropped.
        // Example: Geburtsort "X", no Geburtskreis, no Geburtsbundesland and GeburtsstaatText "Y"
        // gives "X, Y".
        List<string> rest = new List<string>();
        if (!String.IsNullOrEmpty(this.Geburtsort))
          rest.Add(this.Geburtsort);
        if (!String.IsNullOrEmpty(this.Geburtskreis))
          rest.Add(this.Geburtskreis);
        // Guards against a null Geburtsbundesland before reading its Text.
        if ((this.Geburtsbundesland != null)
          && (!String.IsNullOrEmpty(this.Geburtsbundesland.Text)))
          rest.Add(this.Geburtsbundesland.Text);
        // Uses GeburtsstaatText, so the selected state's text or the free-text fallback appears.
        if (!String.IsNullOrEmpty(this.GeburtsstaatText))
          rest.Add(this.GeburtsstaatText);
        return String.Join(", ", rest.ToArray());
      }
      set { }
    }
    #endregion

    #region GeborenAmUndIn
    [DisplayName(ResourceKey = "propname_PersonalienCommonModel_GeborenAmUndIn")]
    [ViewModelProperty(DoNotCopy = true)]
    public string GeborenAmUndIn
    {
      get
      {
        List<string> rest = new List<string>();
        // The date, when present, goes first and is requested in the dd.MM.yyyy pattern, ahead of
        // the same place parts that GeborenIn builds.
        if (this.GeburtsDatum.HasValue)
          rest.Add(string.Format("{0:dd.MM.yyyy}", this.GeburtsDatum));
        if (!String.IsNullOrEmpty(this.Geburtsort))
          rest.Add(this.Geburtsort);
        if (!String.IsNullOrEmpty(this.Geburtskreis))
          rest.Add(this.Geburtskreis);
        if ((this.Geburtsbundesland != null)
          && (!String.IsNullOrEmpty(this.Geburtsbundesland.Text)))
          rest.Add(this.Geburtsbundesland.Text);
        if (!String.IsNullOrEmpty(this.GeburtsstaatText))
          rest.Add(this.GeburtsstaatText);
        return String.Join(", ", rest.ToArray());
      }
      set { }
    }
    #endregion
  }
}
