// Stand-in for TextMesh Pro: the namespace only (src imports it), with the UI text type.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Text
    {
    }
}
