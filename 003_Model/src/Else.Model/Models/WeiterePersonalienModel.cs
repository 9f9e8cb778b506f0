/*
 * Holds one model section made of a nullable Entfaellt flag and a list of WeiterePersonModel
 * entries. The list starts empty in the constructor, but its public setter lets other code replace
 * it, including with null.
 */
#region Using

using System.Collections.Generic;
using Else.Base.Model;
using Else.Model.Interfaces;
using Else.Model.Types;
using Else.ResourceLib;

#endregion


namespace Else.Model.Models
{
	[ViewModel]
	public class WeiterePersonalienModel : ModelBase, IWeiterePersonalienModel
	{
		#region Constructors, statics

		public WeiterePersonalienModel()
		{
			WeiterePersonen = new List<WeiterePersonModel>();
		}

		#endregion



		#region Properties

		[DisplayName(ResourceKey = "propname_WeiterePersonalienModel_Entfaellt")]
		public bool? Entfaellt { get; set; }

		[ViewModelProperty(ValidateCollectionOnChange = true)]
		[DisplayName(ResourceKey = "propname_WeiterePersonalienModel_WeiterePersonen")]
		public List<WeiterePersonModel> WeiterePersonen { get; set; }
		
		#endregion
	}
}
