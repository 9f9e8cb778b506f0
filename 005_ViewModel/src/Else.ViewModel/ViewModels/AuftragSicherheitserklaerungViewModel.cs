/*
 * Wraps an AuftragSicherheitserklaerungModel as a Caliburn.Micro screen and exposes the model's
 * fields as bindable properties. Each property reads the model under the model's Lock object. On a
 * real change, a setter writes the value under that lock, then raises a change notification and
 * sets IsChanged. With no model assigned, getters return null or false and setters discard the
 * value. Assigning Model is the entry point: it notifies, marks the screen changed and runs the
 * load hooks. Validation passes property names or the whole model to Validator, and master data
 * comes lazily from the IoC container.
 */
using Caliburn.Micro;
using Else.Base;
using Else.Base.ImageSelectHandler;
using Else.Base.MasterData;
using Else.Base.Model;
using Else.Base.Types;
using Else.Base.Validation;
using Else.Model.MasterData;
using Else.Model.Models;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;


namespace Else.ViewModel.ViewModels
{

	public class AuftragSicherheitserklaerungViewModel: ValidatableScreen, IAuftragSicherheitserklaerung, IModelContainer
	{

		#region Constructor / deconstructor

        public AuftragSicherheitserklaerungViewModel()
            : base()
		{
            InitializeViewModel();

		  // Registers, through the base class, a link between Status and
		  // DienststelleAmtsbezeichnung; the direction and the meaning of the false argument are
		  // defined by AddPropertyDependency. This runs after InitializeViewModel.
		  this.AddPropertyDependency<MDLocalizedText, String>(() => this.Status, () => this.DienststelleAmtsbezeichnung, false);

        }

        #endregion

        #region - Fields - 

        /// <summary>
        /// Cached master data service; it stays null until MD is first read.
        /// </summary>
        Model.MasterData.IModelMasterData md;
        AuftragSicherheitserklaerungModel model;
        /// <summary>
        /// Starts true, so the Dienstgrad field is visible by default and
        /// DienststelleAmtsbezeichnung is left alone until this is switched off.
        /// </summary>
        bool dienstgradSichtbar = true;


        #endregion

        #region - Properties -

        /// <summary>
        /// Switching to false empties DienststelleAmtsbezeichnung through its own setter, which
        /// writes only when a model is present. For example, going from true to false with "Stab"
        /// in the model sets it to "", marks IsChanged and notifies. Going from false back to true
        /// does not restore the old text.
        /// </summary>
        public bool DienstgradSichtbar
        {
            get
            {
                return dienstgradSichtbar;
            }
            set
            {
                if (dienstgradSichtbar != value)
                {
                    dienstgradSichtbar = value;
                    if (!dienstgradSichtbar)
                    {
                        DienststelleAmtsbezeichnung = "";
                    }
                    this.NotifyOfPropertyChange(() => DienstgradSichtbar);
                }
                // Sits outside the change check, so every assignment refreshes
                // DienststelleAmtsbezeichnung, even when the value is unchanged.
                this.NotifyOfPropertyChange(() => DienststelleAmtsbezeichnung);
            }
        }
        /// <summary>
        /// Resolves the master data service from the IoC container on the first read and returns
        /// the cached instance afterwards.
        /// </summary>
        Model.MasterData.IModelMasterData MD
        {
            get
            {
                if (md == null)
                {
                    md = IoC.Get<Model.MasterData.IModelMasterData>();
                }
                return md;
            }
        }
        /// <summary>
        /// Reads the status options from master data on every access; only the service instance is
        /// cached, not this list.
        /// </summary>
        public IEnumerable<MDLocalizedText> BwStatusSiBe
        {
            get
            {
                return MD.BwStatusSiBe;
            }
        }

        #endregion -Properties-
        #region - Methods -
		#region - Model handling -
		#region - static -

