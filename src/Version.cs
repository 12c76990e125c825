/// <summary>
/// The client's version string ("1.0.0"); it shadows System.Version in the scripts. Two versions
/// are equal when their strings are.
/// </summary>
public class Version {
	private readonly string value;

	public Version(string value) {
		this.value = value ?? string.Empty;
	}

	public static explicit operator Version(string value) {
		return new Version(value);
	}

	public static explicit operator string(Version version) {
		return (object)version == null ? null : version.value;
	}

	public static bool operator ==(Version a, Version b) {
		return (string)a == (string)b;
	}

	public static bool operator !=(Version a, Version b) {
		return !(a == b);
	}

	public override bool Equals(object obj) {
		return obj is Version && this == (Version)obj;
	}

	public override int GetHashCode() {
		return value.GetHashCode();
	}

	public override string ToString() {
		return value;
	}
}
