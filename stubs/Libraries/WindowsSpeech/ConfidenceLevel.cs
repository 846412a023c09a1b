// Stand-in for UnityEngine.Windows.Speech: how sure the recognizer is of a result.
namespace UnityEngine.Windows.Speech
{
    public enum ConfidenceLevel
    {
        High,
        Medium
    }
}