		/// <summary>
		/// Returns true only for the fourteen names that map onto model-backed properties. Null or
		/// empty input gives false. Matching is exact and case-sensitive, so "name" gives false,
		/// and DienstgradSichtbar is not counted as a model property. Keep this list in step with
		/// the cases in OnValidateModelProperty.
		/// </summary>
		public static bool IsModelProperty(string propertyName)
		{
			if (!string.IsNullOrEmpty(propertyName))
			{
				switch (propertyName)
				{
                    case "Name":
                        return true;
                    case "Vorname":
                        return true;
                    case "GeburtsDatum":
                        return true;
                    case "GeburtsDatumPKText":
                        return true;
                    case "DienststelleAmtsbezeichnung":
                        return true;
                    case "DienstzeitEnde":
                        return true;
                    case "Personalnummer":
                        return true;
                    case "Status":
                        return true;
                    case "FromSecurityDeclaration":
                        return true;
                    case "PartnerVorhanden":
                        return true;
                    case "MbPVorhanden":
                        return true;
                    case "LichtbildDatenBp":
                        return true;
                    case "LichtbildDatenMbp":
                        return true;
                    case "DocumentId":
                        return true;

					default: break;
				}
			}
			return false;
		}
		#endregion
            /// <summary>
            /// Assigning the same instance does nothing. Any other value, null included, notifies
            /// "Model", sets IsChanged and then runs LoadModelData followed by OnModelLoaded, in
            /// that order.
            /// </summary>
            public AuftragSicherheitserklaerungModel Model
            {
                get
                {
                    return model;
                }
                set
                {
                    if (model != value)
                    {
                        model = value;
                        NotifyOfPropertyChange("Model");
                        IsChanged = true;
                        LoadModelData();
                        OnModelLoaded();
                      
                    }
                }
            }
        /// <summary>
        /// Non-generic access for IModelContainer. The cast throws InvalidCastException for any
        /// other IModel type, while null passes through and clears the model.
        /// </summary>
        IModel IModelContainer.Model
        {
            get
            {
                return this.Model;
            }
            set
            {
                this.Model = (AuftragSicherheitserklaerungModel)value;
            }
        }
   
		public IModelContainer ParentViewModel
		{
			get;
			set;
		}

        /// <summary>
        /// Has no child containers; each call returns a new empty array.
        /// </summary>
        public IEnumerable<IModelContainer> SubViewModels
        {
            get
            {
                return new IModelContainer[0];
            }
        }
        
        /// <summary>
        /// Plain stored counter; nothing in this class reads or changes it.
        /// </summary>
        public int CollectionModifiedCount { get; set; }

        /// <summary>
        /// Exposes no tracked collections; each call builds a new empty array.
        /// </summary>
        public IEnumerable<IList> Collections
        {
            get
            {
                var collections = new IList[]
                { 
                   
                };
                return collections;
            }
        }

		void InitializeViewModel()
		{
		}

		/// <summary>
		/// Leaves at once when no model is assigned, which happens when Model is set to null.
		/// </summary>
		void LoadModelData()
		{
            var model = this.Model;
			if (model == null)
				return;
		}

		#endregion
		#endregion
        #region - ViewModel Properties -

		/// <summary>
		/// Same pattern for every model-backed property below. The getter copies the value under
		/// Model.Lock. The setter compares outside the lock and writes inside it. Only a differing
		/// value notifies and sets IsChanged. string.Equals is ordinal, so a change in case alone
		/// counts as a change.
		/// </summary>
		public string Name
		{
			get
			{
				if (this.Model != null)
				{
					lock (this.Model.Lock)
					{
	                    return this.Model.Name;
				     }
				 }
				 return null;
			}
			set
			{
				if (this.Model != null)
				{
					if (string.Equals(this.Model.Name, value) == false)
					{
						lock (this.Model.Lock)
						{
							this.Model.Name = value;
						}
						NotifyOfPropertyChange("Name");
        				IsChanged = true;

					}
				}
			}
		}

		public string Vorname
		{
			get
			{
				if (this.Model != null)
				{
					lock (this.Model.Lock)
					{
	                    return this.Model.Vorname;
				     }
				 }
				 return null;
			}
			set
			{
				if (this.Model != null)
				{
					if (string.Equals(this.Model.Vorname, value) == false)
					{
						lock (this.Model.Lock)
						{
							this.Model.Vorname = value;
						}
						NotifyOfPropertyChange("Vorname");
        				IsChanged = true;

					}
				}
			}
		}

		/// <summary>
		/// Uses object.Equals so that two null dates are equal and a null date is unequal to any
		/// set date.
		/// </summary>
		public Date? GeburtsDatum
		{
			get
			{
				if (this.Model != null)
				{
					lock (this.Model.Lock)
					{
	                    return this.Model.GeburtsDatum;
				     }
				 }
				 return null;
			}
			set
			{
				if (this.Model != null)
				{
					if (object.Equals(this.Model.GeburtsDatum, value) == false)
					{
						lock (this.Model.Lock)
						{
							this.Model.GeburtsDatum = value;
						}
						NotifyOfPropertyChange("GeburtsDatum");
        				IsChanged = true;

					}
				}
			}
		}

