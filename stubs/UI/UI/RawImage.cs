// Stand-in for UnityEngine.UI.RawImage: a graphic that shows a texture; the code only switches it on
// and off.
namespace UnityEngine.UI
{
    public class RawImage : Graphic
    {
    }
}
