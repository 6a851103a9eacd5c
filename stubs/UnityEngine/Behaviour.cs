// Stand-in for the Unity engine (UnityEngine): Behaviour, a component that can be enabled and disabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set { if (m_Enabled == value) return; m_Enabled = value; if (this is MonoBehaviour b) Engine.EnabledChanged(b); }
        }
        public bool isActiveAndEnabled => m_Enabled && m_GO is not null && m_GO.activeInHierarchy;
    }
}
