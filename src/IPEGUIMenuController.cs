/// <summary>
/// A menu that owns a fading screen: the fading screen calls LoadNextSceen once its fade in ends.
/// </summary>
public interface IPEGUIMenuController {

	void LoadNextSceen ();
}
