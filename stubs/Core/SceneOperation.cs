// Part of the engine stand-in: a scene load or unload waiting for the start of the next frame.
using UnityEngine;
using UnityEngine.SceneManagement;

namespace StandIn
{
    internal sealed class SceneOperation
    {
        internal string name;
        internal LoadSceneMode mode;
        internal SceneData unload;
        internal AsyncOperation operation;
    }
}