		public string GeburtsDatumPKText
		{
			get
			{
				if (this.Model != null)
				{
					lock (this.Model.Lock)
					{
	                    return this.Model.GeburtsDatumPKText;
				     }
				 }
				 return null;
			}
			set
			{
				if (this.Model != null)
				{
					if (string.Equals(this.Model.GeburtsDatumPKText, value) == false)
					{
						lock (this.Model.Lock)
						{
							this.Model.GeburtsDatumPKText = value;
						}
						NotifyOfPropertyChange("GeburtsDatumPKText");
        				IsChanged = true;

					}
				}
			}
		}

		public string DienststelleAmtsbezeichnung
		{
			get
			{
				if (this.Model != null)
				{
					lock (this.Model.Lock)
					{
	                    return this.Model.DienststelleAmtsbezeichnung;
				     }
				 }
				 return null;
			}
			set
			{
				if (this.Model != null)
				{
					if (string.Equals(this.Model.DienststelleAmtsbezeichnung, value) == false)
					{
						lock (this.Model.Lock)
						{
							this.Model.DienststelleAmtsbezeichnung = value;
						}
						NotifyOfPropertyChange("DienststelleAmtsbezeichnung");
        				IsChanged = true;

					}
				}
			}
		}

		/// <summary>
		/// Compared with object.Equals like GeburtsDatum, so clearing a set YearMonth to null
		/// counts as a change.
		/// </summary>
		public YearMonth? DienstzeitEnde
		{
			get
			{
				if (this.Model != null)
				{
					lock (this.Model.Lock)
					{
	                    return this.Model.DienstzeitEnde;
				     }
				 }
				 return null;
			}
			set
			{
				if (this.Model != null)
				{
					if (object.Equals(this.Model.DienstzeitEnde, value) == false)
					{
						lock (this.Model.Lock)
						{
							this.Model.DienstzeitEnde = value;
						}
						NotifyOfPropertyChange("DienstzeitEnde");
        				IsChanged = true;

					}
				}
			}
		}

		public string Personalnummer
		{
			get
			{
				if (this.Model != null)
				{
					lock (this.Model.Lock)
					{
	                    return this.Model.Personalnummer;
				     }
				 }
				 return null;
			}
			set
			{
				if (this.Model != null)
				{
					if (string.Equals(this.Model.Personalnummer, value) == false)
					{
						lock (this.Model.Lock)
						{
							this.Model.Personalnummer = value;
						}
						NotifyOfPropertyChange("Personalnummer");
        				IsChanged = true;

					}
				}
			}
		}

		/// <summary>
		/// Equality goes through MDValue.Equals from the master data base rather than reference
		/// comparison, so an equal value from another list instance does not mark the screen
		/// changed.
		/// </summary>
		public MDLocalizedText Status
		{
			get
			{
				if (this.Model != null)
				{
					lock (this.Model.Lock)
					{
	                    return this.Model.Status;
				     }
				 }
				 return null;
			}
			set
			{
				if (this.Model != null)
				{
					if (Else.Base.MasterData.MDValue.Equals(this.Model.Status, value) == false)
					{
						lock (this.Model.Lock)
						{
							this.Model.Status = value;
						}
						NotifyOfPropertyChange("Status");
        				IsChanged = true;

					}
				}
			}
		}

		/// <summary>
		/// Read-only here, and false when no model is assigned, although the name is still listed
		/// as a model property and is validated.
		/// </summary>
		public bool FromSecurityDeclaration
		{
			get
			{
				if (this.Model != null)
				{
					lock (this.Model.Lock)
					{
	                    return this.Model.FromSecurityDeclaration;
				     }
				 }
				 return false;
			}
		}

		/// <summary>
		/// A nullable bool has three states; going from null to false counts as a change and sets
		/// IsChanged.
		/// </summary>
		public bool? PartnerVorhanden
		{
			get
			{
				if (this.Model != null)
				{
					lock (this.Model.Lock)
					{
	                    return this.Model.PartnerVorhanden;
				     }
				 }
				 return null;
			}
			set
			{
				if (this.Model != null)
				{
					if (object.Equals(this.Model.PartnerVorhanden, value) == false)
					{
						lock (this.Model.Lock)
						{
							this.Model.PartnerVorhanden = value;
						}
						NotifyOfPropertyChange("PartnerVorhanden");
        				IsChanged = true;

					}
				}
			}
		}

		public bool? MbPVorhanden
		{
			get
			{
				if (this.Model != null)
				{
					lock (this.Model.Lock)
					{
	                    return this.Model.MbPVorhanden;
				     }
				 }
				 return null;
			}
			set
			{
				if (this.Model != null)
				{
					if (object.Equals(this.Model.MbPVorhanden, value) == false)
					{
						lock (this.Model.Lock)
						{
							this.Model.MbPVorhanden = value;
						}
						NotifyOfPropertyChange("MbPVorhanden");
        				IsChanged = true;

					}
				}
			}
		}

