// Stand-in for UnityEngine's Animator: plays nothing; keeps the last trigger and state set.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        /// Last trigger set, or null.
        public string LastTrigger { get; private set; }

        /// Last state played, or null.
        public string CurrentState { get; private set; }

        public void SetTrigger(string name)
        {
            LastTrigger = name;
        }

        public void Play(string stateName)
        {
            CurrentState = stateName;
        }
    }
}
