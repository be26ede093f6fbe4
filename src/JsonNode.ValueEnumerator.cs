/*
 * Walks a sequence of string-keyed pairs and yields only each pair's JSONNode value, dropping the
 * key. Every MoveNext variant advances the one wrapped enumerator, and every GetCurrent variant
 * reads the value at its present position. The GetEnumerator variants return the struct itself, so
 * a foreach loop can consume it directly. Callers must get true from a MoveNext variant before
 * reading a current value.
 */
using System.Collections.Generic;

public abstract partial class JsonNode
{
	public partial struct ValueEnumerator
	{
		/// <summary>
		/// Copying this struct copies only this reference, not the sequence, so advancing any copy
		/// advances all of them.
		/// </summary>
		private IEnumerator<KeyValuePair<string, JSONNode>> enumerator;

		/// <summary>
		/// The sequence is taken at whatever position it already holds and is not reset. A default
		/// ValueEnumerator leaves this field null, so any MoveNext or GetCurrent call on it throws
		/// NullReferenceException.
		/// </summary>
		public ValueEnumerator(IEnumerator<KeyValuePair<string, JSONNode>> enumerator)
		{
			this.enumerator = enumerator;
		}

		/// <summary>
		/// Returns a copy that points at the same underlying enumerator, so a foreach over it
		/// continues from the current position rather than restarting.
		/// </summary>
		public ValueEnumerator GetEnumerator() => this;

		/// <summary>
		/// Reads only the Value half of the current pair; a null value is returned unchanged.
		/// </summary>
		public JSONNode GetCurrent() => enumerator.Current.Value;

		public JSONNode GetCurrent2() => enumerator.Current.Value;

		/// <summary>
		/// Returns false once the pairs are exhausted, after which the current value must not be
		/// relied on.
		/// </summary>
		public bool MoveNext() => enumerator.MoveNext();

		public ValueEnumerator GetEnumerator2() => this;

		public bool MoveNext2() => enumerator.MoveNext();

		public ValueEnumerator GetEnumerator3() => this;

		public JSONNode GetCurrent3() => enumerator.Current.Value;

		public ValueEnumerator GetEnumerator4() => this;

		public JSONNode GetCurrent4() => enumerator.Current.Value;

		public ValueEnumerator GetEnumerator5() => this;

		public bool MoveNext3() => enumerator.MoveNext();

		public bool MoveNext4() => enumerator.MoveNext();

		public JSONNode GetCurrent5() => enumerator.Current.Value;

		public ValueEnumerator GetEnumerator6() => this;

		public JSONNode GetCurrent6() => enumerator.Current.Value;

		public ValueEnumerator GetEnumerator7() => this;

		public ValueEnumerator GetEnumerator8() => this;

		public bool MoveNext5() => enumerator.MoveNext();

		public JSONNode GetCurrent7() => enumerator.Current.Value;

		public ValueEnumerator GetEnumerator9() => this;

		public ValueEnumerator GetEnumerator10() => this;

		public bool MoveNext6() => enumerator.MoveNext();

		public JSONNode GetCurrent8() => enumerator.Current.Value;

		public bool MoveNext7() => enumerator.MoveNext();

		public JSONNode GetCurrent9() => enumerator.Current.Value;

		public ValueEnumerator GetEnumerator11() => this;

		public bool MoveNext8() => enumerator.MoveNext();

		public bool MoveNext9() => enumerator.MoveNext();

		public ValueEnumerator GetEnumerator12() => this;

		public bool MoveNext10() => enumerator.MoveNext();

		public ValueEnumerator GetEnumerator13() => this;

		public bool MoveNext11() => enumerator.MoveNext();

		public ValueEnumerator GetEnumerator14() => this;

		public bool MoveNext12() => enumerator.MoveNext();

		public bool MoveNext13() => enumerator.MoveNext();

		public ValueEnumerator GetEnumerator15() => this;

		public bool MoveNext14() => enumerator.MoveNext();

		public ValueEnumerator GetEnumerator16() => this;

		/// <summary>
		/// Reads the same shared position as the other GetCurrent variants, so two such calls in a
		/// row return the same node.
		/// </summary>
		public JSONNode GetCurrent10() => enumerator.Current.Value;

		public ValueEnumerator GetEnumerator17() => this;

		public JSONNode GetCurrent11() => enumerator.Current.Value;

		public ValueEnumerator GetEnumerator18() => this;

		public JSONNode GetCurrent12() => enumerator.Current.Value;

		public ValueEnumerator GetEnumerator19() => this;

		public bool MoveNext15() => enumerator.MoveNext();

		public bool MoveNext16() => enumerator.MoveNext();

		public JSONNode GetCurrent13() => enumerator.Current.Value;

		public bool MoveNext17() => enumerator.MoveNext();

		public bool MoveNext18() => enumerator.MoveNext();

		public bool MoveNext19() => enumerator.MoveNext();

		public bool MoveNext20() => enumerator.MoveNext();

		public JSONNode GetCurrent14() => enumerator.Current.Value;

		public JSONNode GetCurrent15() => enumerator.Current.Value;

		public ValueEnumerator GetEnumerator20() => this;

		public bool MoveNext21() => enumerator.MoveNext();

		public JSONNode GetCurrent16() => enumerator.Current.Value;

		public ValueEnumerator GetEnumerator21() => this;

		public ValueEnumerator GetEnumerator22() => this;

		public JSONNode GetCurrent17() => enumerator.Current.Value;

		public bool MoveNext22() => enumerator.MoveNext();

		public ValueEnumerator GetEnumerator23() => this;

		public bool MoveNext23() => enumerator.MoveNext();

		public bool MoveNext24() => enumerator.MoveNext();

		public ValueEnumerator GetEnumerator24() => this;

		public bool MoveNext25() => enumerator.MoveNext();

		public JSONNode GetCurrent18() => enumerator.Current.Value;

		public bool MoveNext26() => enumerator.MoveNext();

		public JSONNode GetCurrent19() => enumerator.Current.Value;

		public ValueEnumerator GetEnumerator25() => this;

		public JSONNode GetCurrent20() => enumerator.Current.Value;

		/// <summary>
		/// Like the other GetEnumerator variants, it returns this struct and does not rewind the
		/// sequence.
		/// </summary>
		public ValueEnumerator GetEnumerator26() => this;
	}
}
