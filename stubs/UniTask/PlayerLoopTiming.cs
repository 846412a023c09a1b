// Stand-in for the UniTask library: the player-loop point a wait is checked at. Every wait is
// checked once per frame from StandIn.Engine.OnFrame, so only the default is needed.
namespace Cysharp.Threading.Tasks
{
    public enum PlayerLoopTiming
    {
        Update = 8
    }
}
