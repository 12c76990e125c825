/// <summary>
/// A user, planet or alliance id (a plain string in JSON). Compared by value; converts to its
/// string implicitly.
/// </summary>
public class StringID {
	private readonly string value;

	public StringID(string value) {
		this.value = value ?? string.Empty;
	}

	public StringID(StringID other) : this((string)other) {
	}

	public bool IsNullOrEmpty() {
		return string.IsNullOrEmpty(value);
	}

	public static implicit operator string(StringID id) {
		return (object)id == null ? null : id.value;
	}

	public static bool operator ==(StringID a, StringID b) {
		if ((object)a == null || (object)b == null) {
			return (object)a == (object)b;
		}
		return a.value == b.value;
	}

	public static bool operator !=(StringID a, StringID b) {
		return !(a == b);
	}

	public override bool Equals(object obj) {
		return obj is StringID && this == (StringID)obj;
	}

	public override int GetHashCode() {
		return value.GetHashCode();
	}

	public override string ToString() {
		return value;
	}
}