		/// <summary>
		/// object.Equals calls ImageData's Equals once both sides are non-null, so whether a new
		/// image instance counts as a change depends on that type.
		/// </summary>
		public ImageData LichtbildDatenBp
		{
			get
			{
				if (this.Model != null)
				{
					lock (this.Model.Lock)
					{
	                    return this.Model.LichtbildDatenBp;
				     }
				 }
				 return null;
			}
			set
			{
				if (this.Model != null)
				{
					if (object.Equals(this.Model.LichtbildDatenBp, value) == false)
					{
						lock (this.Model.Lock)
						{
							this.Model.LichtbildDatenBp = value;
						}
						NotifyOfPropertyChange("LichtbildDatenBp");
        				IsChanged = true;

					}
				}
			}
		}

		public ImageData LichtbildDatenMbp
		{
			get
			{
				if (this.Model != null)
				{
					lock (this.Model.Lock)
					{
	                    return this.Model.LichtbildDatenMbp;
				     }
				 }
				 return null;
			}
			set
			{
				if (this.Model != null)
				{
					if (object.Equals(this.Model.LichtbildDatenMbp, value) == false)
					{
						lock (this.Model.Lock)
						{
							this.Model.LichtbildDatenMbp = value;
						}
						NotifyOfPropertyChange("LichtbildDatenMbp");
        				IsChanged = true;

					}
				}
			}
		}

		public string DocumentId
		{
			get
			{
				if (this.Model != null)
				{
					lock (this.Model.Lock)
					{
	                    return this.Model.DocumentId;
				     }
				 }
				 return null;
			}
			set
			{
				if (this.Model != null)
				{
					if (string.Equals(this.Model.DocumentId, value) == false)
					{
						lock (this.Model.Lock)
						{
							this.Model.DocumentId = value;
						}
						NotifyOfPropertyChange("DocumentId");
        				IsChanged = true;

					}
				}
			}
		}
		#endregion

        #region - Methods - 
        /// <summary>
        /// Sends each model-backed name to Validator.ValidateProperty against the model. Unknown
        /// names, DienstgradSichtbar among them, and a null model give a null result. A new model
        /// property needs a case here and in IsModelProperty.
        /// </summary>
        protected override ValidationResult OnValidateModelProperty(string propertyName)
        {
            ValidationResult result = null;
            if (this.Model != null)
            {
                switch (propertyName)
                {
 					case "Name":
					result = Validator.ValidateProperty(this.Model, propertyName);
               		break;
                   case "Vorname":
					result = Validator.ValidateProperty(this.Model, propertyName);
               		break;
                   case "GeburtsDatum":
					result = Validator.ValidateProperty(this.Model, propertyName);
               		break;
                   case "GeburtsDatumPKText":
					result = Validator.ValidateProperty(this.Model, propertyName);
               		break;
                   case "DienststelleAmtsbezeichnung":
					result = Validator.ValidateProperty(this.Model, propertyName);
               		break;
                   case "DienstzeitEnde":
					result = Validator.ValidateProperty(this.Model, propertyName);
               		break;
                   case "Personalnummer":
					result = Validator.ValidateProperty(this.Model, propertyName);
               		break;
                   case "Status":
					result = Validator.ValidateProperty(this.Model, propertyName);
               		break;
                   case "FromSecurityDeclaration":
					result = Validator.ValidateProperty(this.Model, propertyName);
               		break;
                   case "PartnerVorhanden":
					result = Validator.ValidateProperty(this.Model, propertyName);
               		break;
                   case "MbPVorhanden":
					result = Validator.ValidateProperty(this.Model, propertyName);
               		break;
                   case "LichtbildDatenBp":
					result = Validator.ValidateProperty(this.Model, propertyName);
               		break;
                   case "LichtbildDatenMbp":
					result = Validator.ValidateProperty(this.Model, propertyName);
               		break;
                   case "DocumentId":
					result = Validator.ValidateProperty(this.Model, propertyName);
               		break;

                    default:
                        break;
                }
            }
            return result;
        }
        /// <summary>
        /// Unlike the per-property check, this has no null guard, so Validator.ValidateObject
        /// receives Model as it stands, even null.
        /// </summary>
        protected override ValidationResult OnValidateModel()
        {
            return Validator.ValidateObject(this.Model);
        }
        #endregion
    }

}
