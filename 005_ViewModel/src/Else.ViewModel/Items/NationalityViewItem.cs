/*
 * Wraps a NationalityItem for binding: seven properties forward to model fields under
 * ModelItem.Lock and notify only on real changes. The constructors register property pairs with
 * the base class and subscribe to the instance's own PropertyChanged. That handler re-announces
 * BemerkungIstSichtbar whenever Nationality or NationalityText changes. EABemerkung builds its
 * remark from a prefix supplied by the model plus Bemerkung, and writes it into one reused
 * ErgaenzendeAngabenViewItem. IsModelProperty and OnValidateModelProperty cover the same seven
 * names, and validation is passed to Validator with the wrapped model.
 */
using Caliburn.Micro;

using Else.Base.MasterData;
using Else.Base.Validation;
using Else.Model.MasterData;
using Else.Model.Types;
using Else.ViewModel.Framework;

using static Else.Base.Utils.CSUtils;

namespace Else.ViewModel.Items
{
    public class NationalityViewItem: ViewItem<Model.Items.NationalityItem>
    {
        /// <summary>
        /// A single instance shared by every read of EABemerkung. Each read overwrites its
        /// Generiert and Bemerkung, so anyone holding an earlier result sees the newest text.
        /// </summary>
        public ErgaenzendeAngabenViewItem eaBemerkungen = new ErgaenzendeAngabenViewItem();        

        public NationalityViewItem() : base(new Model.Items.NationalityItem())
        {            
            AddPropertyDependencies();
        }

        public NationalityViewItem(Model.Items.NationalityItem item): base (item)
        {
            AddPropertyDependencies();
        }

        /// <summary>
        /// Registers the property pairs with the base class and then attaches the self handler;
        /// each constructor calls this once per instance.
        /// </summary>
        private void AddPropertyDependencies()
        {

            // The third argument true is passed only for the Nationality/NationalityText pair and
            // the NationalityText/Status pair. Bemerkung is paired with Status, NationalityText
            // and BemerkungNachbearbeitungErforderlich.
            AddPropertyDependency<MDState, string>(() => Nationality, () => NationalityText, true);
            AddPropertyDependency<NationalityStatus, string>(() => Status, () => Bemerkung);
            AddPropertyDependency<string, string>(() => NationalityText, () => Bemerkung);
            AddPropertyDependency<string, NationalityStatus>(() => NationalityText, () => Status, true);

			AddPropertyDependency<bool, string>(() => BemerkungNachbearbeitungErforderlich, () => Bemerkung);

            PropertyChanged += Self_PropertyChanged;
        }

        private void Self_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (ModelItem != null)
            {
                // string.Equals in its static form returns false for a null name instead of
                // throwing, and PN supplies the name string to compare with.
                if (string.Equals(e.PropertyName, PN(() => Nationality)) ||                 
                    string.Equals(e.PropertyName, PN(() => NationalityText)))
                {
                    // Bindings on BemerkungIstSichtbar are told to read it again when either
                    // nationality property changes. Nothing is raised while no model is set.
                    NotifyOfPropertyChange(() => BemerkungIstSichtbar);
                }
            }
		}		

		/// <summary>
		/// Rebuilds the remark on every read instead of caching it, so it always reflects the
		/// current Bemerkung.
		/// </summary>
		public ErgaenzendeAngabenViewItem EABemerkung
		{
			get
			{
				eaBemerkungen.Generiert = true;                
                // "{0}{1}" joins the prefix and Bemerkung with nothing in between, and a null
                // Bemerkung formats as empty. For example, prefix "A: " with Bemerkung "x" gives
                // "A: x", and with Bemerkung null it gives "A: ". The model is passed to its own
                // prefix method as the argument.
                eaBemerkungen.Bemerkung = string.Format("{0}{1}", ModelItem.GetStaatsangehoerigkeitBemerkungErgaenzendeAngabenPrefix(ModelItem), Bemerkung);
				return eaBemerkungen;
			}
		}

		/// <summary>
		/// Returns true for every instance and state. The handler above only makes bindings read it
		/// again.
		/// </summary>
		public bool BemerkungIstSichtbar
		{
			get
			{
				return true;
			}
		}


		// <summary>
		// Prüft die angegebene Eigenschaft, ob eine ModelItem-Property ist.
		// </summary>
		// <param name="propertyName">Der Name der zu prüfenden Eigenschaft</param>
		// <returns>True, wenn der Name einer ModelProperty entspricht, sonst False</returns>
		public static bool IsModelProperty(string propertyName)
        {
            // Null or empty names return false. Only exact, case-sensitive matches of the seven
            // listed names return true, so "Status" is accepted and "status" is not.
            if (!string.IsNullOrEmpty(propertyName))
            {
                switch (propertyName)
                {
                    case "Nationality": return true;
                    case "NationalityText": return true;
                    case "Status": return true;
                    case "Bemerkung": return true;
					case "BemerkungNachbearbeitungErforderlich": return true;
					case "IsFormerNationality": return true;
                    case "StatusIsEnabled": return true;                    
                }
            }
            return false;
        }


        /// <summary>
        /// Nationality value forwarded to the model. Without a model it reads as default(MDState).
        /// </summary>
        public MDState Nationality
        {
            get
            {
                if (ModelItem != null)
                {
                    lock (ModelItem.Lock)
                    {
                        return ModelItem.Nationality;
                    }
                }
                return default;
            }
            set
            {
                // The change test uses MDValue.Equals, so whether the value is written and
                // announced depends on that comparison, not on the == operator.
                if (ModelItem != null && !MDValue.Equals(ModelItem.Nationality, value))
                {
                    lock (ModelItem.Lock)
                    {
                        ModelItem.Nationality = value;
                    }
                    NotifyOfPropertyChange(nameof(Nationality));
                }
            }
        }

