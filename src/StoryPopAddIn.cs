/// <summary>
/// A prefab added to a story by ADDPREFAB: the script line's params are set, then Show runs.
/// </summary>
public interface StoryPopAddIn {
	string param1 { get; set; }
	string param2 { get; set; }
	string param3 { get; set; }
	void Show();
}
