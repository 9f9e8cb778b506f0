/*
 * Carries technical data for a record: a barcode, an optional save time, version strings and two
 * PhotoKind values. It holds no logic. The properties marked Ignore are left out of view-model
 * handling, and the others except bPApplicationVersion carry display-name resource keys.
 */
#region Using

using System;
using Else.Base.Model;
using Else.Base.Utils;
using Else.Model.Interfaces;
using Else.Model.Types;
using Else.ResourceLib;

#endregion


namespace Else.Model.Models
{
	[ViewModel]
	public class TechnischeDatenModel : ModelBase, ITechnischeDatenModel
	{
		#region Properties

		[DisplayName(ResourceKey = "propname_TechnischeDatenModel_Barcode")]
		public string Barcode { get; set; }

		[DisplayName(ResourceKey = "propname_TechnischeDatenModel_SpeicherZeitpunkt")]
		public DateTime? SpeicherZeitpunkt { get; set; }

		[DisplayName(ResourceKey = "propname_TechnischeDatenModel_VersionElse")]
		public string VersionElse { get; set; }

		/// <summary>
		/// Unlike the header version below, this property has neither a display-name key nor the
		/// Ignore flag.
		/// </summary>
		public string bPApplicationVersion { get; set; }

		[ViewModelProperty(Ignore = true)]
		public string bPHeaderApplicationVersion { get; set; }

		[ViewModelProperty(Ignore = true)]
		public PhotoKind LichtbildArtBp { get; set; }

		[ViewModelProperty(Ignore = true)]
		public PhotoKind LichtbildArtMbp { get; set; }
		#endregion
	}
}
