/*
 * Reads Unity touch input each frame and raises static begin, move and end events with a finger id
 * and a screen position. When there are no touches, it falls back to the left mouse button,
 * reported as id 0. It also keeps each finger's last position and its change since the previous
 * event.
 */
using UnityEngine;

//<summary>
//Reads the local touch and mouse input and passes it on as begin, move and end events
//</summary>
namespace Telvano.TapHero
{
	public class TouchModel : Singleton<TouchModel>  
	{
		/// <summary>
		/// The three delegates share one signature: a finger id (clamped to MaxFingerID) and a
		/// position in screen coordinates.
		/// </summary>
		public delegate void TouchBegin(int touchIndex, Vector3 position);
		public delegate void TouchEnd(int touchIndex, Vector3 position);
		public delegate void TouchMove(int touchIndex, Vector3 newPosition);

		public static TouchBegin s_touchBeginEvent;
		public static TouchMove s_touchMoveEvent;
		public static TouchEnd s_touchEndEvent;

		private bool m_enableMouse = true;
		private Vector3[] m_previousFrameTouchPositions;
		private Vector3[] m_previousFrameDeltaPositions;

        public int MaxTouches = 2;
        public int MaxFingerID = 20;
        public bool Multitouch { get; private set; }
        private void Awake()
        {
            Singleton<TouchModel>.m_instance = this;
            Multitouch = false;

            // Both arrays are indexed by finger id, so they hold MaxFingerID + 1 slots, which is
            // 21 with the default.
            m_previousFrameDeltaPositions = new Vector3[MaxFingerID + 1];
            m_previousFrameTouchPositions = new Vector3[MaxFingerID + 1];
        }

		void Update()
		{
            int touchCount = Input.touchCount;
            // Touches beyond MaxTouches are never read, so with the default of 2 a third finger
            // raises no events.
            if (touchCount > MaxTouches)
            {
                touchCount = MaxTouches;
            }

            // Multitouch latches: it becomes true the first time two touches are seen and is never
            // set back here.
            if (touchCount > 1)
            {
                Multitouch = true;
            }

			for (int i = 0; i < touchCount; ++i)
			{
				Touch touch = Input.GetTouch(i);
				int touchId = touch.fingerId;

                // Ids above MaxFingerID would overflow the arrays, so they are folded into slot 0
                // and share it with the first finger.
                if (touchId > MaxFingerID)
                {
                    touchId = 0;
                }

				Vector3 position = touch.position;

				if (touch.phase == TouchPhase.Began)
				{
					m_previousFrameTouchPositions[touchId] = position;
					m_previousFrameDeltaPositions[touchId] = Vector3.zero;

					if (s_touchBeginEvent != null)
					{
						s_touchBeginEvent(touchId, position);
					}
				}
				else if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
				{
					// Stationary is treated as a move, so s_touchMoveEvent fires on every frame a
					// finger stays down, even when it has not moved.
					m_previousFrameDeltaPositions[touchId] = position - m_previousFrameTouchPositions[touchId];
					m_previousFrameTouchPositions[touchId] = position;

					if (s_touchMoveEvent != null)
					{						
						s_touchMoveEvent(touchId, position);
					}
				}
				else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
				{
					m_previousFrameDeltaPositions[touchId] = position - m_previousFrameTouchPositions[touchId];
					m_previousFrameTouchPositions[touchId] = position;

					if (s_touchEndEvent != null)
					{
						s_touchEndEvent(touchId, position);
					}
				}
			}

			if (m_enableMouse && touchCount == 0)
			{	
				// On the press frame GetMouseButton is also true, so this branch must come first.
				// On the release frame GetMouseButton is false, which lets the last branch run.
				if (Input.GetMouseButtonDown(0))
				{
					m_previousFrameTouchPositions[0] = Input.mousePosition;
					m_previousFrameDeltaPositions[0] = Vector3.zero;

					if (s_touchBeginEvent != null)
					{
						s_touchBeginEvent(0, Input.mousePosition);
					}
				}
				else if (Input.GetMouseButton(0))
				{
					m_previousFrameDeltaPositions[0] = Input.mousePosition - m_previousFrameTouchPositions[0];
					m_previousFrameTouchPositions[0] = Input.mousePosition;

					if (s_touchMoveEvent != null)
					{						
						s_touchMoveEvent(0, Input.mousePosition);
					}
				}
				else if (Input.GetMouseButtonUp(0))
				{					
					m_previousFrameDeltaPositions[0] = Input.mousePosition - m_previousFrameTouchPositions[0];
					m_previousFrameTouchPositions[0] = Input.mousePosition;

					if (s_touchEndEvent != null)
					{
						s_touchEndEvent(0, Input.mousePosition);
					}
				}
			}
		}


	}
}
