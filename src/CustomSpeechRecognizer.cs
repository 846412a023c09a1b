using UnityEngine;

/// <summary>
/// The scene's speech recognizer component, handed to the story game and on to
/// LorrorixSmartTeacherCtrl.SetSpeechPlugin. The scorer listens through the platform recognizers
/// itself (Windows dictation, or the speech detection plugin when HomeManager.mIsWin7_Build is
/// set), so no caller reads anything from this component: it only marks the scene's recognizer.
/// </summary>
public class CustomSpeechRecognizer : MonoBehaviour
{
}
