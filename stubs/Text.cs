// Stand-in of Unity's UI Text, part of the engine stand-in.
namespace UnityEngine.UI;

public class Text : Component {
    public string text;
}
