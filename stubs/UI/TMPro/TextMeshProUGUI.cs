// Stand-in for TMPro.TextMeshProUGUI: the UI text component of TextMesh Pro.
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
