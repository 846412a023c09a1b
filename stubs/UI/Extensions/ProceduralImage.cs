// Stand-in for UnityEngine.UI.ProceduralImage.ProceduralImage: an Image with rounded corners; the
// shape is not drawn, so it is a plain Image.
namespace UnityEngine.UI.ProceduralImage
{
    public class ProceduralImage : Image
    {
    }
}
