/// <summary>
/// Plain data record holding an index, prefab name, name and text.
/// </summary>
public class TalkContent{
	public int index;
	public string prefab;
	public string name;
	public string text;
}
