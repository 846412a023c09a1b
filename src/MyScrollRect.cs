using UnityEngine.UI;

/// <summary>
/// The register panel's scroll view; child 0 is its content. The panel locks vertical scrolling
/// while it scrolls by itself.
/// </summary>
public class MyScrollRect : ScrollRect
{
}
