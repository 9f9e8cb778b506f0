/*
 * Describes one parent's personal details on top of PersonalienCommonModel, adding flags,
 * nationalities, a postal address and two Confirmation objects. IstVater decides whether the
 * remark prefix uses the father or the mother resource text. StaatText returns the selected
 * MDState's text when one is set and otherwise falls back to stored free text. CheckEmpty runs the
 * base class check first and then tests each of its own fields in order, stopping at the first
 * field that holds data.
 */
#region Using

using System.Linq;
using Else.Base.Model;
using Else.Base.Utils;
using Else.Base.Validation;
using Else.Model.Interfaces;
using Else.Model.MasterData;
using Else.Model.Types;
using Else.ResourceLib;

#endregion


namespace Else.Model.Models
{
	[ViewModel]
	public class PersonalienElternModel : PersonalienCommonModel, IPersonalienElternModel
	{
		#region Constructors, statics

		/// <summary>
		/// Both flags start as false rather than null. The CheckEmpty predicates read them through
		/// GetValueOrDefault, so false and null both count as empty.
		/// </summary>
		public PersonalienElternModel()
		{
			Unbekannt = false;
			Verstorben = false;
			PlzNotFromListConfirmed = new Confirmation();
			ResidenceNotFromListConfirmed = new Confirmation();
		}
		#endregion



		#region Properties

		/// <summary>
		/// Marked Ignore for the view-model layer. Here it only picks the father or mother text in
		/// BemerkungZuUnbekanntErgaenzendeAngabenPrefix.
		/// </summary>
		[ViewModelProperty(Ignore = true)]
		public bool IstVater { get; set; }

		[DisplayName(ResourceKey = "propname_PersonalienElternModel_Unbekannt")]
		public bool? Unbekannt { get; set; }

		[DisplayName(ResourceKey = "propname_KindPersonModel_BemerkungenZuUnbekannt")]
		public string BemerkungenZuUnbekannt { get; set; }

		// Markierung, dass die Bemerkungen zu unbekannt nachbearbeitet werden müssen
		[DisplayName(ResourceKey = "propname_KindPersonModel_BemerkungenZuUnbekanntNachbearbeitungErforderlich")]
		public bool BemerkungenZuUnbekanntNachbearbeitungErforderlich { get; set; }

		[PropertyGroup(Key = PropertyGroupKey.PersonNames)]
		[DisplayName(ResourceKey = "propname_PersonalienElternModel_Verstorben")]
		public bool? Verstorben { get; set; }

		/// <summary>
		/// The constructor does not create this list, so it can be null. CheckEmpty counts null as
		/// empty.
		/// </summary>
		[PropertyGroup(Key = PropertyGroupKey.PersonMisc)]
		[ViewModelProperty(ValidateCollectionOnChange = true)]
		[DisplayName(ResourceKey = "propname_PersonalienElternModel_Staatsangeh")]
		public System.Collections.Generic.List<Items.NationalityItem> Staatsangehoerigkeiten { get; set; }

		[PropertyGroup(Key = PropertyGroupKey.PersonAddress)]
		[DisplayName(ResourceKey = "propname_PersonalienElternModel_Strasse")]
		public string Strasse { get; set; }

		[PropertyGroup(Key = PropertyGroupKey.PersonAddress)]
		[DisplayName(ResourceKey = "propname_PersonalienElternModel_Hausnummer")]
		public string Hausnummer { get; set; }

		[PropertyGroup(Key = PropertyGroupKey.PersonAddress)]
		[DisplayName(ResourceKey = "propname_PersonalienElternModel_Postleitzahl")]
		public string Postleitzahl { get; set; }

		[PropertyGroup(Key = PropertyGroupKey.PersonAddress)]
		[DisplayName(ResourceKey = "propname_PersonalienElternModel_Ort")]
		public string Ort { get; set; }

		[PropertyGroup(Key = PropertyGroupKey.PersonAddress)]
		[DisplayName(ResourceKey = "propname_PersonalienElternModel_Staat")]
		public MDState Staat { get; set; }

		[PropertyGroup(Key = PropertyGroupKey.PersonAddress)]
		[DisplayName(ResourceKey = "propname_PersonalienElternModel_Staat")]
		public string StaatText
		{
			get
			{
			    // A set Staat takes precedence: a value assigned to StaatText while Staat is
			    // non-null is stored, but the getter keeps returning Staat.Text.
			    if (Staat == null) return _StaatText;
				return Staat.Text;
			}
			set { _StaatText = value; }
		}
		string _StaatText;


		public bool StaatIstDeutschland
		{
			// Looks only at the Staat object, which may be null, and never at free text stored
			// through StaatText.
			get { return MDState.IstDeutschland(Staat); }
		}

		/// <summary>
		/// Created once in the constructor. The private setter keeps other code from replacing the
		/// instance.
		/// </summary>
		[ViewModelProperty(Ignore = true)]
		public Confirmation PlzNotFromListConfirmed { get; private set; }

		[ViewModelProperty(Ignore = true)]
		public Confirmation ResidenceNotFromListConfirmed { get; private set; }

		[ViewModelProperty(Ignore = true)]
		public string BemerkungZuUnbekanntErgaenzendeAngabenPrefix
		{
			get {
				// Wraps the resource text in brackets and adds a trailing space, so text X gives
				// "[X] " and remark text can follow directly.
				return string.Format("[{0}] ",
				                     IstVater
					                    ? ResourceLib.Properties.Resources.const_Vater_unbekannt
					                    : ResourceLib.Properties.Resources.const_Mutter_unbekannt);
			}
		}

		#endregion

		
		public override bool CheckEmpty(EmptyCheckContext context)
		{
			// If the base class fields already hold data, none of this class's own fields are
			// checked.
			if (!base.CheckEmpty(context))
				return false;

			// Each predicate returns true when the value counts as empty, and && stops at the
			// first field with data. The nationality list counts as empty when it is null, has no
			// items, or every item reports itself empty under the same context.
			return
				context.CheckEmpty(() => Unbekannt, v => !v.GetValueOrDefault()) &&
				context.CheckEmpty(() => Verstorben, v => !v.GetValueOrDefault()) &&
				context.CheckEmpty(() => StaatText, v => string.IsNullOrEmpty(v)) &&
				context.CheckEmpty(() => Strasse, v => string.IsNullOrEmpty(v)) &&
				context.CheckEmpty(() => Hausnummer, v => string.IsNullOrEmpty(v)) &&
				context.CheckEmpty(() => Postleitzahl, v => string.IsNullOrEmpty(v)) &&
				context.CheckEmpty(() => Ort, v => string.IsNullOrEmpty(v)) &&
				context.CheckEmpty(() => Staatsangehoerigkeiten,
								v => v == null || v.Count == 0 || 
								v.All(i => i.CheckEmpty(context)));
		}
	}
}
