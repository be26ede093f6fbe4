public abstract partial class JsonNode
{
	public partial struct ValueEnumerator
	{
		/// <summary>
		/// The only state this type keeps. Every GetCurrent and MoveNext member reads or advances
		/// this one walker, so mixing the members advances a single shared position.
		/// </summary>
		private WWWWWVWVVWWVVWVWVVVVVVWWVWVWWVVVWWVVVWWWVVWWWWV enumerator;

		/// <summary>
		/// Takes the walker as it stands and neither resets nor advances it. Whatever position it
		/// already has is where value enumeration begins.
		/// </summary>
		public ValueEnumerator(WWWWWVWVVWWVVWVWVVVVVVWWVWVWWVVVWWVVVWWWVVWWWWV enumerator)
		{
			this.enumerator = enumerator;
		}

		/// <summary>
		/// Returns a copy of this struct, which lets a foreach loop use the value directly. The
		/// copy and the original advance together only if the walker's own type is a reference
		/// type. If it is a value type, stepping the copy leaves the original where it was.
		/// </summary>
		public ValueEnumerator GetEnumerator() => this;

		/// <summary>
		/// Yields just the value half of the walker's current entry and drops the key. Read it only
		/// after a MoveNext member has returned true. What it gives before that, or after MoveNext
		/// returns false, is up to the walker.
		/// </summary>
		public JsonNode GetCurrent() => enumerator.VVWVVWWWVWWWVWWVWWVVVWWVWWVVWWWWVVWVVWWVWWVVVVV().Value;

		/// <summary>
		/// Like GetCurrent, this reads the value of the walker's current entry through a different
		/// walker member. The same rule applies: read it only after a successful step.
		/// </summary>
		public JsonNode GetCurrent2() => enumerator.VWWVWVWVWWVVWWWVWVWWVWWVWWVWWVVWWVWWVWVWVWWVWWV().Value;

		/// <summary>
		/// Steps the shared walker one entry forward. A false result means no current value
		/// remains, so stop reading the GetCurrent members at that point.
		/// </summary>
		public bool MoveNext() => enumerator.VWVWVVVWWWWWWVWVWVVWWVWVVVVVWVVWVVVWWVVWWWWWVVW();

		/// <summary>
		/// Same copy-of-this behaviour as GetEnumerator. Each numbered GetEnumerator member returns
		/// the same copy.
		/// </summary>
		public ValueEnumerator GetEnumerator2() => this;

		/// <summary>
		/// Advances the same walker that MoveNext does. Calling two step members in a row moves two
		/// entries, not one.
		/// </summary>
		public bool MoveNext2() => enumerator.VVVVWWVVWWWWWVVWVWWVWVVWVWVWWWVVWWVVVWWWWWWVWVW();

		public ValueEnumerator GetEnumerator3() => this;

		public JsonNode GetCurrent3() => enumerator.WVVVWWWWVWVVWWVWVVVVWWVWWVWWVWVWWVWVWWWVWVVVVVV().Value;

		public ValueEnumerator GetEnumerator4() => this;

		public JsonNode GetCurrent4() => enumerator.VWVVWWVWVWWWWVWVVVVWWWVVWVVWWWVWVVVVWWVVWVWVWVV().Value;

		public ValueEnumerator GetEnumerator5() => this;

		public bool MoveNext3() => enumerator.VVVVWVVVWWVWVVWVWVWVVWVWVWWWWVWWWWWWWVWWWVVVWWV();

		public bool MoveNext4() => enumerator.WVVVVWVWWWWVVVVVVVVVVVVWWWVWVVVWWVVVWVVWVWWVVVV();

		public JsonNode GetCurrent5() => enumerator.VWVWVVVVWWVVWWWVVVWVWVVWWVWVVVVVVWVWWVVWWVVVWVV().Value;

		public ValueEnumerator GetEnumerator6() => this;

		public JsonNode GetCurrent6() => enumerator.VWWWWVVWWWWVVVWVWWWWVWWWVWVWVVVWWVVWWWWWVWVVWVW().Value;

		public ValueEnumerator GetEnumerator7() => this;

		public ValueEnumerator GetEnumerator8() => this;

		public bool MoveNext5() => enumerator.VWVWVVWWVVWWWWWVWWVVVVVVWWVWVWVWWWVWVWWVVVVVVVV();

		public JsonNode GetCurrent7() => enumerator.WWVWVVVVVWWVWVWWWVWWVVWWWVVVVVVWWVVVVWWVVVVVVVW().Value;

		public ValueEnumerator GetEnumerator9() => this;

		public ValueEnumerator GetEnumerator10() => this;

		public bool MoveNext6() => enumerator.WVWVVVVVWVWVVVWVVVWWVWVVWWVWVWVWVWVWWWWWWVVVVWV();

		public JsonNode GetCurrent8() => enumerator.WVVWWVWWWWVWVVVWWVVVVWVWVVWWVVWWVWWWVVVVVVWVWVV().Value;

		public bool MoveNext7() => enumerator.VVWVVVWWVVVVVVWVWWVVWWWWWVWWVVWWVWVVWVVVVWWVWVV();

		public JsonNode GetCurrent9() => enumerator.VWVWWVWWWVWVWWVWWWWVVWWVWVWVVWVWVWVWWVVWVVVVWWW().Value;

		public ValueEnumerator GetEnumerator11() => this;

		public bool MoveNext8() => enumerator.WVWWVWWWVVWVWWVVVVWVVWWWVWWVVWWWWVWVWVVWWWWWVVV();

		public bool MoveNext9() => enumerator.WVWVVVVWWVVVVVWVVWVVWWWVVWWVVWVWVVWVVVVWWWWVWWV();

		public ValueEnumerator GetEnumerator12() => this;

		public bool MoveNext10() => enumerator.WWWVWVVVVWWVVVWVVWVVVWWWWWVWWWWVWVVWWVVVVWWWWWW();

		public ValueEnumerator GetEnumerator13() => this;

		public bool MoveNext11() => enumerator.WVWWWWWWVVWWVWVWWWWWWVWVVVVVWVVWVVVVWWVWVWWVVVW();

		public ValueEnumerator GetEnumerator14() => this;

		public bool MoveNext12() => enumerator.VWVWWWWVWWWVVWWVVVVVWVWWWVWWVWVWVWVVVWWWWWVWWWV();

		public bool MoveNext13() => enumerator.WWVWVVVWWWVWWWWVWWVVVWWWWVWVVWVVVWWVVWVWVVWWWWV();

		public ValueEnumerator GetEnumerator15() => this;

		public bool MoveNext14() => enumerator.WWWVWVVVVWWVVVWVVWVVVWWWWWVWWWWVWVVWWVVVVWWWWWW();

		public ValueEnumerator GetEnumerator16() => this;

		public JsonNode GetCurrent10() => enumerator.WWVWVVVVVWWVWVWWWVWWVVWWWVVVVVVWWVVVVWWVVVVVVVW().Value;

		public ValueEnumerator GetEnumerator17() => this;

		public JsonNode GetCurrent11() => enumerator.VWVWWVWWWVWVWWVWWWWVVWWVWVWVVWVWVWVWWVVWVVVVWWW().Value;

		public ValueEnumerator GetEnumerator18() => this;

		public JsonNode GetCurrent12() => enumerator.WWWWWWVVVVVVWVVVVWWVVVVVVVWVWWWWWVVWWVVWVWVWVWW().Value;

		public ValueEnumerator GetEnumerator19() => this;

		public bool MoveNext15() => enumerator.VWWVVVVWWVVWWWWWWWWWVVVVVVVWVWWVWVVWVVVWVWVWWWV();

		public bool MoveNext16() => enumerator.WVVWWWVVWVVVVWVWVWWVWVWVVWWVWWVWWWVWVVVWWVWVWWW();

		public JsonNode GetCurrent13() => enumerator.WWVVVWWWWVWVVVWWWWVWWVWVWWWWWVWWWWVWWWVWVWVWVVV().Value;

		public bool MoveNext17() => enumerator.VWVWWWWVWWWVVWWVVVVVWVWWWVWWVWVWVWVVVWWWWWVWWWV();

		public bool MoveNext18() => enumerator.VVWWWVVWWVVWWVWWVVVVWWWWWVVVVVWWVWVVWWWWVWWVWVW();

		public bool MoveNext19() => enumerator.WWWVWVVWWVWVWWWVWVWWWVVWWVVVWWWWVVWWVVWVWVVWWVW();

		public bool MoveNext20() => enumerator.WVVWWVVVVVWWVWWVVVWWVWWVVWVWWWVWVVWWVWWVVWVWVWV();

		public JsonNode GetCurrent14() => enumerator.WWWVVVVWVWVVVVWWWWVWVVWVWVWVVWWVWVWVWVVVVVVWWVV().Value;

		public JsonNode GetCurrent15() => enumerator.WVWVVVVVVWWVVVVVVVVWWWVWWWWVWVVWWWWWVWVVVWVVVVV().Value;

		public ValueEnumerator GetEnumerator20() => this;

		public bool MoveNext21() => enumerator.VVVVWWVVWWWWWVVWVWWVWVVWVWVWWWVVWWVVVWWWWWWVWVW();

		public JsonNode GetCurrent16() => enumerator.VWVWVVWWVWVWWVVWWVVWVVVVWWWVVVWWVVVWVWVWVVVWWVW().Value;

		public ValueEnumerator GetEnumerator21() => this;

		public ValueEnumerator GetEnumerator22() => this;

		public JsonNode GetCurrent17() => enumerator.VVWWVWVWWWVWVVVVVWWVVWVWVWWVVWVVWVVWVWWVWVWWVVW().Value;

		public bool MoveNext22() => enumerator.WWVVVVWWVVWWVWWVVVVVWVWVVVWVVVWVWWVWWVVWWVWVWWW();

		public ValueEnumerator GetEnumerator23() => this;

		public bool MoveNext23() => enumerator.WVWWWWWWVVWWVWVWWWWWWVWVVVVVWVVWVVVVWWVWVWWVVVW();

		public bool MoveNext24() => enumerator.WWWWVWWVVWVWWVWWWVVWWWVVWVVWWWVWVVWVVWWVWWWWWVV();

		public ValueEnumerator GetEnumerator24() => this;

		public bool MoveNext25() => enumerator.VWWWVVWVVVVVVVWWVVWVWVVVWVWWWVWVVWWWVWVVWVVWWVV();

		public JsonNode GetCurrent18() => enumerator.VWWVWVWVVWVVVVVWVVVWWVVVWWVVWWVWWVWWWWVWVVVWWWW().Value;

		public bool MoveNext26() => enumerator.VVWVVVVVWWVVWWVWVVVVVVWWVVWWVVVVVVWVWWWWWVVWVVW();

		public JsonNode GetCurrent19() => enumerator.WWWVWWWWVWVVVWVVVWWWWVWWVVWVWWVVWWWWWWVWWWVWVVV().Value;

		public ValueEnumerator GetEnumerator25() => this;

		public JsonNode GetCurrent20() => enumerator.WWWVVWVWVWWVVVWWWWWWWVVVWVVVVWWWWWVWWWWVWVWWVVV().Value;

		public ValueEnumerator GetEnumerator26() => this;
	}
}