        /// <summary>
        /// Free-text nationality. It is paired with Nationality, Bemerkung and Status.
        /// </summary>
        public string NationalityText
        {
            get
            {
                if (ModelItem != null)
                {
                    lock (ModelItem.Lock)
                    {
                        return ModelItem.NationalityText;
                    }
                }
                return default;
            }
            set
            {
                if (ModelItem != null && !string.Equals(ModelItem.NationalityText, value))
                {
                    lock (ModelItem.Lock)
                    {
                        ModelItem.NationalityText = value;
                    }
                    NotifyOfPropertyChange(nameof(NationalityText));
                }
            }
        }

        /// <summary>
        /// Status enum-like value. object.Equals boxes both sides before comparing, so equal values
        /// count as unchanged.
        /// </summary>
        public NationalityStatus Status
        {
            get
            {
                if (ModelItem != null)
                {
                    lock (ModelItem.Lock)
                    {
                        return ModelItem.Status;
                    }
                }
                return default;
            }
            set
            {
                if (ModelItem != null && !object.Equals(ModelItem.Status, value))
                {
                    lock (ModelItem.Lock)
                    {
                        ModelItem.Status = value;
                    }
                    NotifyOfPropertyChange(nameof(Status));
                }
            }
        }

		/// <summary>
		/// Remark text. It feeds EABemerkung, which is built from it each time that property is
		/// read.
		/// </summary>
		public string Bemerkung
		{
			get
			{
				if (ModelItem != null)
				{
					lock (ModelItem.Lock)
					{
						return ModelItem.Bemerkung;
					}
				}
				return default;
			}
			set
			{
				if (ModelItem != null && !string.Equals(ModelItem.Bemerkung, value))
				{
					lock (ModelItem.Lock)
					{
						ModelItem.Bemerkung = value;
					}
					NotifyOfPropertyChange(nameof(Bemerkung));					
				}
			}
		}

        /// <summary>
        /// Flag stored in the model; it reads as false without a model. It is paired with
        /// Bemerkung.
        /// </summary>
        public bool BemerkungNachbearbeitungErforderlich
        {
            get
            {
                if (ModelItem != null)
                {
                    lock (ModelItem.Lock)
                    {
                        return ModelItem.BemerkungNachbearbeitungErforderlich;
                    }
                }
                return default;
            }
            set
            {
                if (ModelItem != null && !object.Equals(ModelItem.BemerkungNachbearbeitungErforderlich, value))
                {
                    lock (ModelItem.Lock)
                    {
                        ModelItem.BemerkungNachbearbeitungErforderlich = value;
                    }
                    NotifyOfPropertyChange(nameof(BemerkungNachbearbeitungErforderlich));
                }
            }
        }

		/// <summary>
		/// Flag forwarded to the model. The setter writes and notifies only when object.Equals
		/// reports a change.
		/// </summary>
		public bool IsFormerNationality
		{
			get
			{
				if (ModelItem != null)
				{
					lock (ModelItem.Lock)
					{
						return ModelItem.IsFormerNationality;
					}
				}
				return default;
			}
			set
			{
				if (ModelItem != null && !object.Equals(ModelItem.IsFormerNationality, value))
				{
					lock (ModelItem.Lock)
					{
						ModelItem.IsFormerNationality = value;
					}
					NotifyOfPropertyChange(nameof(IsFormerNationality));					
				}
			}
		}

		/// <summary>
		/// Stored flag that callers set; this view item does not compute it. It reads as false
		/// without a model.
		/// </summary>
		public bool StatusIsEnabled
		{
			get
			{
				if (ModelItem != null)
				{
					lock (ModelItem.Lock)
					{
						return ModelItem.StatusIsEnabled;
					}
				}
				return default;
			}
			set
			{
				if (ModelItem != null && !object.Equals(ModelItem.StatusIsEnabled, value))
				{
					lock (ModelItem.Lock)
					{
						ModelItem.StatusIsEnabled = value;
					}
					NotifyOfPropertyChange(nameof(StatusIsEnabled));					
				}
			}
		}


		/// <summary>
		/// Each of the seven names is validated on the wrapped model by Validator.ValidateProperty.
		/// Other names, null or a missing model yield the default ValidationResult. This list has
		/// to stay in step with IsModelProperty.
		/// </summary>
		protected override ValidationResult OnValidateModelProperty(string propertyName)
        {
            ValidationResult result = default;
            if (ModelItem != null)
            {
                switch (propertyName)
                {
                    case "Nationality":
                        result = Validator.ValidateProperty(ModelItem, propertyName);
                        break;
                    case "NationalityText":
                        result = Validator.ValidateProperty(ModelItem, propertyName);
                        break;
                    case "Status":
                        result = Validator.ValidateProperty(ModelItem, propertyName);
                        break;
                    case "Bemerkung":
                        result = Validator.ValidateProperty(ModelItem, propertyName);
                        break;
					case "BemerkungNachbearbeitungErforderlich":
						result = Validator.ValidateProperty(ModelItem, propertyName);
						break;
					case "IsFormerNationality":
                        result = Validator.ValidateProperty(ModelItem, propertyName);
                        break;
                    case "StatusIsEnabled":
                        result = Validator.ValidateProperty(ModelItem, propertyName);
                        break;
                }
            }
            return result;
        }
        /// <summary>
        /// Whole-object validation of the wrapped model through Validator.ValidateObject.
        /// </summary>
        protected override ValidationResult OnValidateModel()
        {
            return Validator.ValidateObject(ModelItem);
        }			

	}
}
