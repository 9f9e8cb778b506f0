/*
 * Month-precision date range; either end may be null, and the interface doesn't enforce any order
 * between them.
 */
using Else.Base.Types;
using System;

namespace Else.Model.Types
{
	public interface IDatumsBereich
	{
		System.Nullable<YearMonth> VonDatum { get; set; }

		System.Nullable<YearMonth> BisDatum { get; set; }
	}
}
