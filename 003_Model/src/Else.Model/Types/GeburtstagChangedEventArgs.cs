/*
 * Event data naming the PersonKind whose Geburtstag changed and the new value, which may be null;
 * both are fixed at construction.
 */
using System;

namespace Else.Model.Types
{
	public class GeburtstagChangedEventArgs : EventArgs
	{
		public GeburtstagChangedEventArgs(PersonKind person, DateTime? value) 
		{
			this.Person = person;
			this.Value = value;
		}

		public PersonKind Person { get; private set; }

		public DateTime? Value { get; private set; }
	}
}
