using System;

/// <summary>
/// A database object id (mail, feed items): {"$id":"..."} in JSON. new MongoID() makes a fresh
/// id, so two new ids never compare equal; ids compare by value.
/// </summary>
public class MongoID {
	public string _id { get; private set; }

	public MongoID() {
		_id = MongoDate.NowUTC.sec.ToString("x8") + Guid.NewGuid().ToString("N").Substring(0, 16);
	}

	internal MongoID(string id) {
		_id = id;
	}

	public static bool operator ==(MongoID a, MongoID b) {
		if ((object)a == null || (object)b == null) {
			return (object)a == (object)b;
		}
		return a._id == b._id;
	}

	public static bool operator !=(MongoID a, MongoID b) {
		return !(a == b);
	}

	public override bool Equals(object obj) {
		return obj is MongoID && this == (MongoID)obj;
	}

	public override int GetHashCode() {
		return _id == null ? 0 : _id.GetHashCode();
	}

	public override string ToString() {
		return _id;
	}
}
