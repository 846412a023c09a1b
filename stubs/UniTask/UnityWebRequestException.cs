// Stand-in for the UniTask library: the exception an awaited web request ends with when it has a
// network or HTTP error; its message is the request's error text.
using System;
using UnityEngine.Networking;

namespace Cysharp.Threading.Tasks
{
    public class UnityWebRequestException : Exception
    {
        public UnityWebRequestException(UnityWebRequest unityWebRequest)
            : base(unityWebRequest.error)
        {
        }
    }
}
