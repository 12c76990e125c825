/// <summary>
/// An int setting: the value named `name` in the game definition's data, else defaultedValue.
/// </summary>
public class DefaultInt {
	public string name;
	public int defaultedValue;

	public static implicit operator int(DefaultInt setting) {
		return GameSettings.instance.definition.data.GetInt(setting.name, setting.defaultedValue);
	}
}
