// Stand-in for the engine's Behaviour: a component that can be enabled and gets the lifecycle messages.
using StandIn;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool enabledFlag = true;
        internal bool awoken;
        internal bool live;
        internal bool started;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value)
                {
                    return;
                }
                enabledFlag = value;
                World.RefreshComponent(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return live; }
        }
    }
}
