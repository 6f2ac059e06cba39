// Stands in for the PlayFab SDK's PlayFabHttp: a hidden object whose Update hands the answers back to their callbacks
// on the next frame, on the main thread, as the real SDK does when its web requests finish.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PlayFab.Internal
{
    public class PlayFabHttp : MonoBehaviour
    {
        private static PlayFabHttp s_instance;
        private static readonly Queue<Action> s_answers = new Queue<Action>();

        public static void Enqueue(Action answer)
        {
            if (s_instance == null)
            {
                var go = new GameObject("PlayFabHttp");
                s_instance = go.AddComponent<PlayFabHttp>();
                DontDestroyOnLoad(go);
            }
            s_answers.Enqueue(answer);
        }

        /// <summary>
        /// Whether the server can be reached (PlayFabSettings.StandInOffline), on the object a test can reach:
        /// `press PlayFabHttp set_Offline true` cuts the connection, `false` brings it back.
        /// </summary>
        public bool Offline
        {
            get { return PlayFabSettings.StandInOffline; }
            set { PlayFabSettings.StandInOffline = value; }
        }

        private void Update()
        {
            // Only the answers queued before this frame: callbacks that call PlayFab again get their answer next frame.
            int count = s_answers.Count;
            for (int i = 0; i < count; i++)
                s_answers.Dequeue()();
        }
    }
}
