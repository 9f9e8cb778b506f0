/*
 * Holds one model section made of a nullable Entfaellt flag and a list of WeiterePersonModel
 * entries. The constructor creates the list empty, but the setter is public, so other code can
 * still replace it or set it to null.
 */
#region Using

using System.Collections.Generic;
using Else.Base.Model;
using Else.Base.Utils;
using Else.Base.Validation;
using Else.Model.Interfaces;
using Else.Model.Items;
using Else.Model.Types;
using Else.ResourceLib;

#endregion


namespace Else.Model.Models
{
	[ViewModel]
	public class GeschwisterModel : ModelBase, IGeschwisterModel
	{
		#region Constructors, statics

		public GeschwisterModel()
		{
			WeiterePersonen = new List<WeiterePersonModel>();
		}

		#endregion



		#region Properties

		[DisplayName(ResourceKey = "propname_GeschwisterModel_Entfaellt")]
		public bool? Entfaellt { get; set; }

		/// <summary>
		/// The list starts empty, so code reading it right after construction does not need a null
		/// check.
		/// </summary>
		[ViewModelProperty(ValidateCollectionOnChange = true)]
		[DisplayName(ResourceKey = "propname_GeschwisterModel_WeiterePersonen")]
		public List<WeiterePersonModel> WeiterePersonen { get; set; }
		
		#endregion
	}
}
