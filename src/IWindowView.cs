/// <summary>
/// A view inside a window that can be shown and hidden.
/// </summary>
public interface IWindowView {
	void Show();
	void Hide();
}
