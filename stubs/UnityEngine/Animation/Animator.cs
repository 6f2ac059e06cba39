// Stand-in for UnityEngine.Animator: nothing is animated; it keeps the trigger it was last given.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        /// <summary>The last trigger set (stand-in: what the state machine was last told to do), or null.</summary>
        public string LastTrigger { get; private set; }

        public void SetTrigger(string name)
        {
            LastTrigger = name;
        }
    }
}
