// Stand-in for Unity's UI Text (UnityEngine.UI).
namespace UnityEngine.UI;

public class Text : Component { public string text; }
