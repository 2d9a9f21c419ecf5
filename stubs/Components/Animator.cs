// Stand-in for UnityEngine's Animator: plays nothing; keeps the last trigger, state and parameters set.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        /// Last trigger set, or null.
        public string LastTrigger { get; private set; }

        /// Last state played, or null.
        public string CurrentState { get; private set; }

        /// Bool, int and float parameters by name.
        public Dictionary<string, object> Parameters { get; } = new Dictionary<string, object>();

        public void SetTrigger(string name)
        {
            LastTrigger = name;
        }

        public void SetBool(string name, bool value)
        {
            Parameters[name] = value;
        }

        public void SetInteger(string name, int value)
        {
            Parameters[name] = value;
        }

        public void SetFloat(string name, float value)
        {
            Parameters[name] = value;
        }

        public void Play(string stateName)
        {
            CurrentState = stateName;
        }
    }
}
